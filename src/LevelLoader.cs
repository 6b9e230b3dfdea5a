/*
 * Spawns the selected level's prefab at the origin.
 */
using UnityEngine;

public class LevelLoader : MonoBehaviour {
    public Transform[] levelsArray;
    public Vector3[] PlayerPOs;
	// Use this for initialization
	void Awake () {
		// Selected_Level is 1-based. Level 1 uses levelsArray[0].
		Object.Instantiate(levelsArray[Constant.Selected_Level-1],Vector3.zero,Quaternion.identity);
	}
	
	void Start () {
	}
}
