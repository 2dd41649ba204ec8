/*
 * Loads sample GUI scenes through Run, feeds them scripted input such as mouse moves, presses,
 * typed text and key strokes, and checks the scene components' fields and the draw records that
 * run.Do returns as a log. The commands in one run.Do call act in order, so a "mouse" command sets
 * the point that the next "down" or "up" uses. Two recorder components log every event they are
 * handed. The last test uses them to check the order and content of the events made from input,
 * for both ways of hosting a GUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GuiTests
{
	[Fact]
	public void DragWindowsMoveByTheDragAndDrawIntoTheirOwnBuffers()
	{
		Run run = new Run("gui", "TestDragWindows");
		TestDragWindows t = run.Get<TestDragWindows>("/TestDragWindows");
		// The drag from 150, 300 to 250, 350 is +100, +50, and win1 ends at 200, 550. The window
		// is drawn into a 200x120 buffer whose texture is then drawn on screen, and no temporary
		// render texture is left afterward.
		string log = run.Do("mouse 150 300", "down", "mouse 250 350", "up", "draws");
		Assert.Equal(new Rect(200, 550, 200, 120), t.win1);
		Assert.Equal(new Rect(400, 500, 200, 120), t.win2);
		Assert.Contains("text (in 200x120 buffer) (x:14.0, y:14.0, width:92.0, height:12.0) Click me 1", log);
		Assert.Contains("texture (x:200.0, y:318.0, width:200.0, height:120.0) RenderTexture", log);
		Assert.Contains("Auto-Layouted", log);
		Assert.Equal(0, RenderTexture.temporaryCount);
		// A press inside the second window drags that one, not the first.
		run.Do("mouse 550 370", "down", "mouse 530 360", "up");
		// The drag of -20, -10 takes win2 from 400, 500 to 380, 490 and leaves win1 where it was.
		Assert.Equal(new Rect(380, 490, 200, 120), t.win2);
		Assert.Equal(new Rect(200, 550, 200, 120), t.win1);
		// The laid-out window is dragged the same way, by its border beside its buttons.
		log = run.Do("mouse 103 162", "down", "mouse 113 152", "up");
		// The +10, -10 drag puts win3 at 110, 290, and no error is logged.
		Assert.Equal(new Rect(110, 290, 150, 100), t.win3);
		Assert.DoesNotContain("Error", log);
		// Too low for its buttons, the laid-out window grows down from its top edge.
		t.win3 = new Rect(110, 290, 150, 20);
		run.Do("frames 1");
		// yMax stays at 290 + 20 = 310 while the height grows past 20.
		Assert.Equal(310f, t.win3.yMax);
		Assert.True(t.win3.height > 20);
	}

	[Fact]
	public void TextFieldsTakeFocusTypingAndTab()
	{
		Run run = new Run("gui", "TestTextField");
		TestTextField t = run.Get<TestTextField>("/TestTextField");
		// Text typed before any field has focus is dropped. The click at 50, 30 focuses the field
		// with its caret at the start, so "hello 42" lands in front.
		run.Do("type x");
		Assert.Equal("This is the test string", t.testString);
		run.Do("click 50 30", "type hello 42");
		Assert.Equal("hello 42This is the test string", t.testString);
		// A character the field does not handle is logged with its code rather than inserted.
		Assert.Contains("unhandled character '!'  code is 33", run.Do("type !"));
		run.Do("key backspace", "type \u0011");
		// After the edits "hello " is left in front, and four draw records in the log show the
		// whole string.
		Assert.Equal("hello This is the test string", t.testString);
		string draws = run.Do("draws");
		Assert.Equal(4, draws.Split("hello This is the test string").Length - 1);
		// Tab moves to the next field, with its own caret at the start; Shift-Tab comes back.
		run.Do("key tab", "type a", "hold left shift", "key tab", "release left shift", "type b");
		// The first field keeps its caret at index 6, after "hello ", while the second types "a"
		// at index 0. Back in the first field, index 6 now falls after "ahello", so "b" goes
		// there.
		Assert.Equal("ahellob This is the test string", t.testString);
	}

	[Fact]
	public void AWordWrappedLabelGrowsAsItsWindowNarrows()
	{
		Run run = new Run("gui", "TestWordWrap");
		string wide = run.Do("draws");
		// At full width the label is 190 wide and two 14-pixel lines, 28 pixels, high.
		Assert.Contains("text (x:234.0, y:706.0, width:190.0, height:28.0) wordwrap overflow", wide);
		run.Get<TestWordWrap>("/TestWordWrap").width = 100;
		// The new width shows after one frame, and the 70 high checked below is five lines of 14.
		string narrow = run.Do("frames 1", "draws");
		// 84 pixels of text hold 12 characters a line: five lines where there were two.
		Assert.Matches("text \\(x:128\\.0, y:[0-9.]+, width:84\\.0, height:70\\.0\\) wordwrap overflow", narrow);
	}

	[Fact]
	public void GridsTogglesAndScrollbarKnobs()
	{
		Run run = new Run("gui", "LayoutFixedSize");
		LayoutFixedSize t = run.Get<LayoutFixedSize>("/LayoutFixedSize");
		// The sidebar and the category cells draw with the skin's "background" and "Category".
		string draws = run.Do("draws");
		Assert.Contains("texture (x:0.0, y:0.0, width:206.0, height:768.0) background", draws);
		Assert.Contains("texture (x:51.5, y:616.5, width:51.5, height:51.5) Category", draws);
		Assert.DoesNotContain("error", draws);
		// The click at 77, 640 falls in the second category cell, which runs from x 51.5 to 103,
		// so selectedTool becomes 1.
		run.Do("click 77 640");
		Assert.Equal(1, t.selectedTool);
		run.Do("click 100 555");
		Assert.True(t.testBool);
		run.Do("click 100 533");
		Assert.False(t.testBool);
		// Two drags move pos3's knobs: one of 20 pixels to the right at y 376, and one at x 398
		// from y 440 to 420. pos3 ends at 76.9 on each axis, while pos1 stays at zero.
		run.Do("mouse 330 376", "down", "mouse 350 376", "up", "mouse 398 440", "down", "mouse 398 420", "up");
		Assert.Equal(76.9f, t.pos3.x, 1);
		Assert.Equal(76.9f, t.pos3.y, 1);
		Assert.Equal(Vector2.zero, t.pos1);
	}

	[Fact]
	public void OffscreenPanelsFollowTheSliderAndStayBalanced()
	{
		Run run = new Run("gui", "TestOffscreen");
		// Dragging the knob from 6 to 150 draws it centered there, 12 wide at x 144, and the box's
		// text reports 50% opacity. The offscreen panel is drawn as a 220x220 texture at 500, 120,
		// no render texture is left over, and no GUI Error is logged.
		string log = run.Do("mouse 6 110", "down", "mouse 150 110", "up", "draws");
		Assert.Contains("texture (x:144.0, y:100.0, width:12.0, height:20.0) sliderHorizontalKnob", log);
		Assert.Contains("text (in 300x100 buffer) (x:4.0, y:4.0, width:292.0, height:92.0) This is another box which is done at 50% opacity", log);
		Assert.Contains("texture (x:500.0, y:120.0, width:220.0, height:220.0) RenderTexture", log);
		Assert.Equal(0, RenderTexture.temporaryCount);
		Assert.DoesNotContain("GUI Error", log);
		// Dragging far past the track, to x 900, stops the opacity at 100%. The Replace strips the
		// " opacity - outside" tail, so that line ends right after "opacity".
		run.Do("mouse 290 110", "down", "mouse 900 110", "up");
		Assert.Contains("done at 100% opacity\n", run.Do("draws").Replace(" opacity - outside", ""));
	}

	/// <summary>
	/// Logs the type and modifiers of each event its DoGUI sees, along with the event's mouse
	/// button, reading both from Event.current.
	/// </summary>
	public class Recorder : GUIBase
	{
		public List<string> seen = new List<string>();
		public List<int> buttons = new List<int>();
		protected override bool DoGUI()
		{
			seen.Add(Event.current.type + " " + Event.current.modifiers);
			buttons.Add(Event.current.button);
			return false;
		}
	}

	/// <summary>
	/// Logs the same things for a GUIBehaviour, which is handed the event as a parameter instead.
	/// </summary>
	public class BehaviourRecorder : GUIBehaviour
	{
		public List<string> seen = new List<string>();
		public List<int> buttons = new List<int>();
		public override bool DoGUI(Event e)
		{
			seen.Add(e.type + " " + e.modifiers);
			buttons.Add(e.button);
			return false;
		}
	}

	[Fact]
	public void HostedGuiComponentsMakeEventsFromInput()
	{
		Run run = new Run("gui", "Recorder");
		Recorder r = run.Get<Recorder>("/Recorder");
		r.seen.Clear();
		run.Do("hold left shift", "mouse 10 10");
		// For the GUIBase host a frame brings Layout, then the input event, then Repaint. The
		// shift held before the move shows on every event, and GetRange takes the last four
		// entries.
		Assert.Equal(new[] { "Repaint Shift", "Layout Shift", "MouseMove Shift", "Repaint Shift" }, r.seen.GetRange(r.seen.Count - 4, 4));
		r.seen.Clear();
		run.Do("release left shift");
		r.seen.Clear();
		run.Do("down", "mouse 20 20");
		// A press gives Layout, MouseDown, Repaint, and a move while held gives MouseDrag in place
		// of MouseMove.
		Assert.Equal(new[] { "Layout None", "MouseDown None", "Repaint None", "Layout None", "MouseDrag None", "Repaint None" }, r.seen);
		// The right button's press and drag say which button it is.
		run.Do("up");
		r.seen.Clear();
		r.buttons.Clear();
		Input.SetMouseButton(1, true);
		run.Do("frames 1", "mouse 30 30");
		// At three events a frame, the press sits at index 1 and the drag at index 4, both with
		// button 1.
		Assert.Equal(new[] { "MouseDown None", "MouseDrag None" }, new[] { r.seen[1], r.seen[4] });
		Assert.Equal(new[] { 1, 1 }, new[] { r.buttons[1], r.buttons[4] });
		Input.SetMouseButton(1, false);

		Run other = new Run("gui", "BehaviourRecorder");
		BehaviourRecorder b = other.Get<BehaviourRecorder>("/BehaviourRecorder");
		b.seen.Clear();
		string log = other.Do("mouse 10 10", "down", "up");
		// The GUIBehaviour host sends a Layout before every event, Repaint included, so each frame
		// adds four entries.
		Assert.Equal(new[] { "Layout None", "MouseMove None", "Layout None", "Repaint None", "Layout None", "MouseDown None", "Layout None", "Repaint None", "Layout None", "MouseUp None", "Layout None", "Repaint None" }, b.seen);
		Assert.DoesNotContain("GUI Error", log);
		// The middle button is pressed, dragged and released as the left one is, and named.
		b.seen.Clear();
		b.buttons.Clear();
		Input.SetMouseButton(2, true);
		other.Do("frames 1", "mouse 20 20");
		Input.SetMouseButton(2, false);
		other.Do("frames 1");
		// At four entries a frame, the press, drag and release sit at indexes 1, 5 and 9, each
		// with button 2.
		Assert.Equal(new[] { "MouseDown None", "MouseDrag None", "MouseUp None" }, new[] { b.seen[1], b.seen[5], b.seen[9] });
		Assert.Equal(new[] { 2, 2, 2 }, new[] { b.buttons[1], b.buttons[5], b.buttons[9] });
	}
}
