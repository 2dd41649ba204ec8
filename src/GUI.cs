/*
 * An immediate-mode GUI in which each control is a static method, called once per event with a
 * rectangle and content. It reacts to mouse events by making its id the hot id in _Handles, and it
 * draws itself on repaint. Begin must run first: it stores the event in evt and resets the hash,
 * the clip stack, layout and the keyboard loop. End must run last. Paired calls such as
 * BeginWindow/EndWindow, BeginScrollView/EndScrollView, BeginOffscreen/EndOffscreen and
 * PushClip/PopClip push onto shared stacks and must be closed in reverse order. Controls register
 * their rectangles through HasFocus, and End uses that list to move keyboard focus on Tab.
 */
using UnityEngine;
using System.Collections;

public class GUI
{
	/// <summary>
	/// Caption, image and tooltip passed to every control. The hash property sums _Hash.Get of the
	/// caption (when non-empty) and of the image (when present). Tooltip is left out, so contents
	/// that differ only in tooltip hash alike, and an empty caption with no image hashes to 0.
	/// </summary>
	[System.Serializable]
	public class Content
	{
		public string		caption;
		public Texture	image;
		public string		tooltip;

		public Content( string caption ) {
			this.caption = caption;
		}
		public Content( Texture image ) {
			this.image = image;
		}
		public Content( string caption, Texture image ) {
			this.caption = caption;
			this.image = image;
		}
		public Content( string caption, string tooltip ) {
			this.caption = caption;
			this.tooltip = tooltip;
		}
		public Content( Texture image, string tooltip ) {
			this.image = image;
			this.tooltip = tooltip;
		}
		public Content( string caption, Texture image, string tooltip ) {
			this.caption = caption;
			this.image = image;
			this.tooltip = tooltip;
		}
		/// <summary>
		/// Copies the three references from src, so src must not be null.
		/// </summary>
		public Content (Content src) {
			caption = src.caption;
			image = src.image;
			tooltip = src.tooltip;
		}

		public int hash {
			get {
				int h = 0;
				if( caption != null && caption != "" )
					h += _Hash.Get (caption);
				if( image )
					h += _Hash.Get (image);
				return h;
			}
		}
		
		/// <summary>
		/// The implicit string conversion reuses this single instance and only overwrites its
		/// caption. A Content made from a string therefore changes when the next string is
		/// converted, and should be used before that happens.
		/// </summary>
		static Content s_TempContent = new Content ("");
		public static Content none = new Content("");
		public static implicit operator Content (string str)
		{
			s_TempContent.caption = str;
			return s_TempContent;
		}
	}

	/// <summary>
	/// Per-id state object fetched through _Handles.GetState. BeginWindow compares its reference
	/// with activeWindow to decide whether the window is drawn in its on state.
	/// </summary>
	class WindowState {
		bool dummy;
	}
	
	/// <summary>
	/// Resolves the four segment styles of a command bar by name suffix, with a fallback chain:
	/// single falls back to the skin button, mid to single, and left and right to mid. With only
	/// "commandbar" defined in the skin, all four fields hold that one style.
	/// </summary>
	class CommandBarStyles
	{
		public GUIStyle		single;
		public GUIStyle		left;
		public GUIStyle		mid;
		public GUIStyle		right;
		
		public CommandBarStyles (string baseName) {
			Init (baseName);
		}
		
		void Init (string baseName) {
			single = GUI.skin.GetStyle (baseName);
			// A GetStyle result equal to GUI.skin.error is treated as "not found" throughout these
			// style lookups.
			if (single == GUI.skin.error) single = GUI.skin.button;
			
			mid = GUI.skin.GetStyle (baseName+"_mid");
			if (mid == GUI.skin.error) mid = single;

			left = GUI.skin.GetStyle (baseName+"_left");
			if (left == GUI.skin.error) left = mid;

			right = GUI.skin.GetStyle (baseName+"_right");
			if (right == GUI.skin.error) right = mid;
		}
	}

	/// <summary>
	/// Drag anchor for one slider: the mouse offset and the value at mouse down. MouseDrag computes
	/// the new value from these two, so moves don't build up over drag events.
	/// </summary>
	class SliderState {
		public float dragStartPos = 0.0f;
		public float dragStartValue = 0.0f;
	}
	
	/// <summary>
	/// Scrollbar styles looked up as the base name plus " knob" and " disabled". Background and
	/// knob fall back to the skin box; disabled falls back to background.
	/// </summary>
	class ScrollBarStyles
	{
		public GUIStyle		background;
		public GUIStyle		knob;
		public GUIStyle		disabled;
	
		public ScrollBarStyles (string baseName) {
			Init (baseName);
		}
		
		void Init (string baseName) {
	
			background = GUI.skin.GetStyle (baseName);
			if (background == GUI.skin.error) background = GUI.skin.box;

			knob = GUI.skin.GetStyle (baseName+" knob");
			if (knob == GUI.skin.error) knob = GUI.skin.box;
			
			disabled = GUI.skin.GetStyle (baseName+" disabled");
			if (disabled == GUI.skin.error) disabled = background;
			
		}
	}

	/// <summary>
	/// What BeginOffscreen remembers for EndOffscreen: the target rectangle, the blit opacity, the
	/// render target to restore, and the style whose overflow widens the blit.
	/// </summary>
	struct Offscreen {
		public Rect rect;
		public float opacity;
		public RenderTexture oldBuffer;
		public GUIStyle style;

		public Offscreen (Rect rect, float opacity, RenderTexture oldBuffer, GUIStyle style) {
			this.rect = rect;
			this.opacity = opacity;
			this.oldBuffer = oldBuffer;
			this.style = style;
		}
	}

	/// <summary>
	/// A keyboard-loop entry. The rectangle is converted with ClipRect.UnClip when the entry is
	/// built, so it holds the clip state that was current when the control registered.
	/// </summary>
	struct KeyRect {
		public int id;
		public Rect absoluteRect;

