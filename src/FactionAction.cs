/*
 * A base faction action with a display name and the opinion fields from HasOpinion; canExecute is
 * always true, and Execute yields once and finishes.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Strategic/Faction Actions/Faction Action")]
public class FactionAction : HasOpinion
{
	// Human readable name of the action
	public string humanName;

	public bool canExecute {
	    get { return true; }
	}

	public IEnumerator Execute()
	{
	    yield return new WaitForSeconds(0) ;
	}
}
