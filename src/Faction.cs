/*
 * A faction in the strategy layer, with a name, info text, icon, money fields and a standing with
 * the player. The standing moves by how closely the faction's own opinion matches an incoming
 * Opinion. Its actions are the FactionAction components on it and its children, gathered afresh on
 * each read. saveData stores and restores only the standing.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Strategic/Faction")]
public class Faction : HasOpinion
{
	public string factionName;
	public Script factionInfoText;

	public float playerStanding;

    public Texture icon;

	public int m_Money = 0;
	public int m_Income = 0;

	public FactionAction[] actions
	{
		get {
		    // This query includes this object's own components and runs on every access, so the
		    // order can change if children are added or removed.
		    Component[] cactions = GetComponentsInChildren(typeof(FactionAction));
		    FactionAction[] actions = new FactionAction[cactions.Length];
		    for(var i = 0; i < cactions.Length; i++) actions[i] = cactions[i] as FactionAction;
		    return actions;
		}
	}
	
	public Hashtable saveData {
		get {
			Hashtable r = new Hashtable();
			r["playerStanding"] = playerStanding;
			return r;
		}
		set {
			// The stored value must be a boxed float: a missing key throws NullReferenceException,
			// and a double or int throws InvalidCastException.
			playerStanding = (float)value["playerStanding"];
		}
	}
	
	public virtual void ReactTo(Opinion opi) {
		// The standing has no bounds; each reaction adds a value between -4 and 4 from
		// Opinion.CalcMatching.
		playerStanding += CalcReactionValue(opi);
	}
	
	public float CalcReactionValue(Opinion opi) {
		// This faction's opinion is the row side of the matching table, so the order of the two
		// opinions matters.
		return this.opinion.CalcMatching(opi);
	}
	
	public override string ToString() {
		return this.factionName;
	}
}
