/*
 * Keeps the level's list of Person objects and advances it each turn. Each person takes its own
 * turn and picks a faction, then Die removes people at random and Breed adds copies of those left,
 * and size is resynced with the list. Deaths add to the same per-type birth counters that Breed
 * spends, so a death funds a birth in the same turn. The instance is found lazily or set in Awake,
 * and saveData exposes the list for storage.
 */
using UnityEngine;
using System.Collections;


// Population			Exists solely to track the total population of the level
// ==========
[AddComponentMenu("Strategic/Population")]
class Population : MonoBehaviour {
	
	/// <summary>
	/// Per-group defaults read by GetDefaultOpinionOfType, which doesn't use education.
	/// </summary>
	[System.Serializable]
	public class EthnicSettings {
		public int						education = 1;
		public ReligiousStanding		religious = ReligiousStanding.DontCare;
		public MilPeace					milPeace = MilPeace.DontCare;
		public LeftRight				political = LeftRight.Centre;
		public Nationalism				nationalism = Nationalism.DontCare;
	}
	
	private const float kOccupationDeath = 0.1f;
	
	private const float kDieConstant = 0.015f;
	private const float kDieSocial = 0.01f;
	
	public EthnicSettings			sephardicModern 	= new EthnicSettings();
	public EthnicSettings			ashkenaziModern		= new EthnicSettings();
	public EthnicSettings			sephardicOrthodox	= new EthnicSettings();
	public EthnicSettings			ashkenaziOrthodox	= new EthnicSettings();
	public EthnicSettings			israeliArab			= new EthnicSettings();
	public EthnicSettings			palArab				= new EthnicSettings();
	
	static private Population		s_Population;
	
	/// <summary>
	/// Holds Person objects; size is kept equal to people.Count by the load setter,
	/// KillPeopleInRegion, Turn and the regions' GeneratePeople.
	/// </summary>
	public	ArrayList				people = new ArrayList();
	public	int						size = 100; // total size of the population
	private readonly float[]		kBreedByEthnic		= { 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f };
	private readonly float[]		kBreedEducationModifier = { 1.5f, 1f, 0.8f };
	/// <summary>
	/// Fractional births carried from turn to turn, one slot for each Person.Type.
	/// </summary>
	private float[]					birthLeftovers		= new float[(int)Person.Type.kCount];
	
	public static Population instance {
		get {
			if(s_Population == null) {
				s_Population = FindObjectOfType(typeof(Population)) as Population;
				if (s_Population == null) {
					Debug.LogError("Unable to find Population object in scene");
				}
			}
			return s_Population;
		}
	}
	
	/// <summary>
	/// The getter wraps the live list, not a copy. The setter replaces the list and resets size to
	/// its count.
	/// </summary>
	public Hashtable saveData {
		get {
			Hashtable ret = new Hashtable();
			ret["people"] = people;
			return ret;
		}
		set {
			people = value["people"] as ArrayList;
			size = people.Count;
		}
	}
	
	// Use this for initialization
	void Awake() {
		s_Population = this;
	}
	
	public ArrayList GetPeopleByJob(Person.Job j) {
		ArrayList range = new ArrayList();
		
		foreach (Person p in people) {
			if (p.job == j) {
				range.Add(p);
			}
		}
		
		return range;
	}
	
	public int KillPeopleInRegion(InternalRegion r, int count) {
		int n = 0;
		
		// Walks backwards so RemoveAt never shifts an entry not yet visited. A count of zero or
		// less never equals n, so it removes everyone in the region.
		for (int i = people.Count-1; i >= 0;  --i) {
			if (((Person) people[i]).home == r) {
				// rape and pillage, lay waste
				people.RemoveAt(i);
				++n;
				if (n == count) {
					break;
				}
			}
		}
		
		size = people.Count;
		
		return n;
	}
	
	public ArrayList GetPeopleByType(Person.Type t) {
		ArrayList range = new ArrayList();
		
		foreach (Person p in people) {
			if (p.type == t) {
				range.Add(p);
			}
		}
		
		return range;
	}
	
	public ArrayList GetPeopleByRegion(MapRegion r) {
		ArrayList range = new ArrayList();
		
		foreach (Person p in people) {
			if (p.home == r) {
				range.Add(p);
			}
		}
		
		return range;
	}
	
	public ArrayList GetPeopleByFaction(Faction f) {
		ArrayList range = new ArrayList();
		
		foreach (Person p in people) {
			if (p.faction == f) {
				range.Add(p);
			}
		}
			
		return range;
	}
	
	public void Turn() {
		ArrayList availableFactions = new ArrayList(FindObjectsOfType(typeof(InternalFaction)) as Faction[]);
		foreach (Person person in people) {
			person.Turn();
			person.UpdateFaction(availableFactions);
		}
		Die();
		Breed();
		size = people.Count;
	}
	
