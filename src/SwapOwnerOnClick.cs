/*
 * Caches its MapRegion and, on each RegionWasClicked, swaps the region's owner with otherOwner, so
 * clicks toggle between two owners.
 */
using UnityEngine;

[AddComponentMenu("Debug/Swap Owner On Click")]
public class SwapOwnerOnClick : MonoBehaviour {
	
	public RegionOwner otherOwner;
	private MapRegion m_region;
	
	// Use this for initialization
	void Start () {
		m_region = GetComponent(typeof(MapRegion)) as MapRegion;
		if (m_region == null) {
			Debug.LogError("This behaviour requires a MapRegion to be assigned to the same object", this);
		}
	}
	
	void RegionWasClicked() {
		RegionOwner t = m_region.owner;
		m_region.owner = otherOwner;
		otherOwner = t;
	}
}
