/*
 * Draws movable GUI windows through offscreen buffers and then composites them. On Layout, each
 * window begun registers a DragWindow in a list; on later events, windows are found by their
 * position in that list through currentWindow. During Repaint, each window's content is rendered
 * into its own temporary render texture inside a pushed ClipRect. EndDragArea then switches back
 * to the original target, blits every buffer with its opacity and releases it. Between begin and
 * end, mouse events drag the window by updating the caller's rect. A separate toggle-style button
 * tracks press and release through the shared hot id.
 */
using UnityEngine;

public class EditorGUI : GUI
{
	/// <summary>
	/// depth is the window's begin index during Layout, and CompareTo orders windows by it in
	/// ascending order.
	/// </summary>
	class DragWindow : System.IComparable
	{
		public RenderTexture buffer;
		public Rect rect;
		public int depth;
		public float opacity;
		public GUIStyle style;
		public int hash;
		
		public DragWindow (ref Rect rect, float opacity, GUIStyle style)
		{
			this.rect = rect;
			this.opacity = opacity;
			this.style = style;
			this.hash = Hash.Get (ref rect);
			this.depth = currentWindow;
		}
		
		public int CompareTo (object obj)
		{
			return depth - ((DragWindow)obj).depth;
		}
		
	}
	
	static System.Collections.ArrayList dragWindows = new System.Collections.ArrayList ();

	static int currentWindow = 0;

	static RenderTexture originalBuffer;

	static Vector2 dragBase;
	
	static System.Collections.Hashtable depths = new System.Collections.Hashtable ();

	/// <summary>
	/// Call this at the start of every event, before any BeginDragWindow, to reset the index. The
	/// list is rebuilt only on Layout, so later events must begin the same windows in the same
	/// order.
	/// </summary>
	public static bool BeginDragArea ()
	{
		currentWindow = 0;
		if (GUI.evt.type == EventType.Layout) {
			dragWindows = new System.Collections.ArrayList();
		}
		if (GUI.evt.type == EventType.Repaint) {
			originalBuffer = RenderTexture.active;
		}
		return true;
	}
	
	public static void SelectBackground ()
	{
		RenderTexture.active = originalBuffer;
		ClipRect.Reapply ();
	}
	
	public static void EndDragArea ()
	{
		if (GUI.evt.type == EventType.Layout) {
			return;
		}
		if (GUI.evt.type == EventType.Repaint) {
			// Reversing means the first window begun is drawn last and so lands on top of the
			// others.
			dragWindows.Reverse ();
			SelectBackground ();
			foreach (DragWindow win in dragWindows) {
				// The blit colour is scaled by the window's opacity, the rect is enlarged by the
				// style overflow to match the buffer, and each temporary texture is released once
				// drawn.
				GUI.offscreenBlit.SetColor("_Color", new Color(win.opacity, win.opacity, win.opacity, win.opacity));
				Handles.DrawGUITexture ((win.style != GUISkin.none ? win.style.layout.overflow.Add (win.rect) : win.rect), win.buffer, GUI.offscreenBlit);
				RenderTexture.ReleaseTemporary (win.buffer);
			}
		}
	}