	[ContextMenu("Randomize")]
	private void Randomize() {
		people.Clear();
		people.Capacity = size * 2;

		// this is kinda weird
		int currentSize = size;
		// Size is zeroed because RandomGrowth adds its argument back to size, so it creates
		// exactly the old number of people from index 0.
		size = 0;
		RandomGrowth(currentSize);
	}
	
	private void Breed() {
		foreach (Person p in people) { // for each person 
			// Each person adds 0.1 times an education factor, so education must be 0, 1 or 2. For
			// example, 25 people at education 0 add 25 × 0.15 = 3.75.
			birthLeftovers[(int) p.type] += kBreedByEthnic[(int) p.type] * kBreedEducationModifier[p.education]; // pay them in part breeders
		}
		for (int i = 0; i < (int) Person.Type.kCount; ++i) { // for each type of person
			// With 3.75 banked, three people are born and 0.75 carries over to the next turn.
			int toSpawn = (int) Mathf.Floor(birthLeftovers[i]); // spin off the breeders forming whole births
			if (toSpawn == 0) {
				continue;
			}
			
			Debug.Log(string.Format("Spawning {0}", toSpawn));
			ArrayList spawnPool = GetPeopleByType((Person.Type) i);
			// When there are no parents of this type, the banked amount isn't subtracted and keeps
			// growing.
			if (spawnPool.Count == 0) {
				Debug.Log(string.Format("We don't have any {0} to breed from", (Person.Type) i));
				continue;
			}
			for (int j = 0; j < toSpawn; ++j) { // make those full births babies
				// The child copies a random parent of the type and takes its home region's
				// education. A kPalArab child gets milPeace set to the maximum level minus the
				// occupation level.
				Person p = new Person((Person)spawnPool[Random.Range(0, spawnPool.Count)]);
				p.education = ((InternalRegion) p.home).education;
				if (p.type == Person.Type.kPalArab) {
					p.opinion.milPeace = (MilPeace) ((int) PoliticalLevel.Max - (int) PoliticalSettings.instance.occupation);
				}
				// they take on the demographics of those breeding
				people.Add(p);
			}
			birthLeftovers[i] -= toSpawn; // the left-over breeders are subtracted, 
		}
	}
	
	private void Die() {
		// Occupation levels 0, 1 and 2 or more give extra death chances of 0.2, 0.1 and 0.
		float occupationDeath = 2 - (((int) PoliticalSettings.instance.occupation <= 2) ? (int) PoliticalSettings.instance.occupation : 2);
		occupationDeath *= kOccupationDeath;
				
		ArrayList survives = new ArrayList();
		foreach (Person p in people) {
			// Income 0, 1 and 2 or more gives base chances of 0.02, 0.01 and 0. A kPalArab person
			// in a kPalestine region adds the occupation term, so 0.02 + 0.2 gives 0.22.
			int quality = 2 - (p.income <= 2 ? p.income : 2);
			float chanceOfDying = quality * kDieSocial;
			if (p.home.owner == RegionOwner.kPalestine && p.type == Person.Type.kPalArab) {
				chanceOfDying += occupationDeath;
			}
			if (Random.value > chanceOfDying) {
				survives.Add(p);
			} else {
				// Each death banks one whole birth for that person's type.
				++(birthLeftovers[(int) p.type]);
			}
		}
		people = survives;
	}
	
	private void RandomGrowth(int growth) {
		size += growth;

		Faction[] availableFactions = FindObjectsOfType(typeof(InternalFaction)) as Faction[];
		MapRegion[] availableRegions = FindObjectsOfType(typeof(InternalRegion)) as MapRegion[];
		
		// Each new person gets a random opinion, and a random region, faction and type drawn from
		// the scene's InternalRegion and InternalFaction objects.
		for (int i = size - growth; i < size; ++i) {
			Person p = new Person();
			p.opinion.Randomize();
			p.home = availableRegions[Random.Range(0, availableRegions.Length)];
			p.faction = availableFactions[Random.Range(0, availableFactions.Length)];
			p.type = (Person.Type) Random.Range(0, (int) Person.Type.kCount);
			
			people.Add(p);
		}
	}
	
	public Opinion GetDefaultOpinionOfType(Person.Type type) {
		EthnicSettings es; 
		switch (type) {
			case Person.Type.kModernAshkenazi: 
				es = ashkenaziModern;
				break;
			case Person.Type.kOrthodoxAshkenazi:
				es = ashkenaziOrthodox;
				break;
			case Person.Type.kModernSephardic:
				es = sephardicModern;
				break;
			case Person.Type.kOrthodoxSephardic:
				es = sephardicOrthodox;
				break;
			case Person.Type.kIsraeliArab:
				es = israeliArab;
				break;
			case Person.Type.kPalArab:
				es = palArab;
				break;
			default:
				Debug.LogError("Requesting opinion of an undefined person type");
				return null;
		}
		// Builds a new Opinion on each call. kCount or any other value logs an error and returns
		// null.
		return new Opinion(es.religious, es.milPeace, es.political, es.nationalism);
	}
}
