using UnityEngine;
using System.Collections;

/// <summary>
/// Whereas the editor picks regions out of constants, information on individual regions is instanced.
/// This is done here. Additional inspector information is exposed and it holds the instance data at runtime.
/// </summary>
[AddComponentMenu("Strategic/Map Region")]
public class MapRegion : MonoBehaviourExt {

	private static Material[] s_SelectionToMaterial;
	const string regionMeshPrefix = "/landscape/Regions/";
	/// <summary>
	/// Gets the name of the region
	/// </summary>
	/// <value>The name of the region.</value>
	public RegionName regionName {
		get {
			// Region number is the text after the last underscore; a name with no numeric suffix
			// throws.
			return (RegionName)int.Parse(name.Substring(name.LastIndexOf('_')+1));
		}
	}
	
	public string humanName { get { return (string)MapManager.instance.regionInfo[(int)regionName]["name"]; } }
	
	internal string[] cities;

	/// <summary>
	/// The RegionOwner is a unique, defined value. If it is RegionOwner.kPlayer then the player has these borders.
	/// Otherwise its *some* other player and that shouldn't be the biggest concern at the moment.
	/// </summary>
	public RegionOwner m_owner;


	/// <summary>
	/// A reference to the underlying region mesh.
	/// </summary>
	private Renderer m_regionMesh;
	/// <summary>
	/// Gets the region mesh.
	/// </summary>
	/// <value>The region mesh.</value>
	public Renderer regionMesh {
		get {
			if (m_regionMesh != null) return m_regionMesh;
			GameObject who = GameObject.Find(regionMeshPrefix + name);
			if (who == null) {
				Debug.LogError("Could not find associated region mesh at " + regionMeshPrefix + name);
				return null;
			}
			// Cached after the first find, so later renames are not picked up.
			m_regionMesh = who.renderer;
			if (m_regionMesh == null) {
				Debug.LogError("Game object at " + regionMeshPrefix + name + " does not have a renderer component!");
			}
			return m_regionMesh;
		}
	}
	
	public Texture postcard;

	private bool m_isSelected;
	public bool isSelected {
		get {return m_isSelected;}
		set { 
			m_isSelected = value;
			// Start must have filled the material table before this is set, or it throws.
			StartCoroutine("LerpIntoMaterial", s_SelectionToMaterial[value==false?0:1]);
		}
	}
	public IEnumerator LerpIntoMaterial(Material newMat) {
		// Starts from the shared material but lerps on a per-object copy, then swaps the shared
		// one in at the end.
		var oldMat = regionMesh.sharedMaterial;
		float t = 0.0f;
		
		while (t < 1.0f) {
			// Fade lasts about a fifth of a second.
			t += Time.deltaTime * 5;
			if (t > 1.0f) t = 1.0f;
			regionMesh.material.Lerp(oldMat, newMat, t);
			yield return 0;
		}
		// The per-object copy is destroyed once the shared one is back.
		Destroy(regionMesh.material);
		regionMesh.sharedMaterial = newMat;
	}
	
	public RegionOwner owner {
		get { return m_owner; }
		set {
			// Borders recalculate only on a real change, so setting the same owner costs nothing.
			if (m_owner != value) {
				m_owner = value;
				if (borders != null) {
                    foreach (MapBorder mp in borders) {
                        mp.CalculateBorderType();
                    }
				}
				
			}
		}		
	}
	
	/// <summary>
	/// Gets the bounds (world space) of the attached region mesh.
	/// </summary>
	/// <value>The bounds.</value>
	public Bounds bounds {
		get {
			return regionMesh.bounds;
		}
	}
	

	/// <summary>
	/// Static utility function for returning a region that owns the given mesh.
	/// </summary>
	/// <param name="mesh">Mesh.</param>
	public static MapRegion Find(Renderer mesh) {
		// Scans every region and may run the mesh lookup for each; keep out of per-frame code.
		foreach (MapRegion mr in FindObjectsOfType(typeof(MapRegion))) {
			if (mr.regionMesh == mesh) {
				return mr;
			}
		}
		return null;
	}

	


	public static MapRegion Find(Component c) {
		if (c.renderer != null)
			return Find(c.renderer);
		return null;
	}

	/// <summary>
	/// Get the faction strength.
	/// </summary>
	/// <returns>
	/// The faction strength.
	/// </returns>
	public HTMLHashtable GetFactionStrength() {
		ArrayList people = Population.instance.GetPeopleByRegion(this);
		HTMLHashtable factions = new HTMLHashtable(HTMLHashtable.SortMode.kByValueReversed);
		
		// count the people of each faction.
		foreach (Person p in people) {
			// Missing factions start at 0 so the increment below can cast safely.
			if (factions[p.faction] == null)
				factions[p.faction] = 0;

			factions[p.faction] = (int)factions[p.faction] + 1;
		}
		return factions;
	}


	ArrayList borders;
	public void Add(MapBorder b) {
		if (borders == null) borders = new ArrayList();
		borders.Add(b);
	}
	public void Start() {
		if (s_SelectionToMaterial == null) {
			// Shared by all regions and filled once by the first region to start.
			s_SelectionToMaterial = new Material[]{MapManager.instance.regionStrategicMat, MapManager.instance.regionSelectedMat};
		}
	
		isSelected = false;
	}
	
	void OnDrawGizmosSelected() {
		if (regionMesh == null)
			return;
		foreach (MapBorder mp in FindObjectsOfType(typeof(MapBorder))) {
			if (mp.oneSide == this) {
				Debug.DrawLine(bounds.center, mp.otherSide.bounds.center, Color.green);
			}	
			if (mp.otherSide == this) {
				Debug.DrawLine(bounds.center, mp.oneSide.bounds.center, new Color(0.5f, 1, 0.5f, 0.5f));				
			}
		}
	}
}
