using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Holds the GUIStyles that the GUI toolkit draws with. A new skin has a plain style for each
/// control, each with a blank background texture and an empty overflow so that it draws.
/// </summary>
[Serializable]
public class GUISkin : ScriptableObject
{
	public Font font = new Font ();

	public GUIStyle button = MakeStyle ("button", true, 4);
	public GUIStyle box = MakeStyle ("box", true, 4);
	public GUIStyle label = MakeStyle ("label", false, 2);
	public GUIStyle toggle = MakeStyle ("toggle", true, 4);
	public GUIStyle window = MakeStyle ("window", true, 6);
	public GUIStyle textField = MakeStyle ("textField", true, 3);
	public GUIStyle sliderHorizontal = MakeStyle ("sliderHorizontal", true, 0);
	public GUIStyle sliderHorizontalKnob = MakeStyle ("sliderHorizontalKnob", true, 0);
	public GUIStyle sliderVertical = MakeStyle ("sliderVertical", true, 0);
	public GUIStyle sliderVerticalKnob = MakeStyle ("sliderVerticalKnob", true, 0);
	public GUIStyle scrollbarHorizontal = MakeStyle ("scrollbarHorizontal", true, 0);
	public GUIStyle scrollbarHorizontalKnob = MakeStyle ("scrollbarHorizontalKnob", true, 0);
	public GUIStyle scrollbarHorizontalLeft = MakeStyle ("scrollbarHorizontalLeft", true, 0);
	public GUIStyle scrollbarHorizontalRight = MakeStyle ("scrollbarHorizontalRight", true, 0);
	public GUIStyle scrollbarVertical = MakeStyle ("scrollbarVertical", true, 0);
	public GUIStyle scrollbarVerticalKnob = MakeStyle ("scrollbarVerticalKnob", true, 0);
	public GUIStyle scrollbarVerticalUp = MakeStyle ("scrollbarVerticalUp", true, 0);
	public GUIStyle scrollbarVerticalDown = MakeStyle ("scrollbarVerticalDown", true, 0);

	/// <summary>
	/// Extra styles, found by name like the ones above.
	/// </summary>
	public GUIStyle[] customStyles = new GUIStyle[0];

	/// <summary>
	/// What GetStyle returns for a name the skin lacks.
	/// </summary>
	public GUIStyle error = MakeStyle ("error", true, 0);

	/// <summary>
	/// The empty style: no background, no padding.
	/// </summary>
	public static GUIStyle none = MakeStyle ("none", false, 0);

	/// <summary>
	/// Scrollbars are 16 pixels across with 16-pixel steppers, and slider knobs 12 pixels long.
	/// </summary>
	public GUISkin ()
	{
		scrollbarHorizontal.layout.height = scrollbarHorizontalKnob.layout.height = 16;
		scrollbarHorizontalLeft.layout.width = scrollbarHorizontalRight.layout.width = 16;
		scrollbarVertical.layout.width = scrollbarVerticalKnob.layout.width = 16;
		scrollbarVerticalUp.layout.height = scrollbarVerticalDown.layout.height = 16;
		sliderHorizontalKnob.layout.padding = new GUIStyle.OffsetRect (6, 6, 0, 0);
		sliderVerticalKnob.layout.padding = new GUIStyle.OffsetRect (0, 0, 6, 6);
	}

	/// <summary>
	/// A plain style of that name, drawn with a blank background texture of the same name if
	/// background is set.
	/// </summary>
	public static GUIStyle MakeStyle (string name, bool background, int padding)
	{
		GUIStyle style = new GUIStyle ();
		style.name = name;
		style.layout.overflow = new GUIStyle.OffsetRect ();
		style.layout.padding = new GUIStyle.OffsetRect (padding, padding, padding, padding);
		style.normal.textColor = style.onNormal.textColor = Color.black;
		if (background) {
			Texture texture = new Texture ();
			texture.name = name;
			style.normal.background = texture;
		}
		return style;
	}

	/// <summary>
	/// The style of that name, ignoring case, or error when there is none.
	/// </summary>
	public GUIStyle GetStyle (string styleName)
	{
		foreach (GUIStyle s in new GUIStyle[] { button, box, label, toggle, window, textField, sliderHorizontal, sliderHorizontalKnob, sliderVertical, sliderVerticalKnob, scrollbarHorizontal, scrollbarHorizontalKnob, scrollbarHorizontalLeft, scrollbarHorizontalRight, scrollbarVertical, scrollbarVerticalKnob, scrollbarVerticalUp, scrollbarVerticalDown })
			if (string.Equals (s.name, styleName, StringComparison.OrdinalIgnoreCase))
				return s;
		foreach (GUIStyle s in customStyles)
			if (string.Equals (s.name, styleName, StringComparison.OrdinalIgnoreCase))
				return s;
		return error;
	}
}
