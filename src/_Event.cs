/*
 * The abstract base for all events: each event computes a score, gives a headline and HTML, and
 * can be performed. CompareTo is what EventMgr uses to sort and choose events.
 */
using System;
using UnityEngine;

[AddComponentMenu("Strategic/Events/Base Class (Don't Use)")]
public abstract class _Event : MonoBehaviour, IRendersHTML, IComparable
{
	/// <summary>
	/// Not serialized, so the score isn't kept by Unity and is recomputed by CalcScore each round.
	/// </summary>
	[System.NonSerialized]
	public float score;
	
	[System.NonSerialized]
	public bool isHistorical;
	
	public abstract string headline { get; }
	public abstract string html { get; }
	
	public abstract void CalcScore();
	public abstract void Perform();
	
	public string htmlDetailed {
		get { return html; }
	}
	
	/// <summary>
	/// Ordering: an event that is not historical sorts before a historical one, and otherwise lower
	/// scores sort first. Anything that is not an _Event, including null, throws ArgumentException.
	/// </summary>
	public int CompareTo(System.Object o) {
	    if(o is _Event) {
	    	_Event ev = (_Event)o;
	    	if(this.isHistorical != ev.isHistorical) {
	    		return (this.isHistorical) ? 1 : -1;
	    	} else {
	    		return this.score.CompareTo(ev.score);
	    	}
	    } else {
	        throw new ArgumentException("object is not an Event");
	    }
	}
}
