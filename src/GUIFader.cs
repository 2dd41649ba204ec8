/*
 * Snaps values to their targets: both Fade overloads write the target into the referenced value
 * and return it at once, and IsFadeDone always reports true, so callers never wait on a
 * transition.
 */
using UnityEngine;

internal class GUIFader
{
	private delegate void DoFade (object source, object target);
	
	/// <summary>
	/// Holds a last and a target value and hands both to its DoFade callback when Update runs.
	/// </summary>
	private struct FadeValue
	{
		public object		lastvalue;
		public object		target;
		DoFade 				fade;
		
		public FadeValue (DoFade _fade)
		{
			target = lastvalue = null;
			fade = _fade;
		}

		void Update ()		{ fade (lastvalue, target); }
	}
   
	static void FadeFloat(object source, object dest)
	{
		Debug.Log ("fading ");
	}
	
	public static float Fade (ref float value, float target)
	{
		value = target;
		FadeValue test = new FadeValue (FadeFloat);
		return value;
	}

	public static bool IsFadeDone ()
	{
		return true;
	}

	public static Color Fade (ref Color value, Color target)
	{
		value = target;
		return value;
	}
	
	public static void Update () {
	}
}

public class GUILater : MonoBehaviour {

}
