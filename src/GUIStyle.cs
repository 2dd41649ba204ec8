/*
 * Holds the visual settings for one kind of widget and uses them to measure and paint it: eight
 * TextBox states, a border, a Layout with overflow and padding, and Text settings for font,
 * alignment, wrapping and image placement. Draw applies the fixed layout size and has
 * DrawBackground pick a state box, paint its texture and set Handles.color. DrawContent then lays
 * the caption and image out inside the padded rect. The Calc methods answer sizing questions for
 * layout code, and a nonzero layout.width or layout.height overrides whatever the content
 * measures. Text.Select sets the shared Handles.font before text is measured or drawn, since text
 * sizes depend on that font. In the layout math y grows upward: padding.bottom is added to yMin,
 * and upper alignments push content toward larger y.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable()]
public class GUIStyle
{
	public string name;

	public TextBox normal = new TextBox ();
	public TextBox hover = new TextBox ();
	public TextBox active = new TextBox ();
	public TextBox activeHover = new TextBox ();

	public TextBox onNormal = new TextBox ();
	public TextBox onHover = new TextBox ();
	public TextBox onActive = new TextBox ();
	public TextBox onActiveHover = new TextBox ();

	public OffsetRect border = new OffsetRect ();

	public Layout layout = new Layout ();

	public Text text = new Text ();

	/// <summary>
	/// True only when layout.height is 0 and wordWrap is on. A fixed height never depends on width,
	/// and unwrapped text has one height at any width, so only wrapped styles with a free height
	/// need CalcHeight with a width.
	/// </summary>
	public bool isHeightDependantOnWidth {
		get {
			return !(layout.height != 0 || !text.wordWrap);
		}
	}
	
	// Draw the backdrop.
	public void Draw (Rect screenRect)
	{
		// Painting happens only on Repaint events; layout and input events pass through with no
		// effect.
		if (Event.current.type != EventType.Repaint)
			return;
		
		ClampRect(ref screenRect);

		DrawBackground (screenRect, false, false, false);
	}

	/// <summary>
	/// Applies the fixed layout size to the rect. Setting a Rect's yMin keeps yMax where it is, so
	/// with a fixed height the rect keeps its yMax edge: a rect at y 0, height 100 with
	/// layout.height 20 becomes y 80, height 20. A fixed width keeps xMin and moves xMax.
	/// </summary>
	void ClampRect (ref Rect screenRect)
	{
		// Check for layout ADJUSTING
		if (this.layout.width != 0)
			screenRect.width = this.layout.width;
		if (this.layout.height != 0)
		{
			screenRect.yMin += screenRect.height - this.layout.height;
			screenRect.height = this.layout.height;
		}
	}
	
	private void DoDrawImage (Rect screenRect, Texture image)
	{
		// Unity's Object bool conversion makes a null or destroyed texture draw nothing.
		if (!image)
			return;
		Rect pos = CalcContentRect (screenRect);
		// The full 0..1 texture coordinates map the whole image onto the padded rect.
		GUI.DrawTexture (pos, image, new Rect (0, 0, 1, 1));
	}

	// Draw the backdrop with contents
	public void Draw (Rect screenRect, GUI.Content contents, bool isHover, bool isActive, bool on)
	{
		if (Event.current.type != EventType.Repaint)
			return;
		
		// Only a hovered control with non-empty tooltip text sets GUI.tooltip.
		if (isHover && contents != null && contents.tooltip != null && contents.tooltip != "")
			GUI.tooltip = contents.tooltip;
		
		ClampRect (ref screenRect);
		
		DrawBackground (screenRect, isHover, isActive, on);
		
		if (contents != null)
			DrawContent (screenRect, contents);
	}

	/// <summary>
	/// Chooses the state box. on selects the on* set, and hover and active pick within it. An
	/// active-hover box with no background falls back to its active box. For on states, a box
	/// without a background falls back to onNormal, and any result still without one falls back to
	/// normal. E.g. on, hovered, not active, with onHover and onNormal lacking backgrounds:
	/// onHover, then onNormal, then normal.
	/// </summary>
	void DrawBackground (Rect screenRect, bool isHover, bool isActive, bool on)
	{
		TextBox sbox = null;
		if (!on)
		{
			if (isHover)
			{
				if (isActive)
				{
					sbox = activeHover.background != null ? activeHover : active; 
				}
				else
				{
					sbox = hover;
				}
			}
			else if (isActive)
			{
				sbox = active;
			}
			else
			{
				sbox = normal;
			}
		}
		else
		{
			if (isHover)
			{
				if (isActive)
				{
					sbox = onActiveHover.background != null ? onActiveHover : onActive;
				}
				else
				{
					sbox = onHover;
				}
			}
			else if (isActive)
			{
				sbox = onActive;
			}
			else
			{
				sbox = onNormal;
			}
			if (sbox == null || sbox.background == null)
				sbox = onNormal;
		}

		if (sbox == null || sbox.background == null)
			sbox = normal;

		// The texture covers the rect grown by layout.overflow. With no background even on normal,
		// nothing is drawn here, but the text color below is still set.
		if (sbox.background != null)
			Handles.DrawGUITexture (layout.overflow.Add (screenRect), sbox.background, border.left, border.right, border.top, border.bottom, GUI.material);
		
		// Handles.color carries the chosen state's text color into the DrawContent call that
		// follows in Draw.
		Handles.color = sbox.textColor;
	}
	
	/// <summary>
	/// Lays caption and image out inside the padded rect. Text-only content goes to DoDrawText.
	/// Otherwise the image is shrunk to fit beside or under the text, the pair is placed as one
	/// block by text.alignment, and each part is drawn at its own spot.
	/// </summary>
	void DrawContent (Rect screenRect, GUI.Content contents)
	{
		Rect content
			= layout.padding.Remove (screenRect);
		
		text.Select ();
		
		if (contents.image == null || text.imagePosition == ImagePosition.textOnly)
		{
			// Just draw text; DoDrawText applies the text offsets
			DoDrawText (content, contents.caption, 0, 0);
		}
		else
		{   // Draw the image and text..

			// Calculate the size of the text
			Vector2 textLayoutSize = Handles.CalcTextSize (contents.caption);

			// Calculate the size of the image 
			Vector2 imageLayoutSize = new Vector2 (0, 0);
			if (contents.image != null)
				imageLayoutSize = new Vector2 (contents.image.width, contents.image.height);
			
			// Calculate the total size of the text & image and it's relative position
			float totalW = 0, totalH = 0;
			float scale = 1;

			switch (text.imagePosition)
			{
				case ImagePosition.imageLeft:
					// Scale never exceeds 1, so images only shrink. E.g. content 100 wide, text
					// 40, image 80 wide: (100-40)/80=0.75.
					scale = Mathf.Min (Mathf.Min ((content.width - textLayoutSize.x) / imageLayoutSize.x, content.height / imageLayoutSize.y), 1);
					imageLayoutSize = imageLayoutSize * scale;
					totalW = imageLayoutSize.x + textLayoutSize.x;
				totalH = Mathf.Max (imageLayoutSize.y, textLayoutSize.y);
					break;
				// Image above text: the text height comes out of the available height. E.g.
				// content 100 by 100, text 20 high, image 50 by 160: min(100/50, 80/160) = 0.5, so
				// the image is drawn 25 by 80.
				case ImagePosition.imageAbove:
					scale = Mathf.Min (Mathf.Min (content.width / imageLayoutSize.x, (content.height - textLayoutSize.y) / imageLayoutSize.y), 1);
					imageLayoutSize = imageLayoutSize * scale;
				totalW = Mathf.Max (imageLayoutSize.x, textLayoutSize.x);
					totalH = imageLayoutSize.y + textLayoutSize.y;
					break;
				case ImagePosition.imageOnly:
					// The image alone must fit both content dimensions; the scale is still capped
					// at 1.
					scale = Mathf.Min (Mathf.Min (content.width / imageLayoutSize.x, content.height / imageLayoutSize.y), 1);
					imageLayoutSize = imageLayoutSize * scale;
					totalW = imageLayoutSize.x;
					totalH = imageLayoutSize.y;
					break;
			}
			
			// Calculate where 0,0 within the content rect is.
			float above_X, above_Y;
			
			above_X = 0;
			above_Y = 0;
			
			// Convert Anchorpoint to values between 0 and 1.
			TextAnchor anchorpoint = TextAnchor.UpperLeft;
			// above_X and above_Y are the fraction of leftover space placed before the block. The
			// text anchor keeps the horizontal part but always uses the Lower row, since the text
			// rect is already placed vertically.
			switch (text.alignment)
			{
				case TextAnchor.UpperLeft:
					above_X = 0;
					above_Y = 1;
					anchorpoint = TextAnchor.LowerLeft;
					break;
				case TextAnchor.UpperCenter:
					above_X = 0.5f;
					above_Y = 1;
					anchorpoint = TextAnchor.LowerCenter;
					break;
				case TextAnchor.UpperRight:
					above_X = 1;
					above_Y = 1;
					anchorpoint = TextAnchor.LowerRight;
					break;
				
				case TextAnchor.MiddleLeft:
					above_X = 0;
					above_Y = 0.5f;
					anchorpoint = TextAnchor.LowerLeft;
					break;
				case TextAnchor.MiddleCenter:
					above_X = 0.5f;
					above_Y = 0.5f;
					anchorpoint = TextAnchor.LowerCenter;
					break;
				case TextAnchor.MiddleRight:
					above_X = 1;
					above_Y = 0.5f;
					anchorpoint = TextAnchor.LowerRight;
					break;
				
				case TextAnchor.LowerLeft:
					above_X = 0;
					above_Y = 0;
					anchorpoint = TextAnchor.LowerLeft;
					break;
				case TextAnchor.LowerCenter:
					above_X = 0.5f;
					above_Y = 0;
					anchorpoint = TextAnchor.LowerCenter;
					break;
				case TextAnchor.LowerRight:
					above_X = 1;
					above_Y = 0;
					anchorpoint = TextAnchor.LowerRight;
					break;
			}
			
			// Calculate top / left of text & image block
			float left = content.x + (content.width - totalW) * above_X + text.xOffset;
			float top = content.y + (content.height - totalH) * above_Y + text.yOffset;
			
			// Draw the image and text
			switch (text.imagePosition)
			{
				case ImagePosition.imageLeft:
					// The image sits on the left, centered vertically against the block height,
					// and the text starts right after the image's scaled width.
					Rect pos = new Rect (left, top + (totalH - imageLayoutSize.y) * 0.5f, imageLayoutSize.x, imageLayoutSize.y);
					Handles.DrawGUITexture (pos, contents.image);
					Rect textpos = new Rect (left + imageLayoutSize.x, top + (totalH - textLayoutSize.y) * 0.5f, textLayoutSize.x, imageLayoutSize.y);
				Handles.DrawText (textpos, contents.caption, anchorpoint, text.wordWrap, text.clipping);

					break;
				case ImagePosition.imageAbove:
					// The image goes at top plus the text height and the text at top, so with y
					// growing upward the image sits above the caption. Both are centered within
					// the block width and floored to whole pixels.
					pos = new Rect (Mathf.Floor (left + (totalW - imageLayoutSize.x) * 0.5f), top + textLayoutSize.y, imageLayoutSize.x, imageLayoutSize.y);
					Handles.DrawGUITexture (pos, contents.image);
					textpos = new Rect (Mathf.Floor (left + (totalW - textLayoutSize.x) * 0.5f), top, textLayoutSize.x, textLayoutSize.y);
				Handles.DrawText (textpos, contents.caption, anchorpoint, text.wordWrap, text.clipping);
					break;
				case ImagePosition.imageOnly:
					pos = new Rect (Mathf.Floor (left + (totalW - imageLayoutSize.x) * 0.5f), top, imageLayoutSize.x, imageLayoutSize.y);
					Handles.DrawGUITexture (pos, contents.image);
					break;
			}
		}
	}
	
	/// <summary>
	/// Measures the unpadded content for the current image position. imageOnly skips measuring the
	/// text, textOnly ignores the image, and any other enum value yields zero. E.g. imageLeft with
	/// text 60 by 16 and image 32 by 32 gives 92 by 32.
	/// </summary>
	private Vector2 CalcContentSize (GUI.Content contents)
	{
		Vector2 textSize = new Vector2 (0, 0);
		if (text.imagePosition != ImagePosition.imageOnly)
		{
			text.Select();
			textSize = Handles.CalcTextSize (contents.caption);
		}
		
		// Calculate the size of the image 
		Vector2 imageSize = new Vector2 (0, 0);
		if (contents.image != null && text.imagePosition != ImagePosition.textOnly)
			imageSize = new Vector2 (contents.image.width, contents.image.height);

		switch (text.imagePosition)
		{
			case ImagePosition.imageLeft:
				return new Vector2 (textSize.x + imageSize.x, Mathf.Max (textSize.y, imageSize.y));
			case ImagePosition.imageAbove:
			return new Vector2 (Mathf.Max (textSize.x, imageSize.x), textSize.y + imageSize.y);
			case ImagePosition.imageOnly:
				return imageSize;
			case ImagePosition.textOnly:
				return textSize;
		}
		return new Vector2 (0, 0);
	}

	/// <summary>
	/// Measures only the caption's text with this style's font; unlike CalcMinMaxWidth, the image
	/// is not included.
	/// </summary>
	public Vector2 CalcSize (GUI.Content contents)
	{
		text.Select ();
		return CalcSize (Handles.CalcTextSize (contents.caption));
	}

	// Figure out the size of this object
	public Vector2 CalcSize (Vector2 contentSize)
	{
		Vector2 size = new Vector2
			(layout.width == 0 ? Mathf.Ceil (contentSize.x + layout.padding.horizontal) : layout.width,
				  layout.height == 0 ? Mathf.Ceil (contentSize.y + layout.padding.vertical) : layout.height);
		return size;
	}
	
	// Calculate the min and max width of this object
	public void CalcMinMaxWidth (GUI.Content content, ref float minWidth, ref float maxWidth)
	{
		if (this.layout.width != 0)
		{
			// Lock width to exactly wanted value
			minWidth = maxWidth = this.layout.width;
		}
		else
		{
			// E.g. content 120 wide, padding 10 in total: maxWidth 130, and with wordWrap minWidth
			// 42. Content 20 wide gives a minWidth of 30.
			Vector2 size = CalcContentSize (content);
			maxWidth = size.x + layout.padding.horizontal;
			// Wrapping text may shrink to 32 px, or less when the content is narrower than that,
			// plus the padding.
			if (text.wordWrap)
				minWidth = Mathf.Min(32, size.x) + layout.padding.horizontal;
			else
				minWidth = maxWidth;
		}
	}
	
	/// <summary>
	/// Height for a given outer width: text wraps in the width left after horizontal padding, then
	/// vertical padding is added back, and a fixed layout.height skips measuring. E.g. width 200,
	/// padding 10 each way in total, text 37.5 high at width 190: ceil(37.5) + 10 = 48.
	/// </summary>
	public float CalcHeight(GUI.Content content, float width)
	{
		if (this.layout.height != 0)
			return this.layout.height;
		
		// Calculate text height
		text.Select ();
		return Mathf.Ceil (Handles.CalcTextHeight(content.caption, width - this.layout.padding.horizontal)) + this.layout.padding.vertical;
	}
	
	/// <summary>
	/// Uses the same padding rule as DrawContent, so an image drawn by DoDrawImage lands where
	/// content would go.
	/// </summary>
	public Rect CalcContentRect (Rect screenRect)
	{
		return layout.padding.Remove (screenRect);
	}

	/// <summary>
	/// The offsets move the rect before the scissor is set, so the clip follows text.xOffset and
	/// yOffset. Scroll is added after, so scrolled text moves inside the unscrolled clip. The
	/// scissor is turned off at the end so later drawing is not clipped.
	/// </summary>
	private void DoDrawText (Rect screenRect, string textToDraw, float scrollX, float scrollY)
	{
		if (Event.current.type != EventType.Repaint)
			return;

		text.Select ();

		// Offset with text.offset
		screenRect.xMin += text.xOffset;
		screenRect.xMax += text.xOffset;
		screenRect.yMin += text.yOffset;
		screenRect.yMax += text.yOffset;

		// Do clipping on rect..
		GL.Scissor (ClipRect.UnClip (screenRect));
		
		// Offset with scroll position
		screenRect.xMin += scrollX;
		screenRect.xMax += scrollX;
		screenRect.yMin += scrollY;
		screenRect.yMax += scrollY;
		
		// Draw text
		Handles.DrawText (screenRect, textToDraw, text.alignment, text.wordWrap, text.clipping);
		
		GL.DisableScissor ();
	}

	public override string ToString ()
	{
		return string.Format ("GUIStyle '{0}'", this.name);
	}

	/// <summary>
	/// Lets a skin style name be passed wherever a GUIStyle is expected, as with the "Box" and
	/// "background" arguments in the test screens. Each conversion looks the name up in the current
	/// GUI.skin.
	/// </summary>
	public static implicit operator GUIStyle (string str)
	{
		return GUI.skin.GetStyle (str);
	}
	
	#region TextBox

	/// <summary>
	/// One visual state: the background texture drawn by DrawBackground and the text color it hands
	/// to Handles.color. A null background makes DrawBackground fall back to another state.
	/// </summary>
	[Serializable()]
	public class TextBox
	{
		public Texture background;
		public Color textColor;
	}

		#endregion
	#region OffsetRect
	[Serializable()]
	public class OffsetRect
	{
		public int left;
		public int right;
		public int top;
		public int bottom;
		public int horizontal
		{
			get {
				return left + right;
			}
		}

		public int vertical
		{
			get {
				return top + bottom;
			}
		}

		public OffsetRect ()                                                                                                                 { }
		
		public OffsetRect (int l, int r, int t, int b)
		{
			left = l;
			right = r;
			top = t;
			bottom = b;
		}

		public override string ToString ()
		{
			return string.Format ("[ left:{0} right:{1} top:{2} bottom:{3} ]",
				left, right, top, bottom);
		}

		/// <summary>
		/// Grows a rect by these offsets, taking bottom off yMin since y grows upward; Remove
		/// shrinks it instead. E.g. (10,10,100,50) with left 2, right 3, top 4, bottom 5 becomes
		/// (8,5,105,59) through Add and (12,15,95,41) through Remove.
		/// </summary>
		public Rect Add (Rect r)
		{
			return new Rect (r.xMin - left, r.yMin - bottom, r.width + left + right, r.height + top + bottom);
		}

		public Rect Remove (Rect r)
		{
			return new Rect (r.xMin + left, r.yMin + bottom, r.width - horizontal, r.height - vertical);
		}
	}
	#endregion
	#region Layout
	/// <summary>
	/// Sizing settings. overflow grows the painted background past the rect and padding insets the
	/// content. A nonzero width or height fixes that dimension in ClampRect and the size
	/// calculations.
	/// </summary>
	[Serializable()]
	public class Layout
	{
		public OffsetRect overflow = new OffsetRect ();
		public OffsetRect margin = new OffsetRect ();
		public OffsetRect padding = new OffsetRect ();
		public bool xStretch = true;
		public bool yStretch;
		public float width = 0;
		public float height = 0;
	}

	#endregion

	#region Text
	[Serializable()]
	public class Text
	{
		public Font font;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public bool wordWrap;
		public ImagePosition imagePosition;
		public int xOffset; // int
		public int yOffset; // int
		public TextClipping clipping = TextClipping.Clip;
		public Material optionalMaterial;
		
		/// <summary>
		/// Returns a new Text with the font (using _default when none is set), the alignment and
		/// the offsets. wordWrap, imagePosition, clipping and optionalMaterial keep the new
		/// object's defaults.
		/// </summary>
		public GUIStyle.Text Get (Font _default)
		{
			GUIStyle.Text copy = new GUIStyle.Text ();
			copy.font = (font != null) ? font : _default;
			copy.alignment = alignment;
			copy.xOffset = xOffset;
			copy.yOffset = yOffset;

			return copy;
		}

		/// <summary>
		/// Sets the shared Handles.font, which later CalcTextSize, CalcTextHeight and DrawText
		/// calls use; a null font means the current skin's font.
		/// </summary>
		public void Select ()
		{
			if (font != null)
				Handles.font = font;
			else
				Handles.font = GUI.skin.font;
		}
	}
	#endregion
}