		public KeyRect (int _id, Rect screenRect) {
			id = _id;
			absoluteRect = ClipRect.UnClip(screenRect);
		}
	}
	
	const bool	kPageScrollbars = true;

	static GUISkin s_Skin;
	static Material s_FontMaterial = null;
	
	/// <summary>
	/// The event given to the latest Begin. Every control reads this field rather than
	/// Event.current, so controls may only be called between Begin and End.
	/// </summary>
	protected static Event			evt;
	/// <summary>
	/// Reset to an empty string by each Begin.
	/// </summary>
	public static string			tooltip;
	/// <summary>
	/// Set when a mouse-down lands inside a window; used only to pick that window's on state when
	/// drawing.
	/// </summary>
	static WindowState		activeWindow = null;
	
	// Material is used for drawing texture
	static Material s_Material;
	
	// When we have nested GUI.BeginGroup() calls, the alpha of them should
	// multiply together. Each new level of BeginGroup we multiply all our
	// new controls alpha with s_GuiAlpha.
	static float 	s_GuiAlpha;
	/// <summary>
	/// BeginWindow pushes s_GuiAlpha here and EndWindow pops it back, so each BeginWindow needs
	/// exactly one EndWindow.
	/// </summary>
	static Stack		s_GuiAlphaStack = new Stack();
	
	/// <summary>
	/// Scratch ref target for ToggleButton, used by ButtonGrid and CommandBar, so grid and bar
	/// cells need no storage of their own.
	/// </summary>
	static bool		tempBool = false;

	// Distance that the scrollbar up/down arrows move
	static float	scrollStepSize = 10;
	
	// Offscreen rendering support ('blue screen rendering')
	static Stack	offscreens = new Stack();
	/// <summary>
	/// Material used by EndOffscreen to draw the offscreen texture. EndOffscreen sets its _Color to
	/// the opacity in all four channels before each blit.
	/// </summary>
	protected static Material offscreenBlit = new Material ("Shader \"\" { Properties { _Color (\"\", COLOR) = (1,1,1,1)  _MainTex (\"Texture\", ANY) = \"\" {} }SubShader { Pass { ZWrite Off ZTest Always Fog { Mode Off } Blend One OneMinusSrcAlpha SetTexture [_MainTex] {constantColor [_Color] combine constant * texture} } } }");

	// Keyboard focus erasing support
	protected static int		keyboardFocus;
	/// <summary>
	/// KeyRect entries in the order controls call HasFocus during the current event. BeginKeyboard
	/// clears it, and EndKeyboard cycles focus through it.
	/// </summary>
	static ArrayList		keyboardLoop = new ArrayList();
	
	/// <summary>
	/// Throws if no skin has been assigned. Every overload that falls back to a default style reads
	/// this property, so the skin must be set before those are called.
	/// </summary>
	public static GUISkin skin {
		get {
			if (s_Skin == null) {
				throw new System.NullReferenceException ("GUI.skin is NULL - you need to assign it");
			}
			return s_Skin;
		}
		set { s_Skin = value; }
	}

	/// <summary>
	/// Created lazily. The truthiness test on the Unity object means it is also rebuilt if it has
	/// been destroyed. Begin calls SetPass(0) on it each pass.
	/// </summary>
	public static Material material {
		get {
			if (!s_Material) {
				s_Material = new Material ("Shader \"\" { Properties { _MainTex (\"Texture\", 2D) = \"\" {} }SubShader { Pass { Fog { Mode Off }ZWrite Off ZTest Always Blend One OneMinusSrcAlpha Cull Off SetTexture [_MainTex] {Combine Texture * Texture alpha, texture alpha } } } }");
			}
			return s_Material;
		}
	}

	/// <summary>
	/// Aspect is width over height. A zero-height texture gives an infinite or NaN aspect.
	/// </summary>
	public static void DrawAspectTexture (Texture texture, bool zoomIn) {
		DrawAspectTexture(texture, (float)texture.width/(float)texture.height, zoomIn);
	}
	
	/// <summary>
	/// Acts only on Repaint and only when zoomIn is true. The texture is scaled to cover the whole
	/// screen, centred, with the overflowing axis cropped. For a 1600x900 screen (aspect 1.78) and
	/// a square texture, v = 0.5 * 1.78 = 0.889. The rectangle is then y = -350, height 1600, width
	/// 1600, so the top and bottom are cut off. Despite its name, uvRect is the screen rectangle
	/// passed to DrawTexture.
	/// </summary>
	public static void DrawAspectTexture (Texture _texture, float aspect, bool zoomIn) {
		if( evt.type != EventType.Repaint )
			return;
	
		Rect screenRect = new Rect (0,0,Screen.width, Screen.height);

		float windowAspect = screenRect.width / screenRect.height;
		if( zoomIn ) {
			if( windowAspect > aspect ) {
				// Window is wider than texture
				float v = 0.5F / aspect * windowAspect;
				Rect uvRect = new Rect (0, (0.5F - v) * screenRect.height, screenRect.width, 2 * v * screenRect.height);
				DrawTexture (uvRect, _texture);
			} else {
				// Window is taller than texture
				float u = 0.5F * aspect / windowAspect;
				Rect uvRect = new Rect ((0.5F - u) * screenRect.width, 0, 2 * u * screenRect.width, screenRect.height);
				DrawTexture (uvRect, _texture);
			}
		}
	}

