/*
 * Holds five policy levels as separate fields, readable and writable by string key. A static
 * LastTurn snapshot of them is taken at Start and on each Turn call. Awake sets the static
 * instance and creates lastTurn, so it must run before Turn. saveData stores the five levels plus
 * the LastTurn object.
 */
using System;
using System.Collections;
using UnityEngine;


[AddComponentMenu("Strategic/PoliticalSettings")]
public class PoliticalSettings : MonoBehaviour {
	/* can't use PoliticalLevel[] because the removal feature of the compiler
	 * would remove the fields when they're not used */
    public PoliticalLevel torture = PoliticalLevel.Neutral;
    public PoliticalLevel civicRights = PoliticalLevel.Neutral;
    public PoliticalLevel zionism = PoliticalLevel.Neutral;
    public PoliticalLevel occupation = PoliticalLevel.Neutral;
    public PoliticalLevel immigration = PoliticalLevel.Neutral;

	private int testTexLimit = 0;
	
	/// <summary>
	/// Set in Awake; if there is more than one component, the last one to wake wins.
	/// </summary>
	public static PoliticalSettings instance;
	
	/// <summary>
	/// Snapshot of the previous turn's levels. Its keys match the outer indexer, and GetArrayList
	/// and SetArrayList use the order torture, civicRights, zionism, occupation, immigration.
	/// SetArrayList needs at least five entries in that order.
	/// </summary>
	public class LastTurn : IStorable {
		public PoliticalLevel torture;
		public PoliticalLevel civicRights;
		public PoliticalLevel zionism;
		public PoliticalLevel occupation;
		public PoliticalLevel immigration;
		
		public PoliticalLevel this[string key] {
	    	get {
				switch (key) {
				case "torture":
					return torture;
				case "civicRights":
					return civicRights;
				case "zionism":
					return zionism;
				case "occupation":
					return occupation;
				case "immigration":
					return immigration;
				default:
					// Any key other than the five field names throws, with the key as the
					// parameter name.
					throw new ArgumentOutOfRangeException(key);
				}
			}
		}
		
		public ArrayList GetArrayList() {
			ArrayList list = new ArrayList();
			list.Add(torture);
			list.Add(civicRights);
			list.Add(zionism);
			list.Add(occupation);
			list.Add(immigration);
			return list;
		}
		
		public void SetArrayList(ArrayList list) {
			torture = (PoliticalLevel) list[0];
			civicRights = (PoliticalLevel) list[1];
			zionism = (PoliticalLevel) list[2];
			occupation = (PoliticalLevel) list[3];
			immigration = (PoliticalLevel) list[4];
		}
	}
	
	public static LastTurn lastTurn;

	public Hashtable saveData {
		get {
			Hashtable store = new Hashtable();
			store["torture"] = torture;
			store["civicRights"] = civicRights;
			store["zionism"] = zionism;
			store["occupation"] = occupation;
			store["immigration"] = immigration;
			// Stores the shared LastTurn object itself. Loading assigns the static from the loaded
			// table.
			store["lastTurn"] = lastTurn;
			return store;
		}
		set {
			torture = (PoliticalLevel) value["torture"];
			civicRights = (PoliticalLevel) value["civicRights"];
			zionism = (PoliticalLevel) value["zionism"];
			occupation = (PoliticalLevel) value["occupation"];
			immigration = (PoliticalLevel) value["immigration"];
			lastTurn = (LastTurn) value["lastTurn"];
		}
	}
	
	/// <summary>
	/// Keys are the exact field names and are case-sensitive; any other key throws on read and on
	/// write.
	/// </summary>
	public PoliticalLevel this[string key] {
		get {
			switch (key) {
			case "torture":
				return torture;
			case "civicRights":
				return civicRights;
			case "zionism":
				return zionism;
			case "occupation":
				return occupation;
			case "immigration":
				return immigration;
			default:
				throw new ArgumentOutOfRangeException(key);
			}
		}
		set {
			switch (key) {
			case "torture":
				torture = value;
				break;
			case "civicRights":
				civicRights = value;
				break;
			case "zionism":
				zionism = value;
				break;
			case "occupation":
				occupation = value;
				break;
			case "immigration":
				immigration = value;
				break;
			default:
				throw new ArgumentOutOfRangeException(key);
			}
		}
	}
	
	/// <summary>
	/// Called by Unity in the editor when the component is added or reset, and sets every level to
	/// Neutral.
	/// </summary>
	void Reset() {
		torture = PoliticalLevel.Neutral;
		civicRights = PoliticalLevel.Neutral;
		zionism = PoliticalLevel.Neutral;
		occupation = PoliticalLevel.Neutral;
		immigration = PoliticalLevel.Neutral;
	}
	
	/// <summary>
	/// Copies the current levels into lastTurn; it needs Awake to have created lastTurn first.
	/// </summary>
	public void Turn() {
		lastTurn.torture = torture;
		lastTurn.civicRights = civicRights;
		lastTurn.zionism = zionism;
		lastTurn.occupation = occupation;
		lastTurn.immigration = immigration;
	}
	
	void Awake() {
		instance = this;
		lastTurn = new LastTurn();
	}

	void Start()
	{
		// Makes lastTurn start equal to the initial levels.
		Turn();
	}

	void Update()
	{
	
	}
}
