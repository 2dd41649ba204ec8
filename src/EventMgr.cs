/*
 * Chooses which events happen each round. CalcScores lets every _Event in the scene compute its
 * score and flags that there is news. GetActualEvents then returns the top n events in the order
 * set by _Event.CompareTo. PerformEvents runs these steps in that order and performs the three
 * chosen events. The instance is reached through the static get property.
 */
using UnityEngine;
using System;

[AddComponentMenu("Strategic/Event Manager")]
public class EventMgr : MonoBehaviour
{
    private static EventMgr s_EventMgrInstance;

	public Script htmlTemplate;

	[System.NonSerialized]
	public bool hasNews;

    /// <summary>
    /// Lazily finds the manager if Awake hasn't run yet; it logs an error and returns null when
    /// there is none.
    /// </summary>
    public static EventMgr get
    {
        get
        {
            if( s_EventMgrInstance == null )
            {
                s_EventMgrInstance = FindObjectOfType(typeof(EventMgr)) as EventMgr;
                if( s_EventMgrInstance == null ) {
                    Debug.LogError("Could not locate a EventMgr object. You have to have exactly one FeventCardMgr in the scene.");
                }
            }
            return s_EventMgrInstance;
        }
    }

    void Awake()
    {
        s_EventMgrInstance = this;
        hasNews = false;
    }

    void Start()
	{
	}

	public void CalcScores() {
		UnityEngine.Object[] events = FindObjectsOfType(typeof(_Event));
		foreach(_Event e in events) {
			e.CalcScore();
		}
		// hasNews is only set here; nothing in this class clears it again.
		hasNews = true;
	}

	public _Event[] GetActualEvents(int n) {
		_Event[] allevs = (_Event[])FindObjectsOfType(typeof(_Event));
		// Sorting is ascending: events that are not historical come before historical ones, and
		// within each group lower scores come first.
		Array.Sort(allevs);
		// When fewer events exist than requested, the result is shrunk to all of them instead of
		// failing.
		if(allevs.Length < n) {
			Debug.LogWarning(string.Format("Not enough events to return {0} actual events", n));
			n = allevs.Length;
		}
		_Event[] ret = new _Event[n];
		for(int i = 0; i < n; i++) {
			// Reading from the end reverses the order; for scores 5, 10, 20, 30 and 40 with none
			// historical and n = 3, the result is 40, 30, 20.
			ret[i] = allevs[allevs.Length - i - 1];
		}
		return ret;
	}

	[ContextMenu("Perform")]
	public void PerformEvents() {
		// Scores must be fresh before sorting, and some events (such as FillerEvent) also choose
		// their content inside CalcScore.
		this.CalcScores();
		_Event[] evts = GetActualEvents(3);
		foreach(_Event evt in evts) {
			Debug.Log(evt.score + " " + evt.headline);
			evt.Perform();
		}
	}
}
