/*
 * Lazily instantiates one copy of a prefab loaded from Resources and keeps it in a static field
 * for reuse. GetGraf scans its rewardGraf array for the first object whose name matches ignoring
 * case, returning null when none does.
 */
using System;
using UnityEngine;

public class PlayerLevelRewardGrafMap : MonoBehaviour
{
	public GameObject[] rewardGraf;
    static PlayerLevelRewardGrafMap instance;

    public static PlayerLevelRewardGrafMap CreatePlayerLevelRewardGrafMap ()
	{
		if (!instance) {
			GameObject playerLevelRewardGrafMapGO = Instantiate (Resources.Load ("Prefabs/PlayerLevel/PlayerLevelRewardGrafMap")) as GameObject;
			instance = playerLevelRewardGrafMapGO.GetComponent<PlayerLevelRewardGrafMap> ();
		}

        return instance;
	}
	
	public GameObject GetGraf (string grafId)
	{		
		GameObject grafInGameObjectContainer = null;
		foreach (var item in rewardGraf) {
			if (item.name.Equals (grafId, StringComparison.OrdinalIgnoreCase)) {
				grafInGameObjectContainer = item;
				break;
			}
		}
		
		return grafInGameObjectContainer;
	}
}
