/*
 * On wake, copies three saved level counters from PlayerPrefs into Constant and, if Isnext is set,
 * clears it and shows level selection.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour {
	public GameObject LevelSelection;
	// Use this for initialization
	void Awake () {
		Constant.currentLevel = PlayerPrefs.GetInt(Constant.level);
		Constant.E2currentLevel = PlayerPrefs.GetInt(Constant.E2level);
		Constant.E3currentLevel = PlayerPrefs.GetInt(Constant.E3level);
		if (Constant.Isnext) {
			Constant.Isnext = false;
			LevelSelection.SetActive(true);
		}
	}

	public void loadGameplayScene() {
		// The loading screen loads whatever CurrentScene holds, so it is set before switching.
		Constant.CurrentScene = Constant.GameplayScreen;
		Application.LoadLevel(Constant.LoadingScreen);
	}
}