	/// <summary>
	/// Order matters. Event.current and evt are set before anything reads them, then the GUI
	/// material pass is set. A matrix is pushed and reset that End pops, alpha is set to 1, and
	/// _Hash is reset before any control computes an id. Finally the clip stack, layout and
	/// keyboard loop are started. Every Begin needs a matching End.
	/// </summary>
	public static void Begin (Event e) {
		Event.current = e;
		evt = e;
		tooltip = "";
	
		material.SetPass (0);
		
		// Update handles
		if (!s_FontMaterial) {
			s_FontMaterial = new Material ("Shader \"\" { Properties { _Color (\"\", COLOR) = (1,1,1,1) _MainTex (\"Texture\", ANY) = \"\" {} }SubShader { Pass { ZWrite Off ZTest Always Cull Off Blend One OneMinusSrcAlpha SetTexture [_MainTex] {constantColor [_Color] combine constant* texture alpha} } } }");
		};
		Handles.fontMaterial = s_FontMaterial;
		
		GL.PushMatrix ();
		GL.LoadIdentity();

		s_GuiAlpha = 1;

		_Hash.Reset ();

		ClipRect.Begin ();
		GUILayout.Begin ();
		BeginKeyboard ();
	}
	
	/// <summary>
	/// EndKeyboard runs first, while keyboardLoop still holds this pass's entries. The GL.PopMatrix
	/// balances the push in Begin.
	/// </summary>
	public static void End () {
		EndKeyboard ();
		ClipRect.End ();
		GL.PopMatrix ();
	}
	
	public static bool HoldButton (Rect screenRect, Content contents) {
		return HoldButton (screenRect, contents, GUI.skin.button);
	}
	
	// Make a button that is active while you hold it
	public static bool HoldButton (Rect screenRect, Content contents, GUIStyle style)
	{
		int id = contents.hash;
		
		switch (evt.type) {
		case EventType.MouseDown:
			if (screenRect.Contains (evt.mousePosition)) {
				_Handles.hot = id;
				evt.Use ();
			}
			
			return false;
			
		case EventType.MouseUp:
			// A repaint is requested on every MouseUp, whether or not this button was armed.
			Handles.Repaint ();
			if (_Handles.hot == id) {
				_Handles.hot = 0;
				
				if (screenRect.Contains (evt.mousePosition)) {
					evt.Use ();
					return true;
				}
			}
			return false;
		case EventType.repaint:
			bool pressed = HasFocus (id, screenRect) && id == _Handles.hot;
			style.Draw (screenRect, contents, pressed, id == _Handles.hot, false);
		
			return pressed;
		}
		
		return false;
	}

	// Update/Render/ErrorCheck (call for one frame, call a second time if error was detected)
	public static bool ActionButton (Rect screenRect, Content contents) {
		return ActionButton (screenRect, contents, GUI.skin.button);
	}
	
	/// <summary>
	/// A release outside the rectangle still clears hot and consumes the event, but returns false.
	/// Pressing and then dragging off the button therefore cancels the click.
	/// </summary>
	public static bool ActionButton (Rect screenRect, Content contents, GUIStyle style) {
		int id = _Hash.Get (contents);
		
		switch (evt.type) {
		case EventType.MouseDown:
			if (screenRect.Contains (evt.mousePosition)) {
				_Handles.hot = id;
				evt.Use ();
			}
			return false;

		case EventType.MouseUp:
			if (_Handles.hot == id) {
				_Handles.hot = 0;
				evt.Use ();
				return screenRect.Contains(evt.mousePosition);
			}
			return false;
		
		case EventType.repaint:
			style.Draw (screenRect, contents, HasFocus (id, screenRect), id == _Handles.hot, false);
			return false;
		}
		
		return false;
	}

	// Radio Button / Checkbox
	public static bool ToggleButton (Rect screenRect, ref bool value, Content contents) {
		return ToggleButton (screenRect, ref value, contents, GUI.skin.toggle);
	}
	
	// Radio Button / Checkbox
	public static bool ToggleButton (Rect screenRect, ref bool value, Content contents, GUIStyle style)
	{
		int id = _Hash.Get (ref value);
		
		switch (evt.type) {
		case EventType.MouseDown:
			if (screenRect.Contains (evt.mousePosition)) {
				_Handles.hot = id;
				evt.Use ();
			}
			break;
			
		case EventType.MouseUp:
			if (_Handles.hot == id) {
				_Handles.hot = 0;
				evt.Use ();
				Handles.Repaint ();
				
				if (screenRect.Contains (evt.mousePosition)) {
					value = !value;
					return true;
				}
			}
			break;
		
		case EventType.repaint:
			style.Draw (screenRect, contents, HasFocus (id, screenRect), id == _Handles.hot, value);
			break;
		}
		
		return false;
	}

	// Activated while mouse button is down
	public static bool RepeatButton (Rect screenRect, Content contents, GUIStyle style)
	{
		int id = _Hash.Get (contents);
		
		switch (evt.type) {
		case EventType.MouseDown:
			if (screenRect.Contains (evt.mousePosition)) {
				_Handles.hot = id;
				evt.Use ();
			}
			return false;
			
		case EventType.MouseUp:
			if (_Handles.hot == id) {
				_Handles.hot = 0;
				evt.Use ();
				return screenRect.Contains (evt.mousePosition);
			}
			return false;
		
		case EventType.repaint:
			style.Draw (screenRect, contents, HasFocus (id, screenRect), id == _Handles.hot, false);
			Handles.Repaint ();
			return id == _Handles.hot;
		}
		
		return false;
	}

	public static bool TextureGrid (Rect screenRect, ref int selected, Texture[] textures, int xCount) {
		return TextureGrid (screenRect, ref selected, textures, xCount, "toolbutton");
	}
	
	// Select a texture from a list of textures
	public static bool TextureGrid (Rect screenRect, ref int selected, Texture[] textures, int xCount, GUIStyle style)
	{
		Content[] contents = new Content[textures.Length];
		for (int i=0;i<textures.Length;i++)
			contents[i] = new Content("", textures[i]);
		
		return ButtonGrid (screenRect, ref selected, contents, xCount, style);
	}
	
