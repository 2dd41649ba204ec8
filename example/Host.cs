/*
 * A command-line driver for a built scene. LoadScene clears the engine scene, builds one of three
 * scenes, loads it and runs one frame. Run then passes each input line to Execute, which either
 * sets Input state and advances frames, or looks up objects by slash path and prints facts about
 * them to output. Call LoadScene before Run or Execute. The gui field is set only by the gui
 * scene; it gets pumped every frame and is required by the type and draws commands. The send and
 * dump commands use reflection to reach component methods and members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Loads a scene and runs the commands of ../shared/HOST.md on it, one a line.
	/// </summary>
	public class Host
	{
		/// <summary>
		/// Every Frame passes this fixed step to Scene.Frame. If each frame advances Time.time by
		/// the step, "wait 0.5" runs about 15 frames.
		/// </summary>
		public const float kFrameTime = 1f / 30f;
		/// <summary>
		/// Receives every reply and error message. LoadScene also hands it to Debug.output, so
		/// engine log lines land in the same stream.
		/// </summary>
		readonly TextWriter output;
		/// <summary>
		/// Null unless the gui scene was loaded. When null, Frame skips the pump, and "type" and
		/// "draws" answer with an error line.
		/// </summary>
		GuiScene gui;

		public Host(TextWriter output)
		{
			this.output = output;
		}

		/// <summary>Builds and loads strategy, demo or gui TYPE.</summary>
		public bool LoadScene(params string[] args)
		{
			// Reset comes first because GameObject constructors register themselves with the
			// scene, so the objects Build creates must land in an emptied scene. Program checks
			// that args is not empty; an empty array would throw on args[0].
			Scene.Reset();
			Debug.output = output;
			switch (args[0])
			{
				case "strategy": StrategyScene.Build(); break;
				case "demo": DemoScene.Build(); break;
				case "gui":
					// Returning false makes Program exit with code 2 without reading any commands.
					if (args.Length < 2) { output.WriteLine("gui needs a TYPE"); return false; }
					gui = GuiScene.Build(args[1]);
					if (gui == null) { output.WriteLine("no GUI type " + args[1]); return false; }
					break;
				default: output.WriteLine("unknown scene " + args[0]); return false;
			}
			// The scene is loaded and one frame runs before any command, so the first command sees
			// a scene that has already stepped once.
			Scene.Load();
			Frame();
			return true;
		}

		public void Run(TextReader input)
		{
			string line;
			// Runs to end of input. An exception from a malformed line (a missing word, a bad
			// number) is not caught, so it ends the run.
			while ((line = input.ReadLine()) != null)
				Execute(line);
		}

		void Frame()
		{
			Scene.Frame(kFrameTime);
			if (gui != null) gui.Pump();
		}

		public void Execute(string line)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped as comments.
			if (line == "" || line.StartsWith("#")) return;
			// Empty entries are dropped, so "mouse  10   20" gives three words. rest keeps the
			// inner spacing of everything after the command word, for commands whose argument is a
			// path, key or text that may contain spaces.
			string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			string rest = line.Substring(words[0].Length).Trim();
			switch (words[0])
			{
				// A count of zero or less runs no frames.
				case "frames": for (int i = int.Parse(words[1]); i > 0; i--) Frame(); break;
				case "wait":
					// The 1e-4 tolerance stops float rounding from adding an extra frame: thirty
					// steps of 1/30 can sum to just under 1.
					float until = UnityEngine.Time.time + float.Parse(words[1], CultureInfo.InvariantCulture);
					while (UnityEngine.Time.time < until - 1e-4f) Frame();
					break;
				case "mouse":
					// Coordinates parse in the invariant culture. The pointer moves, then one
					// frame runs so the scene sees the new position.
					Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
					Frame();
					break;
				// Press and release each get their own frame, so a script can see the button held.
				case "down": Input.SetMouseButton(0, true); Frame(); break;
				case "up": Input.SetMouseButton(0, false); Frame(); break;
				// Runs through Execute again, so a click takes three frames: move, press, release.
				case "click":
					Execute("mouse " + words[1] + " " + words[2]);
					Execute("down");
					Execute("up");
					break;
				case "where": Where(rest); break;
				case "key":
					// The key is down for one frame and up on the next. In a gui scene, the GUI
					// also receives it before the first of those frames.
					Input.SetKey(rest, true);
					if (gui != null) gui.Key(rest);
					Frame();
					Input.SetKey(rest, false);
					Frame();
					break;
				// hold and release leave the key state in place across later commands, unlike
				// "key".
				case "hold": Input.SetKey(rest, true); Frame(); break;
				case "release": Input.SetKey(rest, false); Frame(); break;
				// No frame runs here. The axis value takes effect at the next command that
				// advances a frame.
				case "axis": Input.SetAxis(words[1], Number(words[2])); break;
				case "type":
					if (gui == null) output.WriteLine("type works in a gui scene");
					else gui.Type(rest);
					break;
				case "link": Link(rest); break;
				// Follows the link through a fresh HTMLTexture that belongs to no object.
				case "open": new HTMLTexture().FollowLink(rest); break;
				case "send": Send(words); break;
				case "show": Show(); break;
				case "dump": Dump(rest); break;
				case "draws":
					if (gui == null) output.WriteLine("draws works in a gui scene");
					else foreach (Draw d in gui.lastDraws) output.WriteLine(d);
					break;
				default: output.WriteLine("unknown command: " + words[0]); break;
			}
		}

		/// <summary>
		/// Invariant culture, so "0.5" parses the same under any system locale.
		/// </summary>
		static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>
		/// Prints a message when nothing is found, so callers only need to return on null.
		/// </summary>
		GameObject Find(string path)
		{
			GameObject go = GameObject.Find(path);
			if (go == null) output.WriteLine("no object at " + path);
			return go;
		}

		/// <summary>The screen pixel of the centre of the GUI element or collider at the path.</summary>
		void Where(string path)
		{
			GameObject go = Find(path);
			if (go == null) return;
			// A GUI element wins over a collider. Its screen rect centre is already in pixels,
			// while a collider's world bounds centre is projected through the camera of its layer.
			GUIElement element = (GUIElement)go.GetComponent(typeof(GUIElement));
			Vector3 p;
			if (element != null) p = element.GetScreenRect().center;
			else if (go.collider != null) p = CameraFor(go).WorldToScreenPoint(go.collider.bounds.center);
			else { output.WriteLine(path + " has no collider or GUI element"); return; }
			// Rounded to whole pixels, e.g. (640.4, 359.6) prints "640 360", which can be passed
			// straight to "click".
			output.WriteLine(Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y));
		}

		/// <summary>The camera on the object's layer, else the main camera.</summary>
		static Camera CameraFor(GameObject go)
		{
			// The first camera sharing the object's layer is used. Layer 0 never matches, so
			// objects on the default layer always use Camera.main.
			foreach (Camera c in Camera.allCameras)
				if (c.gameObject.layer == go.layer && go.layer != 0) return c;
			return Camera.main;
		}

		/// <summary>Each visible HTML texture with the path of its object.</summary>
		public static List<KeyValuePair<string, HTMLTexture>> VisibleTextures()
		{
			List<KeyValuePair<string, HTMLTexture>> l = new List<KeyValuePair<string, HTMLTexture>>();
			// Only enabled GUITextures whose texture is an HTMLTexture are listed. Each is paired
			// with its full path from PathOf.
			foreach (GUITexture gt in UnityEngine.Object.FindObjectsOfType(typeof(GUITexture)))
				if (gt.enabled && gt.texture is HTMLTexture) l.Add(new KeyValuePair<string, HTMLTexture>(PathOf(gt.transform), (HTMLTexture)gt.texture));
			return l;
		}

		public static string PathOf(Transform t)
		{
			string path = "";
			// Walks up the parents and prepends each name, so a child b of root a gives "/a/b".
			// That is the absolute form GameObject.Find takes. A null transform gives an empty
			// string.
			for (; t != null; t = t.parent) path = "/" + t.name + path;
			return path;
		}

		void Link(string text)
		{
			// Searches pages in the order FindObjectsOfType returns them, and follows only the
			// first link whose text contains the given words (case-sensitive). It prints the
			// link's key, which is what FollowLink receives.
			foreach (KeyValuePair<string, HTMLTexture> page in VisibleTextures())
				foreach (KeyValuePair<string, string> link in page.Value.links)
					if (link.Value.Contains(text))
					{
						output.WriteLine("link " + link.Key);
						page.Value.FollowLink(link.Key);
						return;
					}
			output.WriteLine("no link with " + text);
		}

		void Send(string[] words)
		{
			// A path and a message are required. Everything after the message is one argument.
			if (words.Length < 3) { output.WriteLine("send PATH MESSAGE [ARG]"); return; }
			GameObject go = Find(words[1]);
			if (go == null) return;
			string rest = string.Join(" ", words, 2, words.Length - 2);
			// A context menu item, as the editor offered it, names its method.
			foreach (Component c in go.GetComponents(typeof(MonoBehaviour)))
				foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					ContextMenu menu = (ContextMenu)Attribute.GetCustomAttribute(m, typeof(ContextMenu));
					// The label must match exactly or be followed by a space. Then the label is
					// replaced by the method name and the remainder is split again. For example, a
					// method AddMoney labelled "Add Money" makes "send /Game Add Money 5" become
					// send, /Game, AddMoney, 5.
					if (menu != null && (rest == menu.menuItem || rest.StartsWith(menu.menuItem + " ")))
					{
						words = (words[0] + " " + words[1] + " " + m.Name + rest.Substring(menu.menuItem.Length)).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
						break;
					}
				}
			if (words.Length == 3) { go.SendMessage(words[2]); return; }
			// Argument words are rejoined with single spaces.
			string arg = string.Join(" ", words, 3, words.Length - 3);
			int i; float f;
			// The argument type is tried in order: int ("5"), then float ("5.5" or "1e3"), then an
			// absolute object path ("/Factions/Labour", sent as the GameObject), else the text as
			// a string. If the path finds no object, nothing is sent.
			if (int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) go.SendMessage(words[2], i);
			else if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) go.SendMessage(words[2], f);
			else if (arg.StartsWith("/")) { GameObject target = Find(arg); if (target != null) go.SendMessage(words[2], target); }
			else go.SendMessage(words[2], arg);
		}

		void Show()
		{
			foreach (KeyValuePair<string, HTMLTexture> page in VisibleTextures())
			{
				// Each page prints as a "== PATH" line followed by its raw html.
				output.WriteLine("== " + page.Key);
				output.WriteLine(page.Value.html);
			}
		}

		/// <summary>
		/// Members declared on these engine base classes, such as name and enabled, are left out of
		/// a dump. Members a concrete engine class like Transform declares itself are still shown.
		/// </summary>
		static readonly HashSet<Type> s_EngineBases = new HashSet<Type> { typeof(UnityEngine.Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

		/// <summary>The public fields and properties of each component at the path.</summary>
		void Dump(string path)
		{
			// Looks up directly instead of through Find, so a missing object prints "gone" in the
			// dump's own format.
			GameObject go = GameObject.Find(path);
			if (go == null)
			{
				output.WriteLine(path + ": gone");
				return;
			}
			output.WriteLine(path + (go.active ? "" : " (inactive)"));
			foreach (Component c in go.GetComponents(typeof(Component)))
			{
				output.WriteLine("  " + c.GetType().Name + ":");
				// Only public instance fields and readable properties without index parameters are
				// printed. material is skipped; in Unity its getter makes a per-renderer copy of
				// the shared material.
				foreach (MemberInfo m in c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
				{
					if (s_EngineBases.Contains(m.DeclaringType)) continue;
					object value;
					try
					{
						if (m is FieldInfo) value = ((FieldInfo)m).GetValue(c);
						else if (m is PropertyInfo && ((PropertyInfo)m).CanRead && ((PropertyInfo)m).GetIndexParameters().Length == 0 && m.Name != "material")
							value = ((PropertyInfo)m).GetValue(c);
						else continue;
					}
					catch (Exception e) { value = "<" + (e.InnerException ?? e).Message + ">"; }
					if (!(value is Matrix4x4)) output.WriteLine("    " + m.Name + " = " + Format(value));
				}
			}
		}

		public static string Format(object value)
		{
			if (value == null) return "null";
			if (value is string) return "\"" + value + "\"";
			if (value is Script) return "Script " + ((Script)value).name;
			// The != null tests use the engine's equality, so a destroyed Renderer, Mesh or
			// TextMesh falls through to the "null (destroyed)" line below.
			if (value is Renderer && (Renderer)value != null) return value + ", material " + Format(((Renderer)value).sharedMaterial);
			// The triangle count is the index count divided by 3, e.g. 36 indices give 12
			// triangles.
			if (value is Mesh && (Mesh)value != null) return value + ", " + ((Mesh)value).vertices.Length + " vertices, " + ((Mesh)value).triangles.Length / 3 + " triangles";
			if (value is TextMesh && (TextMesh)value != null) return value + ", text " + Format(((TextMesh)value).text);
			if (value is UnityEngine.Object && (UnityEngine.Object)value == null) return "null (destroyed)";
			if (value is IDictionary)
			{
				List<string> items = new List<string>();
				// Keys print with ToString and values recursively. Sorting with the ordinal
				// comparer keeps output stable whatever the hash order.
				foreach (DictionaryEntry e in (IDictionary)value) items.Add(e.Key + ": " + Format(e.Value));
				items.Sort(StringComparer.Ordinal);
				return "{" + string.Join(", ", items) + "}";
			}
			if (value is ICollection)
			{
				ICollection c = (ICollection)value;
				List<string> items = new List<string>();
				foreach (object o in c)
				{
					// At most ten items are shown, then "...". A 25-item list prints "[25 items]",
					// ten values and "...".
					if (items.Count == 10) { items.Add("..."); break; }
					items.Add(Format(o));
				}
				return "[" + c.Count + " items] " + string.Join(", ", items);
			}
			// The invariant culture makes floats print with a dot.
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
