/*
 * Bootstraps saved progress once at launch. It can optionally wipe PlayerPrefs, seeds the three
 * level counters and starting coins on first run, loads them into Constant, then survives scene
 * loads and moves on to the home scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameState : MonoBehaviour {
	public bool Cleardata;
	// Use this for initialization
	void Awake() {
		if (Cleardata) {
			PlayerPrefs.DeleteAll();
		}
		// GetInt returns 0 for a missing key, so a currentLevel of 0 marks a first run, and all
		// three counters start at 1 with 1000 coins.
		Constant.currentLevel = PlayerPrefs.GetInt(Constant.level);
		Constant.E2currentLevel = PlayerPrefs.GetInt(Constant.E2level);
		Constant.E3currentLevel = PlayerPrefs.GetInt(Constant.E3level);
		if (Constant.currentLevel == 0) {
			PlayerPrefs.SetInt(Constant.level, 1);
			PlayerPrefs.SetInt(Constant.E2level, 1);
			PlayerPrefs.SetInt(Constant.E3level, 1);
			Constant.E2currentLevel = PlayerPrefs.GetInt(Constant.E2level);
			Constant.E3currentLevel = PlayerPrefs.GetInt(Constant.E3level);
			Constant.currentLevel = PlayerPrefs.GetInt(Constant.level);
			PlayerPrefs.SetInt (Constant.PlayerCoins, 1000);
		}
		// Example: a stored level of 7 gives 7 % 5 = 2.
		Constant.NumberOfLevelUnlock = PlayerPrefs.GetInt(Constant.level) % 5;
	}
    /// <summary>
    /// Waits 0.1 seconds before loading the home scene. This object is kept across loads.
    /// </summary>
    void Start () {
		StartCoroutine(LoadMenuScene());
		DontDestroyOnLoad(this.gameObject);
	}

	IEnumerator LoadMenuScene() {
		yield return new WaitForSeconds(0.1f);
		Application.LoadLevel(Constant.HomeScreen);
	}
	// Update is called once per frame
	void Update () {
	}

	void OnApplicationQuit() {
	}
}
