/*
 * Rebuilds a row of faction items under this object. It runs on start and again whenever Turn is
 * called. Each InternalFaction in the scene gets one instance of the friendly or the maybe prefab,
 * spaced along the local x axis. The new instance is then sent DisplayFaction with that faction.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[AddComponentMenu("Strategic/Friendly Faction List")]
public class FriendlyFactionList : MonoBehaviour
{
    const float kSpacing = 0.16f;

    public GameObject friendly;
    public GameObject maybe;

    public void Start()
    {
        Turn();
    }

    public void Turn()
    {
        // Old items are removed first so the row doesn't pile up; Destroy in Unity takes effect at
        // the end of the frame.
        foreach (Transform child in transform)
        {
            DestroyObject(child.gameObject);
        }

        var allfactions = FindObjectsOfType(typeof (InternalFaction)) as InternalFaction[];

        ArrayList friendlyFactions = new ArrayList();
        ArrayList maybeFactions = new ArrayList();
        
        foreach(InternalFaction f in allfactions) {
        	// Only a strictly positive standing counts as friendly, so a faction at exactly 0 goes
        	// to the maybe group.
        	if(f.playerStanding > 0)
        		friendlyFactions.Add(f);
        	else
        		maybeFactions.Add(f);
        }
        
        var xpos = 0f;
        
        // Friendly items are placed first and maybe items continue from the same xpos; for
        // example, 2 friendly and 1 maybe land at x = 0, 0.16 and 0.32.
        foreach(Faction ffaction in friendlyFactions) {
        	var sliceobj = (GameObject)Instantiate(friendly);
        	sliceobj.transform.parent = this.transform;
        	sliceobj.transform.localPosition = new Vector3(xpos, 0, 0);
       		xpos += kSpacing;
      		
        	// BroadcastMessage reaches every component on the new item and its children that has a
        	// DisplayFaction method.
        	sliceobj.BroadcastMessage("DisplayFaction", ffaction);
        }
        
        foreach(Faction ffaction in maybeFactions) {
        	var sliceobj = (GameObject)Instantiate(maybe);
        	sliceobj.transform.parent = this.transform;
        	sliceobj.transform.localPosition = new Vector3(xpos, 0, 0);
        	xpos += kSpacing;
        	sliceobj.BroadcastMessage("DisplayFaction", ffaction);
        }
    }
}
