/*
 * Holds three city Transform slots set in the inspector and has no behaviour.
 */
using UnityEngine;

[AddComponentMenu("Strategic/Map Region Shared")]
public class MapRegionShared : MonoBehaviour {
	public Transform city1, city2, city3;
}
