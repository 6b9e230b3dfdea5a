/*
 * Waits one second after this scene starts, then loads whichever scene Constant.CurrentScene
 * names.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreenScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
		StartCoroutine(LoadScene());
	}

	IEnumerator LoadScene() {
		yield return new WaitForSeconds(1f);
		Application.LoadLevel(Constant.CurrentScene);
	}
}
