using UnityEngine;

public class WirlPoolLevelController : MonoBehaviour {
	public GameObject Arrow1;
	public GameObject Arrow2;
	public GameObject ArenaWayPoints;
	public GameObject WhirlPoolWayPoints;

	// The AI cars drive the whirlpool's way instead of the arena's.
	public void ChangeWayPoints() {
		ArenaWayPoints.SetActive(false);
		WhirlPoolWayPoints.SetActive(true);
	}
}
