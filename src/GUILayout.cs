/*
 * Implements a two-pass immediate-mode layout. During the layout event, each control or group call
 * records a LayoutEntry under the current group (s_TopLevel, the top of the s_LayoutGroups stack).
 * Layout then sizes that tree in four steps: it measures widths, assigns horizontal positions,
 * measures heights and assigns vertical positions. In later events the same calls, made in the
 * same order, pull the stored entries back with GetNext and receive their computed rects. Groups
 * nest through Begin/End pairs that push and pop the stack, while windows from BeginFixedWindow
 * are kept in a separate list and sized on their own.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class GUILayout
{

	// =========== BEGIN LAYOUT ENGINE

	// Window functions
	static LayoutGroup s_Windows = null;

	// Used by BeginWindow/EndWindow
	protected static LayoutGroup	s_TopLevel;
	/// <summary>
	/// Stack of open groups, with the root at the bottom. Each push or pop in this class is
	/// followed by setting s_TopLevel to the new top.
	/// </summary>
	protected static Stack			s_LayoutGroups;
	static LayoutGroup				s_Root;

	protected partial class LayoutEntry
	{
		// Values to pass to GUILayout.
		public float minWidth;
		/// <summary>
		/// Size range a parent may give this entry. In a group, zero means "not set", so
		/// CalcWidth/CalcHeight fill it in, while values set by options stay.
		/// </summary>
		public float maxWidth;
		public float minHeight;
		public float maxHeight;

		/// <summary>
		/// Written by SetHorizontal and SetVertical during Layout and handed back to callers in
		/// later events.
		/// </summary>
		public Rect rect = new Rect (0, 0, 0, 0);

		// Do we want to stretch?
		public bool xStretch = false;
		public bool yStretch = false;

		/// <summary>
		/// Read by margin and by the group padding code, so it must be set before a parent measures
		/// this entry.
		/// </summary>
		public GUIStyle style;

		public virtual GUIStyle.OffsetRect margin
		{
			get { return style.layout.margin; }
		}

		public virtual void CalcWidth () { }

		public virtual void CalcHeight () { }

		/// <summary>
		/// The parent calls this after CalcWidth, so subclasses can rely on rect.width being final
		/// when their CalcHeight runs.
		/// </summary>
		public virtual void SetHorizontal (float x, float width)
		{
			rect.xMin = x;
			rect.width = width;
		}

		public virtual void SetVertical (float y, float height)
		{
			rect.yMin = y;
			rect.height = height;
		}

		/// <summary>
		/// Only the stretch flags come from the style; sizes come from the constructor arguments.
		/// </summary>
		private void ApplyStyle (GUIStyle style)
		{
			// Copy the styles layout properties
			xStretch = style.layout.xStretch;
			yStretch = style.layout.yStretch;
		}

		/// <summary>
		/// Options are applied in array order, so later ones win: Width(100) followed by
		/// MinWidth(50) leaves min 50 and max 100. A fixed or max size turns stretching off, but a
		/// min size does not. Values are unboxed with exact-type casts, so op.value must be a boxed
		/// float for sizes and a boxed bool for stretch flags, or an InvalidCastException is
		/// thrown.
		/// </summary>
		public virtual void ApplyOptions (LayoutOption[] options)
		{
			// Loop through and apply styles
			foreach (LayoutOption op in options)
			{
				switch (op.type)
				{
					case LayoutOption.Type.fixedWidth:
						minWidth = maxWidth = (float)op.value;
						xStretch = false;
						break;
					case LayoutOption.Type.fixedHeight:
						minHeight = maxHeight = (float)op.value;
						yStretch = false;
						break;
					case LayoutOption.Type.minWidth:
						minWidth = (float)op.value;
						break;
					case LayoutOption.Type.maxWidth:
						maxWidth = (float)op.value;
						xStretch = false;
						break;
					case LayoutOption.Type.minHeight:
						minHeight = (float)op.value;
						break;
					case LayoutOption.Type.maxHeight:
						maxHeight = (float)op.value;
						yStretch = false;
						break;
					case LayoutOption.Type.xStretch:
						xStretch = (bool)op.value;
						break;
					case LayoutOption.Type.yStretch:
						yStretch = (bool)op.value;
						break;
						// Don't care about other types.
				}
			}
		}

		/// <summary>
		/// Shared by all entries. It sets how far ToString output is indented, and
		/// LayoutGroup.ToString raises it around its children.
		/// </summary>
		protected static int indent = 0;

		public override string ToString ()
		{
			string str = "";
			for (int i = 0; i < indent; i++) str += " ";
			return str + string.Format ("{0} {1}", style == null ? "NULL" : style.name, rect);
		}

	}

	/// <summary>
	/// Entry for styles whose height depends on width. Its height is measured only after the parent
	/// has assigned rect.width.
	/// </summary>
	protected class WordWrapSizer : LayoutEntry
	{
		GUI.Content content;

		public WordWrapSizer (GUIStyle _style, GUI.Content _content, LayoutOption[] options) : base (0, 0, 0, 0, _style)
		{
			// Builds a new GUI.Content from the caller's value instead of holding the caller's
			// reference.
			content = new GUI.Content (_content);
			ApplyOptions (options);
		}

		public override void CalcWidth ()
		{
			style.CalcMinMaxWidth (content, ref minWidth, ref maxWidth);
		}

		public override void CalcHeight ()
		{
			// Height is the text's height at the width just assigned, so the same content grows
			// taller when given less width.
			minHeight = maxHeight = style.CalcHeight (content, rect.width);
		}

	}

	/// <summary>
	/// Sizes a grid of count cells in xCount columns so that the cells come out square.
	/// </summary>
	protected class GridSizer : LayoutEntry
	{
		int count;
		int xCount;

		GridSizer (int totalCount, int _xCount, LayoutOption[] options) : base (0, 0, 0, 0, GUISkin.none)
		{
			count = totalCount;
			xCount = _xCount;
			// Defaults to 16 to 128 pixels per column (4 columns give 64 to 512); options applied
			// afterwards can override this.
			minWidth = xCount*16;
			maxWidth = xCount*128;
			ApplyOptions (options);
		}

		/// <summary>
		/// The layout event records a sizer and returns an empty rect, and an ignore event returns
		/// an empty rect without consuming anything. Every other event takes the next recorded
		/// entry, so the calls must match the layout pass.
		/// </summary>
		public static Rect GetRect (int count, int xCount, LayoutOption[] options)
		{
			Rect retVal = new Rect (0, 0, 0, 0);
			switch (Event.current.type)
			{
				case EventType.layout :
					s_TopLevel.Add (new GridSizer (count, xCount, options));
					break;
				case EventType.ignore:
					break;
				default :
					retVal = s_TopLevel.GetNext ().rect;
					break;
			}
			return retVal;
		}

		public override void CalcHeight ()
		{
			// (int)rect.width / xCount is one cell's width, and an xCount of zero throws. Rows
			// round up. Width 200, xCount 4 and count 10 give cells of 50 and 3 rows, so the
			// height is 150.
			int columns = (int)rect.width / xCount;
			int rows = count / xCount;
			if (count % xCount != 0) rows++;
			int height = rows * columns;
			minHeight = maxHeight = height;
		}

	}

	/// <summary>
	/// Entry whose height follows its assigned width at a fixed ratio.
	/// </summary>
	protected class AspectSizer : LayoutEntry
	{
		float aspect;

		AspectSizer (float aspect, LayoutOption[] options) : base (0, 0, 0, 0, GUISkin.none)
		{
			this.aspect = aspect;
			ApplyOptions (options);
		}

		public static Rect GetRect (float aspect, LayoutOption[] options)
		{
			Rect retVal = new Rect (0, 0, 0, 0);
			switch (Event.current.type)
			{
				case EventType.layout :
					s_TopLevel.Add (new AspectSizer (aspect, options));
					break;
				case EventType.ignore:
					break;
				default :
					retVal = s_TopLevel.GetNext ().rect;
					break;
			}
			return retVal;
		}

		public override void CalcHeight ()
		{
			// Width 160 with aspect 2 gives height 80. This runs after SetHorizontal, so
			// rect.width is already final.
			minHeight = maxHeight = rect.width / aspect;
		}
	}


	/// <summary>
	/// Container that lays out children in one column (isVertical) or one row. It combines their
	/// sizes in CalcWidth/CalcHeight and divides its own rect among them in
	/// SetHorizontal/SetVertical.
	/// </summary>
	protected class LayoutGroup : LayoutEntry
	{
		enum Align
		{
			start = 0,
			middle = 1,
			justify = 3,
			end = 2
		} ;

		/// <summary>
		/// When true, children are placed in the group's local coordinates, starting from its
		/// padding, instead of from its absolute position. Windows and scroll views set this.
		/// </summary>
		public bool resetCoords = false;

		/// <summary>
		/// Children in the order they were added in the layout event; later events walk them in the
		/// same order through cursor.
		/// </summary>
		public ArrayList entries = new ArrayList ();
		/// <summary>
		/// Index of the child GetNext returns next. ResetCursor returns it to the first child at
		/// the start of a non-layout pass.
		/// </summary>
		int cursor;

		public bool isVertical = true;

		/// <summary>
		/// Non-zero values make Layout size a window to these values instead of its minimum content
		/// size.
		/// </summary>
		public float fixedWidth = 0.0f;
		public float fixedHeight = 0.0f;
		public float spacing = 0.0f;
		public bool sameSize = true;

		/// <summary>
		/// Counts the children that stretch on the axis being measured. The
		/// SetHorizontal/SetVertical methods use it to split surplus space.
		/// </summary>
		int stretchableCount = 0;

		float totalMargin = 0f;
		private bool equalSize;
		private Align align;
		private float lastMargin;

		// A group stretches across only when an option or a stretchable child asks it to.
		public LayoutGroup () : base (0, 0, 0, 0, GUISkin.none)
		{
			xStretch = false;
		}

		public LayoutGroup (GUIStyle _style, LayoutOption[] options) : base (0, 0, 0, 0, _style)
		{
			xStretch = false;
			// Options may be null here (BeginFixedWindow passes null), and the foreach in
			// ApplyOptions would throw on a null array.
			if (options != null) ApplyOptions (options);
		}

		public override void ApplyOptions (LayoutOption[] options)
		{
			// The base handles size and stretch; this pass picks the group-only options out of the
			// same array.
			base.ApplyOptions (options);
			// Loop through and apply styles
			foreach (LayoutOption op in options)
			{
				switch (op.type)
				{
					case LayoutOption.Type.alignStart:
						align = Align.start;
						break;
					case LayoutOption.Type.alignMiddle:
						align = Align.middle;
						break;
					case LayoutOption.Type.alignEnd:
						align = Align.end;
						break;
					case LayoutOption.Type.alignJustify:
						align = Align.justify;
						break;
					case LayoutOption.Type.equalSize:
						equalSize = true;
						break;
					case LayoutOption.Type.spacing:
						// Spacing options carry a boxed int (see Spacing), so this cast must stay
						// int.
						spacing = (int)op.value;
						break;
						// Don't care about other types.
				}
			}
		}

		public void ResetCursor ()
		{
			cursor = 0;
		}

		public LayoutEntry GetNext ()
		{
			// Returns null once every recorded child has been handed out. BeginLayoutGroup and
			// BeginFixedWindow treat that as a mismatch between passes.
			if (cursor < entries.Count)
			{
				LayoutEntry retVal = (LayoutEntry)entries[cursor];
				cursor++;
				return retVal;
			}
			return null;
		}

		public void Add (LayoutEntry e)
		{
			entries.Add (e);
		}

		/// <summary>
		/// Measures every child first, then combines them. A column takes the widest child plus its
		/// margins, while a row sums children, spacing and collapsed margins. Padding is added, and
		/// the result only fills minWidth/maxWidth where they are still zero.
		/// </summary>
		public override void CalcWidth ()
		{
			float maxw = 0.0f, minw = 0.0f;
			stretchableCount = 0;
			if (isVertical)
			{
				foreach (LayoutEntry e in entries)
				{
					e.CalcWidth();
					float margin = e.margin.horizontal;
					minw = Mathf.Max (e.minWidth + margin, minw);
					maxw = Mathf.Max (e.maxWidth + margin, maxw);
					if (e.xStretch) stretchableCount++;
				}
			}
			else
			{
				// Adjacent margins collapse to the larger of the previous right margin and the
				// next left margin. Take children 50 and 30 wide, each with left 2 and right 4,
				// and spacing 5: the running total is 57, then 96, then 95 after the line below,
				// which is 2+50+4+30+4+5.
				int lastMargin = 0;
				foreach (LayoutEntry e in entries)
				{
					e.CalcWidth();
					GUIStyle.OffsetRect margin = e.margin;
					int margin2 = (lastMargin > margin.left) ?lastMargin:margin.left;
					minw += e.minWidth+spacing+margin2;
					maxw += e.maxWidth+spacing+margin2;
					lastMargin = margin.right;
					if (e.xStretch) stretchableCount++;
				}
				// Each child added one spacing, but n children have only n-1 gaps, so one is taken
				// back here. The last right margin is also added.
				minw += lastMargin - spacing;
				maxw += lastMargin - spacing;
			}
			maxw += style.layout.padding.horizontal;
			minw += style.layout.padding.horizontal;
			if (minWidth == 0) minWidth = minw;
			if (maxWidth == 0) maxWidth = maxw;
			// A group becomes stretchable once any child is, so stretching spreads up the tree. It
			// is never cleared here.
			xStretch |= stretchableCount != 0;
		}

		public override void SetHorizontal (float x, float width)
		{
			// The group's rect keeps the outer x and width; children get the area inside the
			// padding.
			base.SetHorizontal (x, width);
			if (resetCoords) x = style.layout.padding.left;
			else x += style.layout.padding.left;
			width -= style.layout.padding.horizontal;

			if (isVertical)
			{
				foreach (LayoutEntry e in entries)
				{
					GUIStyle.OffsetRect m = e.margin;
					// In a column, stretchable children take the full inner width minus their
					// margins; the others are clamped to their own min/max.
					if (e.xStretch) e.SetHorizontal (x + m.left, width - m.horizontal);
					else e.SetHorizontal (x + m.left, Mathf.Clamp (width - m.horizontal, e.minWidth, e.maxWidth));
				}
			}
			// Horizontal
			else
			{
				// Main size
				float spacing = this.spacing;
				float totalSpace = width - spacing*(entries.Count-1) - totalMargin;

				// Claculate space partition ratio
				float widthDelta = 0.0f;
				// widthDelta is where the available space falls between the row's min and max,
				// from 0 to 1. Each child gets the same fraction of its own range: a group of
				// 100..200 given 150 yields 0.5, so a 40..80 child gets 60. When min equals max,
				// the fraction stays 0 to avoid dividing by zero.
				if (maxWidth != minWidth) widthDelta = Mathf.Clamp ((totalSpace - minWidth) / (maxWidth - minWidth), 0.0f, 1.0f);

				// Calculate space to allocate for stretchable cells
				float stretchDelta = 0.0f;
				// Only when the row is wider than its maximum does the surplus go to stretchable
				// children, in equal shares. Width 260, max 200 and two stretchables give each
				// child 30 extra.
				if (width > maxWidth && stretchableCount > 0) stretchDelta = (width - maxWidth) / stretchableCount;

				// Allocate !
				int lastMargin = 0;
				foreach (LayoutEntry e in entries)
				{
					float size = Mathf.Lerp (e.minWidth, e.maxWidth, widthDelta);
					if (e.xStretch) size += stretchDelta;
					
					GUIStyle.OffsetRect m = e.margin;
					int margin = (lastMargin > m.left) ? lastMargin : m.left;
					x += margin;
					// Rects are rounded to whole pixels, but x advances by the unrounded size, so
					// rounding errors don't accumulate.
					e.SetHorizontal (Mathf.Round (x), Mathf.Round (size));
					x += size + spacing;
					lastMargin = m.right;
				}
			}
		}


		/// <summary>
		/// Mirrors CalcWidth on the vertical axis. It must run after SetHorizontal, because wrapped
		/// and aspect children derive their height from the width they were given.
		/// </summary>
		public override void CalcHeight ()
		{
			float maxh = 0f, minh = 0f;
			stretchableCount = 0;
			if (isVertical)
			{
				int lastMargin = 0;
				totalMargin = 0;
				foreach (LayoutEntry e in entries)
				{
					e.CalcHeight ();
					GUIStyle.OffsetRect margin = e.margin;
					int margin2 = (lastMargin > margin.top) ? lastMargin : margin.top;
					totalMargin += margin2;
					minh += e.minHeight+spacing + margin2;
					maxh += e.maxHeight+spacing + margin2;
					lastMargin = margin.bottom;
					if (e.yStretch) stretchableCount++;
				}
				minh += lastMargin - spacing;
				maxh += lastMargin - spacing;
			}
			else
			{
				foreach (LayoutEntry e in entries)
				{
					e.CalcHeight ();
					float margin = e.margin.vertical;
					minh = Mathf.Max (e.minHeight + margin, minh);
					maxh = Mathf.Max (e.maxHeight + margin, maxh);
				}
			}
			maxh += style.layout.padding.vertical;
			minh += style.layout.padding.vertical;
			// A non-zero height in the style overrides the measured range and leaves yStretch
			// unchanged.
			if (style.layout.height == 0)
			{
				yStretch |= stretchableCount != 0 || style.layout.yStretch;
			}
			else minh = maxh = style.layout.height;
			if (minHeight == 0) minHeight = minh;
			if (maxHeight == 0) maxHeight = maxh;
		}


		/// <summary>
		/// Children are placed from y + height minus padding toward smaller y, so the first child
		/// gets the largest y values.
		/// </summary>
		public override void SetVertical (float y, float height)
		{
			base.SetVertical (y, height);

			// With resetCoords, placement starts from the group's height in local coordinates
			// instead of its absolute y.
			if (resetCoords) y = height;
			else y += height;
			height -= style.layout.padding.vertical;
			y -= style.layout.padding.vertical;

			if (isVertical)
			{
				float heightPartition = 0f;
				// Same interpolation as the row case of SetHorizontal: every child gets one
				// fraction of its height range, and space beyond maxHeight is split among yStretch
				// children.
				if (maxHeight != minHeight)
					heightPartition = Mathf.Clamp ((height - minHeight) / (maxHeight - minHeight), 0.0f, 1.0f);

				// Calculate space to allocate for stretchable cells
				float stretchDelta = 0.0f;
				if (stretchableCount > 0 && height > maxHeight)
					stretchDelta = (height - maxHeight) / stretchableCount;

				int lastMargin = 0;
				// Allocate !
				foreach (LayoutEntry e in entries)
				{
					float size = Mathf.Lerp (e.minHeight, e.maxHeight, heightPartition);
					if (e.yStretch) size += stretchDelta;
					
					GUIStyle.OffsetRect m = e.margin;
					int margin = (lastMargin > m.top) ? lastMargin : m.top;
					// The gap is the larger of the previous bottom margin and this top margin, so
					// 4 and 6 give 6, plus spacing.
					y -= (margin);
					// y is the far end of the remaining space, so the child's yMin is y - size.
					e.SetVertical (Mathf.Round (y-size), Mathf.Round (size));
					y -= size + spacing;
					lastMargin = m.bottom;
				}

			}
			else
			{
				foreach (LayoutEntry e in entries)
				{
					GUIStyle.OffsetRect m = e.margin;
					// In a row, stretchable children fill the inner height minus their margins;
					// the others are clamped to their own range.
					if (e.yStretch)
						e.SetVertical (y - height + m.bottom, height - m.vertical);
					else
					{
						float size = Mathf.Clamp (height - m.vertical, e.minHeight, e.maxHeight);
						e.SetVertical (y - size + m.bottom, size);
					}
				}
			}
		}

		/// <summary>
		/// Raises the shared indent while the children print, then restores it, so each nesting
		/// level is indented four more spaces.
		/// </summary>
		public override string ToString ()
		{
			string str = "";
			string ind = "";
			for (int i = 0; i < indent; i++) ind += " ";
			str += base.ToString () + " {\n";
			indent += 4;
			foreach (LayoutEntry e in entries)
			{
				str += e.ToString () + "\n";
			}
			str += ind + "}";
			indent -= 4;
			return str;
		}

	}

	/// <summary>
	/// Group whose content may be larger than its visible rect. It keeps the measured content size
	/// (the calc* fields) apart from the size its parent assigns, and reports the client area for
	/// the scroll view.
	/// </summary>
	protected class ScrollGroup : LayoutGroup
	{
		/// <summary>
		/// Public parameterless constructor needed by Activator.CreateInstance in BeginLayoutGroup.
		/// </summary>
		public ScrollGroup () { }

		public float calcMinWidth;
		public float calcMaxWidth;
		public float calcMinHeight;
		public float calcMaxHeight;

		/// <summary>
		/// Size of the scrollable content, passed to GUI.BeginScrollView.
		/// </summary>
		public float clientWidth;
		public float clientHeight;

		/// <summary>
		/// Set by SetHorizontal and read by SetVertical, which therefore must run after it.
		/// </summary>
		bool needsHorizontalScrollbar;

		public override void CalcWidth ()
		{
			// The base only fills minWidth/maxWidth when they are zero, so they are cleared to get
			// the pure content size. Non-zero values from options or BeginScrolling are then put
			// back.
			float minw = minWidth;
			float maxw = maxWidth;
			minWidth = 0;
			maxWidth = 0;
			base.CalcWidth ();
			calcMinWidth = minWidth;
			calcMaxWidth = maxWidth;
			if (minw != 0) minWidth = minw;
			if (maxw != 0) maxWidth = maxw;
		}

		public override void SetHorizontal (float x, float width)
		{
			// The space is narrower than the content, so the children are laid out at the
			// content's minimum width. rect.xMax is then pulled back so the visible rect keeps the
			// width the parent gave.
			if (width < calcMinWidth)
			{
				needsHorizontalScrollbar = true;
				// min/max switch to the content range before base.SetHorizontal, because the base
				// interpolates between them to size the children.
				minWidth = calcMinWidth;
				maxWidth = calcMaxWidth;
				base.SetHorizontal (x, calcMinWidth);
				rect.xMax = x + width;
				clientWidth = calcMinWidth;
			}
			else
			{
				needsHorizontalScrollbar = false;
				minWidth = calcMinWidth;
				maxWidth = calcMaxWidth;
				base.SetHorizontal (x, width);
				clientWidth = width;
			}
		}

		public override void CalcHeight ()
		{
			float minh = minHeight;
			float maxh = maxHeight;
			minHeight = 0;
			maxHeight = 0;
			base.CalcHeight ();
			calcMinHeight = minHeight;
			calcMaxHeight = maxHeight;
			if (minh != 0) minHeight = minh;
			if (maxh != 0) maxHeight = maxh;
		}

		public override void SetVertical (float y, float height)
		{
			float optimizedHeight = height;

			if (needsHorizontalScrollbar)
				optimizedHeight -= 16;

			// The content is taller than the space. If no horizontal overflow was found, the width
			// is laid out again narrower and the heights are recalculated, because children such
			// as wrapped text can grow taller. For example, height 200 with a horizontal scrollbar
			// leaves 184, and content needing 300 lands here.
			if (optimizedHeight < calcMinHeight)
			{
				if (!needsHorizontalScrollbar)
				{
					// Set the horizontal width -25. Thats how much room we've got for the vertical scrollbar
					clientWidth = rect.width - 25;
					if (clientWidth < calcMinWidth) clientWidth = calcMinWidth;
					SetHorizontal (rect.xMin, clientWidth);

					// Restore vertical scrollbar again and do the vertical layout.
					rect.width = clientWidth + 16;

					// Recalculate height
					CalcHeight ();
				}
				// Height does not fit
				minHeight = calcMinHeight;
				maxHeight = calcMaxHeight;
				// The content is placed at its full minimum height, while rect.yMax is reset so
				// the visible rect spans the height the parent gave.
				base.SetVertical (y, calcMinHeight);
				rect.yMax = y + height;
				clientHeight = calcMinHeight;
			}
			else
			{
				minHeight = calcMinHeight;
				maxHeight = calcMaxHeight;
				base.SetVertical (y, optimizedHeight);
				rect.yMax = y + height;
				clientHeight = optimizedHeight;
			}
		}
	}

	/// <summary>
	/// Returned during the layout and used passes, before any real position exists.
	/// </summary>
	static Rect dummyRect = new Rect (0, 0, 0, 0);

	// These are the public interfaces to GUILayout functions
	public static void Label (GUI.Content caption, params LayoutOption[] options)
	{
		// Each control first records or retrieves its slot through GetRect, then draws into it
		// with the matching GUI call.
		GUI.Label (GetRect (GUI.skin.label, caption, options), caption, GUI.skin.label);
	}

	public static void Label (GUI.Content contents, GUIStyle style, params LayoutOption[] options)
	{
		GUI.Label (GetRect (style, contents, options), contents, style);
	}

	public static bool ActionButton (GUI.Content caption, params LayoutOption[] options)
	{
		return GUI.ActionButton (GetRect (GUI.skin.button, caption, options), caption, GUI.skin.button);
	}

	public static bool ActionButton (GUI.Content caption, GUIStyle style, params LayoutOption[] options)
	{
		return GUI.ActionButton (GetRect (style, caption, options), caption, style);
	}

	public static bool ToggleButton (ref bool value, GUI.Content caption, params LayoutOption[] options)
	{
		return ToggleButton (ref value, caption, GUI.skin.toggle, options);
	}

	public static bool ToggleButton (ref bool value, GUI.Content contents, GUIStyle style, params LayoutOption[] options)
	{
		return GUI.ToggleButton (GetRect (style, contents, options), ref value, contents, style);
	}

	static public bool HorizontalSlider (
		ref float		value,
		float			leftValue,
		float			rightValue,
		params LayoutOption[]	options
	)
	{
		return HorizontalSlider (
			       ref		value,
			       leftValue,
			       rightValue,
			       GUI.skin.sliderHorizontal,
			       GUI.skin.sliderHorizontalKnob,
			       options
		       );
	}

	static public bool HorizontalSlider (
		ref float		value,
		float			leftValue,
		float			rightValue,
		GUIStyle		slider,
		GUIStyle		knob,
		params LayoutOption[]	options
	)
	{
		// The slider is measured as if it held the text "mmmm" in the slider style; options can
		// set the real size.
		return GUI.HorizontalSlider (
			       GetRect (slider, "mmmm", options),
			       ref		value,
			       leftValue,
			       rightValue,
			       slider,
			       knob
		       );
	}

	static public bool VerticalSlider (
		ref float		value,
		float			leftValue,
		float			rightValue,
		params LayoutOption[]	options
	)
	{
		return VerticalSlider (
			       ref		value,
			       leftValue,
			       rightValue,
			       GUI.skin.sliderVertical,
			       GUI.skin.sliderVerticalKnob,
			       options
		       );
	}

	static public bool VerticalSlider (
		ref float		value,
		float			leftValue,
		float			rightValue,
		GUIStyle		slider,
		GUIStyle		knob,
		params LayoutOption[]	options
	)
	{
		return GUI.VerticalSlider (
			       GetRect (slider, "mmmm", options),
			       ref		value,
			       leftValue,
			       rightValue,
			       slider,
			       knob
		       );
	}

	public static bool CommandBar (ref int selected, Texture[] icons)
	{
		return CommandBar (ref selected, icons, (GUIStyle)"commandbar");
	}

	public static bool CommandBar (ref int selected, Texture[] icons, GUIStyle style)
	{
		// A fixed-size entry from the computed bar size, so the bar neither grows nor shrinks with
		// the layout.
		Vector2 size = GUI.CalculateCommandBarSize (icons, 24, style);
		return GUI.CommandBar (GetRect (style, size.x, size.y), ref selected, icons);
	}

	static public bool TextureGrid (
		ref int	selected,
		Texture[]	textures,
		int		xCount,
		params LayoutOption[]	options
	)
	{
		return TextureGrid (
			       ref selected,
			       textures,
			       xCount,
			       "toolbutton",
			       options
		       );
	}

	static public bool TextureGrid (
		ref int	selected,
		Texture[]	textures,
		int		xCount,
		GUIStyle	style,
		params LayoutOption[]	options
	)
	{
		// GridSizer gives the grid a rect whose height matches square cells at the assigned width.
		return GUI.TextureGrid (
			       GridSizer.GetRect (textures.Length, xCount, options),
			       ref		selected,
			       textures,
			       xCount,
			       style
		       );
	}

	static public bool ButtonGrid (
		ref int	selected,
		GUI.Content[]				contents,
		int		xCount,
		params LayoutOption[]	options
	)
	{
		return ButtonGrid (
			       ref selected,
			       contents,
			       xCount,
			       "toolbutton",
			       options
		       );
	}

	static public bool ButtonGrid (
		ref int	selected,
		GUI.Content[]				contents,
		int		xCount,
		GUIStyle	style,
		params LayoutOption[]	options
	)
	{
		return GUI.ButtonGrid (
			       GridSizer.GetRect (contents.Length, xCount, options),
			       ref		selected,
			       contents,
			       xCount,
			       style
		       );
	}

	public static void Horizontal (params LayoutOption[] options)
	{
		Horizontal (GUISkin.none, options);
	}

	public static void Horizontal (GUIStyle style, params LayoutOption[] options)
	{
		LayoutGroup i = BeginLayoutGroup (style, options, typeof (LayoutGroup));
		// Set on every pass: in layout it configures the new group, and later passes retrieve a
		// group where it is already false.
		i.isVertical = false;
		// The background is drawn only on repaint, with the rect from Layout, and never for
		// GUISkin.none.
		if (Event.current.type == EventType.repaint && style != GUISkin.none)
			style.Draw (i.rect);
	}

	public static void Vertical (params LayoutOption[] options)
	{
		Vertical (GUISkin.none, options);
	}

	public static void Vertical (GUIStyle style, params LayoutOption[] options)
	{
		LayoutGroup i = BeginLayoutGroup (style, options, typeof (LayoutGroup));
		if (Event.current.type == EventType.repaint && style != GUISkin.none)
			style.Draw (i.rect);
	}

	public static void End ()
	{
		// Each Horizontal or Vertical needs exactly one End, or later entries attach to the wrong
		// parent.
		EndLayoutGroup ();
	}

	public static bool BeginWindow (GUI.Content caption)
	{
		return BeginWindow (caption, GUI.skin.window);
	}

	public static bool BeginWindow (GUI.Content caption, GUIStyle style)
	{
		// This window is an ordinary child of the current group, placed by the surrounding layout.
		// resetCoords makes its contents window-relative.
		LayoutGroup i = BeginLayoutGroup (style, null, typeof (LayoutGroup));
		if (Event.current.type == EventType.layout)
		{
			i.resetCoords = true;
		}
		return GUI.BeginWindow (i.rect, caption, style);
	}

	public static bool BeginFixedWindow (Vector2 pos, GUI.Content caption)
	{
		return BeginFixedWindow (pos, caption, GUI.skin.window);
	}

	/// <summary>
	/// Windows opened here go into s_Windows, outside the group tree, and are sized in Layout from
	/// their own content. Later passes fetch them in the order they were added.
	/// </summary>
	public static bool BeginFixedWindow (Vector2 pos, GUI.Content caption, GUIStyle style)
	{
		LayoutGroup g = null;
		switch (Event.current.type)
		{
			case EventType.layout :
				g = new LayoutGroup (style, null);
				s_Windows.Add (g);
				g.resetCoords = true;
				// Only the top-left corner is stored; Layout reads it back as the window origin.
				g.rect.xMin = pos.x;
				g.rect.yMin = pos.y;
				break;
			default	:
				g = s_Windows.GetNext () as LayoutGroup;
				// On a mismatch, nothing is pushed and true is returned.
				if (g == null)
				{
					Debug.LogError ("GUILayout: Mismatched DragWindow.");
					return true;
				}
				g.ResetCursor ();
				break;
		}
		s_LayoutGroups.Push (g);
		s_TopLevel = g;
		return GUI.BeginWindow (g.rect, caption, style);
	}

	public static bool BeginFixedWindow (Rect screenRect, GUI.Content caption, GUIStyle style, params LayoutOption[] options)
	{
		LayoutGroup g = null;
		switch (Event.current.type)
		{
			case EventType.layout :
				g = new LayoutGroup (style, options);
				s_Windows.Add (g);
				g.resetCoords = true;
				// Makes Layout use the screen rect's size instead of the content's minimum size.
				g.fixedWidth = screenRect.width;
				g.fixedHeight = screenRect.height;
				g.rect.xMin = screenRect.xMin;
				g.rect.yMin = screenRect.yMin;
				break;
			default	:
				g = s_Windows.GetNext () as LayoutGroup;
				if (g == null)
				{
					Debug.LogError ("GUILayout: Mismatched DragWindow.");
					return true;
				}
				g.ResetCursor ();
				break;
		}
		s_LayoutGroups.Push (g);
		s_TopLevel = g;
		return GUI.BeginWindow (g.rect, caption, style);
	}

	public static void EndWindow ()
	{
		s_LayoutGroups.Pop ();
		s_TopLevel = (LayoutGroup)s_LayoutGroups.Peek ();
		GUI.EndWindow ();
	}

	public static void Space ()
	{
		Space (10f);
	}

	public static void Space (float pixels)
	{
		// Space runs along the open group's direction: a column gets a zero-width entry that is
		// pixels high, and a row gets a zero-height entry that is pixels wide.
		if (s_TopLevel.isVertical)
		{
			GetRect (0, pixels);
		}
		else
		{
			GetRect (pixels, 0);
		}
	}

	/// <summary>
	/// Layout and used events create a new group of LayoutType (which needs a public parameterless
	/// constructor) and attach it to the current group. Other events reuse the next recorded entry
	/// and reset its cursor so its children are handed out from the first.
	/// </summary>
	protected static LayoutGroup BeginLayoutGroup (GUIStyle style, LayoutOption[] options, System.Type LayoutType)
	{
		LayoutGroup i;
		switch (Event.current.type)
		{
			case EventType.layout :
			case EventType.used :
			{
				i = (LayoutGroup)Activator.CreateInstance (LayoutType);
				i.style = style;
				if (options != null) i.ApplyOptions (options);
				s_TopLevel.Add (i);
				break;
			}
			default :
			{
				i = s_TopLevel.GetNext () as LayoutGroup;
				// Null means the children ran out or the next entry is not a group, so the calls
				// differ from the layout pass.
				if (i == null)
				{
					Debug.LogError ("GUILayout: Mismatched LayoutGroup.");
					return null;
				}
				i.ResetCursor ();
				break;
			}
		}
		s_LayoutGroups.Push (i);
		s_TopLevel = i;
		return i;
	}

	protected static void EndLayoutGroup ()
	{
		s_LayoutGroups.Pop ();
		s_TopLevel = (LayoutGroup)s_LayoutGroups.Peek ();
	}

	/// <summary>
	/// The layout event starts a fresh tree, stack and window list. Other events keep the tree from
	/// the last layout event so GetNext can hand back its rects.
	/// </summary>
	public static void Begin ()
	{
		if (Event.current.type == EventType.layout)
		{
			s_TopLevel = new LayoutGroup ();
			s_LayoutGroups = new Stack ();
			s_LayoutGroups.Push (s_TopLevel);
			s_Root = s_TopLevel;
			s_Windows = new GUILayout.LayoutGroup ();
		}
	}

	/// <summary>
	/// Widths are measured and assigned before heights are measured, because wrapped and aspect
	/// entries compute their height from the width they were given. The root fills the screen.
	/// </summary>
	public static void Layout ()
	{
		s_TopLevel.CalcWidth ();
		s_TopLevel.SetHorizontal (0, Screen.width);
		s_TopLevel.CalcHeight ();
		s_TopLevel.SetVertical (0, Screen.height);

        foreach (LayoutGroup win in s_Windows.entries)
		{
			win.CalcWidth ();
			// A window takes its fixed size if one is set, otherwise its minimum content size; it
			// does not stretch.
			if (win.fixedWidth != 0)
				win.SetHorizontal (win.rect.xMin, win.fixedWidth);
			else
				win.SetHorizontal (win.rect.xMin, win.minWidth);
			win.CalcHeight ();
			if (win.fixedHeight != 0)
				win.SetVertical (win.rect.yMin, win.fixedHeight);
			else
				win.SetVertical (win.rect.yMin - win.minHeight, win.minHeight);
		}
		// Lets the next pass's BeginFixedWindow calls fetch windows starting from the first.
		s_Windows.ResetCursor ();
	}

	// ============= END LAYOUT ENGINE

	// Flexible space
	public static void FlexiSpace ()
	{
		// flexible space. Make it more flexible when talking vertical space
		if (s_TopLevel.isVertical) GetRect (1, 1, 1, 1000);
		else GetRect (1, 1000, 1, 1);
	}

	public static Rect GetAspectRect (float aspect, params LayoutOption[] options)
	{
		return AspectSizer.GetRect (aspect, options);
	}

	/// <summary>
	/// Styles whose height depends on width get a WordWrapSizer, measured later. All others get a
	/// fixed entry from the style's size for the content, which options may override.
	/// </summary>
	public static Rect GetRect (GUIStyle style, GUI.Content contents, params LayoutOption[] options)
	{
		switch (Event.current.type)
		{
			case EventType.layout :
			{
				if (style.isHeightDependantOnWidth)
					s_TopLevel.Add (new WordWrapSizer (style, contents, options)); 
				else
				{
					Vector2 size = style.CalcSize (contents);
					s_TopLevel.Add (new LayoutEntry (size.x, size.x, size.y, size.y, style, options));
				}
				return dummyRect;
			}
			case EventType.used :
				return dummyRect;
			default :
				// Every other event consumes the next entry, so these calls must match the layout
				// pass in number and order.
				return s_TopLevel.GetNext ().rect;
		}
	}

	// Override for pixel width and height calculation for the Button
	public static Rect GetRect (float width, float height)
	{
		return GetRect (GUISkin.none, width, height);
	}

	public static Rect GetRect (GUIStyle style, float width, float height)
	{
		switch (Event.current.type)
		{
			case EventType.layout :
			{
				s_TopLevel.Add (new LayoutEntry (width, width, height, height, style));
				return dummyRect;
			}
			case EventType.used :
				return dummyRect;
			default :
				return s_TopLevel.GetNext ().rect;
		}
	}

	/// <summary>
	/// Entry with an explicit size range; FlexiSpace uses it with a max of 1000 along the group's
	/// direction to absorb spare space.
	/// </summary>
	public static Rect GetRect (float minWidth, float maxWidth, float minHeight, float maxHeight)
	{
		switch (Event.current.type)
		{
			case EventType.layout :
			{
				s_TopLevel.Add (new LayoutEntry (minWidth, maxWidth, minHeight, maxHeight, GUISkin.none));
				return dummyRect;
			}
			case EventType.used :
				return dummyRect;
			default :
				return s_TopLevel.GetNext ().rect;
		}
	}



	// Option shortcuts

	// Optional parameters for control

	// You need to use the two versions with width and height if you
	// want to have precise control over layout
	public static LayoutOption Width (float width)
	{
		// Boxed as float to match the cast in ApplyOptions; Width and Height set both min and max
		// and turn stretching off.
		return new LayoutOption (LayoutOption.Type.fixedWidth, width);
	}

	public static LayoutOption MinWidth (float minWidth)
	{
		return new LayoutOption (LayoutOption.Type.minWidth, minWidth);
	}

	public static LayoutOption MaxWidth (float maxWidth)
	{
		return new LayoutOption (LayoutOption.Type.maxWidth, maxWidth);
	}

	public static LayoutOption Height (float height)
	{
		return new LayoutOption (LayoutOption.Type.fixedHeight, height);
	}

	public static LayoutOption MinHeight (float minHeight)
	{
		return new LayoutOption (LayoutOption.Type.minHeight, minHeight);
	}

	public static LayoutOption MaxHeight (float maxHeight)
	{
		return new LayoutOption (LayoutOption.Type.maxHeight, maxHeight);
	}

	public static LayoutOption XStretch (bool stretch)
	{
		return new LayoutOption (LayoutOption.Type.xStretch, stretch);
	}

	public static LayoutOption YStretch (bool stretch)
	{
		return new LayoutOption (LayoutOption.Type.yStretch, stretch);
	}

	public static GroupLayoutOption AlignStart ()
	{
		// Group-only option: read by LayoutGroup.ApplyOptions and ignored by a plain LayoutEntry.
		return new GroupLayoutOption (LayoutOption.Type.alignStart, null);
	}

	public static GroupLayoutOption AlignMiddle ()
	{
		return new GroupLayoutOption (LayoutOption.Type.alignMiddle, null);
	}

	public static GroupLayoutOption AlignEnd ()
	{
		return new GroupLayoutOption (LayoutOption.Type.alignEnd, null);
	}

	public static GroupLayoutOption AlignJustify ()
	{
		return new GroupLayoutOption (LayoutOption.Type.alignJustify, null);
	}

	public static GroupLayoutOption EqualSize ()
	{
		return new GroupLayoutOption (LayoutOption.Type.equalSize, null);
	}

	public static GroupLayoutOption Spacing (int spacing)
	{
		// Boxed as int, matching the (int) cast in LayoutGroup.ApplyOptions.
		return new GroupLayoutOption (LayoutOption.Type.spacing, spacing);
	}

	public static bool BeginScrolling (ref Vector2 pos, params LayoutOption[] options)
	{
		return BeginScrolling (ref pos, GUISkin.none, options);
	}

	public static bool BeginScrolling (ref Vector2 pos, GUIStyle style, params LayoutOption[] options)
	{
		// Options are held back here so the 64-pixel minimums below are set first and can then be
		// overridden by them.
		ScrollGroup group = (ScrollGroup)BeginLayoutGroup (style, null, typeof (ScrollGroup));

		switch (Event.current.type)
		{
			case EventType.layout :
				group.minWidth = 64;
				group.minHeight = 64;
				group.resetCoords = true;
				group.ApplyOptions (options);
				break;
			default:
				// The content rect uses the client size ScrollGroup worked out during Layout.
				GUI.BeginScrollView (group.rect, ref pos, new Rect (0, 0, group.clientWidth, group.clientHeight));
				break;
		}
		return true;
	}

	public static void EndScrolling ()
	{
		switch (Event.current.type)
		{
			// The scroll view is only begun outside the layout event, so it is only ended outside
			// it.
			case EventType.layout :
				s_LayoutGroups.Pop ();
				s_TopLevel = (LayoutGroup)s_LayoutGroups.Peek ();
				break;
			default :
				s_LayoutGroups.Pop ();
				s_TopLevel = (LayoutGroup)s_LayoutGroups.Peek ();
				GUI.EndScrollView ();
				break;
		}
	}


} // GUILayout

public partial class GUILayout
{
	protected partial class LayoutEntry
	{
		/// <summary>
		/// Takes the size range, then the style's stretching, then the options, which override both.
		/// </summary>
		public LayoutEntry (float _minWidth, float _maxWidth, float _minHeight, float _maxHeight, GUIStyle _style)
		{
			minWidth = _minWidth;
			maxWidth = _maxWidth;
			minHeight = _minHeight;
			maxHeight = _maxHeight;
			style = _style;
			ApplyStyle (_style);
		}

		public LayoutEntry (float _minWidth, float _maxWidth, float _minHeight, float _maxHeight, GUIStyle _style, LayoutOption[] options)
			: this (_minWidth, _maxWidth, _minHeight, _maxHeight, _style)
		{
			// Null options are allowed and are skipped.
			if (options != null)
				ApplyOptions (options);
		}
	}
}
