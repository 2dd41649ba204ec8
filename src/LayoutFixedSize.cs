/*
 * Test screen that mixes automatic and fixed placement: a sidebar built with GUILayout calls
 * beside a scroll view whose controls use explicit rects. TestBaseHack.OnSceneEvent calls
 * OnDoHandles once under a Layout event and once for the real event. Because of that, the sequence
 * of GUILayout calls must be the same in both passes.
 */
using UnityEngine;

public class LayoutFixedSize : TestBaseHack
{
	public int selectedTool;
	public Texture[] tools;
	public bool testBool;

	public GUI.Content category1;
	public GUI.Content category2;
	public GUI.Content category3;
	public GUI.Content category4;
	public GUI.Content category5;
	public GUI.Content category6;
	public GUI.Content category7;
	public GUI.Content category8;

	GUI.Content[] categories;


	public Vector2 pos1;
	public Vector2 pos2;
	public Vector2 pos3;

	public float sidebarWidth = 206;
	int current = -1;

	/// <summary>
	/// The sidebar is a fixed window sidebarWidth wide and the full screen height, and its children
	/// are placed by GUILayout in call order. All ten toggles in the scroll list are bound to the
	/// same testBool, so clicking one flips all of them.
	/// </summary>
	void DrawSidebar ()
	{
		Rect rect = new Rect (0, 0, sidebarWidth, Screen.height);
		GUILayout.BeginFixedWindow (rect, "", "background");

		// 100 px fixed height box just for filler!
		GUILayout.Label ("The description of the current node goes here", "Box", GUILayout.Height (100));
		GUILayout.ButtonGrid (ref selectedTool, categories, 4, "Category");

		GUILayout.BeginScrolling (ref pos2);
		for (int i = 0; i < 10; i++)
			GUILayout.ToggleButton (ref testBool, "node " + i);
		GUILayout.EndScrolling ();

		GUILayout.Label ("EndNode", "Box", GUILayout.MinWidth (100));

		GUILayout.EndWindow ();
	}

	public void DrawContents ()
	{
		Rect sr = new Rect (sidebarWidth, 0, Screen.width - sidebarWidth, Screen.height);
		GUI.Box (sr, "ScrollView");

		// The 500 by 500 content scrolls in the area right of the sidebar. The nested 100 by 100
		// view scrolls its own 200 by 200 content with pos3, and both End calls stay outside the
		// if.
		if (GUI.BeginScrollView (new Rect (sidebarWidth, 0, Screen.width - sidebarWidth, Screen.height), ref pos1, new Rect (0, 0, 500, 500)))
		{
			Rect r1 = new Rect (10, 20, 100, 20);
			GUI.ActionButton (r1, "Test Button");


			Rect r2 = new Rect (100, 100, 100, 100);
			GUI.Box (r2, "Nested");

			GUI.BeginScrollView (new Rect (100, 100, 100, 100), ref pos3, new Rect (0, 0, 200, 200));

			for (int i = 0; i < 10; i++)
			{
				Rect r3 = new Rect (0, i * 20, 100, 20);
				GUI.Label (r3, "" + i * 20);
			}

			Rect r6 = new Rect (10, 20, 100, 20);
			GUI.ActionButton (r6, "Test Button");

			Rect r4 = new Rect (0, 0, 200, 200);
			GUI.ButtonGrid (r4, ref selectedTool, categories, 4, "button");

			GUI.EndScrollView ();
		}

		GUI.EndScrollView ();
	}

	public override void OnDoHandles (Event e)
	{
		// Rebuilt on every call, so edits to the eight category fields show up in both button
		// grids.
		categories = new GUI.Content[] { category1, category2, category3, category4, category5, category6, category7, category8 };
		DrawSidebar ();
		DrawContents ();
	}
}
