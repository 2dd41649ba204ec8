/*
 * Runs as a coroutine that prompts in the action panel and waits for a faction pick. It reports
 * the pick for three seconds, then hides the panel; a null pick ends it early with the panel still
 * shown.
 */
using UnityEngine;
using System.Collections;

// Plot a foiling of a faction's unity

[AddComponentMenu("Strategic/Faction Actions/Subvert")]
public class Subvert : FactionAction { 
	
	public IEnumerator Execute() {
		var am = ActionMgr.instance;
		am.title = "Subvert";
		am.text = "<p><i>Eats away at a factions internal strength</i></p><p>Pick Faction:</p>";
		am.Rebuild();
		am.Rebuild();
		MapClicker.Retval r = MapClicker.PickFaction();
		yield return r.coroutine;
		if (r.value == null) { 
			yield break; 
		}
		am.text = "<p>" + ((Faction) r.value).name + " subverted</p>";
		am.Rebuild();
		
		yield return new WaitForSeconds(3);
		
		am.visible = false;
	}
	
}
