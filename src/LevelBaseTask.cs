/*
 * Drives a level's enemy waves. It polls the remaining-enemy count that HealthScript lowers. When
 * a wave is cleared it loads the next wave's count and, depending on the level, plays a garage
 * cutscene or opens the whirlpool arena before activating the next cars. After the last wave it
 * opens the complete dialog once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelBaseTask : MonoBehaviour {
	public GameObject BackCamera;
	/// <summary>
	/// Number of waves left, counting the current one. WaveTask needs at least this many entries.
	/// </summary>
	public int EnemyWaves;
	public int[] WaveTask;
	GameObject MainCamera;
	GameObject canvas;
	public GameObject GarageCamera;
	public GameObject[] CarAnimation;
	public Animation GarageCameraAnimation;
	public GameObject[] carsWave2;
	public GameObject[] carsWave3;
	GameObject SoundManager;
	bool isLevelComplete;
	bool isWave;
	int index;
	bool IsBackcamera;
	GameObject Door,Env;
	public GameObject Arrow;
	// Use this for initialization
	void Start () {
		// Example: WaveTask {4, 3, 2} with three waves means 4 kills, then 3, then 2.
		Constant.EnemyTaskLevelBase=WaveTask[index];
		MainCamera=GameObject.FindGameObjectWithTag("MainCamera");
		canvas=GameObject.FindGameObjectWithTag("Menu");
		SoundManager = GameObject.FindGameObjectWithTag("Sound");
		Door=GameObject.FindGameObjectWithTag("Door");
		Env=GameObject.FindGameObjectWithTag("Env");
		if(Constant.Selected_Level==1){
			Arrow.SetActive(true);
		}
	}

	// Update is called once per frame
	void Update () {
		// isLevelComplete keeps the complete dialog from being requested every frame after the
		// last wave.
		if(Constant.EnemyTaskLevelBase<=0 && !isLevelComplete){
			if(EnemyWaves>1){
				EnemyWaves--;
				index++;
				Constant.EnemyTaskLevelBase=WaveTask[index];
				if(Constant.Selected_Level<=15){
					StartCoroutine(Showgarage());
				}

				else if(Constant.Selected_Level>15){
					ShowWhirlpoolArena();
				}

			}
			else{
				GameObject.FindGameObjectWithTag("Menu").GetComponent<GamePlayHud>().ShowLevelCompleteDialog();
				isLevelComplete = true;
			}
		}
	}

	/// <summary>
	/// After 4 seconds it hides the HUD and main camera and plays the garage animation for the wave
	/// just cleared (index - 1).
	/// </summary>
	IEnumerator Showgarage() {
		yield return new WaitForSeconds(4f);
		canvas.SetActive(false);
		MainCamera.SetActive(false);
		GarageCamera.SetActive(true);
		CarAnimation[index-1].SetActive(true);
		
		GarageCameraAnimation.Play();
		this.SoundManager.GetComponent<SoundManager>().PlaySound(44);
		StartCoroutine(HidegarageAnimation());
	}
	IEnumerator HidegarageAnimation()
	{
		yield return new WaitForSeconds(7f);
		canvas.SetActive(true);
		MainCamera.SetActive(true);
		GarageCamera.SetActive(false);
		CarAnimation[index-1].SetActive(false);
		
		GarageCameraAnimation.Stop();
		// Index 1 is the second wave, so carsWave2 is used. Any later wave uses carsWave3.
		GameObject[] cars=index==1?carsWave2:carsWave3;
		for(int i=0;i<cars.Length;i++){
			cars[i].SetActive(true);
		}
	}
	void ShowWhirlpoolArena() {
		StartCoroutine(ShowWirlpoolWay());
	}
	/// <summary>
	/// After 3 seconds it reroutes waypoints, shows the objective that nearly freezes time, opens
	/// the door, and brings in carsWave2.
	/// </summary>
	IEnumerator ShowWirlpoolWay() {
		yield return new WaitForSeconds(3f);
		Env.GetComponent<WirlPoolLevelController>().ChangeWayPoints();
		canvas.GetComponent<GamePlayHud>().showWhirlPoolObjectiveDialog();
		Door.SetActive(false);
		Env.GetComponent<WirlPoolLevelController>().Arrow1.SetActive(true);
		Env.GetComponent<WirlPoolLevelController>().Arrow2.SetActive(true);
		for(int i=0;i<carsWave2.Length;i++){
			carsWave2[i].SetActive(true);
		}
	}
}
