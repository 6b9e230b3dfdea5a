// The rest of Unity's part: builds each scene in code, as the scene would hold it, and runs frames on typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reads one command per input line until input ends; the private builders, registered as Engine
/// scenes, create each object and set the script fields by hand.
/// </summary>
public static class Host {
	/// <summary>
	/// Set by Boot just before Engine.Load runs Splash, the only builder that reads it.
	/// </summary>
	static bool cleardata;

	public static void Main(string[] args) {
		// Must come first: it loads an earlier run's values and names the file that every later
		// PlayerPrefs change is written to.
		PlayerPrefs.Open("PlayerPrefs.txt");
		Boot(args.Contains("--clear"));
		string line;
		while ((line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			try {
				Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception e) {
				// A missing argument, an unparsable number or an exception from a called script is
				// printed as one error line, and reading goes on.
				Console.WriteLine("error: " + e.Message);
			}
		}
	}

	// Starts the first scene.
	public static void Boot(bool clear) {
		cleardata = clear;
		// Reset destroys every object, kept ones too, and clears pending frame work, so Boot can
		// run again on a live engine, as the tests do.
		Engine.Reset();
		Engine.Scenes["Splash"] = Splash;
		Engine.Scenes[Constant.HomeScreen] = Menu;
		Engine.Scenes[Constant.LoadingScreen] = () => Add("Loading").AddComponent<LoadingScreenScript>();
		Engine.Scenes[Constant.GameplayScreen] = Gameplay;
		Engine.Load("Splash");
	}

	public static GameObject Find(string name) {
		// Inactive objects are never found; with repeated names the first created wins, and no
		// match gives null.
		return Engine.Objects.Find(g => g.activeSelf && g.name == name);
	}

	static void Command(string[] words) {
		switch (words.FirstOrDefault()) {
		case null:
			break;
		case "wait":
			// Runs Math.Round(seconds / 0.02) frames: "wait 1" runs 50, and a wait under half a
			// frame runs none.
			Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			break;
		case "key":
			Engine.Press(Enum.Parse<KeyCode>(words[1]));
			Engine.Frame();
			break;
		case "call":
			// E.g. "call Level3 OnPlayPressed"; numbers after the method name are parsed as floats
			// and converted in Call.
			Call(words[1], words[2], words.Skip(3).Select(w => (object)float.Parse(w, CultureInfo.InvariantCulture)).ToArray());
			break;
		case "show":
			Show();
			break;
		default:
			Console.WriteLine("unknown command " + words[0]);
			break;
		}
	}

	// As a Unity button calls a method by name on a live object.
	static void Call(string name, string method, object[] args) {
		GameObject g = Find(name);
		if (!g) {
			Console.WriteLine("no object " + name);
			return;
		}
		foreach (Component c in g.components) {
			// Components are tried in order, Transform first, and on each the first public method
			// with that name and argument count is taken; same-count overloads aren't told apart.
			MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			if (m != null) {
				ParameterInfo[] p = m.GetParameters();
				// An int parameter gets the float rounded half to even, so 2.5 becomes 2;
				// DoNotWrapExceptions lets Main print the script's own message rather than the
				// reflection wrapper's.
				m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args.Select((a, i) => Convert.ChangeType(a, p[i].ParameterType)).ToArray(), null);
				return;
			}
		}
		Console.WriteLine("no method " + method + " on " + name);
	}

	static void Show() {
		Console.WriteLine("scene " + Application.loadedLevelName + ", time scale " + Time.timeScale + ", skybox " + (RenderSettings.skybox ? RenderSettings.skybox.name : "none"));
		foreach (GameObject g in Engine.Objects.Where(o => o.activeSelf)) {
			Text text = g.GetComponent<Text>();
			Image image = g.GetComponent<Image>();
			HealthScript health = g.GetComponent<HealthScript>();
			// Parts appear only for components the object has; the scale appears only when z is
			// not 1, the Transform default.
			Console.WriteLine("  " + g.name + (text ? " \"" + text.text + "\"" : "") + (image ? " fill " + image.fillAmount : "")
				+ (g.transform.localScale.z != 1 ? " scale " + g.transform.localScale.z : "") + (health ? " health " + health.currentHealth : ""));
		}
		if (File.Exists(PlayerPrefs.FileName)) {
			foreach (string pref in File.ReadAllLines(PlayerPrefs.FileName)) {
				Console.WriteLine("  pref " + pref);
			}
		}
	}

	static GameObject Add(string name, string tag = "Untagged", bool active = true) {
		GameObject g = new GameObject(name) { tag = tag };
		// Deactivating before the scene's wake pass delays Awake and OnEnable until a script first
		// activates the object.
		g.SetActive(active);
		return g;
	}

	// GameState, kept across scenes, on the object tagged Sound with the game's sounds (only named).
	static void Splash() {
		GameObject g = Add("GameState", "Sound");
		g.AddComponent<GameState>().Cleardata = cleardata;
		string[] names = { "Click", "LevelComplete", "LevelFail" };
		// Only indices 0-2, 11, 38 and 44 get names, the rest Sound<i>; Play prints the name, e.g.
		// "sound Popup" for index 11.
		g.AddComponent<SoundManager>().Sounds = Enumerable.Range(0, 45).Select(i => {
			AudioSource s = g.AddComponent<AudioSource>();
			s.name = i < 3 ? names[i] : i == 11 ? "Popup" : i == 38 ? "Button" : i == 44 ? "Garage" : "Sound" + i;
			return s;
		}).ToArray();
	}

