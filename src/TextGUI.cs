/*
 * Draws and edits a text field in immediate-mode style, handling one event per call. The control
 * id comes from the string, and the caret and selection live in a TextEditor that _Handles creates
 * once per id and keeps between calls. Mouse presses set hot and keyboard focus, keys edit the
 * caller's string through ref, and repaint draws it.
 */
using UnityEngine;

public class TextGUI : GUI
{
	public static bool TextField (Rect screenRect, ref string str, GUIStyle style)
	{
		int id = _Hash.GetString (ref str);
		bool focus = HasFocus (id, screenRect);

		TextEditor editor = (TextEditor)_Handles.GetState (typeof(TextEditor), id);

		switch (evt.type)
		{
			case EventType.MouseDown:
				if (screenRect.Contains (evt.mousePosition))
				{
					_Handles.hot = id;

					// click 'select'
					GUI.keyboardFocus = id;
					evt.Use ();
				}
				break;

			case EventType.MouseUp:
				// Only the control that took hot on mouse down releases it.
				if (_Handles.hot == id)
				{
					_Handles.hot = 0;
					evt.Use ();
				}
				break;

			case EventType.KeyDown:
				// Keys go only to the focused field; others return false without using the event.
				if (keyboardFocus != id)
					return false;

				char character = evt.character;
				// Only lowercase letters, space and digits are inserted, replacing any selection;
				// other characters reach the switch below and are logged.
				if (character >= 'a' && character <= 'z' ||
				    character == ' ' || character >= '0' &&
				    character <= '9')
				{
					editor.Insert (ref str, character);
					evt.Use ();
					return true;
				}
				
				switch (evt.character)
				{
					case (char)17:
						editor.Backspace (ref str);
						evt.Use ();
						return true;
						
					case (char)127:	// delete char (ios)
						editor.Backspace (ref str);
						evt.Use ();
						return true;
					default:
						Debug.Log ("unhandled character '" + evt.character + "'  code is " + (int)evt.character);
						break;
				}
				break;

			case EventType.Repaint:
				style.Draw (screenRect, str, focus, id == _Handles.hot, false);
				break;
		}
		// True is returned only when a character was inserted or deleted.
		return false;
	}

	/// <summary>
	/// Holds the caret pos and the selection anchor selectPos; the selection spans between them in
	/// either order, and equal values mean none.
	/// </summary>
	private class TextEditor
	{
		private int pos, selectPos;

		public bool hasSelection
		{
			get { return pos != selectPos; }
		}

		public void Delete (ref string str)
		{
			if (hasSelection)
				DeleteSelection (ref str);
			else if (pos < str.Length)
				str = str.Remove (pos, 1);
		}

		public void Backspace (ref string str)
		{
			if (hasSelection)
				DeleteSelection (ref str);
			else if (pos > 0 && pos <= str.Length)
			{
				// Example: "abc" with pos 3 becomes "ab" with pos 2, and the anchor follows so no
				// selection appears.
				str = str.Remove (pos - 1, 1);
				pos--;
				selectPos = pos;
			}
		}

		public void SelectAll (ref string str)
		{
			pos = 0;
			selectPos = str.Length;
		}

		public void SelectNone (ref string str)
		{
			selectPos = pos;
		}

		public void DeleteSelection (ref string str)
		{
			if (pos == selectPos)
				return;

			// Cuts from the lower index to the higher and collapses both ends onto the lower;
			// "abcdef" with pos 1 and selectPos 4 becomes "aef" with both at 1.
			if (pos < selectPos)
			{
				str = str.Substring (0, pos) + 
					str.Substring (selectPos, str.Length - selectPos);
				selectPos = pos;
			}
			else
			{
				str = str.Substring (0, selectPos) + 
					str.Substring (pos, str.Length - pos);
				pos = selectPos;
			}
		}

		public void ReplaceSelection (ref string str, string replace)
		{
			DeleteSelection (ref str);

			str = str.Insert (pos, replace);
			pos += replace.Length;
			selectPos = pos;
		}

		public void Insert (ref string str, char c)
		{
			char[] ca = { c };
			ReplaceSelection (ref str, new string (ca));
		}

		public void MoveLeft (ref string str)
		{
			// Without a selection the caret steps left within bounds; with one, both ends collapse
			// to its left end without moving further.
			if (selectPos == pos)
			{
				pos--;
				ClampPos (ref str);
				selectPos = pos;
			}
			else if (selectPos > pos)
				selectPos = pos;
			else
				pos = selectPos;
		}

		public void MoveRight (ref string str)
		{
			if (selectPos == pos)
			{
				pos++;
				ClampPos (ref str);
				selectPos = pos;
			}
			else if (selectPos > pos)
				pos = selectPos;
			else
				selectPos = pos;
		}

		public void MoveUp (ref string str)
		{
			Debug.Log ("TextEditor.MoveUp unimplemented");
		}

		public void MoveDown (ref string str)
		{
			Debug.Log ("TextEditor.MoveDown unimplemented");
		}

		public void SelectLeft (ref string str)
		{
			pos--;
			ClampPos (ref str);
		}

		public void SelectRight (ref string str)
		{
			pos++;
			ClampPos (ref str);
		}

		public void ClampPos (ref string s)
		{
			if (pos < 0)
				pos = 0;
			else if (pos > s.Length)
				pos = s.Length;
		}
	}
}
