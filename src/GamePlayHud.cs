/*
 * Runs the in-race HUD and its dialogs. Awake sets the level's skybox and objective text. Start
 * finds the shared sound manager and player by tag. During play, HealthScript and LevelBaseTask
 * call in to update health and score and to open the fail and complete dialogs. Completion pays
 * coins, adds XP and unlocks the next level. Pausing, the dialogs and the rewarded-video respawn
 * all work through Time.timeScale and the persistent values in PlayerPrefs and the static Constant
 * fields.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
public class GamePlayHud : MonoBehaviour {
	public Text LevelBaseCoins;
	public GameObject HighestScore;
	public GameObject CurrentScore;
	public Text HighScore;
	public Text CUrrentScore;
	/// <summary>
	/// Copied from Constant.Selected_Level in Awake. Used for the coin tiers, the rate prompt and
	/// the unlock checks when the level ends.
	/// </summary>
	int SelectedLevel;
	public GameObject WatchVideoButton;
	public GameObject BackMirrorButton;
	public GameObject BackMirrorButtonTransparent;
	/// <summary>
	/// Tracks which of the two back-mirror buttons is showing, so each press swaps them.
	/// </summary>
	bool isBackMirror;
	public GameObject HealthBar;
	public GameObject PauseDialog;
	public GameObject LevelComplete;
	public GameObject LevelFail;
	public GameObject rateUs;
	public GameObject MainCamera;
	public GameObject AnimCamera;
	public GameObject Objectivedialog;
	public Text Objective;
	public GameObject LevelupDialog;
	public Text PlayerLevel;
	/// <summary>
	/// Holds the level-complete state.
	/// </summary>
	bool isLevelComplete;
	/// <summary>
	/// Found by the "Sound" tag in Start, so methods that play sounds need Start to have run first.
	/// </summary>
	GameObject SoundManager;
	public GameObject GameplayMusic;
	public GameObject Crod1Sound;
	public GameObject Crod2Sound;
	public GameObject Crod3Sound;
	public GameObject Crod4Sound;
	public Material DaySkyBox;
	public Material NightSkyBox;

	GameObject Player;
	/// <summary>
	/// Set once the objective dialog is closed. Until then Escape does not open the pause dialog.
	/// </summary>
	bool isCloseObjective ;
	/// <summary>
	/// True while the pause dialog was opened with Escape, so the next Escape closes it.
	/// </summary>
	bool isClosePauseDialog ;
	public GameObject PlayerControls;
	public GameObject CarControls;
	public GameObject ThirdPersonPlayer;
	public GameObject StaticPlayer;
	/// <summary>
	/// Score earned this run. It starts at zero and only UpdateScore changes it.
	/// </summary>
	int localscore;
    /// <summary>
    /// Shows the objective in Awake, so the dialog is up before the first frame. Time.timeScale is
    /// reset to 1 in case a previous scene left it near zero.
    /// </summary>
    void Awake() {	
		SelectedLevel = Constant.Selected_Level;
		Time.timeScale = 1f;
		ShowObjective();
	}
    /// <summary>
    /// The rewarded-video handler is subscribed only while this component is enabled, so a disabled
    /// or destroyed HUD gets no callback.
    /// </summary>
    void OnEnable()
    {
        ConsoliAds.onRewardedVideoAdCompletedEvent += onRewardedVideoCompleted;
    }
    void OnDisable()
    {
        ConsoliAds.onRewardedVideoAdCompletedEvent -= onRewardedVideoCompleted;
    }
    public void BackMirrorActive()
    {
        BackMirrorButton.SetActive(true);
    }
	/// <summary>
	/// Levels 2 and 4 get the night skybox and every other level from 1 to 20 gets the day one. Any
	/// value outside 1 to 20 leaves the skybox unchanged and the objective dialog hidden, so
	/// isCloseObjective stays false and Escape never pauses.
	/// </summary>
	void ShowObjective() {
		if(Constant.Selected_Level==1){
			RenderSettings.skybox=DaySkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl1;
		}
		else if(Constant.Selected_Level==2){
        
			RenderSettings.skybox=NightSkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl2;
		}
		else if(Constant.Selected_Level==3){
			
			RenderSettings.skybox=DaySkyBox;
			
		Objectivedialog.SetActive(true);
		Objective.text=Constant.ObjectiveLvl3;
		}
		else if(Constant.Selected_Level==4){
			RenderSettings.skybox=NightSkyBox;
				Objectivedialog.SetActive(true);
				Objective.text=Constant.ObjectiveLvl4;
		}
		else if(Constant.Selected_Level==5){
			RenderSettings.skybox=DaySkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl5;
		}
		else if(Constant.Selected_Level==6){
			RenderSettings.skybox=DaySkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl6;
		}
		else if(Constant.Selected_Level==7){
			RenderSettings.skybox=DaySkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl7;
		}
		else if(Constant.Selected_Level==8){
			RenderSettings.skybox=DaySkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl8;
		}
		else if(Constant.Selected_Level==9){
			RenderSettings.skybox=DaySkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl9;
		}
		else if(Constant.Selected_Level==10){
			RenderSettings.skybox=DaySkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl10;
		}
		else if(Constant.Selected_Level==11){
			RenderSettings.skybox=DaySkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl11;
		}
		else if(Constant.Selected_Level==12){
			RenderSettings.skybox=DaySkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl12;
		}
		else if(Constant.Selected_Level==13){
			RenderSettings.skybox=DaySkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl13;
		}
		else if(Constant.Selected_Level==14){
			RenderSettings.skybox=DaySkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl14;
		}
		else if(Constant.Selected_Level==15){
			RenderSettings.skybox=DaySkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl15;
		}
		else if(Constant.Selected_Level==16){
			RenderSettings.skybox=DaySkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl16;
		}
		else if(Constant.Selected_Level==17){
			RenderSettings.skybox=DaySkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl17;
		}
		else if(Constant.Selected_Level==18){
			RenderSettings.skybox=DaySkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl18;
		}
		else if(Constant.Selected_Level==19){
			RenderSettings.skybox=DaySkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl19;
		}
		else if(Constant.Selected_Level==20){
			RenderSettings.skybox=DaySkyBox;
			Objectivedialog.SetActive(true);
			Objective.text=Constant.ObjectiveLvl20;
		}
	}
	/// <summary>
	/// Closing the objective turns on the Escape pause and puts time back to normal speed. This is
	/// also how play resumes after showWhirlPoolObjectiveDialog nearly froze it.
	/// </summary>
	public void CloseObjectiveDialog(){
		isCloseObjective=true;
		
		SoundManager.GetComponent<SoundManager>().PlaySound(11);
		SoundManager.GetComponent<SoundManager>().PlaySound(0);
		Time.timeScale=1f;
		Objectivedialog.SetActive(false);
		
	}
	// Use this for initialization
	void Start () {
	    // Music plays when Constant.GetMusicStatus() returns false and stops when it returns true.
	    PlayerPrefs.SetInt("ChartBoastPart",1);
		SoundManager = GameObject.FindGameObjectWithTag("Sound");
		Player=GameObject.FindGameObjectWithTag("Player");
		if(!Constant.GetMusicStatus())
		GameplayMusic.GetComponent<AudioSource>().Play();
		else
			GameplayMusic.GetComponent<AudioSource>().Stop();
		// Only level 13 shows the score panels, and only level 13 has HealthScript send score. The
		// stored best score is shown, with the current score starting at "0".
		if(Constant.Selected_Level==13){
			HighestScore.SetActive(true);
			CurrentScore.SetActive(true);
			HighScore.text=PlayerPrefs.GetInt(Constant.HighScore).ToString();
			CUrrentScore.text="0";
		}
	}

	/// <summary>
	/// Adds to the run score and writes a new best score to PlayerPrefs as soon as it is passed.
	/// Example: best 12, localscore 12, UpdateScore(1) gives 13, so 13 is saved and shown.
	/// </summary>
	public void UpdateScore(int score){

		localscore=localscore+score;
		CUrrentScore.text=localscore.ToString();
		if (localscore>PlayerPrefs.GetInt(Constant.HighScore)){
			PlayerPrefs.SetInt(Constant.HighScore,localscore);
			HighScore.text=PlayerPrefs.GetInt(Constant.HighScore).ToString();
		
		}

	}
	// Update is called once per frame
	void Update () {
		// Escape acts only after the objective is closed. The first press pauses through
		// OnPausePressed and the second closes the dialog directly. The resume button does not
		// clear isClosePauseDialog.
		if(Input.GetKeyDown(KeyCode.Escape) && isCloseObjective){
			if(!isClosePauseDialog){
				OnPausePressed();
				isClosePauseDialog=true;
			}
			else{
				isClosePauseDialog=false;
				Time.timeScale=1f;
				PauseDialog.SetActive(false);
			}
		}
	}
	/// <summary>
	/// health is the fraction from HealthScript (current over starting health), used straight as
	/// the Image fill amount.
	/// </summary>
	public void UpdateHealth(float health){
		HealthBar.GetComponent<Image>().fillAmount=health;
	}

	/// <summary>
	/// Adds the XP earned this run (Constant.PlayerCurrentXP) to the stored total and compares it
	/// with the stored threshold. On reaching it, the level goes up by one, the threshold rises by
	/// 150 and the XP goes to 0, dropping any surplus. Example: stored 80, earned 50, threshold 100
	/// gives 130 ≥ 100, so XP becomes 0, the threshold 250 and the level +1.
	/// </summary>
	void ShowLevelUp(){
		Constant.CurrentXP=PlayerPrefs.GetFloat(Constant.XP);
		PlayerPrefs.SetFloat(Constant.XP,Constant.PlayerCurrentXP+Constant.CurrentXP);
		Constant.CurrentXP=PlayerPrefs.GetFloat(Constant.XP);
		Constant.MaxXp=PlayerPrefs.GetFloat(Constant.MaxXP);
		Constant.Playerlevel=PlayerPrefs.GetInt(Constant.PlayerLevel);
		if(Constant.CurrentXP>=Constant.MaxXp){
			LevelupDialog.SetActive(true);
			// This first shows the old level. It is overwritten below with the new level.
			PlayerLevel.text=Constant.Playerlevel.ToString();
			Constant.CurrentXP=0;
			Constant.PlayerCurrentXP=0;
			Constant.MaxXp=Constant.MaxXp+150;
			Constant.Playerlevel=Constant.Playerlevel+1;
			PlayerLevel.text=Constant.Playerlevel.ToString();
			PlayerPrefs.SetFloat(Constant.MaxXP,Constant.MaxXp);
			PlayerPrefs.SetFloat(Constant.XP,Constant.CurrentXP);
			PlayerPrefs.SetInt(Constant.PlayerLevel,Constant.Playerlevel);
		}
		else{
			// No level-up: the run's XP is cleared so it is not added twice, and the values just
			// read are written back.
			Constant.PlayerCurrentXP=0;
		    LevelupDialog.SetActive(false);

			PlayerPrefs.SetFloat(Constant.MaxXP,Constant.MaxXp);
			PlayerPrefs.SetFloat(Constant.XP,Constant.CurrentXP);

			PlayerPrefs.SetInt(Constant.PlayerLevel,Constant.Playerlevel);
		}
	}
	public void CloseLevelUpDialog(){
		SoundManager.GetComponent<SoundManager>().PlaySound(0);
		LevelupDialog.SetActive(false);
	}

	public void showWhirlPoolObjectiveDialog(){
		Objectivedialog.SetActive(true);
		Objective.text="You've eliminated all your opponents. Now let's move ahead to the Whirlpoo";
		// 0.0001 nearly stops scaled time without setting it to zero. Scaled waits, such as the
		// coroutines' WaitForSeconds, barely advance until CloseObjectiveDialog puts the speed
		// back to 1.
		Time.timeScale=0.0001f;
	}

	public void ShowLevelCompleteDialog() {
		StartCoroutine(ShowLevelComplete());
	}
	/// <summary>
	/// Waits 3 seconds before the ad, sounds and dialog, then pays coins and XP. The unlock writes
	/// run last.
	/// </summary>
	IEnumerator ShowLevelComplete() {
		yield return new WaitForSeconds(3f);
		showAdsOnSomeEvent(2);
        SoundManager.GetComponent<SoundManager>().PlaySound(11);
        SoundManager.GetComponent<SoundManager>().PlaySound(1);
		// The rate prompt appears only after level 3, and only until RateUs or RateUsLater records
		// a status.
		if(SelectedLevel==3 && !Constant.GetRateUsStatus()){
			rateUs.SetActive(true);
		}

		LevelComplete.SetActive(true);
		ShowCoins();
		ShowLevelUp();
		// Only one mode flag is handled, and it is then cleared so a second call cannot unlock
		// twice. The next level is unlocked only when the level just beaten is the highest one
		// unlocked. Mode 2 levels are offset by 5 and mode 3 levels by 15. Example: E2currentLevel
		// 1 matches SelectedLevel 6.
		if(Constant.IsMode1){
			Constant.IsMode1=false;
			if(Constant.currentLevel==SelectedLevel){
				PlayerPrefs.SetInt(Constant.level, Constant.currentLevel+1);
			}
		}
		else if(Constant.IsMode2){
			Constant.IsMode2=false;
			if(Constant.E2currentLevel+5==SelectedLevel){
				PlayerPrefs.SetInt(Constant.E2level, Constant.E2currentLevel+1);
			}
		}
		else if(Constant.IsMode3){
			Constant.IsMode3=false;
			if(Constant.E3currentLevel+15==SelectedLevel){
				PlayerPrefs.SetInt(Constant.E3level, Constant.E3currentLevel+1);
			}
		}
	}

	/// <summary>
	/// Coin reward by level band: 1–5 gives 500, 6–8 gives 1000, 9–10 gives 1500, and 11–20 gives
	/// 2000. A level outside 1–20 gets no reward. The animation and the saved total use the same
	/// amount.
	/// </summary>
	void ShowCoins() {
		
		if(SelectedLevel<=5){
			showCountAnimation(500,LevelBaseCoins);
			PlayerPrefs.SetInt(Constant.PlayerCoins, PlayerPrefs.GetInt(Constant.PlayerCoins)+500);
		}
		if(SelectedLevel>=6 && SelectedLevel<=8){
			showCountAnimation(1000,LevelBaseCoins);
			PlayerPrefs.SetInt(Constant.PlayerCoins, PlayerPrefs.GetInt(Constant.PlayerCoins)+1000);
		}
		if(SelectedLevel>=9 && SelectedLevel<=10){
			showCountAnimation(1500,LevelBaseCoins);
			PlayerPrefs.SetInt(Constant.PlayerCoins, PlayerPrefs.GetInt(Constant.PlayerCoins)+1500);
		}
		if(SelectedLevel>=11 && SelectedLevel<=15){
			showCountAnimation(2000,LevelBaseCoins);
			PlayerPrefs.SetInt(Constant.PlayerCoins, PlayerPrefs.GetInt(Constant.PlayerCoins)+2000);
		}
		if(SelectedLevel>=16 && SelectedLevel<=20){
			showCountAnimation(2000,LevelBaseCoins);
			PlayerPrefs.SetInt(Constant.PlayerCoins, PlayerPrefs.GetInt(Constant.PlayerCoins)+2000);
		}
	}


	void showCountAnimation(int pMaxLimit,Text pTxt) {
		StartCoroutine(showCountDigitAnimation(pMaxLimit,pTxt));
	}
	/// <summary>
	/// Slides the text in, blinks an underscore, then counts up by 10 every 0.01 seconds. Example:
	/// for 500 it shows 1, 11, … 491, and the loop ends at z = 501, so the exact 500 is then shown.
	/// After the loop z is always past the limit, so the final value always appears.
	/// </summary>
	IEnumerator showCountDigitAnimation(int pMaxLimit,Text pTxt) {
		iTween.MoveFrom(pTxt.gameObject,iTween.Hash("x",0f,"time",1f));
		yield return new WaitForSeconds(2f);
		pTxt.text = "_";
		yield return new WaitForSeconds(.1f);
		pTxt.text = " ";
		yield return new WaitForSeconds(.1f);
		pTxt.text = "_";
		yield return new WaitForSeconds(.1f);
		pTxt.text = " ";
		yield return new WaitForSeconds(.1f);
		pTxt.text = string.Empty;
		int z=1;
		while (z<=pMaxLimit) {
			yield return new WaitForSeconds(0.01f);
			pTxt.text = z.ToString();
			z=z+10;
		}
		if(z>=pMaxLimit){
			pTxt.text = pMaxLimit.ToString();
		}
		
	}

	

	public void ShowFailedDialog() {
		StartCoroutine(ShowDialog());
	}
	/// <summary>
	/// Waits 2 seconds after the player's car is destroyed before the ad, dialog and fail sound.
	/// </summary>
	IEnumerator ShowDialog() {
		yield return new WaitForSeconds(2f);
		showAdsOnSomeEvent(2);
		LevelFail.SetActive(true);

		SoundManager.GetComponent<SoundManager>().PlaySound(11);
        SoundManager.GetComponent<SoundManager>().PlaySound(2);
	}

	/// <summary>
	/// Resets this run's XP and normal time. It stores the target scene in Constant.CurrentScene
	/// before loading the loading screen.
	/// </summary>
	public void OnRestartPressed() {
		SoundManager.GetComponent<SoundManager>().PlaySound(38);
		SoundManager.GetComponent<SoundManager>().PlaySound(11);
		SoundManager.GetComponent<SoundManager>().PlaySound(0);
		Constant.PlayerCurrentXP = 0;
		Time.timeScale=1f;
		PauseDialog.SetActive(false);
		Constant.CurrentScene = Constant.GameplayScreen;
		Application.LoadLevel(Constant.LoadingScreen);
	}
	public void OnHomePressed() {
		SoundManager.GetComponent<SoundManager>().PlaySound(11);
		SoundManager.GetComponent<SoundManager>().PlaySound(38);
		SoundManager.GetComponent<SoundManager>().PlaySound(0);
		Constant.PlayerCurrentXP = 0;
		Time.timeScale=1f;
		PauseDialog.SetActive(false);
		Constant.CurrentScene = Constant.HomeScreen;
		Application.LoadLevel(Constant.LoadingScreen);
	}

	/// <summary>
	/// Sets Constant.Isnext and goes through the loading screen to the home screen, not to a
	/// gameplay scene.
	/// </summary>
	public void OnNextPressed() {
		SoundManager.GetComponent<SoundManager>().PlaySound(11);
		SoundManager.GetComponent<SoundManager>().PlaySound(38);
		SoundManager.GetComponent<SoundManager>().PlaySound(0);
		Constant.Isnext=true;
		Constant.PlayerCurrentXP=0;
		Constant.CurrentScene = Constant.HomeScreen;
			Application.LoadLevel(Constant.LoadingScreen);
	}

	/// <summary>
	/// Passes ad ID 3 here, while the level-end dialogs pass 2. Pausing uses the same near-zero
	/// time scale as the whirlpool objective.
	/// </summary>
	public void OnPausePressed() {
		showAdsOnSomeEvent(3);
		SoundManager.GetComponent<SoundManager>().PlaySound(11);
		SoundManager.GetComponent<SoundManager>().PlaySound(38);
		SoundManager.GetComponent<SoundManager>().PlaySound(0);
		Time.timeScale=0.0001f;
		 PauseDialog.SetActive(true);
	}

	public void OnResumePressed() {
		SoundManager.GetComponent<SoundManager>().PlaySound(11);
		SoundManager.GetComponent<SoundManager>().PlaySound(38);
		SoundManager.GetComponent<SoundManager>().PlaySound(0);
		Time.timeScale=1f;
		PauseDialog.SetActive(false);
	}

	public void OnBackPressed() {
	}
	/// <summary>
	/// Does nothing unless a "Player" object was found in Start. Toggles the player's back camera
	/// and swaps the solid and transparent mirror buttons in step with it.
	/// </summary>
	public void OnBackCameraPressed(){
		if (Player){
			Player.GetComponent<HealthScript>().OnBackCamera();
			if(!isBackMirror){
				BackMirrorButton.SetActive(false);
				BackMirrorButtonTransparent.SetActive(true);
				isBackMirror=true;
			}
			else{
				BackMirrorButton.SetActive(true);
				BackMirrorButtonTransparent.SetActive(false);
				isBackMirror=false;
			}
		}
	}
	public void RateUs() {
		SoundManager.GetComponent<SoundManager>().PlaySound(11);
		SoundManager.GetComponent<SoundManager>().PlaySound(38);
		SoundManager.GetComponent<SoundManager>().PlaySound(0);
		rateUs.SetActive(false);
		Constant.SetRateUsStatus(true);
		Application.OpenURL("market://details?id="+ Constant.Package_Name);
	}

	public void RateUsLater() {
		SoundManager.GetComponent<SoundManager>().PlaySound(11);
		SoundManager.GetComponent<SoundManager>().PlaySound(38);
		SoundManager.GetComponent<SoundManager>().PlaySound(0);
		rateUs.SetActive(false);
		Constant.SetRateUsStatus(true) ;
	}

    void showAdsOnSomeEvent(int adID)
    {
		ConsoliGSSUtills.showAd(adID);

    }

	/// <summary>
	/// The button stays disabled until the completion event arrives, so only one video is requested
	/// at a time.
	/// </summary>
	public void WatchVideoPressed() {
		ConsoliGSSUtills.showRewardedVideo();
		WatchVideoButton.GetComponent<Button>().interactable = false;
	}
    /// <summary>
    /// Re-enables the button, brings the player's car back through HealthScript, then hides the
    /// fail dialog a second later.
    /// </summary>
    public void onRewardedVideoCompleted()
    {
        Debug.Log(" Event received : Rewarded Video Complete");
        WatchVideoButton.GetComponent<Button>().interactable = true;
        Player.GetComponent<HealthScript>().reSpawnPlayerCar();
        StartCoroutine(hideLevelfailDialog());
        
    }
    IEnumerator hideLevelfailDialog()
    {
        yield return new WaitForSeconds(1f);
        LevelFail.SetActive(false);
    }

}
