using UnityEngine; 
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Groups a scene object's actions into up to 30 named states. Slot i of _states selects
/// _actionListi, and element 0 of every list is that state's TimelineSetup.
/// </summary>
public abstract class Timeline : MonoBehaviour
{	
	// The following fields contain the internal data of the
	// timeline. Everytime you add a new state, they need to be
	// extended as well.
	
	// Contains the name of all the states
	[HideInInspector]
	public string[] _states = new string[30];
	
	/** Arrays of actions per state. Unneccesary actions are null and
	 *  need to be trimmed (TrimActionList). It was easier to write the
	 *  logic that way. Those arrays are never altered after being set
	 *  up. One array per state.
	 */ 
	[HideInInspector]
	public MonoBehaviourExt[] _actionList0 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList1 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList2 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList3 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList4 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList5 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList6 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList7 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList8 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList9 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList10 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList11 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList12 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList13 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList14 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList15 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList16 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList17 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList18 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList19 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList20 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList21 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList22 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList23 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList24 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList25 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList26 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList27 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList28 = new MonoBehaviourExt[actionArraySize];
	[HideInInspector]
	public MonoBehaviourExt[] _actionList29 = new MonoBehaviourExt[actionArraySize];
	
	// The state last signalled to the timeline
	[System.NonSerialized]
	public string currentState = "";
	
	// This object is used to fetch timelines based on their name. It
	// isn't rirectly accessed and resetted when the system registers
	// changes.
	static Timeline[] timelines;
	
	/// <summary>
	/// Any newly constructed timeline invalidates the cached lookup array, so the next GetTimelines
	/// call searches the scene again.
	/// </summary>
	public Timeline(){
		timelines = null;
	}
	
	public string stateName;
	[HideInInspector]
	public bool drawInstantaneousComponents;
	
	// This will change the state of the actions. To the extend that
	// the flow control will be manipulated as well. This function
	// needs to be implemented in the child implementation.
	public abstract void ChangeState(string state);
	
	public virtual void Start(){
		originalTransform = transform.localToWorldMatrix;
		HookUp();
	}
	
	// Adds a signal to the state
	public void Signal(object sender, string signalName){
		// Signals naming a state this timeline lacks are ignored, and currentState stays as it
		// was.
		if(HasState(signalName)){
			currentState = signalName;
			ChangeState(signalName);
		}
	}
	
	// Transforms a point based on the transform at the start of the
	// scene. Needed because some actions are based absolut world
	// positions. By keeping track of the original transform the
	// actions work regardless of the current transform.
	public Vector3 TransformPoint(Vector3 point){
		// originalTransform is boxed as an object so that null can mean "Start has not run yet";
		// until then the live transform is used.
		if(originalTransform != null){
			return ((Matrix4x4)originalTransform).MultiplyPoint(point);
		}else{
			return transform.TransformPoint(point);
		}
	}
	
	/* Setup state */
	
	// Called when action is changed manually to initialize the first
	// action.
	protected void SetupState(string state){
		((TimelineSetup)GetActions(state)[0]).Apply(transform);
	}
	
	// Changes the start position of a timeline
	public void SetStartPosition(Vector3 position, string stateName){
		((TimelineSetup)GetActions(stateName)[0]).startPosition = position;
	}

	// Changes the start direction of a timeline
	public void SetStartDirection(Vector3 direction, string stateName){
		((TimelineSetup)GetActions(stateName)[0]).lookDirection = direction;
	}
	
	// Changes the start position of a timeline. In addition
	// overw
	// rides whether or not to shift it to this position or not.
	public void SetStartPosition(Vector3 position, bool apply, string stateName){
		((TimelineSetup)GetActions(stateName)[0]).startPosition = position;
		((TimelineSetup)GetActions(stateName)[0]).applyPosition = apply;
	}

	// Changes the start direction of a timeline. In addition
	// overwrites whether or not to Rotate or not.
	public void SetStartDirection(Vector3 direction, bool apply, string stateName){
		((TimelineSetup)GetActions(stateName)[0]).lookDirection = direction;
		((TimelineSetup)GetActions(stateName)[0]).applyRotation = apply;
	}

	// Returns the start position at the time of leaving the
	// timeline. Intended for seamless state shifts.
	public Vector3 GetStartPosition(){
		// An empty currentState means no signal has arrived yet, so the origin is returned instead
		// of looking up a state.
		if(currentState != ""){
			return ((TimelineSetup)GetActions(currentState)[0]).startPosition;
		}else{
			return new Vector3(0,0,0);
		}
	}
	
	// Returns the start direction at the time of leaving the
	// timeline. Intended for seamless state shifts.
	public Vector3 GetStartDirection(){
		// As in GetStartPosition, no signal yet gives the zero vector.
		if(currentState != ""){
			return ((TimelineSetup)GetActions(currentState)[0]).lookDirection;
		}else{
			return new Vector3(0,0,0);
		}
	}
	
	/* Timeline manipulation */
	 