	/// <summary>
	/// Cells are squares with side width / xCount, filled from the bottom edge upwards and left to
	/// right within a row. For example, width 120, xCount 3 and five items give side 40: items 0–2
	/// sit at y = yMax - 40 with x offsets 0, 40 and 80, and items 3–4 sit at y = yMax - 80. xCount
	/// must be at least 1; with 0 the inner loop never runs, so i never advances.
	/// </summary>
	public static bool ButtonGrid (Rect screenRect, ref int selected, Content[] contents, int xCount, GUIStyle style) {
		float height = screenRect.width / xCount;
		
		int i = 0;
		float y = screenRect.yMax;
		bool changed = false;
		
		while (i < contents.Length) {
			y -= height;
			for (int x=0;x<xCount;x++) {
				if (i >= contents.Length)
					break;
				
				float xPos = x * height + screenRect.xMin;
				
				tempBool = selected == i;
				// Each cell is drawn as a toggle that is on only for the selected index. A release
				// on any cell, including the one already selected, sets selected and reports a
				// change.
				if (ToggleButton (new Rect (xPos, y, height, height), ref tempBool, contents[i], style)) {
					selected = i;
					changed = true;
				}
				
				
				i++;
			}
		}
		return changed;
	}

	public static void Box (Rect screenRect, Content contents) {
		Box (screenRect, contents, skin.box);
	}

	/// <summary>
	/// Draws on Repaint only, with hover taken from the mouse position. A null style draws nothing.
	/// </summary>
	public static void Box (Rect screenRect, Content contents, GUIStyle style)
	{
		if (evt.type == EventType.Repaint && style != null)
			style.Draw (screenRect, contents, screenRect.Contains (evt.mousePosition), false, false);
	}

	public static void Label (Rect screenRect, Content contents) {
		Label (screenRect, contents, GUI.skin.label);
	}

	public static void Label (Rect screenRect, Content contents, GUIStyle d)
	{
		if (evt.type == EventType.Repaint && d != null)
			d.Draw (screenRect, contents, screenRect.Contains (evt.mousePosition), false, false);
	}

	/// <summary>
	/// Skips non-repaint events and null or destroyed textures.
	/// </summary>
	public static void DrawTexture (Rect screenRect, Texture texture) {
		if (evt.type != EventType.repaint || !texture)
		{
			return;
		}
		Handles.DrawGUITexture (screenRect, texture);
	}

	public static void DrawTexture (Rect screenRect, Texture texture, Rect uvRect) {
		if (evt.type != EventType.repaint || !texture)
			return;
		
		Handles.DrawGUITexture (screenRect, texture, uvRect, 0, 0, 0, 0);
	}

	/// <summary>
	/// The rectangle takes the icon's own pixel size, with its corner at pos.
	/// </summary>
	public static void DrawIcon (Vector2 pos, Texture icon) {
		if (evt.type != EventType.repaint || !icon)
			return;
	
		Rect screenRect = new Rect (pos.x, pos.y, icon.width, icon.height);
		
		Handles.DrawGUITexture (screenRect, icon);
	}
	
	
	public static bool BeginWindow (Rect screenRect, Content title) {
		return BeginWindow (screenRect, title, GUI.skin.window);
	}

	// Draw window with caption
	public static bool BeginWindow (Rect screenRect, Content contents, GUIStyle d)
	{
		int id = _Hash.Get (contents);
		WindowState s = (WindowState)_Handles.GetState (typeof(WindowState), id);

		// Push GUI state
		s_GuiAlphaStack.Push (s_GuiAlpha);

		switch (evt.type) {
		case EventType.MouseDown:
			if (screenRect.Contains (evt.mousePosition))
			{
				activeWindow = s;
				ClipRect.Push (screenRect);
				return true;
			}
			break;
		
		case EventType.repaint:
			d.Draw (screenRect, contents, screenRect.Contains (evt.mousePosition), false, activeWindow == s);
			break;
		}
		
		ClipRect.Push (screenRect);

		return true;
	}
	
	/// <summary>
	/// Undoes BeginWindow in reverse: restores the alpha, then pops the clip.
	/// </summary>
	public static void EndWindow () {
		// Revert GUI State
		s_GuiAlpha = (float)s_GuiAlphaStack.Pop();

		PopClip ();
	}
	
	/// <summary>
	/// Extra width taken by segment padding beyond overflow. A single item uses single; otherwise
	/// the total is left plus right plus mid for each inner item. Mid subtracts overflow on both
	/// sides, while the ends subtract only their right overflow. With padding 8 and overflow 2
	/// throughout, four items give 6 + 6 + 2 * 6 = 24.
	/// </summary>
	static float CalcCommandBarBorderSizes (int total, CommandBarStyles styles) {
		if (styles.single == null) return 0.0f;
		switch (total) {
		case 0:
			return 0.0f;
		case 1:
			return styles.single.layout.padding.horizontal - styles.single.layout.overflow.right;
		}
		
		
		float result = styles.left.layout.padding.horizontal - styles.left.layout.overflow.right;
		
		if (total > 1)
			result += styles.right.layout.padding.horizontal - styles.right.layout.overflow.right;
		
		if (total > 2)
			result += (styles.mid.layout.padding.horizontal - styles.mid.layout.overflow.horizontal) * (total-2);
		
		return result;
	}

	public static Vector2 CalculateCommandBarSize (Texture[] images, int itemWidth) {
		return CalculateCommandBarSize (images, itemWidth, "commandbar");
	}
	
	/// <summary>
	/// Width is the border space plus itemWidth per image, and height is the left style's fixed
	/// height. With the example border of 24, four images at itemWidth 32 give 24 + 128 = 152.
	/// </summary>
	public static Vector2 CalculateCommandBarSize (Texture[] images, int itemWidth, GUIStyle style)
	{
		CommandBarStyles styles = new CommandBarStyles (style.name);
		Vector2 result = new Vector2 (CalcCommandBarBorderSizes (images.Length, styles) + itemWidth * images.Length, styles.left.layout.height);
		return result;
	}
	
