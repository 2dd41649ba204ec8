/*
 * Settings asset holding timeline GUI styles and icons, lists of action scripts and names, and the
 * locked state names. The locked names are kept as a plain array that is copied into a new one on
 * each change.
 */
using UnityEngine; 
using System.Collections.Generic;

public class TimelineSettings : ScriptableObject{
	
	// Skins
	public GUIStyle tlBack;
	public GUIStyle tlMarginBack;
	public GUIStyle tlMarginBar;
	public GUIStyle tlBarBack;
	public GUIStyle tlBox;
	public GUIStyle centerlabel;
	public GUIStyle rightToggleText;
	public GUIStyle timelineBar;
	
	// Icons
	public Texture eyeTexture;
	public Texture zoomTexture;
	public Texture lockTexture;
	public Texture unlockTexture;
	public Texture tick;
	public Texture cross;
	
	public string[] actionScripts = new string[0];
	public string[] actionNames = new string[0];
	
	public string[] lockedStates = new string[0];
	public void LockState(string state){
		if(!IsStateLocked(state)){
			string[] tmp = lockedStates;
			// Grows by one: copy the old entries, then put the new state last.
			lockedStates = new string[lockedStates.Length+1];
			tmp.CopyTo(lockedStates,0);
			lockedStates[lockedStates.Length-1] = state;
		}
	}
	
	public void UnlockState(string state){
		if(IsStateLocked(state)){
			string[] tmp = lockedStates;
			// LockState skips names already present. With entries added only there, exactly one
			// matches, and the rest fill the shorter array.
			lockedStates = new string[lockedStates.Length-1];
			int i = 0;
			foreach(string l in tmp){
				if(l != state){
					lockedStates[i++] = l;
				}
			}
		}
	}
	
	public bool IsStateLocked(string state){
		foreach(string l in lockedStates){
			if(l == state){
				return true;
			}
		}
		return false;
	}
	
}