	// Gets static timeline array (if the array of all timelines
	// doesn't exist or it contains one or more unlinked entities it's
	// recreated)
	public static Timeline[] GetTimelines(){
		bool update = false;

		// The cache is rebuilt when any entry is null, which in Unity includes destroyed objects.
		// The result is sorted by game object name, ignoring case.
		if(timelines == null){
			update = true;
		}else{
			foreach(Timeline tl in timelines){
				if(tl == null){
					update = true;
					break;
				}
			}
		}
		
		if(update){
			timelines = FindObjectsOfType(typeof(Timeline)) as Timeline[];
			System.Array.Sort(timelines,new TimelineComparer());
		}
		
		return timelines;
	}
	
	// Compares timelines based on their name
	private class TimelineComparer:IComparer{
		public TimelineComparer(){
		}
		
		int IComparer.Compare(object x, object y){
			if(x is Timeline && y is Timeline){
				CaseInsensitiveComparer c = new CaseInsensitiveComparer();
				return c.Compare(((Timeline)x).Name,((Timeline)y).Name);
			}else{
				Debug.LogError("Object x and/or y isn't a timeline!");
			}
			return 0;
		}
	}
	
	// Returns the name of the timeline (the name of the gameobject
	// the timeline is attached to).
	public string Name{
		get{
			return gameObject.name;
		}
	}
	
	/// <summary>
	/// Fixed capacity of every action list. Lists are allocated at this size when the fields are
	/// initialised, so changing it does not resize lists that already exist.
	/// </summary>
	private static int actionArraySize = 100; 
	
	public void AddActionToState(MonoBehaviourExt action, string state, MonoBehaviourExt currentAction){
		if(!HasState(state)){
			stateName = state;
			AddState();
		}
		
		MonoBehaviourExt[] actions = GetActions(state);

		// A non-null last slot means the list is full. The lists stay packed, so the first null
		// marks the end.
		if(actions[actionArraySize-1] == null){
			
			int i = 0;
			// With currentAction null this finds the first empty slot, appending the action.
			// Otherwise the action is inserted right after currentAction, and everything behind it
			// moves one slot right.
			while(actions[i] != currentAction){
				++i;
				if(i >= actionArraySize){
					Debug.LogError("This state ["+state+"] doesn't contain the action ["+((currentAction == null)?"null":currentAction.GetLabel(false))+"]. Insertion failed in Timeline: "+Name+". This should not be possible, TELL ME!");
					return;
				}
			}
			
			if(currentAction != null){
				// The copy runs from the back so that no entry is overwritten before it has been
				// moved. The last slot is known to be null, so nothing is lost.
				for(int j = actions.Length-2; j > i; --j){
					actions[j+1] = actions[j];
				}
				
				actions[i+1] = action;
			}else{
				actions[i] = action;
			}
		
			MonoBehaviourExt.SetAllDirty();
		}else{
			Debug.Log("State "+state+" in "+Name+" already has "+actionArraySize+" (max) actions");
		}
	}

	public bool HasState(string state){
		foreach(string s in _states){
			// The empty string marks a free slot in _states, so it never counts as a state.
			if(s == state && state != ""){
				return true;
			}
		}
		return false;
	}
	
	public void ShiftLeft(string state, MonoBehaviourExt action){
		if(HasState(state)){
			MonoBehaviourExt[] actions = GetActions(state);
			int index = System.Array.IndexOf(actions,action);
			// Index 0 holds the TimelineSetup, so nothing may be swapped into it; index 1 is
			// already the first movable action.
			if(index != 0 && index != 1){
				MonoBehaviourExt tmp = actions[index-1];
				actions[index-1] = action;
				actions[index] = tmp;
			}
			MonoBehaviourExt.SetAllDirty();
		}else{
			Debug.LogError(Name+" doesn't have state "+state);
		}
	}
	
	public void ShiftRight(string state, MonoBehaviourExt action){
		if(HasState(state)){
			MonoBehaviourExt[] actions = GetActions(state);
			int index = System.Array.IndexOf(actions,action);
			// The action never swaps with a null slot, so it cannot move past the end of the
			// packed list.
			if(index != actionArraySize-1 && actions[index+1] != null){
				MonoBehaviourExt tmp = actions[index+1];
				actions[index+1] = action;
				actions[index] = tmp;
			}		
			MonoBehaviourExt.SetAllDirty();
		}else{
			Debug.LogError(Name+" doesn't have state "+state);
		}
	}

	public MonoBehaviourExt DeleteAction(string state, MonoBehaviourExt action){
		if(HasState(state)){
			MonoBehaviourExt[] actions = GetActions(state);
			int index = System.Array.IndexOf(actions,action);
			// Nulling the slot and then trimming closes the gap. The slot afterwards holds the
			// next action or, if the deleted one was last, null; in that case the previous entry
			// is returned.
			actions[index] = null;
			TrimState(state);
			DestroyImmediate(action);
			MonoBehaviourExt.SetAllDirty();
			return actions[index-((actions[index]!=null)?0:1)];
		}else{
			Debug.LogError(Name+" doesn't have state "+state);
		}
		return null;
	}

