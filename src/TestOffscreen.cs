/*
 * Test screen for offscreen regions: boxes and buttons are drawn into a region with an opacity,
 * including regions nested in each other and mixed with scroll views. The slider writes opacity,
 * and the later regions read it in the same pass, so moving the slider changes their transparency
 * at once.
 */
using UnityEngine;

public class TestOffscreen : TestBaseHack
{
	public Font font;

	float opacity;

	Vector2 pos1;
	Vector2 pos2;
	
	public float width = 206;

	public override void OnDoHandles (Event e)
	{
		Rect screenPos1 = new Rect (0, Screen.height - 100, 300, 100);
		GUI.BeginOffscreen (screenPos1, 1.0F);
		Rect boxpos = new Rect (0, 0, 300, 100);
		GUI.Box (boxpos, "This box is rendered into an off-screen context and then blitted back");
		Rect r = new Rect (10, 10, 100, 20);
		GUI.ActionButton (r, "Click me"); // Can't be world-clicked!
		GUI.EndOffscreen ();
		
		Rect screenPos2 = new Rect (300, 0, 300, 100);
		GUI.Box (screenPos2, "This is another box which is done at 100% opacity - outside a window");
		
		// Slider
		Rect slider = new Rect (0, 100, 300, 20);
		// opacity stays between 0 and 1. The captions multiply it by 100 and format it with 00, so
		// 0.257 shows as 26.
		GUI.HorizontalSlider (slider, ref opacity, 0.0F, 1.0F);
		
		Rect pos3 = new Rect (0, 0, 300, 100);
		
		
		// Two more regions nest inside this one, one at full opacity and one at half.
		GUI.BeginOffscreen (pos3, this.opacity);
		Rect boxpos2 = new Rect (0, 0, 300, 100);
		GUI.Box (boxpos2, string.Format ("This is another box which is done at {0:00}% opacity", opacity * 100F));

		// Nested windows!!
		Rect pos3_1 = new Rect (10, 20, 140, 50);

		GUI.BeginOffscreen (pos3_1, 1.0F);
		Rect boxpos3_1 = new Rect (0, 0, 200, 50);
		GUI.Box (boxpos3_1, "Nested, full opacity");
		Rect r1 = new Rect (10, 10, 100, 20);
		GUI.ActionButton (r1, "Click me"); // Can't be world-clicked!
		GUI.EndOffscreen ();

		Rect pos3_2 = new Rect (150, 20, 140, 50);

		GUI.BeginOffscreen (pos3_2, 0.5F);
		Rect boxpos3_2 = new Rect (0, 0, 200, 50);
		GUI.Box (boxpos3_2, "Nested, half opacity");
		GUI.EndOffscreen ();

		GUI.EndOffscreen ();
		
		// Now embed a scrollview into it...
		
		Rect containingBox = new Rect (210, 120, 220, 220);
		GUI.Box (containingBox, "Scrollviews containing offscreen windows");
		
		// scrollable areas & offscreen windows
		Rect scrollarea1 = new Rect (220, 130, 200, 200);
		// A scroll view holding an offscreen region; the block after it reverses the nesting. In
		// both, End calls stay outside the if, so each Begin is paired.
		if (GUI.BeginScrollView (scrollarea1, ref pos1, new Rect (0, 0, 300, 300)))
		{
			Rect offscreenArea = new Rect (20, 20, 280, 280);
			if (GUI.BeginOffscreen (offscreenArea, this.opacity))
			{
				Rect boxpos2b = new Rect (0, 0, 300, 100);
				GUI.Box (boxpos2b, string.Format ("This is another box which is done at {0:00}% opacity", opacity * 100F));
				Rect r1b = new Rect (10, 10, 100, 20);
				GUI.ActionButton (r1b, "Click me"); // Can't be world-clicked!
			}		
			GUI.EndOffscreen ();
		}
		GUI.EndScrollView ();

		Rect scrollarea2 = new Rect (0, 120, 220, 220);
		if (GUI.BeginOffscreen (scrollarea2, this.opacity))
		{
			Rect containingBox2 = new Rect (0, 0, 220, 220);
			GUI.Box (containingBox2, "Offscreen window containint a scrollview");

			Rect scrollarea2b = new Rect (10, 10, 200, 200);
			if (GUI.BeginScrollView (scrollarea2b, ref pos2, new Rect (0, 0, 300, 300)))
			{
				Rect offscreenArea2 = new Rect (20, 20, 280, 280);
				if (GUI.BeginOffscreen (offscreenArea2, this.opacity))
				{
					Rect boxpos2b = new Rect (0, 0, 300, 100);
					GUI.Box (boxpos2b, string.Format ("This is another box which is done at {0:00}% opacity", opacity * 100F));
					Rect r1b = new Rect (10, 10, 100, 20);
					GUI.ActionButton (r1b, "Click me"); // Can't be world-clicked!
				}		
				GUI.EndOffscreen ();
			}
			GUI.EndScrollView ();
		}
		GUI.EndOffscreen ();

		Rect r2 = new Rect (500, 120, 220, 220);
		// This overload also gives the region a title and draws it with the skin's window style.
		if (GUI.BeginOffscreen (r2, this.opacity, "Transparent window", GUI.skin.window))
		{
			Rect r1b = new Rect (10, 10, 100, 20);
			GUI.ActionButton (r1b, "Click me"); // Can't be world-clicked!
		}
		GUI.EndOffscreen ();
	}
}
