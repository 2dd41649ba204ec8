/*
 * Keeps a stack of nested clip regions for immediate-mode GUI drawing. Begin seeds the stack with
 * a screen-sized root, Push intersects each new rect with the current top, and End checks that
 * pushes and pops balanced. Each entry stores its absolute rect, a scroll offset and a source
 * offset. On Repaint events, applying an entry sets the GL projection and viewport. Every push and
 * pop also shifts Event.current.mousePosition so code inside a region sees local coordinates. Clip
 * and UnClip convert between the top region's local space and absolute space.
 */
using UnityEngine;

public class ClipRect
{
	private Rect physicalRect;
	private Vector2 scrollOffset;
	private Vector2 sourceOffset;
	private bool hasEventType = false;
	public EventType eventType = EventType.Ignore;
	/// <summary>
	/// The top of the stack is the active clip. Begin must run before any other member, because it
	/// creates the stack and the root entry that every Push reads as its parent.
	/// </summary>
	static System.Collections.Stack s_ClipRects;
	
	private ClipRect (Rect physicalRect, Vector2 scrollOffset, Vector2 sourceOffset)
	{
		this.physicalRect = physicalRect;
		this.scrollOffset = scrollOffset;
		this.sourceOffset = sourceOffset;
	}
	
	public static bool Push (Rect screenRect)
	{
		return Push (screenRect, Vector2.zero);
	}
	
	/// <summary>
	/// screenRect is in the parent's local coordinates and becomes absolute by adding the parent's
	/// origin and scroll. The result is false when the clipped rect is empty, so callers can skip
	/// mouse handling, but the rect is still pushed and must still be popped.
	/// </summary>
	public static bool Push (Rect screenRect, Vector2 scrollOffset)
	{
		ClipRect crt = (ClipRect)s_ClipRects.Peek ();
		bool handleMouse = true;
		float xMin = screenRect.xMin + crt.physicalRect.xMin + crt.scrollOffset.x;
		// Any part cut off on the left or top moves into scrollOffset so the content keeps its
		// place. With parent xMin 100, no parent scroll and screenRect.xMin -30, xMin becomes 100
		// and scrollOffset.x gets -30.
		if (xMin < crt.physicalRect.xMin) {
			scrollOffset.x += (xMin - crt.physicalRect.xMin);
			xMin = crt.physicalRect.xMin;
		}
		
		float yMin = screenRect.yMin + crt.physicalRect.yMin + crt.scrollOffset.y;
		if (yMin < crt.physicalRect.yMin) {
			scrollOffset.y += (yMin - crt.physicalRect.yMin);
			yMin = crt.physicalRect.yMin;
		}
		
		float xMax = screenRect.xMax + crt.physicalRect.xMin + crt.scrollOffset.x;
		if (xMax > crt.physicalRect.xMax)
			xMax = crt.physicalRect.xMax;
		// A rect lying wholly outside, on either side, collapses to zero width instead of going
		// negative.
		if (xMax <= xMin) {
			xMax = xMin;
			handleMouse = false;
		}
		
		float yMax = screenRect.yMax + crt.physicalRect.yMin + crt.scrollOffset.y;
		if (yMax > crt.physicalRect.yMax)
			yMax = crt.physicalRect.yMax;
		if (yMax <= yMin) {
			yMax = yMin;
			handleMouse = false;
		}
		
		Push (new Rect (xMin, yMin, 0f, 0f) {
			xMax = xMax, 
			yMax = yMax
		}, scrollOffset, Vector2.zero);
		return handleMouse;
	}
	
	public static void Push (Rect physicalRect, Vector2 scrollOffset, Vector2 sourceOffset)
	{
		ClipRect clipRect = (ClipRect)s_ClipRects.Peek ();
		ClipRect crt = new ClipRect (physicalRect, scrollOffset, sourceOffset);
		s_ClipRects.Push (crt);
		crt.Apply ();
		
		// Moves the mouse from parent-local space into this entry's local space, subtracting its
		// scroll and source offsets; Pop applies the exact inverse using the popped entry's
		// values.
		Event.current.mousePosition = new Vector2 (Event.current.mousePosition.x - physicalRect.xMin + clipRect.physicalRect.xMin + clipRect.scrollOffset.x - scrollOffset.x - sourceOffset.x, Event.current.mousePosition.y - physicalRect.yMin + clipRect.physicalRect.yMin + clipRect.scrollOffset.y - scrollOffset.y - sourceOffset.y);
	}
	