	public static bool CommandBar (Rect screenRect, ref int selected, Texture[] images) {
		return CommandBar (screenRect, ref selected, images, new CommandBarStyles ("commandbar"));
	}
	
	public static bool CommandBar (Rect screenRect, ref int selected, Texture[] images, GUIStyle style)
	{
		return CommandBar (screenRect, ref selected, images, new CommandBarStyles (style.name));
	}
	
	/// <summary>
	/// Does nothing on Layout and Ignore events. Each button's width is the space left after
	/// borders, divided evenly and floored to whole pixels.
	/// </summary>
	static bool CommandBar (Rect screenRect, ref int selected, Texture[] images, CommandBarStyles styles)
	{
		if (evt.type == EventType.Layout || evt.type == EventType.Ignore)
			return false;
	
		// Variable that stores if this function call changed anything.
		bool result = false;
		
		int total = images.Length;
		
		// calculate thethe amount of space that the border should take up
		float borderSizes = CalcCommandBarBorderSizes (images.Length,styles);
		
		// Calculate actual button size
		float buttonWidth = Mathf.Floor ((screenRect.width - borderSizes)/images.Length);
		
		// The positions of the up/down states, we need to render the selected on top of the others.
		float x = screenRect.xMin;
		float selectedX = 0.0f;
		GUIStyle activeStyle = styles.mid;
		
		for (int i = 0;i < images.Length; i++) {
			GUIStyle usedStyle = styles.mid;
			// The first image uses left and the last uses right. With a single image, the left
			// style is used here.
			if (i == 0)
				usedStyle = styles.left;
			else if (i == total-1)
				usedStyle = styles.right;
			
			// Remember position and style of the active item
			if (i == selected) {
				// The selected slot only advances x here; it is drawn after the loop with the
				// position and style saved now.
				selectedX = x;
				activeStyle = usedStyle;
				x += buttonWidth + usedStyle.layout.padding.horizontal;
				continue;
			}
			
			tempBool = false;
			// overflow.Add widens each rectangle by the style's overflow, so neighbouring segments
			// can overlap. A release on an unselected segment makes it the selection.
			if (ToggleButton (usedStyle.layout.overflow.Add (new Rect (x, screenRect.yMin, buttonWidth + usedStyle.layout.padding.horizontal, screenRect.height)), ref tempBool, new Content ("", images[i]), usedStyle)) {
				selected = i;
				result = true;
			}
			
			// Calculate next position
			x += buttonWidth + usedStyle.layout.padding.horizontal;
		}
	
		// An out-of-range selection, such as -1, leaves every segment drawn unpressed.
		if(selected >= 0 && selected < images.Length) {
			tempBool = true;
			ToggleButton(activeStyle.layout.overflow.Add(new Rect(selectedX, screenRect.yMin, buttonWidth + activeStyle.layout.padding.horizontal, screenRect.height)),ref tempBool, new Content("", images[selected]), activeStyle);
		}
		return result;
	}
	
	// Horizontal scrollbar
	public static bool HorizontalScrollbar (Rect screenRect, ref float value, float size, float leftValue, float rightValue) {
		return Scroller (screenRect, ref value, size, leftValue, rightValue, skin.scrollbarHorizontal, skin.scrollbarHorizontalKnob, skin.scrollbarHorizontalLeft, skin.scrollbarHorizontalRight, true);
	}
	
	public static bool HorizontalScrollbar (Rect screenRect, ref float value, float size, float leftValue, float rightValue, GUIStyle style) {
		return Scroller (screenRect, ref value, size, leftValue, rightValue, style, skin.GetStyle (style.name + "knob"), skin.GetStyle (style.name + "left"), skin.GetStyle (style.name + "right"), true);
	}
	
	// Vertical scrollbar
	public static bool VerticalScrollbar (Rect screenRect, ref float value, float size, float leftValue, float rightValue) {
		return Scroller (screenRect, ref value, size, leftValue, rightValue, skin.scrollbarVertical, skin.scrollbarVerticalKnob, skin.scrollbarVerticalUp, skin.scrollbarVerticalDown, false);
	}
	
	public static bool VerticalScrollbar (Rect screenRect, ref float value, float size, float leftValue, float rightValue, GUIStyle style) {
		return Scroller (screenRect, ref value, size, leftValue, rightValue, style, skin.GetStyle (style.name + "knob"), skin.GetStyle (style.name + "up"), skin.GetStyle (style.name + "down"), false);
	}
	
	/// The implementation of scrollbars and sliders is quite silly really.
	/// Scroller is the same as Slider, except it has two steppers that can be used to step up and down.
	static bool Scroller (Rect screenRect, ref float value, float size, float leftValue, float rightValue, 
        GUIStyle slider, GUIStyle thumb, GUIStyle leftButton, GUIStyle rightButton, bool horiz) {
		Rect rect;
		Rect leftRect;
		Rect rightRect;
		if (horiz) {
			// Leave room for steppers
			rect = new Rect (screenRect.xMin + leftButton.layout.width, screenRect.yMin, screenRect.width - leftButton.layout.width - rightButton.layout.width, screenRect.height);
			leftRect = new Rect (screenRect.xMin, screenRect.yMin, leftButton.layout.width, screenRect.height);
			rightRect = new Rect(screenRect.xMax - rightButton.layout.width, screenRect.yMin, rightButton.layout.width, screenRect.height);
		} else {
			// Leave room for steppers
			rect = new Rect (screenRect.xMin, screenRect.yMin + rightButton.layout.height, screenRect.width, screenRect.height - leftButton.layout.height - rightButton.layout.height);
			leftRect = new Rect(screenRect.xMin, screenRect.yMax - leftButton.layout.height, screenRect.width, leftButton.layout.height);
			rightRect = new Rect (screenRect.xMin, screenRect.yMin, screenRect.width, rightButton.layout.height);
		}
		
		bool changed = false;
		
		// The main slider that we can drag around.
		changed |= Slider (rect, ref value, size, leftValue, rightValue, slider, thumb, horiz);
	
		// Move by current step amount.
		float step = !horiz ? -scrollStepSize : scrollStepSize;
		// RepeatButton returns true on each repaint while held, so the value moves by
		// scrollStepSize per repaint.
		if (RepeatButton (leftRect, GUI.Content.none, leftButton)) {
			value -= step * ((leftValue < rightValue)? 1 : -1);
			changed = true;
		}
		
		if (RepeatButton (rightRect, GUI.Content.none, rightButton)) {
			value += step * ((leftValue < rightValue)? 1 : -1);
			changed = true;
		}
		
		// Clamp values so all is in bounds
		if (leftValue < rightValue) {
			// For a reversed range, rightValue is the lower bound.
			value = Mathf.Clamp (value, leftValue, rightValue - size);
		} else {
			value = Mathf.Clamp (value, rightValue, leftValue - size);
		}
		
		return changed;
	}

