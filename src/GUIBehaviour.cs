/**
 * \ingroup group_logicalcomponents
 * 
 * \class GUIBehaviour
 */
using UnityEngine;

public class GUIBehaviour : MonoBehaviourExt 
{
	/// <summary>
	/// Per-instance state holding last frame's mouse position and three button flags.
	/// </summary>
	private Vector3 s_LastFrameMousePosition; 
	private bool[] s_LastFrameButtons = new bool[3];
	
	virtual public bool DoGUI(Event e)
	{
		return false;
	}
	

	/// <summary>
	/// Runs DoGUI twice, first as a layout event, then as type t, since GUILayout must lay out
	/// before handling input. The second GUI.Begin stays open, so every caller ends it.
	/// </summary>
	private bool SendMouseEvent( EventType t, int mouseButton)
	{
		Event e = new Event();
		e.button = mouseButton;
		e.mousePosition = Input.mousePosition;
		e.delta = e.mousePosition - s_LastFrameMousePosition;
		e.mouseRay = Camera.current.ScreenPointToRay(e.mousePosition);
		e.lastMouseRay = Camera.current.ScreenPointToRay (s_LastFrameMousePosition);
		SetupModifiers(e);
		e.type = EventType.layout;
		GUI.Begin(e);
		DoGUI(e);
		GUI.End();
		GUILayout.Layout();
		e.type = t;
		GUI.Begin(e);
		bool used = DoGUI(e);
		return used;
	}
	
	private static void SetupModifiers(Event e)
	{
		int modif = 0;
		modif |= (!Input.GetKey("right shift") && !Input.GetKey("left shift")) ? 0 : (int)Modifiers.Shift;
		modif |= (!Input.GetKey ("right ctrl") && !Input.GetKey ("left ctrl"))  ? 0 : (int)Modifiers.Control;
		modif |= (!Input.GetKey ("right alt") && !Input.GetKey ("left alt"))    ? 0 : (int)Modifiers.Alt;
		modif |= (!Input.GetKey ("right cmd") && !Input.GetKey ("left cmd"))    ? 0 : (int)Modifiers.Command;	
		e.modifiers = (Modifiers)modif;
	}

	void OnDoGUI( Event e)
	{
	}

	/// <returns> true if an event was handled. </returns>
	bool OnGameEvent( Event e)
	{
		// In the editor the open GUI block is ended first and the last one is left open. In a
		// player the last one is closed at the end instead.
		if (Application.isEditor) 
		{
			GUI.End();//doesn't check for the Layout event.
		}
		//fake move and drag events from mouse position changes
		if (s_LastFrameMousePosition != Input.mousePosition)
		{
			int mouseButton  = -1;
			// Later checks overwrite earlier ones, so button 0 wins over 1 and 1 over 2. With 0
			// and 2 held, a drag is sent for 0.
			if( s_LastFrameButtons[2] ) mouseButton = 2;
			if (s_LastFrameButtons[1] ) mouseButton = 1;
			if (s_LastFrameButtons[0] ) mouseButton = 0;
			if( mouseButton == -1) 
			{
				SendMouseEvent( EventType.mouseMove, 0);
				GUI.End();//doesn't check for the Layout event.
			}
			else
			{
				SendMouseEvent( EventType.mouseDrag, mouseButton);
				GUI.End();//doesn't check for the Layout event.
			} 
			// Updated only after sending, so the event's delta is measured from the previous
			// position.
			s_LastFrameMousePosition = Input.mousePosition;			
		}

		//fake mouse down and up events for down and up delta buttons state
		for (int b=0; b<3; ++b)
		{
			bool now = Input.GetMouseButton( b);
			if( now != s_LastFrameButtons[b])
			{
				if( now) 
				{
					SendMouseEvent( EventType.mouseDown, b);	
					GUI.End();//doesn't check for the Layout event.
				}
				else 
				{
					SendMouseEvent( EventType.mouseUp, b);
					GUI.End();//doesn't check for the Layout event.
				}
				
				// Stored after sending so each change gives exactly one down or up event.
				s_LastFrameButtons[b] = now;
			}
		}
		
		bool used = SendMouseEvent( e.type, 0);
		if(!Application.isEditor)
		{
			GUI.End();//doesn't check for the Layout event.
		}
		return used;
	}
	
	/// <returns> true if an event was handled. </returns>
	bool OnSceneEvent(Event e)
	{
		EventType t = e.type;
		e.type = EventType.ignore;
		GUI.End();//doesn't check for the Layout event.
		e.type = EventType.layout;
		GUI.Begin(e);
		DoGUI(e);
		GUI.End();//doesn't check for the Layout event.
		GUILayout.Layout();
		e.type = t;
		GUI.Begin(e);
		DoGUI(e);
		return true;
	}
}