	public static void Pop ()
	{
		ClipRect crt = (ClipRect)s_ClipRects.Pop ();
		ClipRect clipRect = (ClipRect)s_ClipRects.Peek ();
		// The parent's projection and viewport are restored before the mouse is shifted back into
		// the parent's space.
		clipRect.Apply ();
		Event.current.mousePosition = new Vector2 (Event.current.mousePosition.x + crt.physicalRect.xMin - clipRect.physicalRect.xMin - clipRect.scrollOffset.x + crt.scrollOffset.x + crt.sourceOffset.x, Event.current.mousePosition.y + crt.physicalRect.yMin - clipRect.physicalRect.yMin - clipRect.scrollOffset.y + crt.scrollOffset.y + crt.sourceOffset.y);
		if (crt.hasEventType) {
			Event.current.type = crt.eventType;
		}
	}

	/// <summary>
	/// Adds the top entry's scroll, origin and source offset, so it is the inverse of Clip. With
	/// origin x 100 and no offsets, local x 5 becomes absolute 105.
	/// </summary>
	public static Vector2 UnClip (Vector2 pos)
	{
		ClipRect crt = (ClipRect)s_ClipRects.Peek ();
		Vector2 scrollOffset = pos + crt.scrollOffset;
		Vector2 clipPos = new Vector2 (crt.physicalRect.xMin, crt.physicalRect.yMin);
		return scrollOffset + clipPos + crt.sourceOffset;
	}
	public static Rect UnClip (Rect rect)
	{
		ClipRect crt = (ClipRect)s_ClipRects.Peek ();
		return new Rect (rect.xMin + crt.scrollOffset.x + crt.physicalRect.xMin + crt.sourceOffset.x, rect.yMin + crt.scrollOffset.y + crt.physicalRect.yMin + crt.sourceOffset.y, rect.width, rect.height);
	}
	
	public static Vector2 Clip (Vector2 absolutePos)
	{
		ClipRect crt = (ClipRect)s_ClipRects.Peek ();
		Vector2 scrollPos = absolutePos - crt.scrollOffset;
		Vector2 clipPos = new Vector2 (crt.physicalRect.xMin, crt.physicalRect.yMin);
		return scrollPos - clipPos - crt.sourceOffset;
	}
	
	public static Rect Clip (Rect absoluteRect)
	{
		ClipRect crt = (ClipRect)s_ClipRects.Peek ();
		return new Rect (absoluteRect.xMin - crt.scrollOffset.x - crt.physicalRect.xMin - crt.sourceOffset.x, absoluteRect.yMin - crt.scrollOffset.y - crt.physicalRect.yMin - crt.sourceOffset.y, absoluteRect.width, absoluteRect.height);
	}
	
	public static void Reapply ()
	{
		((ClipRect)s_ClipRects.Peek ()).Apply ();
	}
	
	private void Apply ()
	{
		// GL state only matters while drawing, so every other event type leaves it untouched.
		if (Event.current.type != EventType.Repaint) {
			return;
		}
		// Shifts the orthographic view by the scroll offset, rounded to whole pixels. With width
		// 200 and scroll.x -30, the visible local x range is 30 to 230.
		GL.LoadProjectionMatrix (Matrix4x4.Ortho (Mathf.Round (-scrollOffset.x), Mathf.Round (physicalRect.width - scrollOffset.x), Mathf.Round (-scrollOffset.y), Mathf.Round (physicalRect.height - scrollOffset.y), -1, 100));
		Rect viewport = new Rect (physicalRect);
		if (viewport.width < 0) {
			viewport.width = 0;
		}
		if (viewport.height < 0) {
			viewport.height = 0;
		}
		GL.Viewport (viewport);
	}
	
	public static void Begin ()
	{
		s_ClipRects = new System.Collections.Stack ();
		Rect screen = new Rect (0, 0, Screen.width, Screen.height);
		
		ClipRect root = new ClipRect (screen, Vector2.zero, Vector2.zero);
		s_ClipRects.Push (root);
		
		root.Apply ();
	}
	
	public static void End ()
	{
		// Only the root should remain, and Ignore events skip the check. When there are too many
		// pops the stack is already empty, so the method returns instead of calling Pop, which
		// would throw.
		if (s_ClipRects.Count != 1 && Event.current.type != EventType.Ignore) {
			if (s_ClipRects.Count > 1) {
				Debug.LogError ("GUI Error: You are pushing more cliprects than you are popping. Make sure they are balanced (type:" + Event.current.type + ")");
			} else {
				Debug.LogError ("GUI Error: You are popping more cliprects than you are pushing. Make sure they are balanced (type:" + Event.current.type + ")");
				return;
			}
		}
		s_ClipRects.Pop ();
	}
}
