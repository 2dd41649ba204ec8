using UnityEngine;
using System.Collections;

[AddComponentMenu("Strategic/Internal Region")]
public class InternalRegion : MapRegion {
	
    /// <summary>
    /// Upper bounds also index the upkeep tables below, whose lengths are the maximum plus one.
    /// </summary>
    public const int kMaxEducation = 2;
    public const int kMaxInfrastructure = 3;

    public int fertility = 5;
    public int infrastructure = 0;
    public int education = 0;
    const string kCityPrefix = "/MapRelations/Cities/";

    private int m_PerFarmerIncome;
    private int m_PerIndustryIncome;
    private int m_PerServiceIncome;
    private int m_Farmers = 0;
    private int m_Industry = 0;
    private int m_Service = 0;
    private int m_Unemployed = 0;

    public int perFarmerIncome { get { return m_PerFarmerIncome; } }
    public int perIndustryIncome { get { return m_PerIndustryIncome; } }
    public int perServiceIncome { get { return m_PerServiceIncome; } }

    public int farmers { get { return m_Farmers; } }
    public int industry { get { return m_Industry; } }
    public int service { get { return m_Service; } }
    public int unemployed { get { return m_Unemployed; } }

    public Hashtable saveData {
		get {
			Hashtable tbl = new Hashtable();
			
			tbl["fertility"] = fertility;
			tbl["infrastructure"] = infrastructure;
			tbl["education"] = education;
			
			return tbl;
		}
		set {
			// Casts fail unless all three keys hold boxed ints.
			fertility = (int)value["fertility"];
			infrastructure = (int)value["infrastructure"];
			education = (int)value["education"];

            // Count the region's people into their jobs, then update turn costs and UI.
            AssignPeople();
            MapManager.RegionChanged(this);
            UpdateGFX();
		}
	}

	const string kRoadPrefix = "/landscape/Roads/";


	[System.Serializable]
	public class EthnicSizes {
		public int modernAshkenazi = 10;
		public int orthodoxAshkenazi = 10;
		public int modernSephardic = 10;
		public int orthodoxSephardic = 10;
        public int israeliArab = 10;
        public int palArab = 10;
	};

    /// <summary>
    /// Material for an unpaved road.
    /// </summary>
    public Material dirtRoadMat;

    /// <summary>
    /// Material for a paved road.
    /// </summary>
    public Material asphaltRoadMat;

	/// <summary>
	/// Build settings.
	/// </summary>
	public EthnicSizes seedSizes = new EthnicSizes();
	/// <summary>
	/// System built roads.
	/// </summary>
	GameObject[] roads = new GameObject[3]{null,null,null};
	/// <summary>
	/// Indexed directly by infrastructure; a value outside 0 to 3 throws.
	/// </summary>
	static int[] kInfrastructureUpkeep = new int[4] { 0, 1, 2, 4 };
    /// <summary>
    /// Indexed directly by education; a value outside 0 to 2 throws.
    /// </summary>
    static int[] kEducationUpkeep = new int[3] { 0, 2, 4 };

    /// <summary>
    /// Individual upkeep of infrastructure.
    /// </summary>
    public int infrastructureUpkeep { get { return kInfrastructureUpkeep[infrastructure]; } }
    /// <summary>
    /// Gets the # of turns required to upkeep education.
    /// </summary>
    public int educationUpkeep { get { return kEducationUpkeep[education]; } }

    /// <summary>
    /// Gets the total number of turns consumed to upkeep infrastructure and education.
    /// </summary>
    public int totalUpkeep {
        get { return infrastructureUpkeep + educationUpkeep; }
    }

	/// <summary>
	/// Find the associated road objects for this map region (which are named /region-name/_1 through _3)
	/// </summary>
	void Init() {
		roads[0] = GameObject.Find(kRoadPrefix + gameObject.name + "_1");
		roads[1] = GameObject.Find(kRoadPrefix + gameObject.name + "_2");
		roads[2] = GameObject.Find(kRoadPrefix + gameObject.name + "_3");
		if (roads[0] == null) {
			// Only the first road is required; later roads may be missing and every use checks
			// them for null.
			Debug.Log("Unable to find road '/landscape/Roads/" + gameObject.name + "_1'",this);
		}
	}

	/// <summary>
	/// Set a road mesh/object to a particular material.
	/// 
    /// This method does not destroy the road when the material is null, because different
    /// infrastructure levels will need to replace the road afterward -- destroying it would 
    /// require a call to instantiate a new counter object for a road.
	/// </summary>
	void SetRoadMaterial(GameObject go, Material mat) {
		Renderer r;
		if (go == null)
			return;
		if (mat == null) {
			// Hides instead of destroying so a later upgrade can show the same object again.
			go.active = false;
			return;
		}
		else
			go.active = true;
		r = go.GetComponent(typeof(Renderer)) as Renderer;
		r.material = mat;
	}

