// Stand-ins for the game's outside assets, not the assets themselves: iTween, the ConsoliAds ad service,
// Realistic Car Controller, the radar and the enemy's collision damage.
using System;
using System.Collections;
using UnityEngine;

// iTween, the animation asset: nothing is drawn here, so the object stays where the tween would end.
public class iTween {
	public static Hashtable Hash(params object[] args) {
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveFrom(GameObject target, Hashtable args) {
	}
}

// ConsoliAds, the ad service: no ad is shown; each prints which it would be.
public class ConsoliAds {
	public static event Action onRewardedVideoAdCompletedEvent;

	internal static void RewardedVideoCompleted() {
		if (onRewardedVideoAdCompletedEvent != null) {
			onRewardedVideoAdCompletedEvent();
		}
	}
}

// The game's calls into ConsoliAds.
public class ConsoliGSSUtills {
	public static void showAd(int id) {
		Console.WriteLine("ad " + id);
	}

	// There is no video to play: it is reported watched on the next frame, as a real one ends after this call returns.
	public static void showRewardedVideo() {
		Console.WriteLine("rewarded video");
		Engine.later.Add(ConsoliAds.RewardedVideoCompleted);
	}
}

// Realistic Car Controller (car physics and AI driving), the radar display on the player's car, and an enemy car's
// collision damage, which rests on the physics engine (the host's hit stands for it): the code only turns them on and off.
public class RCC_CarControllerV3 : MonoBehaviour {
}

public class RCC_AICarController : MonoBehaviour {
}

public class RadarSystem : MonoBehaviour {
}

public class EnemyDamage : MonoBehaviour {
}
