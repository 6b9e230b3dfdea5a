/*
 * Tracks health for an enemy or player car, chosen by the GameObject's tag. Damage shrinks the bar
 * or updates the HUD. At below zero health, an enemy is counted off the wave and disabled, and a
 * player triggers the fail dialog. HideCar then swaps in the destroyed model and, for enemies or
 * in the home scene, removes the object. The HUD uses reSpawnPlayerCar and UpdateHealth to restore
 * health.
 */
using UnityEngine;
using System.Collections;

public class HealthScript : MonoBehaviour {

	public float startingHealth ;
	public float currentHealth ;
	public GameObject destroyedObjects;
	public GameObject NotDestroyedObjects;
	public GameObject HealthBar;
	public GameObject SmokeParticle;
	public GameObject Wheel;
	public GamePlayHud Menu;
	public GameObject BackCameraObject;
	bool isBackCameraOn ;
	Vector3 pos;
	// Use this for initialization
	void Start () {
		currentHealth = startingHealth;
		if(Application.loadedLevelName==Constant.GameplayScreen){
			// Menu is looked up only in the gameplay scene. Elsewhere it keeps its Inspector
			// value.
			Menu = FindObjectOfType<GamePlayHud>();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Destruction needs health strictly below 0, so exactly 0 leaves the car alive.
	/// </summary>
	public void Damage(float damage) {
		currentHealth -= damage;
		if (this.gameObject.tag == "Enemy"){
			pos = HealthBar.transform.localScale;
			// The enemy bar shows remaining health through its z scale. Example: 30 of 120 gives
			// 0.25.
			pos.z=(currentHealth/startingHealth);
			HealthBar.transform.localScale=pos;
			// The enabled check, with HealthScript disabled just below, makes this block run once
			// per enemy even if more hits land.
			if (currentHealth<0 && this.gameObject.GetComponent<HealthScript>().enabled){
				// Lowers the wave's remaining-enemy count, which LevelBaseTask polls to advance
				// waves.
				Constant.EnemyTaskLevelBase--;
				if(Constant.Selected_Level==13){
					Menu.UpdateScore(1);
				}
				HealthBar.SetActive(false);
				this.gameObject.GetComponent<RCC_CarControllerV3>().enabled = false;
				this.gameObject.GetComponent<RCC_AICarController>().enabled = false;
				this.gameObject.GetComponent<EnemyDamage>().enabled = false;
				this.gameObject.GetComponent<HealthScript>().enabled = false;
				Wheel.SetActive(false);
				StartCoroutine(HideCar());
			}else if ((currentHealth/startingHealth) <=.5f){
				SmokeParticle.SetActive(true);
			}
		}
		
		if (this.gameObject.tag == "Player"){
			if(Application.loadedLevelName==Constant.GameplayScreen){
				Menu.UpdateHealth(currentHealth/startingHealth);
			}

			if (currentHealth<0 ){
				if(Application.loadedLevelName==Constant.GameplayScreen){
					Menu.ShowFailedDialog();
				}
				StartCoroutine(HideCar());
			}else if ((currentHealth/startingHealth)<=.4f){
				SmokeParticle.SetActive(true);
			}
		}
		
	}
	
	/// <summary>
	/// A player car in the gameplay scene is not destroyed, so reSpawnPlayerCar can reuse it.
	/// </summary>
	IEnumerator HideCar() {
		if(currentHealth<0){
			currentHealth = 0;
			NotDestroyedObjects.SetActive(false);
			yield return new WaitForSeconds(.3f);
			destroyedObjects.SetActive(true);
		}
		yield return new WaitForSeconds(3);
		if(Application.loadedLevelName == Constant.HomeScreen
		   || this.gameObject.CompareTag("Enemy")){
			Destroy(this.gameObject);
			Resources.UnloadUnusedAssets();
		}
	}

	public void OnBackCamera() {
		
		if(!isBackCameraOn){
			BackCameraObject.SetActive(true);
			this.gameObject.GetComponent<RadarSystem>().enabled = false;
			isBackCameraOn=true;
		}
		else{
			BackCameraObject.SetActive(false);
			this.gameObject.GetComponent<RadarSystem>().enabled = true;
			isBackCameraOn=false;
		}
	}
	/// <summary>
	/// Respawns at half health, upright, 3 units above its current position, with the intact model
	/// and no smoke.
	/// </summary>
	public void reSpawnPlayerCar(){
		currentHealth = startingHealth / 2 ;
		Menu.UpdateHealth(currentHealth/startingHealth);
		NotDestroyedObjects.SetActive(true);
		destroyedObjects.SetActive(false);
		SmokeParticle.SetActive(false);
		transform.rotation=Quaternion.identity;
		transform.position = new Vector3(this.transform.position.x,this.transform.position.y+3,this.transform.position.z);
	}

	/// <summary>
	/// Heals by 30% of the current health, capped at startingHealth. Example: 40 of 100 becomes 52.
	/// </summary>
	public void UpdateHealth() {
		currentHealth = currentHealth + currentHealth * .3f;
		if(currentHealth>startingHealth) {
			currentHealth = startingHealth;
		}
		Menu.UpdateHealth(currentHealth/startingHealth);
	}
}
