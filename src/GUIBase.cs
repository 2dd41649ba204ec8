using UnityEngine;
using System.Collections;

/// <summary>
/// IDs stay the same across passes as long as controls ask for them in the same order.
/// </summary>
public class _Hash
{
	class IDNode
	{
		public int							current = 0;
		public ArrayList					contents = new ArrayList();
	}
	
	static Hashtable	list = new Hashtable();
	/// <summary>
	/// Starts at 1, so 0 is never issued; IDs only increase and are never reused.
	/// </summary>
	static int 			firstFree = 1;

	static int GetStateInt (int hash)
	{
		IDNode node = (IDNode)list[hash];
		if (node != null)
		{
			int retval;
			// A hash repeated within one pass gets its next ID; for example, two controls sharing
			// a hash get 1 and 2, then 1 and 2 again after Reset.
			if (node.current < node.contents.Count)
			{
				retval = (int)node.contents[node.current];
			}
			else
			{
				retval = firstFree;
				node.contents.Add(firstFree++);
			}
			node.current++;
			return retval;
		}
		
		int r = firstFree;
		node = new IDNode();
		node.current = 1;
		node.contents.Add(firstFree);
		list[hash] = node;
		firstFree++;
		return r;
	}
	     
	/// <summary>
	/// Must run before each pass, or every call allocates fresh IDs.
	/// </summary>
	public static void Reset()
	{
		foreach (IDNode node in list.Values)
			node.current = 0;
	}

	public static int Get (GUI.Content contents) 					{ return GetStateInt(contents.hash); }
	public static int Get (ref Vector3 vector) 						{ return GetStateInt(Hash.Get(ref vector)); }
	public static int Get (ref float value) 						{ return GetStateInt(Hash.Get(ref value)); }
	public static int Get (ref int value) 							{ return GetStateInt(Hash.Get(ref value)); }
	public static int Get (ref bool value) 							{ return GetStateInt(Hash.Get(ref value)); }
	public static int Get (string str)						 		{ return GetStateInt(Hash.Get(str)); }
	public static int GetString (ref string str)					{ return GetStateInt(Hash.GetString(ref str)); }
	public static int Get (Object o)								{ return GetStateInt(Hash.Get(o)); }
}

public class GUIBase : MonoBehaviour
{
	public GUISkin					skin;
	Vector3							s_LastFrameMousePosition = default(Vector3);
	bool							hasSentEvent = false;
	bool[]							s_LastFrameButtons = new bool[3];

	// Called to do the GUI, set it to true if it has registered user input
	protected virtual bool DoGUI () { return false; }
			
	// Send a mouse event in an event
	private bool SendMouseEvent (EventType t, int mouseButton) {
		Event evt = new Event();
		evt.type = t;
		evt.button = mouseButton;
		evt.mousePosition = Input.mousePosition;
		evt.delta = evt.mousePosition - s_LastFrameMousePosition;

		// Compute a ray for the mouse pointer
		evt.mouseRay = Camera.current.ScreenPointToRay(evt.mousePosition);
		// Compute where it potentially was last frame
		evt.lastMouseRay = Camera.current.ScreenPointToRay(s_LastFrameMousePosition);

		SetupModifiers(evt);
		
		if (!hasSentEvent)
		{
			// If the GUI hasn't sent an event yet this frame, we need to setup the IDs etc by firing an invalid layout event
			evt.type = EventType.Layout;
			GUI.Begin (evt);
			DoGUI();
			GUI.End ();
			GUILayout.Layout();
			// Now resend the proper event
			evt.type = t;
			hasSentEvent = true;
		}
		
		GUI.Begin (evt);
		bool retVal = DoGUI();
		GUI.End ();
		return retVal;			
	}
	
	static void SetupModifiers(Event e)
	{
		int modifiers = 0;
		// Bits are shift 1, ctrl 2, alt 4, cmd 8, so shift plus alt gives 5.
		modifiers |= (Input.GetKey ("right shift") || Input.GetKey ("left shift")) ? (int)Modifiers.Shift : 0;
		modifiers |= (Input.GetKey ("right ctrl") || Input.GetKey ("left ctrl")) ? (int)Modifiers.Control : 0;
		modifiers |= (Input.GetKey ("right alt") || Input.GetKey ("left alt")) ? (int)Modifiers.Alt : 0;
		modifiers |= (Input.GetKey ("right cmd") || Input.GetKey ("left cmd")) ? (int)Modifiers.Command : 0;
		e.modifiers = (Modifiers)modifiers;
	}
	
	// Returns true if DoGUI has handled the input.
	private bool OnDoGUI (Event e)
	{
		GUI.skin = skin;
		// Cleared so the first event of each call runs the layout pass first.
		hasSentEvent = false;
		
		// Do mouse pressed / dragged / etc events
		if (s_LastFrameMousePosition != Input.mousePosition)
		{
			int pressedButton = -1;
			if (s_LastFrameButtons[2]) pressedButton = 2;
			if (s_LastFrameButtons[1]) pressedButton = 1;
			// Checked from 2 down so the lowest held button wins the drag.
			if (s_LastFrameButtons[0]) pressedButton = 0;
			if (pressedButton == -1)
				SendMouseEvent (EventType.mouseMove, 0);
			else
				SendMouseEvent (EventType.mouseDrag, pressedButton);

			// Updated after sending, so the event's delta is this frame's movement.
			s_LastFrameMousePosition = Input.mousePosition;
		}

		// Do mouse pressed / up events
		for (int i=0;i<3;i++)
		{
			bool b = Input.GetMouseButton(i);
			if (b != s_LastFrameButtons[i])
			{
				if (b)
					SendMouseEvent (EventType.mouseDown, i);
				else
					SendMouseEvent (EventType.mouseUp, i);
					
				s_LastFrameButtons[i] = b;
			}
		}
		
		// Do Repaint event
		bool handled = SendMouseEvent(EventType.Repaint, 0);
		
		// Only the repaint result is returned; results of earlier events are dropped.
		return handled;
	}
}
