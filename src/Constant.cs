/*
 * Holds the game's shared state as static fields, which outlive scene loads and Engine.Reset since
 * nothing in Engine clears them, beside the constant scene names, PlayerPrefs keys and objective
 * texts the scripts look up. The helpers keep two on/off settings in PlayerPrefs as the ints 1 and
 * 0.
 */
using UnityEngine;

public class Constant {
	/// <summary>
	/// The tests put every non-const field back to 0, false or null before each test.
	/// </summary>
	public static int Selected_Level;
	public static int currentLevel;
	public static int E2currentLevel;
	public static int E3currentLevel;
	public static int NumberOfLevelUnlock;
	public static int EnemyTaskLevelBase;
	public static int Playerlevel;
	public static float CurrentXP;
	public static float PlayerCurrentXP;
	public static float MaxXp;
	public static bool IsMode1;
	public static bool IsMode2;
	public static bool IsMode3;
	public static bool Isnext;
	public static string CurrentScene;

	/// <summary>
	/// Host registers its scene builders under these names; HomeScreen's scene is called MainMenu.
	/// </summary>
	public const string GameplayScreen = "GameplayScreen";
	public const string LoadingScreen = "LoadingScreen";
	public const string HomeScreen = "MainMenu";
	public const string Package_Name = "com.gamesgraphicsmedia.carcombat";

	/// <summary>
	/// PlayerPrefs keys, read and written by the game's scripts and by the tests.
	/// </summary>
	public const string level = "level";
	public const string E2level = "E2level";
	public const string E3level = "E3level";
	public const string PlayerCoins = "PlayerCoins";
	public const string HighScore = "HighScore";
	public const string XP = "XP";
	public const string MaxXP = "MaxXP";
	public const string PlayerLevel = "PlayerLevel";

	/// <summary>
	/// One objective text per level, 1 to 20.
	/// </summary>
	public const string ObjectiveLvl1 = "Follow the arrow and wreck the enemy cars, then the second wave.";
	public const string ObjectiveLvl2 = "Night falls: wreck both waves of enemy cars in the dark.";
	public const string ObjectiveLvl3 = "Wreck the first wave, then the cars that roll out of the garage.";
	public const string ObjectiveLvl4 = "A night fight: survive both waves and wreck every car.";
	public const string ObjectiveLvl5 = "Wreck both waves of enemy cars to clear the last small level.";
	public const string ObjectiveLvl6 = "Tougher rivals: wreck both waves of enemy cars.";
	public const string ObjectiveLvl7 = "Wreck the first wave before the garage sends the second.";
	public const string ObjectiveLvl8 = "Keep your car alive and wreck both enemy waves.";
	public const string ObjectiveLvl9 = "Wreck both waves; repair when your health runs low.";
	public const string ObjectiveLvl10 = "The last garage: wreck both waves of enemy cars.";
	public const string ObjectiveLvl11 = "One big wave: wreck every enemy car in the arena.";
	public const string ObjectiveLvl12 = "Wreck every enemy car in a single wave.";
	public const string ObjectiveLvl13 = "Score level: every enemy car you wreck scores. Beat the high score.";
	public const string ObjectiveLvl14 = "Wreck every enemy car before they wreck you.";
	public const string ObjectiveLvl15 = "Clear the arena of enemy cars to reach the whirlpool levels.";
	public const string ObjectiveLvl16 = "Wreck the first wave, then follow the arrows to the whirlpool.";
	public const string ObjectiveLvl17 = "Clear the arena, then fight the second wave in the whirlpool.";
	public const string ObjectiveLvl18 = "Wreck the first wave, then the second in the whirlpool.";
	public const string ObjectiveLvl19 = "Two waves: the arena, then the whirlpool. Wreck them all.";
	public const string ObjectiveLvl20 = "The final fight: clear the arena and the whirlpool.";

	// True when the music is off.
	public static bool GetMusicStatus() {
		// A key never set reads 0, so music counts as on until MusicOff is saved as 1.
		return PlayerPrefs.GetInt("MusicOff") == 1;
	}

	public static bool GetRateUsStatus() {
		// False until a choice is saved; any value other than 1 also reads as false.
		return PlayerPrefs.GetInt("RateUs") == 1;
	}

	public static void SetRateUsStatus(bool status) {
		PlayerPrefs.SetInt("RateUs", status ? 1 : 0);
	}
}
