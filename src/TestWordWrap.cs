/*
 * Draws a fixed window at x = width + 20, screen height less 40 tall, labelling display in the
 * wwoverflow style.
 */
using UnityEngine;

public class TestWordWrap : TestBaseHack {
	public GUIStyle overflow, clip, truncate, wwoverflow, wwclip, wwtruncate;
	public override void OnDoHandles (Event e)
	{
		Rect r = new Rect (width + 20, 20, width, Screen.height - 40);
		GUILayout.BeginFixedWindow (r, "Testing", GUI.skin.window, GUILayout.Spacing (10));
		GUILayout.Label ("wordwrap overflow " + display, wwoverflow);
		GUILayout.EndWindow ();
	}
	public string display = "This is a huge test, oh yeah";
	public float width = 206;
}
