/*
 * Test screen with three draggable windows inside a 1000 by 1000 scroll view: two hold buttons at
 * explicit rects and one is laid out by GUILayout. Each window's rect is passed by ref to both
 * Begin and End, so the fields keep window positions between events.
 */
using UnityEngine;

public class TestDragWindows : TestBaseHack
{
	public Vector2 pos1;
	public Vector2 pos2;
	public Vector2 pos3;
	Vector2 scrollpos;
	public Rect win1;
	public Rect win2;
	public Rect win3;

	public Vector2 pos;

	public override void OnDoHandles (Event e)
	{
		if (GUI.BeginScrollView (new Rect (0, 0, Screen.width, Screen.height), ref pos, new Rect (0, 0, 1000, 1000)))
		{
			// Each End call sits outside its if, so every Begin is matched whatever it returns.
			if (EditorGUI.BeginDragArea ())
			{
				if (EditorGUI.BeginDragWindow (ref win1, 1, true, "Fixed Window 1", GUI.skin.window))
				{
					Rect r = new Rect (10, 10, 100, 20);
					GUI.ActionButton (r, "Click me 1");
				}
				EditorGUI.EndDragWindow (ref win1);

				if (EditorGUI.BeginDragWindow (ref win2, 1, true, "Fixed Window 2", GUI.skin.window))
				{
					Rect r = new Rect (10, 10, 100, 20);
					GUI.ActionButton (r, "Click me 1");
				}
				EditorGUI.EndDragWindow (ref win2);

				if (EditorGUILayout.BeginDragWindow (ref win3, 1, true, "Auto Window 1", GUI.skin.window))
				{
					GUILayout.ActionButton ("Auto-Layouted");
					GUILayout.ActionButton ("Auto-Layouted");
					GUILayout.ActionButton ("Auto-Layouted");
					GUILayout.ActionButton ("Auto-Layouted");
				}
				EditorGUILayout.EndDragWindow (ref win3);
			}
			EditorGUI.EndDragArea ();
		}
		
		GUI.EndScrollView ();
	}
}
