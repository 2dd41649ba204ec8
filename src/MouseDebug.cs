/*
 * Debug component whose Start and mouse-down handlers are empty.
 */
using UnityEngine;

[AddComponentMenu("Debug/Mouse Dbg")]
public class MouseDebug : MonoBehaviour {
	private void Start()
	{
	}

    private void OnMouseDown()
	{
	}
}
