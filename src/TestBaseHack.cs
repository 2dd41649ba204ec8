using UnityEngine;

public abstract class TestBaseHack : MonoBehaviour
{
	public GUISkin skin;

	public abstract void OnDoHandles (Event e);

	/// <summary>
	/// Runs each event twice: first a forced Layout pass that measures the GUILayout calls, then
	/// the real event using those measurements.
	/// </summary>
	bool OnSceneEvent (Event e)
	{

		// * Setup GUILayout.
		// * Normally GUILayout.Begin/EndLayout call GUIScrollGroup.CalcWidth,
		//   CalcHeight and SetHorizonal, SetVertical with data from the "last pass".
		//   Since we have to do in loops during an Event, we need to call thos
		//   functions now before doing any action - patch the event type to 
		//   EventType.Layout temporarily, and use it
		
		
		// BEGIN Layout Preparation Pass
		EventType lastType = e.type;
		// Ignore is set before ending the GUI so the unlock acts on no real event.
		e.type = EventType.Ignore;
		GUI.End ();                   // Unlock
		
		// We need to set the skin here so the skin is used for layouting too
		if (skin != null)
			GUI.skin = skin;
		
		e.type = EventType.Layout;  // And NOW PATCH!!
		GUI.Begin (e);                        // Lock back!
		
		OnDoHandles (e);                      // Calls GUILayout.Begin/End but with patched event type
		
		GUI.End ();                   // Unlock
		
		GUILayout.Layout ();                  // Actually arrange by simulating a Layout pass
		// END Layout Preparation Pass
		
		
		// SET eventype back to normal so the real pass can happen
		e.type = lastType;
		GUI.Begin (e);
		
		// Both passes must make the same sequence of GUILayout calls, or the measured layout will
		// not line up with the controls.
		OnDoHandles (e);                          // Now do the whole thing with patched Layout'ed pass
		
		return true;
	}
}