	/// <summary>
	/// Update the graphical properties of this region.
    /// 
    /// This includes roads and billboards.
	/// </summary>
	public void UpdateGFX() {
		if (roads[0] == null)
			Init();
		// Still missing after lookup, so no road or city update happens at all.
		if (roads[0] == null)
			return;
		
		switch (infrastructure) 
		{
		// Only a dirt road, hide the other roads.
		case 0:
			SetRoadMaterial(roads[0], dirtRoadMat);
			SetRoadMaterial(roads[1], null);
			SetRoadMaterial(roads[2], null);
			break;
		case 1:
			// Regions with only two roads have no third to show, so the tiers shift onto the first
			// two.
			if (roads[2] != null) {
				SetRoadMaterial(roads[0], asphaltRoadMat);
				SetRoadMaterial(roads[1], dirtRoadMat);
				SetRoadMaterial(roads[2], null);
			} else {
				SetRoadMaterial(roads[0], asphaltRoadMat);
				SetRoadMaterial(roads[1], null);
			}
			break;
		case 2:
			if (roads[2] != null) {
				SetRoadMaterial(roads[0], asphaltRoadMat);
				SetRoadMaterial(roads[1], asphaltRoadMat);
				SetRoadMaterial(roads[2], dirtRoadMat);
			} else {
				SetRoadMaterial(roads[0], asphaltRoadMat);
				SetRoadMaterial(roads[1], dirtRoadMat);
			}
			break;
		case 3:
			if (roads[2] != null) {
				SetRoadMaterial(roads[0], asphaltRoadMat);
				SetRoadMaterial(roads[1], asphaltRoadMat);
				SetRoadMaterial(roads[2], asphaltRoadMat);
			} else {
				SetRoadMaterial(roads[0], asphaltRoadMat);
				SetRoadMaterial(roads[1], asphaltRoadMat);
			}
			break;
		}

		// Find the city.
		GameObject go = GameObject.Find(kCityPrefix + gameObject.name);
		RegionHouses h = null;
		if (go != null) {
			h = go.GetComponent(typeof(RegionHouses)) as RegionHouses;
		}
		if (!h) {
			Debug.Log("Unable to find city for '" + gameObject.name + "'");
			return;
		}

        // Population scaled down for the city; 1000 people give 2.0.
        h.population = (m_Farmers + m_Industry + m_Service + m_Unemployed) / 500.0f;
		h.BuildParticles();

	}

	
	/// <summary>
	/// Creates and assigns a certain # of people to this region automatically.
	/// </summary>
	void GeneratePeople(int count, Person.Type type) {
		ArrayList people = Population.instance.people;
		// All internal factions are collected once and shared by every person created.
		ArrayList factions = new ArrayList(Object.FindObjectsOfType(typeof(InternalFaction)) as Faction[]);

		for (int i = 0; i < count; i++) {
			Person p = new Person();
			p.m_Opinion = Population.instance.GetDefaultOpinionOfType(type);	
			p.type = type;
			p.education = education;
			p.home = this;
			p.UpdateFaction(factions);
			people.Add(p);
		}
		Population.instance.size = people.Count;
		
	}
	/// <summary>
	/// Generates a default set of people for this region.
	/// </summary>
	void GenerateDefaultPeople() {
		// palArab seed size is not generated here.
		GeneratePeople(seedSizes.modernAshkenazi, Person.Type.kModernAshkenazi);
		GeneratePeople(seedSizes.orthodoxAshkenazi, Person.Type.kOrthodoxAshkenazi);
		GeneratePeople(seedSizes.modernSephardic, Person.Type.kModernSephardic);
		GeneratePeople(seedSizes.orthodoxSephardic, Person.Type.kOrthodoxSephardic);
		GeneratePeople(seedSizes.israeliArab, Person.Type.kIsraeliArab);
	}

	void Start() {
		GenerateDefaultPeople();
		// People must exist before base setup and job assignment read them.
		base.Start();
		AssignPeople();
		UpdateGFX();
		
	}

	/**
	 * Level up infrastructure. This will also call UpdateGFX.
	 */
	public void UpgradeInfrastructure() {
		if (infrastructure < kMaxInfrastructure) {
			// At the cap, the level stays but assignment and refresh still run.
			infrastructure++;
		} else {
			Debug.Log("Maximum infrastructure exceeded", this);
		}
        AssignPeople();
        MapManager.RegionChanged(this);
		UpdateGFX();
	}

	/**
	 * Level up education. This will also call UpdateGFX.
	 */
	public void UpgradeEducation() {
		if (education < kMaxEducation) {
			education++;
		} else {
			Debug.Log("Maximum education exceeded", this);
		}
        AssignPeople();
        MapManager.RegionChanged(this);
		UpdateGFX();
	}

