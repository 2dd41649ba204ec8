/*
 * Drives the immediate-mode GUI directly. Each call of Pass is one GUI pass: it runs a body of
 * control calls between GUI.Begin and GUI.End under a made-up Event. The tests then check what the
 * controls return, the rects layout hands back and the draw records gathered in Handles.draws.
 * Layout tests run the same body twice: a Layout pass collects the requests, GUILayout.Layout
 * solves them, and a Repaint or Ignore pass reads the solved rects, so both passes must make the
 * same calls in the same order. Controls that track a press need a MouseDown pass and then a
 * MouseUp pass against the same rect and caption.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rules the toolkit's controls rest on, one GUI pass at a time.</summary>
public class GuiRuleTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts after a new Run of the "gui"
	/// scene, with Hash.owner set to that instance.
	/// </summary>
	public GuiRuleTests()
	{
		new Run("gui", "TestTextField");
		Hash.owner = this;
	}

	/// <summary>
	/// Sets the event's type and mouse position, runs body as one pass between GUI.Begin and
	/// GUI.End, and returns the event so the caller can look at it afterward.
	/// </summary>
	static Event Pass(EventType type, float x, float y, Action body)
	{
		Event e = new Event { type = type, mousePosition = new Vector2(x, y) };
		GUI.Begin(e);
		body();
		GUI.End();
		return e;
	}

	[Fact]
	public void ClipRectsMustBalanceAndClipToTheirParent()
	{
		// A Push with no matching Pop is reported in the log of that pass, while a balanced
		// PushClip and PopClip logs nothing at all.
		Assert.Contains("GUI Error: You are pushing more cliprects than you are popping", Run.Log(() => Pass(EventType.Repaint, 0, 0, () => ClipRect.Push(new Rect(0, 0, 10, 10)))));
		Assert.Equal("", Run.Log(() => Pass(EventType.Repaint, 0, 0, () => { GUI.PushClip(new Rect(5, 5, 10, 10)); GUI.PopClip(); })));
		bool inside = true, outside = true, left = true;
		Vector2 local = Vector2.zero;
		// Inside a clip the mouse is local to it: 120, 130 less the clip's origin 100, 100 gives
		// 20, 30. A rect at x 60 lies past the 50-wide parent and one at x -60 lies before it, and
		// Push returns false for both. Each is still popped, so three pushes meet three pops.
		Pass(EventType.MouseDown, 120, 130, () =>
		{
			inside = ClipRect.Push(new Rect(100, 100, 50, 50));
			local = Event.current.mousePosition;
			outside = ClipRect.Push(new Rect(60, 0, 10, 10));
			ClipRect.Pop();
			left = ClipRect.Push(new Rect(-60, 0, 10, 10));
			ClipRect.Pop();
			ClipRect.Pop();
		});
		Assert.True(inside);
		Assert.False(outside);
		Assert.False(left);
		Assert.Equal(new Vector2(20, 30), local);
	}

	[Fact]
	public void IdsRepeatInTheSameOrderEachPass()
	{
		// The ids do not follow the values passed. a goes from 0 to 5 between the passes, yet both
		// lists match, and the two Get("x") calls still get ids distinct from each other and from
		// the rest.
		float a = 0, b = 0;
		int[] first = null, second = null;
		Pass(EventType.Layout, 0, 0, () => first = new[] { _Hash.Get(ref a), _Hash.Get(ref b), _Hash.Get("x"), _Hash.Get("x") });
		a = 5;
		Pass(EventType.Repaint, 0, 0, () => second = new[] { _Hash.Get(ref a), _Hash.Get(ref b), _Hash.Get("x"), _Hash.Get("x") });
		Assert.Equal(first, second);
		Assert.Equal(4, new HashSet<int>(first).Count);
	}

	[Fact]
	public void ButtonsReportPressesAsEachKindDoes()
	{
		// Rect r spans x 10..60 and y 10..30, so the mouse at 20, 20 is over it and 200, 200 is
		// not. ActionButton is true on a release over the rect after a press on it, and false on a
		// release elsewhere.
		Rect r = new Rect(10, 10, 50, 20);
		bool clicked = false, released = true, held = false, repeat = false;
		Pass(EventType.MouseDown, 20, 20, () => GUI.ActionButton(r, "A"));
		Pass(EventType.MouseUp, 20, 20, () => clicked = GUI.ActionButton(r, "A"));
		Pass(EventType.MouseDown, 20, 20, () => GUI.ActionButton(r, "A"));
		Pass(EventType.MouseUp, 200, 200, () => released = GUI.ActionButton(r, "A"));
		Assert.True(clicked);
		Assert.False(released);

		// HoldButton reads true on each pass while the press lasts, and false once the MouseUp
		// pass has run.
		Pass(EventType.MouseDown, 20, 20, () => GUI.HoldButton(r, "H"));
		Pass(EventType.Repaint, 20, 20, () => held = GUI.HoldButton(r, "H"));
		Assert.True(held);
		Pass(EventType.MouseUp, 20, 20, () => GUI.HoldButton(r, "H"));
		Pass(EventType.Repaint, 20, 20, () => held = GUI.HoldButton(r, "H"));
		Assert.False(held);

		// RepeatButton likewise reads true on a Repaint while the press is held.
		Pass(EventType.MouseDown, 20, 20, () => GUI.RepeatButton(r, "R", GUI.skin.button));
		Pass(EventType.Repaint, 20, 20, () => repeat = GUI.RepeatButton(r, "R", GUI.skin.button));
		Assert.True(repeat);
		Pass(EventType.MouseUp, 20, 20, () => GUI.RepeatButton(r, "R", GUI.skin.button));

		bool on = false;
		// One press and release over the toggle flips on from false to true.
		Pass(EventType.MouseDown, 20, 20, () => GUI.ToggleButton(r, ref on, "T"));
		Pass(EventType.MouseUp, 20, 20, () => GUI.ToggleButton(r, ref on, "T"));
		Assert.True(on);
	}

	[Fact]
	public void GridsAndCommandBarsSelectTheCellClicked()
	{
		GUI.Content[] cells = { new GUI.Content("a"), new GUI.Content("b"), new GUI.Content("c"), new GUI.Content("d") };
		int selected = 0;
		Rect grid = new Rect(0, 0, 100, 100);
		// Two columns of 50: the first row is at the top (y 50..100), so "d" lies at the lower right.
		Pass(EventType.MouseDown, 75, 25, () => GUI.ButtonGrid(grid, ref selected, cells, 2, GUI.skin.button));
		// The mouse at 75, 25 gives column 75 / 50 = 1, and y 25 falls in the lower row, row 1, so
		// the cell is 1 * 2 + 1 = 3.
		Pass(EventType.MouseUp, 75, 25, () => GUI.ButtonGrid(grid, ref selected, cells, 2, GUI.skin.button));
		Assert.Equal(3, selected);

		Texture[] icons = { new Texture(), new Texture(), new Texture() };
		int tool = 0;
		Rect bar = new Rect(0, 0, 90, 20);
		// A press and release at x 50, near the middle of the 90-wide bar, pick the second of the
		// three icons, index 1.
		Pass(EventType.MouseDown, 50, 10, () => GUI.CommandBar(bar, ref tool, icons));
		Pass(EventType.MouseUp, 50, 10, () => GUI.CommandBar(bar, ref tool, icons));
		Assert.Equal(1, tool);
		// Three items of 24 and the button's padding of 8 for each end and the middle.
		Assert.Equal(new Vector2(96, 0), GUI.CalculateCommandBarSize(icons, 24));
	}

	[Fact]
	public void SlidersClampToTheirRangeEitherWayRound()
	{
		Rect r = new Rect(0, 0, 112, 20);
		float v = 5, w = -3;
		// A Repaint pass already clamps the values. v = 5 drops to the top of 0..1, and with the
		// range given as 1..0, w = -3 rises to 0, its lower end.
		Pass(EventType.Repaint, 0, 0, () => { GUI.HorizontalSlider(r, ref v, 0, 1); GUI.HorizontalSlider(r, ref w, 1, 0); });
		Assert.Equal(1f, v);
		Assert.Equal(0f, w);
		// A press beside the knob moves it to the pixel: 100 pixels of track over 0..1.
		Pass(EventType.MouseDown, 55, 10, () => GUI.HorizontalSlider(r, ref v, 0, 1));
		// x 55 maps to 0.5 and a drag to x 80 maps to 0.75: 25 more pixels of the 100 add 0.25. A
		// drag far past the track, to x 500, stops at 1.
		Assert.Equal(0.5f, v, 2);
		Pass(EventType.MouseDrag, 80, 10, () => GUI.HorizontalSlider(r, ref v, 0, 1));
		Assert.Equal(0.75f, v, 2);
		Pass(EventType.MouseDrag, 500, 10, () => GUI.HorizontalSlider(r, ref v, 0, 1));
		Assert.Equal(1f, v);
		Pass(EventType.MouseUp, 500, 10, () => GUI.HorizontalSlider(r, ref v, 0, 1));
		float s = 90;
		Rect bar = new Rect(0, 0, 100, 16);
		// A scrollbar's value stops at the maximum less the knob size, 100 - 20 = 80, so 90 is
		// pulled back to 80.
		Pass(EventType.Repaint, 0, 0, () => GUI.HorizontalScrollbar(bar, ref s, 20, 0, 100));
		Assert.Equal(80f, s);
		// A press on the track pages by 0.9 of the knob, and a drag then goes on from there: 68
		// pixels of track between the steppers over 0..100.
		s = 0;
		Pass(EventType.MouseDown, 60, 8, () => GUI.HorizontalScrollbar(bar, ref s, 20, 0, 100));
		// The press on the track moves by 0.9 * 20 = 18. The 10-pixel drag then adds 10 * 100 /
		// 68, written below as 10 / 0.68.
		Assert.Equal(18f, s, 3);
		Pass(EventType.MouseDrag, 70, 8, () => GUI.HorizontalScrollbar(bar, ref s, 20, 0, 100));
		Assert.Equal(18 + 10 / 0.68f, s, 2);
		Pass(EventType.MouseUp, 70, 8, () => GUI.HorizontalScrollbar(bar, ref s, 20, 0, 100));
	}

	[Fact]
	public void LayoutOptionsFixStretchAndSpace()
	{
		// Every rect is read after the Repaint pass, so each holds what layout solved, not what
		// the Layout pass returned.
		Rect fixedRect = new Rect(), minRect = new Rect(), maxRect = new Rect(), stretched = new Rect(), second = new Rect(), wrapped = new Rect();
		GUIStyle wrap = new GUIStyle();
		wrap.text.wordWrap = true;
		wrap.layout.padding = new GUIStyle.OffsetRect(2, 2, 2, 2);
		Action body = () =>
		{
			// Spacing(10) puts 10 pixels between the group's children, which the check of
			// second.xMin against fixedRect.xMax + 10 relies on.
			GUILayout.Horizontal(GUILayout.Spacing(10));
			fixedRect = GUILayout.GetRect(GUI.skin.button, "fixed", GUILayout.Width(50), GUILayout.Height(30));
			second = GUILayout.GetRect(GUI.skin.button, "x", GUILayout.Width(20));
			GUILayout.End();
			// A window with no fixed size takes its content's minimum.
			GUILayout.BeginFixedWindow(new Vector2(0, 500), "w");
			minRect = GUILayout.GetRect(GUI.skin.label, "m", GUILayout.MinWidth(300));
			GUILayout.EndWindow();
			// A wrapping label in a window of its minimum width keeps its padding and one line.
			GUILayout.BeginFixedWindow(new Vector2(0, 300), "v");
			// At 7 pixels a character and 14 a line, "abc" needs 21 + 2 + 2 = 25 pixels of width
			// and 14 + 2 + 2 = 18 of height.
			wrapped = GUILayout.GetRect(wrap, "abc");
			GUILayout.EndWindow();
			// A group told to stretch does so with no stretching children.
			GUILayout.Horizontal(GUI.skin.box, GUILayout.XStretch(true));
			GUILayout.GetRect(GUI.skin.button, "x", GUILayout.Width(20));
			GUILayout.End();
			// MaxWidth(40) caps this rect at 40, though the caption would ask for more. The plain
			// label after it, which has no options, spreads to Screen.width.
			maxRect = GUILayout.GetRect(GUI.skin.label, "a long caption here", GUILayout.MaxWidth(40));
			stretched = GUILayout.GetRect(GUI.skin.label, "s");
		};
		// Layout collects the requests and GUILayout.Layout solves them. Handles.draws is then
		// cleared, so the Repaint pass alone fills it, and the record with the text "box" is
		// looked up there.
		Pass(EventType.Layout, 0, 0, body);
		GUILayout.Layout();
		Handles.draws.Clear();
		Pass(EventType.Repaint, 0, 0, body);
		Assert.Equal(50f, fixedRect.width);
		Assert.Equal(new Vector2(25, 18), new Vector2(wrapped.width, wrapped.height));
		Assert.Equal(Screen.width, Handles.draws.Find(d => d.text == "box").rect.width);
		Assert.Equal(30f, fixedRect.height);
		Assert.Equal(fixedRect.xMax + 10, second.xMin);
		Assert.Equal(300f, minRect.width);
		Assert.Equal(40f, maxRect.width);
		Assert.Equal(Screen.width, stretched.width);
	}

	[Fact]
	public void StylesPlaceImagesAndTextAsSet()
	{
		// The background is drawn first, into the whole rect, and the content after it. So
		// draws[0] is the background, and draws[1] is the image, or the text when the image is
		// left out.
		GUIStyle style = new GUIStyle();
		style.normal.background = new Texture { name = "bg" };
		GUI.Content both = new GUI.Content("text", new Texture { name = "img", width = 60, height = 14 });
		// The image and the 28-pixel text just fit, beside or above each other: no scaling.
		Handles.draws.Clear();
		// 88 = 60 of image + 28 of text side by side, at 14 high, so the image keeps its 60x14.
		Pass(EventType.Repaint, 0, 0, () => style.Draw(new Rect(0, 0, 88, 14), both, false, false, false));
		Assert.Equal(new Rect(0, 0, 88, 14), Handles.draws[0].rect);
		Assert.Equal(new Vector2(60, 14), new Vector2(Handles.draws[1].rect.width, Handles.draws[1].rect.height));
		style.text.imagePosition = ImagePosition.imageAbove;
		Handles.draws.Clear();
		// Stacked, the content needs a rect 60 wide and 14 + 14 = 28 high, and the image is again
		// drawn at its own size.
		Pass(EventType.Repaint, 0, 0, () => style.Draw(new Rect(0, 0, 60, 28), both, false, false, false));
		Assert.Equal(new Vector2(60, 14), new Vector2(Handles.draws[1].rect.width, Handles.draws[1].rect.height));
		// Text alone is moved by its offset once.
		style.text.imagePosition = ImagePosition.textOnly;
		style.text.xOffset = 5;
		Handles.draws.Clear();
		Pass(EventType.Repaint, 0, 0, () => style.Draw(new Rect(0, 0, 88, 14), both, false, false, false));
		// With xOffset 5 and the rect at x 0, the text lands at 5, not at 10.
		Assert.Equal(5f, Handles.draws[1].rect.x);
	}

	[Fact]
	public void AnIgnoreEventWalksTheLaidOutGroupsAndWindows()
	{
		// The rects from a normal Repaint are kept. The body then runs again with a Layout and an
		// Ignore pass, and the Ignore pass, calling GetRect through the nested groups and the
		// window in the same order, must hand back the same rects.
		Rect inner = new Rect(), after = new Rect();
		Action body = () =>
		{
			GUILayout.Horizontal();
			GUILayout.Vertical();
			GUILayout.GetRect(GUI.skin.button, "a");
			GUILayout.End();
			GUILayout.End();
			GUILayout.BeginFixedWindow(new Rect(10, 400, 100, 50), "w", GUI.skin.window);
			inner = GUILayout.GetRect(GUI.skin.label, "in");
			GUILayout.EndWindow();
			after = GUILayout.GetRect(GUI.skin.label, "after");
		};
		Pass(EventType.Layout, 0, 0, body);
		GUILayout.Layout();
		Pass(EventType.Repaint, 0, 0, body);
		Rect[] painted = { inner, after };
		Pass(EventType.Layout, 0, 0, body);
		GUILayout.Layout();
		Pass(EventType.Ignore, 0, 0, body);
		Assert.Equal(painted, new[] { inner, after });
	}

	[Fact]
	public void ConnectorSlotsAndTexturesDraw()
	{
		Rect r = new Rect(0, 0, 20, 20);
		bool pressed = false;
		// A press and a release both at 5, 5, inside the 20x20 slot, count as a press.
		Pass(EventType.MouseDown, 5, 5, () => EditorGUI.ConnectorSlotButton(r, true, new GUI.Content("slot")));
		Pass(EventType.MouseUp, 5, 5, () => pressed = EditorGUI.ConnectorSlotButton(r, true, new GUI.Content("slot")));
		Assert.True(pressed);
		// A press outside does not count when the release is over the slot.
		Pass(EventType.MouseDown, 50, 50, () => EditorGUI.ConnectorSlotButton(r, true, new GUI.Content("slot")));
		Pass(EventType.MouseUp, 5, 5, () => pressed = EditorGUI.ConnectorSlotButton(r, true, new GUI.Content("slot")));
		Assert.False(pressed);
		// The laid-out slot needs the Layout, GUILayout.Layout and Repaint sequence, and its
		// caption is the second draw record.
		Action body = () => EditorGUILayout.ConnectorSlotButton(false, "laid out");
		Pass(EventType.Layout, 0, 0, body);
		GUILayout.Layout();
		Handles.draws.Clear();
		Pass(EventType.Repaint, 0, 0, body);
		Assert.Equal("laid out", Handles.draws[1].text);

		Texture icon = new Texture { name = "icon", width = 16, height = 8 };
		Handles.draws.Clear();
		Pass(EventType.Repaint, 0, 0, () =>
		{
			// DrawIcon uses the texture's own 16x8 size at the given point, while DrawTexture
			// keeps the rect it is given.
			GUI.DrawIcon(new Vector2(3, 4), icon);
			GUI.DrawTexture(new Rect(1, 2, 3, 4), icon);
			GUI.DrawAspectTexture(icon, true);
			GUI.DrawAspectTexture(icon, 1, true);
		});
		Assert.Equal(new Rect(3, 4, 16, 8), Handles.draws[0].rect);
		Assert.Equal(new Rect(1, 2, 3, 4), Handles.draws[1].rect);
		// Zoomed in, a 2:1 texture fills the 4:3 screen's height, its sides cut off.
		Assert.Equal(new Rect(-256, 0, 1536, 768), Handles.draws[2].rect);
		// A square one fills its width, its top and bottom cut off.
		Assert.Equal(-128f, Handles.draws[3].rect.y, 2);
		// The screen is 1024x768. The 2:1 texture at 768 high is 1536 wide, centered at (1024 -
		// 1536) / 2 = -256. The square one is 1024 each way, at y (768 - 1024) / 2 = -128.
		Assert.Equal(1024f, Handles.draws[3].rect.height, 2);
		// Each form of DrawAspectTexture draws once, for four records in all.
		Assert.Equal(4, Handles.draws.Count);
		Handles.draws.Clear();
		// A Layout pass draws nothing, so no record is added.
		Pass(EventType.Layout, 0, 0, () => GUI.DrawIcon(Vector2.zero, icon));
		Assert.Empty(Handles.draws);
	}
}
