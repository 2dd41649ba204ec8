using UnityEngine;
using System.Collections;

/// <summary>
/// One simulated member of the population. Which faction they lean to comes from opinion matching
/// plus standings built up from faction actions.
/// </summary>
class Person : IHasOpinion, IStorable {

	// Job			The person's occupation
	// ===
	// Indicates the role that the person plays in the meta level game
	// ie. what kind of income they produce
	public enum Job {
		kFarmer,
		kIndustry,
		kService,
		kCommuter,
		kUnemployed
	}
	
	// Type						An ethnic group that this person belongs to
	// The Ethnic group that basically all of the "important" bits are derived from
	public enum Type {
		kModernAshkenazi = 0,
		kOrthodoxAshkenazi = 1,
		kModernSephardic = 2,
		kOrthodoxSephardic = 3,
		kIsraeliArab = 4,
		kPalArab = 5,
		
		kCount = 6
	}
	
	public MapRegion	home;
	public Faction		faction;
	
	public Opinion		m_Opinion;
	
	public int			income;		// The total economic production of the person
	public int			education;	// The level of education of the person
	
	public Type			type;
	public Job			job = Job.kUnemployed;
		
	Hashtable m_FactionStandings = new Hashtable();
	
	public Person() {
		m_Opinion = new Opinion();
	}
	
	public Person(Person other) {
		m_Opinion = new Opinion(other.opinion);
		type = other.type;
		job = other.job;
		education = other.education;
		home = other.home;
		faction = other.faction;
	}
	
	public Opinion opinion {
		get { return m_Opinion; }
	}
	
	// Takes the essential bits and creates self-contained ArrayList for json storgae
	public ArrayList GetArrayList() {
		ArrayList d = new ArrayList();
		d.Add(home);
		d.Add(faction);
		d.Add(m_Opinion);
		d.Add(type);
		d.Add(job);
		return d;
	}
		
	public void SetArrayList(ArrayList d) {
		home = (MapRegion) d[0];
		faction = (Faction) d[1];
		m_Opinion = (Opinion) d[2];
		type = (Type) d[3];
		job = (Job) d[4];
	}
	
	// No, it's not התקווה. Yet.
	public override string ToString() {
		return string.Format("h:{0}\tfac:{1}", home.humanName, faction.factionName);
	}
	
	/// <summary>
	/// Picks the faction with the highest opinion match plus accumulated standing. On a tie the
	/// earlier faction in the list wins, and with an empty list the faction is left unchanged.
	/// </summary>
	public void UpdateFaction(ArrayList availableFactions) {
		float bestMatching = -1000;
		
		foreach (Faction f in availableFactions) {
			float matching = m_Opinion.CalcMatching(f.opinion);
			if (m_FactionStandings[f] != null) {
				matching += (float) m_FactionStandings[f];
			}
			if (matching > bestMatching) {
				faction = f;
				bestMatching = matching;
			}
		}	
	}

	/// <summary>
	/// Adds how well this person's opinion matches the action's opinion to the standing for that
	/// faction; a standing starts at 0 on first use.
	/// </summary>
	public void UpdateAction(Opinion o, Faction fac) {
		if (m_FactionStandings[fac] == null) {
			m_FactionStandings[fac] = 0.0f;
		}
		
		float p = (float) m_FactionStandings[fac];
		
		p += m_Opinion.CalcMatching(o);
		
		m_FactionStandings[fac] = p;
	}
	
	public void UpdateEconomy() {
		return;
	}
	
	public void Turn() {
		UpdateEconomy();
	}
}