	// Trims an action list for unused (null) entities
	private void TrimState(string state){
		// nStep counts the nulls seen so far. Each non-null entry moves left by that count, which
		// keeps the order and packs all entries at the front.
		int nStep = 0;
		MonoBehaviourExt[] actions = GetActions(state);
		
		for(int i=0; i<actions.Length; ++i){
			if(actions[i] != null){
				actions[i-nStep] = actions[i];
				if(nStep != 0){
					actions[i] = null;
				}
			}else{
				++nStep;
			}
		}
	}
	
	// Adds a new state to the timeline
	[ContextMenu("AddState")]
	public void AddState(){
		AddState(stateName);
	}
	
	// Adds a new state to the timeline with a certain name. Also adds
	// a setup action (TimelineSetup) to that state.
	public void AddState(string stateName){
		if(stateName != ""){
			if(!HasState(stateName)){
				for(int i = 0; i < _states.Length; ++i){
					// The first free slot is used. Its action list must be empty, and the new
					// TimelineSetup always goes at index 0.
					if(_states[i] == ""){
						_states[i] = stateName;
						
						TimelineSetup t = this.gameObject.AddComponent("TimelineSetup") as TimelineSetup;
						
						t.ownedByState = stateName;
						t.startPosition = transform.position;
						
						GetActions(stateName)[0] = t;
						
						return;
					}
				}
				
				Debug.Log(Name+" already has 30 states. Either delete one or tell me that you need more");
			}else{
				Debug.Log(Name+" already has state "+stateName);
			}
		}else{
			Debug.Log("\"\" isn't an acceptable state name");
		}
	}
	
	// Removes a state from the timeline
	public void RemoveState(string stateName){
		if(HasState(stateName)){
			MonoBehaviourExt[] actions = GetActions(stateName);
			
			// Every slot is cleared, not just the used ones, so a reused state slot starts with an
			// empty list.
			for(int i=0; i<actions.Length; ++i){
				if(actions[i] != null){
					DestroyImmediate(actions[i]);
				}
				actions[i] = null;
			}
			_states[System.Array.IndexOf(_states,stateName)] = "";
		}else{
			Debug.Log(Name+" does not have state "+stateName);
		}
	}
	
	// Verifies that a state exists in one of the timelines
	public static bool StateExists(string state){
		foreach(Timeline t in FindObjectsOfType(typeof(Timeline))){
			if(t.HasState(state)){
				return true;
			}
		}
		return false;
	}

	// Returns the array of actions associated with a certain state
	public MonoBehaviourExt[] GetActions(string stateName){
		if(HasState(stateName)){
			// The index of the first matching name picks the field. HasState has already ensured
			// it falls within 0 to 29.
			switch(System.Array.IndexOf(_states, stateName)){
				case 0:
					return _actionList0;
				case 1:
					return _actionList1;
				case 2:
					return _actionList2;
				case 3:
					return _actionList3;
				case 4:
					return _actionList4;
				case 5:
					return _actionList5;
				case 6:
					return _actionList6;
				case 7:
					return _actionList7;
				case 8:
					return _actionList8;
				case 9:
					return _actionList9;
				case 10:
					return _actionList10;
				case 11:
					return _actionList11;
				case 12:
					return _actionList12;
				case 13:
					return _actionList13;
				case 14:
					return _actionList14;
				case 15:
					return _actionList15;
				case 16:
					return _actionList16;
				case 17:
					return _actionList17;
				case 18:
					return _actionList18;
				case 19:
					return _actionList19;
				case 20:
					return _actionList20;
				case 21:
					return _actionList21;
				case 22:
					return _actionList22;
				case 23:
					return _actionList23;
				case 24:
					return _actionList24;
				case 25:
					return _actionList25;
				case 26:
					return _actionList26;
				case 27:
					return _actionList27;
				case 28:
					return _actionList28;
				case 29:
					return _actionList29;
				default:
					Debug.LogError("This cannot happen. There must be a rip in the fabric of space/time. If you are still alive then call me imidiatly!");
					return new MonoBehaviourExt[0];
			}
		}
		Debug.LogError(gameObject.name+" doesn't have state"+stateName);
		return new MonoBehaviourExt[0];
	}
	
	public virtual void OnDrawGizmos(){
		/* Draw selfsome icon */
		Gizmos.DrawIcon(transform.position, "Timeline.png");

		DrawActionGizmos();
	}

	/*
	 * Draws all the gizmos on all action for the current state of all
	 * the selected timelines.
	 */
	public void DrawActionGizmos(){

		/* Check if the state has a proper name */
		if(HasState(currentState)){
			
			/* Runner will keep track of all the positions */
			Vector3 runner = new Vector3();

			/* Howmany stacked gizmos there are */
			int stackNr = 0;

			/* If we know the global spawn point */
			if(originalTransform != null){
				Matrix4x4 orgt = (Matrix4x4)originalTransform;
				runner = new Vector3(orgt.m03, orgt.m13, orgt.m23);
			}

			/* Draw the gizmos of this state*/
			foreach(MonoBehaviourExt action in GetActions(currentState)){
				if(action == null) break;
				action.DrawGizmo(ref runner, ref stackNr);
			}

		}
	}


	private object originalTransform;
	public abstract void HookUp();
}
