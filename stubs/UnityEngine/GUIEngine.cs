// Stand-in of the renderer side that the project's GUI toolkit and image effects draw with. Nothing
// is drawn: Handles, GL and Gizmos record what they are asked to draw, and Handles measures text
// with a fixed-width font so that layout can be computed. Event carries the input of one GUI pass.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0, mouseDown = 0,
		MouseUp = 1, mouseUp = 1,
		MouseMove = 2, mouseMove = 2,
		MouseDrag = 3, mouseDrag = 3,
		KeyDown = 4, keyDown = 4,
		KeyUp = 5, keyUp = 5,
		ScrollWheel = 6, scrollWheel = 6,
		Repaint = 7, repaint = 7,
		Layout = 8, layout = 8,
		Used = 12, used = 12,
		Ignore = 11, ignore = 11
	}

	[Flags]
	public enum Modifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8 }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextClipping { Overflow = 0, Clip = 1 }

	public class Event
	{
		public static Event current;
		public EventType type;
		public Vector2 mousePosition;
		public Vector2 delta;
		public Ray mouseRay, lastMouseRay;
		public Modifiers modifiers;
		public char character;
		public int button;

		public void Use() { type = EventType.Used; }
		public override string ToString() { return type + " " + mousePosition; }
	}

	/// <summary>An int for a control: a variable passed by ref gives the same int whatever its value,
	/// as the engine hashed the variable's place; a string or an object gives one from its value.
	/// The place of a field of the object that the host runs the GUI for (owner) is taken relative
	/// to that object, so that it holds when the garbage collector moves the object.</summary>
	public static class Hash
	{
		/// <summary>Set by the host: the object whose fields the GUI passes by ref.</summary>
		public static object owner;
		sealed class RawData { public byte data; }

		static int Mix(int h) { unchecked { return (h * 16777619) ^ 0x5bd1e995; } }
		static int Place<T>(ref T variable)
		{
			ref byte place = ref Unsafe.As<T, byte>(ref variable);
			if (owner != null)
			{
				long offset = (long)Unsafe.ByteOffset(ref Unsafe.As<RawData>(owner).data, ref place);
				if (offset >= 0 && offset < 65536) return Mix((int)offset + 0x10000000);
			}
			return Mix(Unsafe.ByteOffset(ref Unsafe.NullRef<byte>(), ref place).GetHashCode());
		}
		public static int Get(ref Vector3 v) { return Place(ref v); }
		public static int Get(ref Rect r) { return Place(ref r); }
		public static int Get(ref float v) { return Place(ref v); }
		public static int Get(ref int v) { return Place(ref v); }
		public static int Get(ref bool v) { return Place(ref v); }
		public static int GetString(ref string s) { return Place(ref s); }
		public static int Get(string s) { return Mix(s == null ? 0 : s.GetHashCode()); }
		public static int Get(Object o) { return Mix((object)o == null ? 0 : o.GetHashCode()); }
	}

	/// <summary>One thing that a Handles, GL or Gizmos call would have drawn.</summary>
	public struct Draw
	{
		public string kind;
		public Rect rect;
		public string text;
		public override string ToString() { return kind + " " + rect + (text != null ? " " + text : ""); }
	}

	public static class Handles
	{
		/// <summary>What has been drawn since the host last cleared the list.</summary>
		public static readonly List<Draw> draws = new List<Draw>();
		public static Color color = Color.white;
		public static Font font;
		public static Material fontMaterial;
		public const float charWidth = 7, lineHeight = 14;
		/// <summary>How many repaints have been asked for.</summary>
		public static int repaints;

		public static void Repaint() { repaints++; }

		static string TextureName(Texture t) { return (object)t == null ? "null" : t.name != "" ? t.name : t.GetType().Name; }
		/// <summary>Drawn to the screen, a rect is kept in screen pixels (through the projection and
		/// viewport); drawn into a render texture, in that texture's pixels.</summary>
		static void Add(string kind, Rect r, string text)
		{
			if ((object)RenderTexture.active != null) kind += " (in " + RenderTexture.active.width + "x" + RenderTexture.active.height + " buffer)";
			else r = GL.ToScreen(r);
			draws.Add(new Draw { kind = kind, rect = r, text = text });
		}
		public static void DrawGUITexture(Rect r, Texture t) { Add("texture", r, TextureName(t)); }
		public static void DrawGUITexture(Rect r, Texture t, Material m) { DrawGUITexture(r, t); }
		public static void DrawGUITexture(Rect r, Texture t, Rect uv, int left, int right, int top, int bottom) { DrawGUITexture(r, t); }
		public static void DrawGUITexture(Rect r, Texture t, int left, int right, int top, int bottom, Material m) { DrawGUITexture(r, t); }
		public static void DrawText(Rect r, string text, TextAnchor anchor, bool wordWrap, TextClipping clipping)
		{
			Add("text", r, text);
		}

		/// <summary>One line per newline, each character the same width.</summary>
		public static Vector2 CalcTextSize(string text)
		{
			if (string.IsNullOrEmpty(text)) return new Vector2(0, lineHeight);
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			return new Vector2(longest * charWidth, lines.Length * lineHeight);
		}

		/// <summary>The height of the text wrapped at word boundaries to the width.</summary>
		public static float CalcTextHeight(string text, float width)
		{
			if (string.IsNullOrEmpty(text)) return lineHeight;
			int perLine = Math.Max(1, (int)(width / charWidth));
			int lines = 0;
			foreach (string paragraph in text.Split('\n'))
			{
				int used = 0;
				lines++;
				foreach (string word in paragraph.Split(' '))
				{
					int need = used == 0 ? word.Length : used + 1 + word.Length;
					if (need > perLine && used > 0) { lines++; used = word.Length; }
					else used = need;
					while (used > perLine) { lines++; used -= perLine; }
				}
			}
			return lines * lineHeight;
		}
	}

	public static class GL
	{
		public const int QUADS = 7;
		/// <summary>The calls recorded since the host last cleared the list.</summary>
		public static readonly List<string> calls = new List<string>();
		internal static void Record(string call, string args) { calls.Add(call + " " + args); }

		public static void Begin(int mode) { Record("begin", mode.ToString()); }
		public static void End() { Record("end", ""); }
		public static void Vertex3(float x, float y, float z) { Record("vertex", x + " " + y + " " + z); }
		public static void MultiTexCoord2(int unit, float x, float y) { Record("texcoord", unit + " " + x + " " + y); }
		static Matrix4x4 s_Projection = Matrix4x4.Ortho(0, Screen.width, 0, Screen.height, -1, 100);
		static Rect s_Viewport = new Rect(0, 0, Screen.width, Screen.height);
		static readonly Stack<Matrix4x4> s_Stack = new Stack<Matrix4x4>();

		/// <summary>A rect in the current projection, in screen pixels of the current viewport.</summary>
		internal static Rect ToScreen(Rect r)
		{
			float left = (-1 - s_Projection.m03) / s_Projection.m00, right = (1 - s_Projection.m03) / s_Projection.m00;
			float bottom = (-1 - s_Projection.m13) / s_Projection.m11, top = (1 - s_Projection.m13) / s_Projection.m11;
			float sx = s_Viewport.width / (right - left), sy = s_Viewport.height / (top - bottom);
			return new Rect(s_Viewport.x + (r.x - left) * sx, s_Viewport.y + (r.y - bottom) * sy, r.width * sx, r.height * sy);
		}

		public static void PushMatrix() { Record("push", ""); s_Stack.Push(s_Projection); }
		public static void PopMatrix() { Record("pop", ""); if (s_Stack.Count > 0) s_Projection = s_Stack.Pop(); }
		public static void LoadOrtho() { Record("ortho", ""); }
		public static void LoadIdentity() { Record("identity", ""); s_Projection = Matrix4x4.Ortho(-1, 1, -1, 1, -1, 100); }
		public static void LoadProjectionMatrix(Matrix4x4 m) { Record("projection", ""); s_Projection = m; }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { Record("clear", backgroundColor.ToString()); }
		public static void Viewport(Rect r) { Record("viewport", r.ToString()); s_Viewport = r; }
		public static void Scissor(Rect r) { Record("scissor", r.ToString()); }
		public static void DisableScissor() { Record("noscissor", ""); }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		/// <summary>The gizmos drawn since the host last cleared the list.</summary>
		public static readonly List<string> drawn = new List<string>();
		internal static void Record(string kind, string args) { drawn.Add(kind + " " + args); }
		public static void DrawIcon(Vector3 center, string name) { Record("icon", center + " " + name); }
		public static void DrawLine(Vector3 from, Vector3 to) { Record("line", from + " " + to); }
	}
}