	// Levels 1-5 are small, 6-15 medium, 16-20 high, as ShowLevelComplete's unlocks count them.
	static void Menu() {
		MainMenuScript menu = Add("MainMenu").AddComponent<MainMenuScript>();
		menu.LevelSelection = Add("LevelSelection", active: false);
		for (int i = 1; i <= 20; i++) {
			LevelButtonController button = Add("Level" + i).AddComponent<LevelButtonController>();
			button.level = button.LevelNumber = i;
			button.IsSmallLevel = i <= 5;
			button.IsMediumLevel = i > 5 && i <= 15;
			button.IsHighLevel = i > 15;
			button.menu = menu;
		}
	}

	static void Gameplay() {
		GamePlayHud hud = Add("Canvas", "Menu").AddComponent<GamePlayHud>();
		// Dialogs start hidden; a Text on the dialog's own object lets show print its text beside
		// its name.
		hud.Objectivedialog = Add("ObjectiveDialog", active: false);
		hud.Objective = hud.Objectivedialog.AddComponent<Text>();
		hud.PauseDialog = Add("PauseDialog", active: false);
		hud.LevelComplete = Add("LevelComplete", active: false);
		hud.LevelBaseCoins = hud.LevelComplete.AddComponent<Text>();
		hud.LevelFail = Add("LevelFail", active: false);
		hud.rateUs = Add("RateUs", active: false);
		hud.LevelupDialog = Add("LevelUpDialog", active: false);
		hud.PlayerLevel = hud.LevelupDialog.AddComponent<Text>();
		hud.HighestScore = Add("HighestScore", active: false);
		hud.HighScore = hud.HighestScore.AddComponent<Text>();
		hud.CurrentScore = Add("CurrentScore", active: false);
		hud.CUrrentScore = hud.CurrentScore.AddComponent<Text>();
		hud.HealthBar = Add("HealthBar");
		hud.HealthBar.AddComponent<Image>();
		hud.WatchVideoButton = Add("WatchVideo");
		hud.WatchVideoButton.AddComponent<Button>();
		hud.BackMirrorButton = Add("BackMirror");
		hud.BackMirrorButtonTransparent = Add("BackMirrorTransparent", active: false);
		hud.GameplayMusic = Add("GameplayMusic");
		hud.GameplayMusic.AddComponent<AudioSource>().name = "GameplayMusic";
		hud.DaySkyBox = new Material { name = "Day" };
		hud.NightSkyBox = new Material { name = "Night" };
		Add("MainCamera", "MainCamera");

		GameObject player = Add("Player", "Player");
		Car(player).BackCameraObject = Add("BackCamera", active: false);
		player.AddComponent<RadarSystem>();
		GameObject[] wave2 = new GameObject[2];
		for (int i = 1; i <= 4; i++) {
			// Enemy1 and Enemy2 start active; Enemy3 and Enemy4 start inactive and fill wave2, i =
			// 3 going to slot 0.
			GameObject enemy = Add("Enemy" + i, "Enemy", i <= 2);
			HealthScript health = Car(enemy);
			health.HealthBar = Add(enemy.name + "Bar");
			health.Wheel = Add(enemy.name + "Wheel");
			enemy.AddComponent<RCC_CarControllerV3>();
			enemy.AddComponent<RCC_AICarController>();
			enemy.AddComponent<EnemyDamage>();
			if (i > 2) {
				wave2[i - 3] = enemy;
			}
		}

		GameObject garage = Add("GarageCamera", active: false);
		Animation garageAnimation = garage.AddComponent<Animation>();
		GameObject carAnimation = Add("CarAnimation", active: false);
		Add("Door", "Door");
		WirlPoolLevelController whirlpool = Add("Env", "Env").AddComponent<WirlPoolLevelController>();
		whirlpool.Arrow1 = Add("Arrow1", active: false);
		whirlpool.Arrow2 = Add("Arrow2", active: false);
		whirlpool.ArenaWayPoints = Add("ArenaWayPoints");
		whirlpool.WhirlPoolWayPoints = Add("WhirlPoolWayPoints", active: false);
		GameObject arrow = Add("Arrow", active: false);

		LevelLoader loader = Add("LevelLoader").AddComponent<LevelLoader>();
		loader.levelsArray = new Transform[20];
		for (int i = 1; i <= 20; i++) {
			// Prefabs stay inactive; Instantiate gives an active copy such as LevelPrefab7(Clone),
			// and level i sits at index i - 1.
			LevelBaseTask task = Add("LevelPrefab" + i, active: false).AddComponent<LevelBaseTask>();
			task.EnemyWaves = 2;
			task.WaveTask = new[] { 2, 2 };
			task.GarageCamera = garage;
			task.GarageCameraAnimation = garageAnimation;
			task.CarAnimation = new[] { carAnimation };
			task.carsWave2 = wave2;
			task.Arrow = arrow;
			loader.levelsArray[i - 1] = task.transform;
		}
	}

	/// <summary>
	/// Gives a car 100 health and parts named after it (Enemy1Body, Enemy1Wreck, Enemy1Smoke); only
	/// the body starts active.
	/// </summary>
	static HealthScript Car(GameObject car) {
		HealthScript health = car.AddComponent<HealthScript>();
		health.startingHealth = 100;
		health.NotDestroyedObjects = Add(car.name + "Body");
		health.destroyedObjects = Add(car.name + "Wreck", active: false);
		health.SmokeParticle = Add(car.name + "Smoke", active: false);
		return health;
	}
}
