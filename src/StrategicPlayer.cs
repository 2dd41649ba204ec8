using UnityEngine;

/// <summary>
/// Holds only the player's base alignment.
/// </summary>
[AddComponentMenu("Strategic/Player")]
public class StrategicPlayer : MonoBehaviour {
	public InternalFaction.BaseAlignment baseAlign;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
