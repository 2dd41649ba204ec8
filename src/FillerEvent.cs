/*
 * A low-stakes event that tells a random story from a pool shared by all FillerEvent instances.
 * The first instance with m_Events set loads the pool in Start and remembers its script as source.
 * Each CalcScore gives a fixed score and draws a story without replacement, and it refills the
 * pool from source once the pool is empty. headline and html return the drawn story, so they are
 * only meaningful after CalcScore.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Strategic/Events/Filler")]
public class FillerEvent : _Event
{
	
	public Script m_Events;
	
	private struct Text {
		public string headline;
		public string text;
		/// <summary>
		/// A missing key is logged but left as null; a value that isn't a string makes the cast
		/// throw.
		/// </summary>
		public static explicit operator Text(Hashtable h) {
			Text ret;
			ret.headline = (string)h["headline"];
			ret.text = (string)h["text"];
			if(ret.headline == null) Debug.LogError("Could not find key \"headline\" in hash");
			if(ret.text == null) Debug.LogError("Could not find key \"text\" in hash");
			return ret;
		}
	}
	
	public override string headline {
		get { return selected.headline; }
	}
	
	public override string html {
		get { return selected.text; }
	}
	
    /// <summary>
    /// Static, so one pool is shared by all instances: a story drawn by one instance is not drawn
    /// by another until the pool is refilled.
    /// </summary>
    private static ArrayList events;
    /// <summary>
    /// The stories the pool was loaded from, so that any FillerEvent can refill it.
    /// </summary>
    private static Script source;
    
	void Start()
	{
		// Only the first instance with stories loads the pool; later instances reuse it.
		if(events == null && m_Events != null)
		{
			InitEvents();
		}
	}
	
	private void InitEvents() {
		// If this instance has no stories of its own, the last remembered source is reloaded.
		if(m_Events != null) source = m_Events;
		// Each entry of the thawed list must be a Hashtable with headline and text keys, because
		// each one is cast below.
		var stories = (ArrayList)Store.Thaw(source.text);
		events = new ArrayList();
		for(int i = 0 ; i < stories.Count ; i++)
			events.Add((Text)(Hashtable)stories[i]);
	}
	
	private FillerEvent.Text selected;
	private InternalRegion region;
	private string city;
    public float scoreFactor = 20;
	
	public override void CalcScore() {
		score = this.scoreFactor;
		// Refills an exhausted pool from the stories it was loaded from.
		if(events.Count == 0) InitEvents();
		// Integer Random.Range excludes its max, so n is always a valid index. For example, with 3
		// stories left, three calls use them all up and the fourth call refills the pool.
		int n = UnityEngine.Random.Range(0, events.Count);
		selected = (FillerEvent.Text)events[n];
		events.RemoveAt(n);
	}
	
    public override void Perform()
    {
    }
}