	public static bool HorizontalSlider (Rect screenRect, ref float value, float leftValue, float rightValue) {
		return Slider (screenRect, ref value, 0, leftValue, rightValue, skin.sliderHorizontal, skin.sliderHorizontalKnob, true);
	}
	
	public static bool HorizontalSlider (Rect screenRect, ref float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
	{
		return Slider (screenRect, ref value, 0, leftValue, rightValue, slider, thumb, true);
	}
	
	public static bool VerticalSlider (Rect screenRect, ref float value, float topValue, float bottomValue) {
		return Slider (screenRect, ref value, 0, topValue, bottomValue, skin.sliderVertical, skin.sliderVerticalKnob, false);
	}
	
	public static bool VerticalSlider (Rect screenRect, ref float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb) {
		return Slider (screenRect, ref value, 0, topValue, bottomValue, slider, thumb, false);
	}
	
	/// <summary>
	/// The value is clamped before anything else, so it is clamped even when a style is null and
	/// the method returns early. deltaPix is pixels per unit and goes negative for a reversed
	/// range. For width 200, no padding, range 0..100, size 20 and value 30: deltaPix = 2, and the
	/// thumb sits at xMin + 60 with width 40. With range 100..0, deltaPix = -2 and the thumb's x
	/// offset is (30 + 20 - 100) * -2 = 100.
	/// </summary>
	static bool Slider (Rect screenRect, ref float value, float size, float start, float end, GUIStyle slider, GUIStyle thumb, bool horiz) {
		float lstart = Mathf.Min(start, end);
		float lend = Mathf.Max(start, end);
		value = Mathf.Clamp(value, lstart, lend - size);
		float direction = (start > end)? -1 : 1;

		if (slider == null || thumb == null) return false;
		int id = _Hash.Get (ref value);
		SliderState state = (SliderState)_Handles.GetState (typeof(SliderState), id);
		
		// Calculate screen rects
		float deltaPix;
		float mouseInThumb;
		Rect thumbRect;
		float newPos;
		
		if (horiz) {
			deltaPix = (screenRect.width - slider.layout.padding.horizontal - thumb.layout.padding.horizontal) / (end - start);
			if(start < end) {
				thumbRect = new Rect ((value - start)*deltaPix + screenRect.xMin + slider.layout.padding.left, screenRect.yMin, size*deltaPix + thumb.layout.padding.horizontal, screenRect.height);
			} else {
				thumbRect = new Rect ((value + size - start)*deltaPix + screenRect.xMin, screenRect.yMin, size*-deltaPix + thumb.layout.padding.horizontal, screenRect.height);
			}
			// Despite its name, mouseInThumb is the mouse offset from the track's left or top
			// edge, not from the thumb.
			mouseInThumb = evt.mousePosition.x - screenRect.xMin;
		} else {
			deltaPix = (screenRect.height - slider.layout.padding.vertical - thumb.layout.padding.vertical) / (end - start);
			if(start < end) {
				thumbRect = new Rect (screenRect.xMin, (value - start)*deltaPix + screenRect.yMin + slider.layout.padding.bottom, screenRect.width, size*deltaPix + thumb.layout.padding.vertical);
			} else {
				thumbRect = new Rect (screenRect.xMin, (value + size - start)*deltaPix + screenRect.yMin, screenRect.width, size*-deltaPix + thumb.layout.padding.vertical);
			}
			mouseInThumb = evt.mousePosition.y - screenRect.yMin;
		}

		switch (evt.type) {
		case EventType.MouseDown:
			if (!screenRect.Contains (evt.mousePosition))
				return false;
			
			// A press on the thumb starts a drag from the current value and returns false, because
			// the value has not changed yet.
			if (thumbRect.Contains (evt.mousePosition)) {
				state.dragStartPos = mouseInThumb;
				state.dragStartValue = value;
				_Handles.hot = id;
				evt.Use ();
				return false;
			}
			
			// Move by one page size
			// We need to use evt.mousePosition here since the scrollbar state hasn't been updated yet.
			if (size != 0) {
				// With a knob size, a click beside the thumb pages by 90% of size towards the
				// click: size 20 moves the value by 18.
				if (horiz) {
					if (mouseInThumb > thumbRect.xMax - screenRect.xMin)
						value += size * direction * 0.9f;
					else
						value -= size * direction * 0.9f;
				} else {
					if (mouseInThumb > thumbRect.yMax - screenRect.yMin)
						value += size * direction * 0.9f;
					else
						value -= size * direction * 0.9f;
				}
			// Move excatly to pixel position
			} else {
				// With zero size, the value jumps to the clicked pixel. The horizontal case also
				// subtracts a fixed 5 pixels and half the thumb's horizontal border.
				if (horiz) {
					value = (mouseInThumb - 5 - thumb.border.horizontal * 0.5f) / deltaPix + start - size * 0.5f;
				} else {
					value = (mouseInThumb - thumb.border.vertical * 0.5f) / deltaPix + start - size * 0.5f;
				}
			}
			// The drag anchor is taken after the page or jump, so continuing to drag moves from
			// the new value.
			state.dragStartPos = mouseInThumb;
			state.dragStartValue = value;

			_Handles.hot = id;
			value = Mathf.Clamp (value, lstart, lend - size);
			
			evt.Use ();
			Handles.Repaint ();
			
			return true;
			
		case EventType.MouseDrag:
			
			if (_Handles.hot != id)
				return false;
			
			newPos = mouseInThumb - state.dragStartPos;
			
			// Converts the pixel distance since the press back into units. A negative deltaPix
			// makes a reversed range move the other way.
			value = state.dragStartValue + newPos / deltaPix;
			value = Mathf.Clamp (value, lstart, lend - size);
			
			evt.Use ();
			Handles.Repaint ();
			return true;
			
		case EventType.MouseUp:
			if (_Handles.hot == id) {
				evt.Use ();
				_Handles.hot = 0;
				Handles.Repaint ();
			}
			
			return false;
		
		case EventType.repaint:
			// Both calls go through HasFocus, so a slider adds two keyboard-loop entries with the
			// same id on each repaint.
			slider.Draw (screenRect, null, HasFocus (id, screenRect), id == _Handles.hot, false);
			thumb.Draw (thumbRect, null, HasFocus (id,thumbRect), id == _Handles.hot, false);
			return false;
		}
		
		return false;
	}
	
	public static bool BeginScrollView (Rect screenRect, ref Vector2 pos, Rect viewRect) {
		return BeginScrollView (screenRect, ref pos, viewRect, false, false, skin.scrollbarHorizontal, skin.scrollbarVertical);
	}
	
	/// <summary>
	/// A horizontal bar is used if forced or if the content is wider than the area. A vertical bar
	/// is used if forced or if the content is taller. Adding the vertical bar narrows the area, so
	/// the horizontal need is checked again. In a 300x200 area with a 15-pixel vertical bar,
	/// content 280 wide gets no horizontal bar, but content 290 wide does after the recheck.
	/// </summary>
	public static bool BeginScrollView (Rect screenRect, ref Vector2 pos, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) {
		
		// Adjust the screen area for the horizontal scrollbar, if necessary
		Rect adjustedScreenRect = new Rect (screenRect.xMin, screenRect.yMin, screenRect.width, screenRect.height);
		
		// On Ignore events the scrollbars are skipped, and the clip is pushed with the unadjusted
		// rectangle and the current pos.
		if (evt.type != EventType.Ignore) {
			bool scrollbarsWasDrawn = alwaysShowVertical;
			bool horizontalWasDrawn = alwaysShowHorizontal;
		
			// If the width of the enclosed GUI (held in the 'viewRect') is bigger than the
			// width available (held in the 'screenRect') we need a horizontal scrollbar.
			if( horizontalWasDrawn || viewRect.width > adjustedScreenRect.width ) {
				// Room for the horizontal bar is taken from yMin, and the bar is drawn at
				// screenRect.yMin.
				adjustedScreenRect.yMin += horizontalScrollbar.layout.height;
				horizontalWasDrawn = true;
			}
			if( scrollbarsWasDrawn || viewRect.height > adjustedScreenRect.height ) {
				adjustedScreenRect.xMax -= verticalScrollbar.layout.width + verticalScrollbar.layout.margin.right;
				scrollbarsWasDrawn = true;
	
				// Since we decided to have scrollbarsWasDrawn after all
				// Let's reevaluate whether *would* we need a horizontalScrollbar
				// and add remove that if needed reducing the height of the scroll rect...
				if (!horizontalWasDrawn && viewRect.width > adjustedScreenRect.width) {
					adjustedScreenRect.yMin += horizontalScrollbar.layout.height;
					horizontalWasDrawn = true;
				}
			}
			
	
			if( horizontalWasDrawn ) {
				Rect hscreenRect = new Rect (screenRect.xMin, screenRect.yMin, adjustedScreenRect.width, horizontalScrollbar.layout.height);
				HorizontalScrollbar (hscreenRect, ref pos.x, adjustedScreenRect.width, 0, viewRect.width, horizontalScrollbar);
			} else {
				// An axis without a scrollbar is reset to zero.
				pos.x = 0;
			}
			if( scrollbarsWasDrawn ) {
				Rect vscreenRect = new Rect (adjustedScreenRect.xMax + verticalScrollbar.layout.margin.left, adjustedScreenRect.yMin, verticalScrollbar.layout.width, adjustedScreenRect.height);
				// The range runs from viewRect.height down to 0, so Scroller and Slider treat this
				// vertical bar as a reversed range.
				VerticalScrollbar (vscreenRect, ref pos.y, adjustedScreenRect.height, viewRect.height, 0, verticalScrollbar);
			} else {
				pos.y = 0;
			}
				
			// Handle wheel scrolling
			if (scrollbarsWasDrawn || horizontalWasDrawn) {
				// Event.current is the same event as evt once Begin has run. The wheel subtracts
				// delta.x from pos.x but adds delta.y to pos.y, and the wheel event is consumed.
				if (Event.current.type == EventType.ScrollWheel) {
					pos.x -= Event.current.delta.x;
					pos.y += Event.current.delta.y;
					Event.current.Use ();
				}
			}
		}
	
		
		// Offsets are rounded to whole pixels. With an area height of 200, view height 400, pos.y
		// 0 and view yMin 0, the y offset is -200.
		PushClip (adjustedScreenRect, Mathf.Round(-pos.x - viewRect.xMin), Mathf.Round(adjustedScreenRect.height - viewRect.height + pos.y - viewRect.yMin));
		
		return true;
	}
	
	/// <summary>
	/// Pops the clip pushed by BeginScrollView and must be called once for each call to it.
	/// </summary>
	public static void EndScrollView () {
		PopClip ();
	}
	
	// Begin drawing into an offscreen frame buffer
	public static bool BeginOffscreen (Rect rect, float opacity) {
		return BeginOffscreen (rect, opacity, GUI.Content.none, GUISkin.none);
	}
	
	// Begin drawing into an offscreen frame buffer
	public static bool BeginOffscreen (Rect rect, float opacity, Content content, GUIStyle style)
	{
		offscreens.Push (new Offscreen (rect, opacity, RenderTexture.active, style));
		
		// GUISkin.none means there is no frame, so the overflow is zero on every side.
		GUIStyle.OffsetRect oRect = style == GUISkin.none ? new GUIStyle.OffsetRect() : style.layout.overflow;
		
		if(evt.type == EventType.repaint) {
			Debug.Log("Repainting begin");
			// We are repainting at this pass, do the off screen stuff.
		
			int framebufferWidth = (int)rect.width + oRect.horizontal;
			int framebufferHeight = (int)rect.height + oRect.vertical;
			
			RenderTexture renderTexture = RenderTexture.GetTemporary(framebufferWidth, framebufferHeight, 0);
			RenderTexture.active = renderTexture;
			if(renderTexture == null)
				Debug.Log("ARGH - we didn't get a RenderTexture");
			if(RenderTexture.active == null)
				Debug.Log("RenderTexture.active is null");
			// Initialize the backbuffer with transparent
			GL.Clear (true, true, new Color (0,0,0,0));
			// Set up proper GL projection matrix for the new camera
			GL.LoadProjectionMatrix ( Matrix4x4.Ortho(0, rect.width + oRect.horizontal, 0, rect.height + oRect.vertical, -1, 100));
			if(style != GUISkin.none)
				style.Draw(new Rect(oRect.left,oRect.bottom,rect.width,rect.height), content, rect.Contains(evt.mousePosition), false, false);
		}
		
		Rect viewRect = new Rect(oRect.left,oRect.bottom,rect.width,rect.height);
		ClipRect.Push(viewRect, new Vector2(0,0), ClipRect.UnClip(new Vector2(rect.xMin - oRect.left, rect.yMin - oRect.bottom)));
			
		return true;
	}
	
	// End offscreen rendering and blit the net result to the screen
	public static void EndOffscreen () {
		
		if(evt.type == EventType.repaint) {
			// We are repainting:  Blit.
			Offscreen off = (Offscreen)(offscreens.Pop ());
			RenderTexture oldTarget = RenderTexture.active;
			
			ClipRect.Pop();
			if(oldTarget == null)
				Debug.Log("ARGH! source is null");
			// Restore the old render buffer and blit away
			RenderTexture.active = off.oldBuffer;
			
			offscreenBlit.SetColor ("_Color", new Color (off.opacity, off.opacity, off.opacity, off.opacity));
			
			// Drawing texture manually to align the texture to starting at the window's origo.
			Handles.DrawGUITexture (off.style == GUISkin.none ? off.rect : off.style.layout.overflow.Add(off.rect), oldTarget, offscreenBlit);
			RenderTexture.ReleaseTemporary(oldTarget);
		} else {
			offscreens.Pop ();
			ClipRect.Pop();
		}
	}

	public static void PushClip (Rect r) {
		ClipRect.Push (r, Vector2.zero);
	}
	
	/// <summary>
	/// The scroll offsets are passed to ClipRect as a single vector.
	/// </summary>
	public static void PushClip (Rect r, float xScroll, float yScroll) {
		ClipRect.Push (r, new Vector2(xScroll, yScroll));
	}
	
	public static void PopClip () {
		ClipRect.Pop ();
	}
	
	// We could check for cluster or rect.. but not done atm...
	protected static bool HasFocus (int id, Rect screenRect) {
		AddKeyboardFocusRect (id, screenRect);
		return screenRect.Contains (evt.mousePosition) || id == keyboardFocus;
	}

	static void BeginKeyboard () {
		keyboardLoop.Clear ();
	}
	
	/// <summary>
	/// On KeyDown with a tab character or character code 25, focus moves to the next entry, or to
	/// the previous one when the modifiers are exactly Shift, wrapping at both ends. With three
	/// entries, Tab from index 2 goes to 0, and Shift+Tab from 0 goes to 2. An empty loop leaves
	/// focus unchanged.
	/// </summary>
	static void EndKeyboard () {
		if (keyboardLoop.Count == 0)
			return;
			
		switch(evt.type) {
		case EventType.Repaint:
			break;
		case EventType.KeyDown:
			if (evt.character == '\t' || evt.character == 25)
			{
				int index = FindKeyboardFocusIndex ();
				
				// Shift tab
				if (evt.modifiers == Modifiers.Shift) {
					index--;
					if (index < 0)
						index = keyboardLoop.Count-1;
				} else {
					index++;
					if (index >= keyboardLoop.Count)
						index = 0;
				}
				
				keyboardFocus = ((KeyRect)keyboardLoop[index]).id;
				
				evt.Use ();
				Handles.Repaint ();
			}
			break;
		}
	}

	static void AddKeyboardFocusRect (int id, Rect screenRect) {
		keyboardLoop.Add (new KeyRect (id, screenRect));
	}
	
	/// <summary>
	/// Linear search that returns the first entry matching keyboardFocus. If no entry matches, it
	/// returns 0, so the next Tab lands on index 1.
	/// </summary>
	static int FindKeyboardFocusIndex () {
		for (int i=0;i<keyboardLoop.Count;i++)
			if (((KeyRect)keyboardLoop[i]).id == keyboardFocus)
				return i;
			
		return 0; // Just pick the first is as a default
	}	
}
