using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// A component of the GUI toolkit, hosted as the editor's scene view hosted it: each input
	/// change goes to it as an Event, followed by a Repaint. A TestBaseHack gets
	/// GUI.Begin(e), OnSceneEvent(e), GUI.End(); a GUIBehaviour the same with OnGameEvent(e), from
	/// which it makes its own mouse events; a GUIBase gets OnDoGUI(e).
	/// </summary>
	public class GuiScene
	{
		public List<Draw> lastDraws = new List<Draw>();
		readonly Component component;
		readonly MethodInfo handler;
		Vector3 lastMouse;
		readonly bool[] lastButtons = new bool[3];

		GuiScene(Component component, string handlerName)
		{
			this.component = component;
			handler = Messages.FindMethod(component.GetType(), handlerName, 1);
		}

		public static GuiScene Build(string typeName)
		{
			Type type;
			try { type = Scene.FindType(typeName); } catch (ArgumentException) { return null; }
			string handler = type == null ? null
				: typeof(TestBaseHack).IsAssignableFrom(type) ? "OnSceneEvent"
				: typeof(GUIBehaviour).IsAssignableFrom(type) ? "OnGameEvent"
				: typeof(GUIBase).IsAssignableFrom(type) ? "OnDoGUI" : null;
			if (handler == null || type.IsAbstract) return null;
			Application.isEditor = true;
			GUISkin skin = (GUISkin)ScriptableObject.CreateInstance(typeof(GUISkin));
			// The custom styles that TestTextField and LayoutFixedSize draw with, as the scene's skin asset held them.
			skin.customStyles = new GUIStyle[] { GUISkin.MakeStyle("background", true, 0), GUISkin.MakeStyle("Category", true, 0) };
			GUI.skin = skin;
			StrategyScene.Make("SceneCamera", null, typeof(Camera)).tag = "MainCamera";
			Component c = StrategyScene.Make(typeName, null, type).GetComponent(type);
			FieldInfo skinField = type.GetField("skin");
			if (skinField != null) skinField.SetValue(c, skin);
			Assign(c);
			Hash.owner = c;
			return new GuiScene(c, handler);
		}

		/// <summary>What the scene file held for the test components' fields.</summary>
		static void Assign(Component c)
		{
			if (c is LayoutFixedSize)
			{
				LayoutFixedSize l = (LayoutFixedSize)c;
				l.category1 = new GUI.Content("Move"); l.category2 = new GUI.Content("Rotate"); l.category3 = new GUI.Content("Scale"); l.category4 = new GUI.Content("Paint");
				l.category5 = new GUI.Content("Erase"); l.category6 = new GUI.Content("Fill"); l.category7 = new GUI.Content("Pick"); l.category8 = new GUI.Content("Zoom");
				l.tools = new Texture[0];
			}
			else if (c is TestWordWrap)
			{
				TestWordWrap w = (TestWordWrap)c;
				w.overflow = TextStyle(false, TextClipping.Overflow); w.clip = TextStyle(false, TextClipping.Clip); w.truncate = TextStyle(false, TextClipping.Clip);
				w.wwoverflow = TextStyle(true, TextClipping.Overflow); w.wwclip = TextStyle(true, TextClipping.Clip); w.wwtruncate = TextStyle(true, TextClipping.Clip);
			}
			else if (c is TestDragWindows)
			{
				TestDragWindows d = (TestDragWindows)c;
				d.win1 = new Rect(100, 500, 200, 120);
				d.win2 = new Rect(400, 500, 200, 120);
				d.win3 = new Rect(100, 300, 150, 100);
			}
			else if (c is TestOffscreen) ((TestOffscreen)c).font = GUI.skin.font;
		}

		static GUIStyle TextStyle(bool wordWrap, TextClipping clipping)
		{
			GUIStyle s = new GUIStyle();
			s.name = (wordWrap ? "ww" : "") + clipping;
			s.layout.overflow = new GUIStyle.OffsetRect();
			s.layout.padding = new GUIStyle.OffsetRect(2, 2, 2, 2);
			s.text.wordWrap = wordWrap;
			s.text.clipping = clipping;
			return s;
		}

		static Modifiers HeldModifiers()
		{
			Modifiers m = Modifiers.None;
			if (Input.GetKey("left shift") || Input.GetKey("right shift")) m |= Modifiers.Shift;
			if (Input.GetKey("left ctrl") || Input.GetKey("right ctrl")) m |= Modifiers.Control;
			if (Input.GetKey("left alt") || Input.GetKey("right alt")) m |= Modifiers.Alt;
			if (Input.GetKey("left cmd") || Input.GetKey("right cmd")) m |= Modifiers.Command;
			return m;
		}

		Event MakeEvent(EventType type)
		{
			Event e = new Event();
			e.type = type;
			e.mousePosition = Input.mousePosition;
			e.delta = e.mousePosition - lastMouse;
			e.modifiers = HeldModifiers();
			return e;
		}

		void Dispatch(Event e)
		{
			if (handler.Name == "OnDoGUI")
			{
				handler.Invoke(component, new object[] { e });
				return;
			}
			GUI.Begin(e);
			try { handler.Invoke(component, new object[] { e }); }
			catch (TargetInvocationException x) { Debug.LogException(x.InnerException); }
			GUI.End();
		}

		/// <summary>After each frame: the input changes as events, then a Repaint.</summary>
		public void Pump()
		{
			if (handler.Name == "OnSceneEvent")
			{
				if (Input.mousePosition != lastMouse)
				{
					Dispatch(MakeEvent(Input.GetMouseButton(0) ? EventType.MouseDrag : EventType.MouseMove));
					lastMouse = Input.mousePosition;
				}
				for (int b = 0; b < 3; b++)
					if (Input.GetMouseButton(b) != lastButtons[b])
					{
						lastButtons[b] = Input.GetMouseButton(b);
						Event e = MakeEvent(lastButtons[b] ? EventType.MouseDown : EventType.MouseUp);
						e.button = b;
						Dispatch(e);
					}
			}
			Repaint();
		}

		void Repaint()
		{
			Handles.draws.Clear();
			Dispatch(MakeEvent(EventType.Repaint));
			lastDraws = new List<Draw>(Handles.draws);
		}

		/// <summary>A KeyDown event for each character, then a Repaint.</summary>
		public void Type(string text)
		{
			foreach (char c in text)
			{
				Event e = MakeEvent(EventType.KeyDown);
				e.character = c;
				Dispatch(e);
			}
			Repaint();
		}

		/// <summary>A key by name: tab, backspace, or a single character.</summary>
		public void Key(string name)
		{
			switch (name.ToLowerInvariant())
			{
				case "tab": Type("\t"); break;
				case "backspace": Type("\u007f"); break;
				default: if (name.Length == 1) Type(name); break;
			}
		}
	}
}
