/*
 * Test window with four text fields at different heights, all bound by ref to testString, so
 * typing into any one changes the text every field shows.
 */
using UnityEngine;

public class TestTextField : TestBaseHack
{
	public string testString = "This is the test string";

	public override void OnDoHandles (Event e)
	{
		Rect r = new Rect (10, 10, 130, 130);
		if (GUI.BeginWindow (r, "", "background"))
		{
			Rect r1 = new Rect (10, 100, 100, 20);
			// GUI.skin.textField is read on each call, so a skin that TestBaseHack assigns applies
			// here.
			TextGUI.TextField (r1, ref testString, GUI.skin.textField);

			Rect r2 = new Rect (10, 70, 100, 20);
			TextGUI.TextField (r2, ref testString, GUI.skin.textField);

			Rect r3 = new Rect (10, 40, 100, 20);
			TextGUI.TextField (r3, ref testString, GUI.skin.textField);

			Rect r4 = new Rect (10, 10, 100, 20);
			TextGUI.TextField (r4, ref testString, GUI.skin.textField);
		}
		GUI.EndWindow ();
	}
}
