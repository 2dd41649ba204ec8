/*
 * A faction action that asks the player to pick a faction on the map, stops if none is picked, and
 * then rolls against successchance.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Strategic/Faction Actions/Act Subvert")]
public class ActSubvert : FactionAction
{
	public float successchance = 0.5f;

	public new IEnumerator Execute()
	{
		ActionMgr mgr = ActionMgr.instance;
		mgr.title = "Subvert";
		mgr.title = "Pick Faction";
		MapClicker.Retval picked = MapClicker.PickFaction();
		yield return picked.coroutine;
		if (picked.value == null)
			yield break;
		// Random.value lies between 0 and 1, so a successchance of 0.5 passes about half the time.
		if (Random.value < successchance)
		{
		}
	}
}