	public static bool BeginDragWindow (ref Rect rect, float opacity, bool isSelected, GUI.Content content, GUIStyle style)
	{
		GUIStyle.OffsetRect overflow = style == GUISkin.none ? new GUIStyle.OffsetRect () : style.layout.overflow;
		EventType type = GUI.evt.type;
		switch (type) {
		case EventType.Layout:
			DragWindow win = new DragWindow (ref rect, opacity, style);
			dragWindows.Add (win);
			break;
		case EventType.Repaint:
			DragWindow win2 = (DragWindow)dragWindows [currentWindow];
			win2.rect = rect;
			// The buffer is the rect plus the overflow, truncated to whole pixels. It is cleared
			// to transparent so that unpainted areas blend away.
			RenderTexture buffer = RenderTexture.GetTemporary ((int)rect.width + overflow.horizontal, (int)rect.height + overflow.vertical, 0);
			win2.buffer = buffer;
			RenderTexture.active = buffer;
			GL.Clear (true, true, new Color (0f, 0f, 0f, 0f));
			
			GL.LoadProjectionMatrix (Matrix4x4.Ortho (0, rect.width + overflow.horizontal, 0, rect.height + overflow.vertical, -1, 100));
			if (style != GUISkin.none) {
				style.Draw(new Rect(overflow.left, overflow.bottom, rect.width, rect.height), content, rect.Contains(GUI.evt.mousePosition), false, isSelected);
			}

			break;
		}
		
		// sourceOffset is the absolute position of the buffer's corner, which cancels the overflow
		// shift. The mouse therefore ends up relative to the window's top-left, which matches
		// actionRect in EndDragWindow.
		ClipRect.Push (new Rect (overflow.left, overflow.bottom, rect.width, rect.height), Vector2.zero, ClipRect.UnClip (new Vector2 (rect.xMin - overflow.left, rect.yMin - overflow.bottom)));
		return true;
	}
	
	public static void EndDragWindow (ref Rect rect)
	{
		DragWindow win = (DragWindow)dragWindows [currentWindow];
		win.rect = rect;
		// The whole window counts as the drag handle, in window-local coordinates.
		Rect actionRect = new Rect (0, 0, rect.width, rect.height);
		DragWindowDrag (actionRect, ref rect);
		++currentWindow;
		ClipRect.Pop ();
	}
	
	public static void DragWindowDrag (Rect rect, ref Rect windowRect)
	{
		DragWindow win = (DragWindow)dragWindows [currentWindow];
		switch (GUI.evt.type) {
		case EventType.MouseDown:
			if (rect.Contains (GUI.evt.mousePosition)) {
				_Handles.hot = win.hash;
				dragBase = GUI.evt.mousePosition;
				GUI.evt.Use ();
			}
			break;
		case EventType.MouseDrag:
			if (_Handles.hot == win.hash) {
				// dragBase stays fixed while the window, and with it the local mouse, moves.
				// deltas is therefore the movement since the previous drag event, and it is added
				// to the current rect.
				Vector2 deltas = GUI.evt.mousePosition - dragBase;
				Rect movedRect = new Rect (win.rect.xMin + deltas.x, win.rect.yMin + deltas.y, win.rect.width, win.rect.height);
				win.rect = movedRect;
				windowRect = movedRect;
				GUI.evt.Use ();
			}
			break;
		case EventType.MouseUp:if (_Handles.hot == win.hash) {
				_Handles.hot = 0;
				GUI.evt.Use ();
			}
			break;
		}
	}
	
	public static bool ConnectorSlotButton (Rect screenRect, bool value, GUI.Content contents)
	{
		return ConnectorSlotButton (screenRect, value, contents, GUI.skin.toggle);
	}

	/// <summary>
	/// Returns true only when a press and its release both happen inside screenRect. value is only
	/// drawn here and never changed.
	/// </summary>
	public static bool ConnectorSlotButton (Rect screenRect, bool value, GUI.Content contents, GUIStyle style)
	{
		int hash = _Hash.Get (ref value);
		switch (GUI.evt.type) {
		case EventType.MouseDown:
			if (screenRect.Contains (GUI.evt.mousePosition))
				_Handles.hot = hash;
			Handles.Repaint ();
			break;
			
		case EventType.MouseUp:
			Handles.Repaint ();
			if (_Handles.hot == hash) {
				_Handles.hot = 0;
				if (screenRect.Contains (GUI.evt.mousePosition)) {
					GUI.evt.Use ();
					return true;
				}
			}
			break;
			
		case EventType.Repaint:
			style.Draw (screenRect, contents, false, value, value);
			break;
		}
		return false;
	}
}
