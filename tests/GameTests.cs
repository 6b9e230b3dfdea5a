/*
 * Runs the game end to end through Host.Boot and Engine frames rather than Host.Main, and reads
 * results from scene objects, PlayerPrefs and captured console lines. The constructor gives each
 * test zeroed Constant fields and an empty temporary prefs file, then boots to the menu. Play, Win
 * and Finish take a level from its menu button through both enemy waves. Run lengths are game
 * seconds of 50 frames each, and the game's timed steps must fit within them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test boots the game as host/ does, from a fresh PlayerPrefs file, and plays it as a player would.
public class GameTests : IDisposable {
	readonly StringWriter output = new StringWriter();
	/// <summary>
	/// GetTempFileName creates an empty file, so Open finds no saved values; Dispose deletes it.
	/// </summary>
	readonly string prefs = Path.GetTempFileName();
	GamePlayHud hud;

	public GameTests() {
		Console.SetOut(output);
		// Statics outlive each test; every non-const field goes back to 0, false or null.
		foreach (FieldInfo f in typeof(Constant).GetFields().Where(f => !f.IsLiteral)) {
			f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		}
		Boot(false);
	}

	public void Dispose() {
		File.Delete(prefs);
	}

	/// <summary>
	/// Reopening reloads the prefs from the file, so a second Boot in one test sees what was saved;
	/// one second of frames carries Splash on to the menu.
	/// </summary>
	void Boot(bool clear) {
		PlayerPrefs.Open(prefs);
		Host.Boot(clear);
		Engine.Run(1);
	}

	/// <summary>
	/// Throws for a missing or inactive object, as Find then returns null.
	/// </summary>
	static T Get<T>(string name) {
		return Host.Find(name).GetComponent<T>();
	}

	// The three modes' unlocked levels and the coins, as saved.
	static IEnumerable<int> Progress() {
		return new[] { Constant.level, Constant.E2level, Constant.E3level, Constant.PlayerCoins }.Select(PlayerPrefs.GetInt);
	}

	static bool Active(string name) {
		return Host.Find(name);
	}

	/// <summary>
	/// Two seconds, 100 frames, outlast the loading screen, which the level-button test finds gone
	/// by 1.6 s; hud is refetched from each new scene.
	/// </summary>
	void Play(int level) {
		Get<LevelButtonController>("Level" + level).OnPlayPressed();
		Engine.Run(2);
		hud = Get<GamePlayHud>("Canvas");
	}

	/// <summary>
	/// 101 damage exceeds the 100 health Host.Car gives every car, so one call wrecks it.
	/// </summary>
	static void Hit(params string[] cars) {
		foreach (string car in cars) {
			Get<HealthScript>(car).Damage(101);
		}
	}

	// From the level's button to its level complete dialog.
	void Win(int level) {
		Play(level);
		Finish(level);
	}

	void Finish(int level) {
		hud.CloseObjectiveDialog();
		Hit("Enemy1", "Enemy2");
		Engine.Run(12);
		// Levels above 15 reopen the objective dialog after the first wave, as the whirlpool test
		// checks, so it is closed again.
		if (level > 15) {
			hud.CloseObjectiveDialog();
		}
		Hit("Enemy3", "Enemy4");
		Engine.Run(10);
		Assert.True(hud.LevelComplete.activeSelf);
	}

	void Escape() {
		Engine.Press(KeyCode.Escape);
		Engine.Frame();
	}

	/// <summary>
	/// The first boot saves levels 1, 1, 1 and 1000 coins; a plain reboot reads the saved level 4
	/// back, while a clearing boot restores the first values.
	/// </summary>
	[Fact]
	public void BootUnlocksFirstLevelsKeepsProgressAndClearWipesIt() {
		Assert.Equal(Constant.HomeScreen, Application.loadedLevelName);
		Assert.Equal(new[] { 1, 1, 1, 1000 }, Progress());
		PlayerPrefs.SetInt(Constant.level, 4);
		PlayerPrefs.SetInt(Constant.PlayerCoins, 20);
		Boot(false);
		Assert.Equal(4, Constant.currentLevel);
		Assert.Equal(20, PlayerPrefs.GetInt(Constant.PlayerCoins));
		Boot(true);
		Assert.Equal(1, Constant.currentLevel);
		Assert.Equal(1000, PlayerPrefs.GetInt(Constant.PlayerCoins));
	}

	/// <summary>
	/// Level 7 is in the 6-15 band, so only IsMode2 is set; the loading screen is up after 0.1 s
	/// and gone by 1.6 s.
	/// </summary>
	[Fact]
	public void LevelButtonSetsLevelAndModeAndGameplayOpensWithItsPrefab() {
		Get<LevelButtonController>("Level7").OnPlayPressed();
		Engine.Run(0.1f);
		Assert.Equal(Constant.LoadingScreen, Application.loadedLevelName);
		Engine.Run(1.5f);
		Assert.Equal(Constant.GameplayScreen, Application.loadedLevelName);
		Assert.Equal(7, Constant.Selected_Level);
		Assert.True(Constant.IsMode2 && !Constant.IsMode1 && !Constant.IsMode3);
		Assert.True(Active("LevelPrefab7(Clone)"));
	}

	[Fact]
	public void ObjectiveShowsTextAndSkyboxAndClosingRunsTheGame() {
		Play(2);
		Assert.True(hud.Objectivedialog.activeSelf);
		Assert.Equal(Constant.ObjectiveLvl2, hud.Objective.text);
		Assert.Equal("Night", RenderSettings.skybox.name);
		hud.CloseObjectiveDialog();
		Assert.False(hud.Objectivedialog.activeSelf);
		// Closing the dialog plays Popup then Click, and these must be the last lines printed.
		Assert.EndsWith("sound Popup\nsound Click\n", output.ToString());
		hud.OnHomePressed();
		Engine.Run(2);
		Play(18);
		Assert.Equal(Constant.ObjectiveLvl18, hud.Objective.text);
	}

	[Fact]
	public void GameplayMusicPlaysUnlessMusicIsOff() {
		Play(1);
		Assert.Contains("sound GameplayMusic", output.ToString());
		PlayerPrefs.SetInt("MusicOff", 1);
		hud.OnRestartPressed();
		// Cleared after the restart call but before the reload's frames, so only the new scene's
		// output is checked.
		output.GetStringBuilder().Clear();
		Engine.Run(2);
		Assert.DoesNotContain("sound GameplayMusic", output.ToString());
	}

	/// <summary>
	/// Escape is ignored while the objective dialog is open. At a scale of 0.0001, game time gains
	/// 0.02 × 0.0001 = 0.000002 s a frame, so waits on WaitForSeconds all but stop.
	/// </summary>
	[Fact]
	public void PauseShowsAdAndDialogAndStopsTime() {
		Play(1);
		Escape();
		Assert.False(hud.PauseDialog.activeSelf);
		hud.CloseObjectiveDialog();
		Escape();
		Assert.True(hud.PauseDialog.activeSelf);
		Assert.Equal(0.0001f, Time.timeScale);
		Assert.Contains("ad 3", output.ToString());
		Escape();
		Assert.False(hud.PauseDialog.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		hud.OnPausePressed();
		hud.OnResumePressed();
		Assert.False(hud.PauseDialog.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	/// <summary>
	/// From 100 health, 40 damage leaves 60 and a bar scale of 0.6; 10 more reach 50, when smoke
	/// shows. The hit after the wreck must not count the car again.
	/// </summary>
	[Fact]
	public void EnemyHitShrinksItsBarSmokesAtHalfAndIsWreckedBelowZero() {
		Play(1);
		HealthScript enemy = Get<HealthScript>("Enemy1");
		enemy.Damage(40);
		Assert.Equal(0.6f, enemy.HealthBar.transform.localScale.z, 3);
		Assert.False(enemy.SmokeParticle.activeSelf);
		enemy.Damage(10);
		Assert.True(enemy.SmokeParticle.activeSelf);
		enemy.Damage(51);
		enemy.Damage(10);
		Assert.Equal(1, Constant.EnemyTaskLevelBase);
		Assert.False(enemy.enabled || enemy.GetComponent<RCC_CarControllerV3>().enabled || enemy.GetComponent<RCC_AICarController>().enabled || enemy.GetComponent<EnemyDamage>().enabled);
		Assert.False(enemy.HealthBar.activeSelf || enemy.Wheel.activeSelf || enemy.NotDestroyedObjects.activeSelf);
		Engine.Run(0.4f);
		Assert.True(enemy.destroyedObjects.activeSelf);
		Engine.Run(3);
		Assert.False(Active("Enemy1"));
	}

	/// <summary>
	/// Level 11 gets a third wave of one car by rewriting the task's fields before the objective
	/// dialog closes.
	/// </summary>
	[Fact]
	public void ClearedWaveBringsTheGarageThenTheNextWaveAndTheLastEndsTheLevel() {
		Play(11);
		LevelBaseTask task = Get<LevelBaseTask>("LevelPrefab11(Clone)");
		GameObject wave3 = new GameObject("Enemy5");
		wave3.SetActive(false);
		task.EnemyWaves = 3;
		task.WaveTask = new[] { 2, 2, 1 };
		task.CarAnimation = new[] { task.CarAnimation[0], task.CarAnimation[0] };
		task.carsWave3 = new[] { wave3 };
		hud.CloseObjectiveDialog();
		Hit("Enemy1", "Enemy2");
		Engine.Run(4.5f);
		Assert.True(Active("GarageCamera") && Active("CarAnimation") && !Active("Canvas") && !Active("MainCamera"));
		Assert.Contains("sound Garage", output.ToString());
		Engine.Run(7);
		Assert.True(Active("Canvas") && Active("MainCamera") && Active("Enemy3") && Active("Enemy4") && !Active("GarageCamera"));
		Hit("Enemy3", "Enemy4");
		Engine.Run(11.5f);
		Assert.True(Active("Enemy5") && !hud.LevelComplete.activeSelf);
		// Enemy5 has no HealthScript, so Hit can't wreck it; after Constant.EnemyTaskLevelBase is
		// zeroed by hand, the level completes within 3.5 s.
		Constant.EnemyTaskLevelBase = 0;
		Engine.Run(3.5f);
		Assert.True(hud.LevelComplete.activeSelf);
	}

	[Fact]
	public void PastLevelFifteenTheWhirlpoolFollowsTheFirstWave() {
		Play(16);
		Assert.False(Active("Arrow"));
		hud.CloseObjectiveDialog();
		Hit("Enemy1", "Enemy2");
		Engine.Run(3.5f);
		Assert.True(Active("WhirlPoolWayPoints") && Active("Arrow1") && Active("Arrow2") && Active("Enemy3") && Active("Enemy4"));
		Assert.False(Active("ArenaWayPoints") || Active("Door") || Active("GarageCamera"));
		Assert.True(hud.Objectivedialog.activeSelf);
		Assert.StartsWith("You've eliminated", hud.Objective.text);
		Assert.Equal(0.0001f, Time.timeScale);
	}

	/// <summary>
	/// Level 1 pays 500 coins on top of the starting 1000, giving 1500, and unlocks level 2 but
	/// shows no rate-us dialog.
	/// </summary>
	[Fact]
	public void LevelCompleteCountsAndSavesCoinsAndUnlocksTheNextLevel() {
		Win(1);
		Assert.True(Active("Arrow"));
		Assert.Contains("ad 2\nsound Popup\nsound LevelComplete\n", output.ToString());
		Assert.Equal("500", hud.LevelBaseCoins.text);
		Assert.Equal(1500, PlayerPrefs.GetInt(Constant.PlayerCoins));
		Assert.Equal(2, PlayerPrefs.GetInt(Constant.level));
		Assert.False(hud.rateUs.activeSelf);
	}

	/// <summary>
	/// Replaying a level already beaten leaves the saved level at 3.
	/// </summary>
	[Fact]
	public void MenuRereadsProgressSoTheLevelJustUnlockedUnlocksTheNextAndAReplayNothing() {
		Win(1);
		hud.OnHomePressed();
		Engine.Run(2);
		Win(2);
		Assert.Equal(3, PlayerPrefs.GetInt(Constant.level));
		hud.OnHomePressed();
		Engine.Run(2);
		Win(1);
		Assert.Equal(3, PlayerPrefs.GetInt(Constant.level));
	}

	/// <summary>
	/// Coins go 1000 + 1000 = 2000 after level 6 and 2000 + 2000 = 4000 after level 16; each level
	/// raises only its own mode's level.
	/// </summary>
	[Fact]
	public void MediumAndHighLevelsUnlockTheirOwnModeAndPayTheirBand() {
		// A small level left unfinished does not take the medium level's unlock.
		Play(1);
		hud.OnHomePressed();
		Engine.Run(2);
		Win(6);
		Assert.Equal(new[] { 1, 2, 1, 2000 }, Progress());
		hud.OnHomePressed();
		Engine.Run(2);
		Win(16);
		Assert.Equal(new[] { 1, 2, 2, 4000 }, Progress());
	}

	/// <summary>
	/// XP 100 plus PlayerCurrentXP 60 makes 160, at least MaxXP 150: level 3 becomes 4, XP restarts
	/// at 0 and MaxXP becomes 300.
	/// </summary>
	[Fact]
	public void EnoughXpLevelsUpAndCloseHidesTheDialog() {
		PlayerPrefs.SetFloat(Constant.XP, 100);
		PlayerPrefs.SetFloat(Constant.MaxXP, 150);
		PlayerPrefs.SetInt(Constant.PlayerLevel, 3);
		Constant.PlayerCurrentXP = 60;
		Win(1);
		Assert.True(hud.LevelupDialog.activeSelf);
		Assert.Equal("4", hud.PlayerLevel.text);
		Assert.Equal(new[] { 0f, 300f }, new[] { Constant.XP, Constant.MaxXP }.Select(PlayerPrefs.GetFloat));
		Assert.Equal(4, PlayerPrefs.GetInt(Constant.PlayerLevel));
		hud.CloseLevelUpDialog();
		Assert.False(hud.LevelupDialog.activeSelf);
	}

	/// <summary>
	/// 100 + 40 = 140 stays under 150, so it is saved unchanged.
	/// </summary>
	[Fact]
	public void XpBelowTheMaximumIsSavedWithoutALevelUp() {
		PlayerPrefs.SetFloat(Constant.XP, 100);
		PlayerPrefs.SetFloat(Constant.MaxXP, 150);
		Constant.PlayerCurrentXP = 40;
		Win(1);
		Assert.False(hud.LevelupDialog.activeSelf);
		Assert.Equal(140f, PlayerPrefs.GetFloat(Constant.XP));
	}

	/// <summary>
	/// One wreck scores 1, still under the saved high score of 2, which stays.
	/// </summary>
	[Fact]
	public void ScoreLevelCountsWrecksAndKeepsTheHighScore() {
		PlayerPrefs.SetInt(Constant.HighScore, 2);
		Play(13);
		Assert.True(hud.HighestScore.activeSelf && hud.CurrentScore.activeSelf);
		Assert.Equal("2", hud.HighScore.text);
		Hit("Enemy1");
		Assert.Equal(new[] { "1", "2" }, new[] { hud.CUrrentScore.text, hud.HighScore.text });
		// Past the record by less than the points added: the score itself is saved.
		hud.UpdateScore(3);
		Assert.Equal(new[] { "4", "4" }, new[] { hud.CUrrentScore.text, hud.HighScore.text });
		Assert.Equal(4, PlayerPrefs.GetInt(Constant.HighScore));
	}

	/// <summary>
	/// 50 damage gives a fill of 0.5, and 10 more bring smoke at 40 health; the last 41 wreck the
	/// car, shown by 1.9 s, with the fail dialog appearing between 1.9 and 2.1 s. Unlike an enemy,
	/// the player object remains.
	/// </summary>
	[Fact]
	public void PlayerHitFillsTheHealthBarSmokesAtFortyPercentAndFailsBelowZero() {
		Play(1);
		HealthScript player = Get<HealthScript>("Player");
		player.Damage(50);
		Assert.Equal(0.5f, hud.HealthBar.GetComponent<Image>().fillAmount);
		Assert.False(player.SmokeParticle.activeSelf);
		player.Damage(10);
		Assert.True(player.SmokeParticle.activeSelf);
		player.Damage(41);
		Assert.False(player.NotDestroyedObjects.activeSelf);
		Engine.Run(1.9f);
		Assert.True(player.destroyedObjects.activeSelf);
		Assert.False(hud.LevelFail.activeSelf);
		Engine.Run(0.2f);
		Assert.True(hud.LevelFail.activeSelf);
		Assert.Contains("ad 2\nsound Popup\nsound LevelFail\n", output.ToString());
		Engine.Run(2);
		Assert.True(Active("Player"));
	}

	/// <summary>
	/// Full health stays at 100; from 50 the repair gives 65, a fill of 0.65.
	/// </summary>
	[Fact]
	public void RepairAddsThirtyPercentButNeverPastFull() {
		Play(1);
		HealthScript player = Get<HealthScript>("Player");
		player.UpdateHealth();
		Assert.Equal(100f, player.currentHealth);
		player.Damage(50);
		player.UpdateHealth();
		Assert.Equal(65f, player.currentHealth);
		Assert.Equal(0.65f, hud.HealthBar.GetComponent<Image>().fillAmount);
	}

	[Fact]
	public void WatchedVideoBringsTheCarBackAtHalfHealthAndHidesTheFailDialog() {
		Play(1);
		HealthScript player = Get<HealthScript>("Player");
		player.Damage(101);
		Engine.Run(2.5f);
		Button button = hud.WatchVideoButton.GetComponent<Button>();
		hud.WatchVideoPressed();
		Assert.False(button.interactable);
		// The stub reports the video watched on this frame, when the button comes back and the car
		// returns.
		Engine.Frame();
		Assert.True(button.interactable);
		Assert.Equal(50f, player.currentHealth);
		Assert.Equal(0.5f, hud.HealthBar.GetComponent<Image>().fillAmount);
		Assert.True(player.NotDestroyedObjects.activeSelf && !player.destroyedObjects.activeSelf && !player.SmokeParticle.activeSelf);
		Engine.Run(1.1f);
		Assert.False(hud.LevelFail.activeSelf);
	}

	[Fact]
	public void RearViewSwapsTheMirrorButtonsAndTheBackCameraWithTheRadar() {
		Play(1);
		HealthScript player = Get<HealthScript>("Player");
		hud.OnBackCameraPressed();
		Assert.True(hud.BackMirrorButtonTransparent.activeSelf && player.BackCameraObject.activeSelf);
		Assert.False(hud.BackMirrorButton.activeSelf || player.GetComponent<RadarSystem>().enabled);
		hud.OnBackCameraPressed();
		Assert.True(hud.BackMirrorButton.activeSelf && player.GetComponent<RadarSystem>().enabled);
		Assert.False(hud.BackMirrorButtonTransparent.activeSelf || player.BackCameraObject.activeSelf);
		hud.BackMirrorButton.SetActive(false);
		hud.BackMirrorActive();
		Assert.True(hud.BackMirrorButton.activeSelf);
	}

	/// <summary>
	/// Winning level 3 with only level 1 saved as unlocked leaves the level at 1; RateUs saves the
	/// choice and opens the store link.
	/// </summary>
	[Fact]
	public void RateUsOnLevelThreeSavesTheChoiceAndOpensTheStore() {
		Win(3);
		Assert.Equal(1, PlayerPrefs.GetInt(Constant.level));
		Assert.True(hud.rateUs.activeSelf);
		hud.RateUs();
		Assert.False(hud.rateUs.activeSelf);
		Assert.True(Constant.GetRateUsStatus());
		Assert.Contains("open market://details?id=" + Constant.Package_Name, output.ToString());
	}

	/// <summary>
	/// With Later saved, finishing level 3 shows no dialog and opens no link.
	/// </summary>
	[Fact]
	public void RateUsLaterSavesTheChoiceSoLevelThreeAsksNoMore() {
		Play(3);
		hud.rateUs.SetActive(true);
		hud.RateUsLater();
		Assert.False(hud.rateUs.activeSelf);
		Assert.True(Constant.GetRateUsStatus());
		Finish(3);
		Assert.False(hud.rateUs.activeSelf);
		Assert.DoesNotContain("open ", output.ToString());
	}

	[Fact]
	public void RestartHomeAndNextGoThroughTheLoadingScreen() {
		Play(1);
		hud.OnPausePressed();
		hud.OnRestartPressed();
		Engine.Run(0.1f);
		Assert.Equal(Constant.LoadingScreen, Application.loadedLevelName);
		Engine.Run(1.5f);
		Assert.True(Active("LevelPrefab1(Clone)"));
		// hud still holds the Canvas of the scene before the restart, so the current one is
		// fetched by name.
		Get<GamePlayHud>("Canvas").OnHomePressed();
		Engine.Run(2);
		Assert.Equal(Constant.HomeScreen, Application.loadedLevelName);
		Assert.False(Active("LevelSelection"));
		Play(1);
		hud.OnNextPressed();
		Engine.Run(2);
		Assert.True(Active("LevelSelection"));
		Assert.False(Constant.Isnext);
	}
}
