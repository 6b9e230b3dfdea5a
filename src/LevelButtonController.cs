/*
 * A level-select button. On play it records the chosen level and mode in Constant, then hands off
 * to the menu to load gameplay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelButtonController : MonoBehaviour {
	public int level = 1;
	public int LevelNumber;
	public Text LevelText;
	public bool IsSmallLevel;
	public bool IsMediumLevel;
	public bool IsHighLevel;
	public MainMenuScript menu;
	// Use this for initialization
	void Start () {
		
		refreshLevel();
	}
	
	/// <summary>
	/// Empty bodies, so refreshing changes nothing on screen.
	/// </summary>
	public void refreshLevel() {
		if(IsSmallLevel && Constant.currentLevel >= level){

		}
		if(IsMediumLevel ){

		}
		if(IsHighLevel){

		}
	}

	public void OnPlayPressed() {
		GameObject.FindGameObjectWithTag("Sound").GetComponent<SoundManager>().PlaySound(0);
		// All mode flags are cleared first, so one left over from an earlier selection cannot
		// carry into the level-complete unlock.
		Constant.IsMode1=Constant.IsMode2=Constant.IsMode3=false;
		if(IsSmallLevel){
			Constant.Selected_Level=level;
			Constant.IsMode1=true;
		}
		if(IsMediumLevel){
			Constant.Selected_Level=level;
			Constant.IsMode2=true;
		}
		if(IsHighLevel){
			Constant.Selected_Level=level;
			Constant.IsMode3=true;
		}
		menu.loadGameplayScene();
	}
}