	/// <summary>
	/// Determines the amount of income for this region given its multipliers.
	/// </summary>
	public int CalcIncome() {
		return m_Farmers * m_PerFarmerIncome + m_Industry * m_PerIndustryIncome + m_Service * m_PerServiceIncome;
	}

	/// <summary>
	/// Assign the people in this region to their jobs.
	/// 
    /// Depends on infrastructure, fertility, and education.
	/// </summary>
	public void AssignPeople() {
		// Farms grow by half from infrastructure 2 upward; fertility 5 gives 7.
		int maxFarms = Mathf.FloorToInt(fertility * (infrastructure <= 1 ? 1.0f : 1.5f));
        // Each education level divides farm slots; 7 farms at education 1 gives 3.
        var maxJobSlot = maxFarms / (education + 1);
		// Farm income grows with infrastructure (up to tier 2) and education.
        m_PerFarmerIncome = Mathf.Min(infrastructure, 2) + education + 1;

		int maxWorks = 10;
        // Education never exceeds 2, so this multiplier is always 1 in practice.
        int incomeMulti = education <= kMaxEducation ? 1 : 2;
        var maxIndustrySlot = maxWorks / incomeMulti;
		// Goods income is multiplied by infrastructure tier and an education multiplier.
        m_PerIndustryIncome = infrastructure * incomeMulti + 1;
		
		int maxServices = 10;
		// Service income is multiplied by infrastructure tier and an education multiplier.
        m_PerServiceIncome = infrastructure * incomeMulti;

		ArrayList myPeople = Population.instance.GetPeopleByRegion(this);
		
		m_Farmers = 0;
		m_Industry = 0;
		m_Service = 0;

		// Per-job incomes act as the weights that split people among jobs.
		int remainingFarmers = m_PerFarmerIncome;
		int remainingIndustry = m_PerIndustryIncome;
		int remainingService = m_PerServiceIncome;

		// to avoid infinite loops
		int remainingAssigns = myPeople.Count;
		int lastRemainingAssigns = -1;
		while (remainingAssigns != lastRemainingAssigns) 
		{
			lastRemainingAssigns = remainingAssigns;
			
			// Sum stays fixed inside the loop; remaining weights drop to zero when a job fills, so
			// its share goes unassigned.
			var sum = m_PerFarmerIncome + m_PerIndustryIncome + m_PerServiceIncome;
			if (sum == 0)
				break;
			
			// Income 3, 1 and 0 over 4 people give shares 0.75, 0.25 and 0, flooring to 3 farmers
			// and 1 in industry.
			var percentFarm = remainingFarmers / (float)sum;
			var percentWorks = remainingIndustry / (float)sum;
			var percentService = remainingService / (float)sum;
		
			// Assign people until we run out of space.

			m_Farmers += (int)Mathf.Floor(percentFarm * remainingAssigns);
			if (m_Farmers >= maxJobSlot) {
				m_Farmers = maxJobSlot;
				remainingFarmers = 0;
			}
			m_Industry += (int)Mathf.Floor(percentWorks* remainingAssigns);
			if (m_Industry >= maxIndustrySlot) {
				m_Industry = maxIndustrySlot;
				remainingIndustry = 0;
			}
			m_Service += (int)Mathf.Floor(percentService * remainingAssigns);
			if (m_Service >= maxServices) {
				m_Service = maxServices;
				remainingService = 0;
			}
			remainingAssigns = myPeople.Count - m_Farmers - m_Industry - m_Service;

		}

		// Just force unfilled positions to be filled.
		if (remainingAssigns > 0) {
			if (m_Farmers < maxJobSlot) {
				var assign = Mathf.Min(maxJobSlot - m_Farmers, remainingAssigns);
				m_Farmers += assign;
				remainingAssigns -= assign;
			}
			if (m_Industry < maxIndustrySlot) {
				var assign = Mathf.Min(maxIndustrySlot - m_Industry, remainingAssigns);
				m_Industry += assign;
				remainingAssigns -= assign;
			}
			if (m_Service < maxServices) {
				var assign = Mathf.Min(maxServices - m_Service, remainingAssigns);
				m_Service += assign;
				remainingAssigns -= assign;
			}			
		}

		m_Unemployed = remainingAssigns;

		// Assign all people to their jobs.
		int i = 0; 
		for (; i < m_Farmers; i++)
			((Person)myPeople[i]).job = Person.Job.kFarmer;
		for (; i < m_Farmers + m_Industry; i++)
			((Person)myPeople[i]).job = Person.Job.kIndustry;
		for (; i < m_Farmers + m_Industry + m_Service; i++)
			((Person)myPeople[i]).job = Person.Job.kService;
		for (; i < myPeople.Count; i++)
			((Person)myPeople[i]).job = Person.Job.kUnemployed;
		
	}
	
	public void Turn() {
		AssignPeople();
	}

}
