/*
 * A component that only writes a fixed debug line to the log when it wakes.
 */
using UnityEngine;

[AddComponentMenu("Strategic/Country AI Settings")]
public class CountryAISettings : MonoBehaviour {
	public void Awake() {
		Debug.Log("asdf");
	}
}
