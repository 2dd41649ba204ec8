// Stand-in of the engine's Time, Screen, Input, Application, Debug and WWW, and of its delivery of
// mouse presses to OnMouseDown/OnMouseDrag/OnMouseUp. The host sets time and input.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get { return Scene.fixedDeltaTime; } }
	}

	public static class Screen
	{
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	/// <summary>Input state, set by the host: mouse position (origin bottom left), buttons, keys, axes.</summary>
	public static class Input
	{
		static readonly bool[] s_Buttons = new bool[3], s_Down = new bool[3], s_Up = new bool[3];
		static readonly HashSet<string> s_Keys = new HashSet<string>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;

		internal static void Reset()
		{
			for (int i = 0; i < 3; i++) s_Buttons[i] = s_Down[i] = s_Up[i] = false;
			s_Keys.Clear(); s_Axes.Clear(); mousePosition = Vector3.zero;
		}
		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++) s_Down[i] = s_Up[i] = false;
		}

		/// <summary>For the host: presses or releases a mouse button before the next frame.</summary>
		public static void SetMouseButton(int button, bool pressed)
		{
			if (s_Buttons[button] == pressed) return;
			s_Buttons[button] = pressed;
			if (pressed) s_Down[button] = true; else s_Up[button] = true;
		}
		/// <summary>For the host: holds or releases a key or a button by name ("left shift", "Jump").</summary>
		public static void SetKey(string name, bool held) { if (held) s_Keys.Add(name); else s_Keys.Remove(name); }
		/// <summary>For the host: sets an axis such as "Horizontal".</summary>
		public static void SetAxis(string name, float value) { s_Axes[name] = value; }

		public static bool GetMouseButton(int button) { return s_Buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return s_Down[button]; }
		public static bool GetMouseButtonUp(int button) { return s_Up[button]; }
		public static bool GetKey(string name) { return s_Keys.Contains(name); }
		public static bool GetButton(string name) { return s_Keys.Contains(name); }
		public static float GetAxis(string name) { float v; return s_Axes.TryGetValue(name, out v) ? v : 0; }
	}

	public static class Application
	{
		static string s_DataPath;
		/// <summary>The Assets folder, or DATA_PATH when that is set.</summary>
		public static string dataPath
		{
			get
			{
				if (s_DataPath != null) return s_DataPath;
				string env = Environment.GetEnvironmentVariable("DATA_PATH");
				return env != null && env != "" ? Path.GetFullPath(env) : FindAssets();
			}
			set { s_DataPath = value; }
		}
		static string FindAssets()
		{
			for (string d = AppContext.BaseDirectory; d != null; d = Path.GetDirectoryName(d))
				if (Directory.Exists(Path.Combine(d, "Assets")) && File.Exists(Path.Combine(d, "Game.csproj"))) return Path.Combine(d, "Assets");
			for (string d = Directory.GetCurrentDirectory(); d != null; d = Path.GetDirectoryName(d))
				if (Directory.Exists(Path.Combine(d, "Assets"))) return Path.Combine(d, "Assets");
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		}
		public static bool isEditor;
	}

	/// <summary>Writes each line to the output marked with its level, and keeps the lines for the host.</summary>
	public static class Debug
	{
		public static readonly List<string> lines = new List<string>();
		public static TextWriter output = Console.Out;

		static void Write(string level, object message)
		{
			string line = "[" + level + "] " + (message == null ? "Null" : message.ToString());
			lines.Add(line);
			output.WriteLine(line);
		}
		public static void Log(object message) { Write("Log", message); }
		public static void Log(object message, Object context) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogError(object message, Object context) { Write("Error", message); }
		public static void LogException(Exception e) { Write("Error", e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { Gizmos.Record("line", start + " " + end); }
	}

	public static class WWW
	{
		/// <summary>Escapes for a URL, a space as '+'.</summary>
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace("+", " ")); }
	}

	/// <summary>The object under the pointer gets OnMouseDown when the left button is pressed, OnMouseDrag
	/// while it is held, OnMouseUp when it is released: GUI elements first, then colliders seen by the
	/// main camera.</summary>
	static class Mouse
	{
		static GameObject s_Pressed;

		internal static void Deliver()
		{
			if (Input.GetMouseButtonDown(0))
			{
				s_Pressed = ObjectUnder(Input.mousePosition);
				if (s_Pressed != null) s_Pressed.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
			}
			else if (Input.GetMouseButton(0) && s_Pressed != null && !s_Pressed.m_Destroyed)
				s_Pressed.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
			if (Input.GetMouseButtonUp(0) && s_Pressed != null)
			{
				if (!s_Pressed.m_Destroyed) s_Pressed.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
				s_Pressed = null;
			}
		}

		internal static GameObject ObjectUnder(Vector3 screen)
		{
			List<GUIElement> elements = new List<GUIElement>();
			foreach (Object o in Scene.FindAll(typeof(GUIElement))) elements.Add((GUIElement)o);
			elements.Sort((a, b) => b.transform.position.z.CompareTo(a.transform.position.z));
			foreach (GUIElement e in elements)
				if (e.enabled && e.HitTest(screen)) return e.gameObject;
			Camera cam = Camera.main;
			RaycastHit hit;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(screen), out hit, float.PositiveInfinity))
				return hit.collider.gameObject;
			return null;
		}
	}
}
