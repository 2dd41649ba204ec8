/*
 * Keeps track of the selected map region and draws the HTML sidebar that shows the game menu and
 * that region's details. It also gathers and restores save data for the turn, regions, factions,
 * population and political settings. Start reads the region-info plist, copies each region's city
 * list from it and then draws the sidebar. Setting selected un-flags the old region, and
 * RefreshSidebar flags the new one and rebuilds the HTML. The menu links use message names that
 * match this class's public methods, and SaveState and LoadState pass saveData through Store to a
 * single file.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;

[AddComponentMenu("Strategic/Map Manager")]
public class MapManager : MonoBehaviourExt, IClickHandler {
	/// <summary>
	/// Cached singleton. Awake clears it and the instance getter fills it lazily.
	/// </summary>
	static MapManager s_MapManagerInstance = null;

	public Material[] borderMaterials;

	public Material m_regionStrategicMat;
	public Material regionSelectedMat;
	public Renderer postcard;
	
	public GUITexture sidebar;
	HTMLTexture htmlTexture;
	private MapRegion m_Selected;

	public string serialized;

	public Script htmlHeader, htmlFooter;

	public Script m_RegionInfo;
    internal Hashtable[] regionInfo;

	/// <summary>
	/// Falls back to the shared material of the first MapRegion found and caches it. If there is no
	/// region, it stays null and the search runs again on the next call.
	/// </summary>
	public Material regionStrategicMat {
		get {
			if (m_regionStrategicMat != null)
				return m_regionStrategicMat;
			else {
				MapRegion region = FindObjectOfType(typeof(MapRegion)) as MapRegion;
				if (region)
					m_regionStrategicMat = region.regionMesh.renderer.sharedMaterial;
				
				return m_regionStrategicMat;
			}
		}
	}

	public MapRegion selected {
		get {
			return m_Selected;
		}
		// The faction card selection is cleared on every assignment, even when the same region is
		// set again. Only a real change un-flags the old region and redraws. The new region gets
		// isSelected inside RefreshSidebar.
		set {
			FactionCardMgr.instance.selected = null;
			
			if (m_Selected != value) {
				if (m_Selected) {
					m_Selected.isSelected = false;
				}
				m_Selected = value;
				RefreshSidebar();
			}
		}
	}

	/// <summary>
	/// Regions and factions are keyed by object name. selectedRegion stores the MapRegion reference
	/// itself, not a name.
	/// </summary>
	public Hashtable saveData {
		get {
			Hashtable store = new Hashtable();
			Hashtable regionsTable = new Hashtable();
			store["turn"] = Turn.turnNumber;
			store["regions"] = regionsTable;
			foreach (InternalRegion region in FindObjectsOfType(typeof(InternalRegion)))
				regionsTable[region.name] = region.saveData;
			
			store["population"] = Population.instance.saveData;
			store["politics"] = PoliticalSettings.instance.saveData;
			Hashtable factionsTable = new Hashtable();
			store["factions"] = factionsTable;
			foreach (InternalFaction faction in FindObjectsOfType(typeof(InternalFaction)))
				factionsTable[faction.name] = faction.saveData;
			store["selectedRegion"] = m_Selected;
			
			return store;
		}
		// The setter restores the people before the regions, which count them into their jobs; each
		// region and faction looks up its own entry by object name, so renamed objects get a null table.
		set {
			Turn.turnNumber = (int) value["turn"];
			Population.instance.saveData = (Hashtable) value["population"];
			Hashtable regionsTable = (Hashtable) value["regions"];
			foreach (InternalRegion region in FindObjectsOfType(typeof(InternalRegion)))
				region.saveData = (Hashtable) regionsTable[region.name];
			
			PoliticalSettings.instance.saveData = (Hashtable) value["politics"];
			Hashtable factionsTable = (Hashtable) value["factions"];
			foreach (InternalFaction faction in FindObjectsOfType(typeof(InternalFaction)))
				faction.saveData = (Hashtable) factionsTable[faction.name];
			// A saved selection is applied only when nothing is selected now. Assigning it through
			// the selected property already redraws the sidebar, and the call after it redraws
			// again for the case where nothing was assigned.
			if (!selected)
				selected = (MapRegion) value["selectedRegion"];
			RefreshSidebar();
		}
	}
	
	/// <summary>
	/// Looks the manager up in the scene the first time it is needed. If none exists, it logs an
	/// error and returns null.
	/// </summary>
	public static MapManager instance {
		get {
			if (s_MapManagerInstance == null) {
				s_MapManagerInstance = FindObjectOfType(typeof(MapManager)) as MapManager;
				if (s_MapManagerInstance == null) {
					Debug.LogError("Could not locate a MapManager object. You have to have exactly one MapManager in the scene.");
				}
			}
			return s_MapManagerInstance;
		}
	}
	
	/// <summary>
	/// The static survives scene loads, so it is cleared here and the next lookup finds this
	/// scene's manager.
	/// </summary>
	void Awake() {
		s_MapManagerInstance = null;
	}

	void Start() {
		if (m_RegionInfo == null) {
			Debug.LogError("Region Info has to point to a plist containing info texts for regions");
			return;
		}
		
		Turn.turnNumber = 0;
		object o = Store.Thaw(m_RegionInfo.text);
		// Store.Thaw can return either a typed array or an ArrayList. The ArrayList case is copied
		// into a Hashtable array so both cases can be indexed the same way.
		if (o is Hashtable[]) {
			regionInfo = (Hashtable[]) o;
		} else if (o is ArrayList) {
			regionInfo = new Hashtable[((ArrayList) o).Count];
			((ArrayList) o).CopyTo(regionInfo, 0);
		} else
			Debug.LogError("The plist for region info must have an array tag at the root");
		
		foreach (MapRegion region in FindObjectsOfType(typeof(MapRegion))) {
			// The region's enum value cast to int is the index into the plist array, so the plist
			// entries must follow that enum's order. A region whose entry has no "cities" key
			// keeps its current cities.
			ArrayList cities = (ArrayList) instance.regionInfo[(int)region.regionName]["cities"];
			if (cities != null) {
				region.cities = new string[cities.Count];
				cities.CopyTo(region.cities, 0);
			}
		}
		
		if (sidebar == null) {
			Debug.LogError("You have to bind a GUITexture to the sidebar attribute", this);
			return;
		}
		
		// The sidebar's texture must be an HTMLTexture; otherwise the HTML is never written but
		// the sidebar is still shown.
		htmlTexture = sidebar.texture as HTMLTexture;
		if (htmlTexture == null)
			Debug.LogError("The sidebar GUITexture has to have a HTMLTexture", sidebar);
		
		RefreshSidebar();
	}

	void ShowSidebar() {
		sidebar.gameObject.active = true;
		postcard.gameObject.active = true;
	}
	
	void HideSidebar() {
		sidebar.gameObject.active = false;
		postcard.gameObject.active = false;
		htmlTexture.html = "";
	}

	/// <summary>
	/// Shows the sidebar even when nothing is selected; GenerateHTML then renders only the menu.
	/// The postcard goes into the shared material, so every renderer that uses that material shows
	/// it.
	/// </summary>
	public void RefreshSidebar() {
		if (m_Selected) {
			m_Selected.isSelected = true;
				
			if ((postcard != null) && (m_Selected.postcard != null))
				postcard.sharedMaterial.mainTexture = m_Selected.postcard;
		}
		if (htmlTexture != null) {
			htmlTexture.html = GenerateHTML();
		}
		ShowSidebar();
	}
	
	/// <summary>
	/// Only rebuilds the HTML when the changed region is the selected one. It leaves the postcard
	/// and isSelected as they are.
	/// </summary>
	public static void RegionChanged(MapRegion region) {
		if (instance.m_Selected == region) {
			if (instance.htmlTexture != null) {
				instance.htmlTexture.html = instance.GenerateHTML();
			}
			instance.ShowSidebar();
		}
	}
	
	[ContextMenu("SaveState")]
	public void SaveState() {
		Debug.Log("Save state");
		// FileMode.Create overwrites any earlier save at this fixed path.
		string path = Application.dataPath+"/saveGame.isv";
		using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write)) {
			Store.Freeze(saveData, fs);
		}
	}
	
	[ContextMenu("LoadState")]
	public void LoadState() {
		Debug.Log("Load state");
		string path = Application.dataPath+"/saveGame.isv";
		// FileMode.Open throws if no save file exists yet.
		using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read)) {
			saveData = (Hashtable) Store.Thaw(fs);
		}
	}

	/// <summary>
	/// Wraps the text in an anchor whose href is URLForMessage(message).
	/// </summary>
	string LinkForMessage(string message, string text) {
		return string.Format("<a href=\"{0}\">{1}</a>", URLForMessage(message), text);
	}
	
	public void OnEndTurn() {
		Turn.DoTurn();
	}
	
	public void OnFiscalSheet() {
		PopUpSheetRenderer.instance.RenderFiscalSheet();
		PopUpSheetRenderer.instance.ShowFiscalSheet();
	}
	
	public void OnOptionSheet() {
		PopUpSheetRenderer.instance.RenderOptionSheet();
		PopUpSheetRenderer.instance.ShowOptionSheet();
	}

	public void OnEventSheet() {
		PopUpSheetRenderer.instance.RenderEventSheet();
		PopUpSheetRenderer.instance.ShowEventSheet();
	}

	/// <summary>
	/// Builds the menu first, then the region part. Latest News is a link only when EventMgr
	/// reports news; otherwise it is plain italic text. An InternalRegion gets domestic info,
	/// faction strength and an upgrade link made by the region's own URLForMessage. Any other
	/// region gets its description and a placeholder link.
	/// </summary>
	string GenerateHTML() {
		string html = htmlHeader.text;
		html += "<h1>Menu</h1>";
		html += LinkForMessage("OnEndTurn", "End Turn")+"<br/>";
		html += LinkForMessage("OnOptionSheet", "Political Settings")+"<br/>";
		html += LinkForMessage("OnFiscalSheet", "Fiscal Settings")+"<br/>";
		if (EventMgr.get.hasNews) {
			html += LinkForMessage("OnEventSheet", "Latest News")+"<br/>";
		} else {
			html += "<i>Latest News</i><br/>";
		}
		html += LinkForMessage("SaveState", "Save Game")+"<br/>";
		html += LinkForMessage("LoadState", "Load Game")+"<br/><br/>";
		if (m_Selected == null) {
			return html+"<h1>no region selected</h1>"+htmlFooter.text;
		}
		HTMLHashtable factions = m_Selected.GetFactionStrength();
		string desc = (string) regionInfo[(int)m_Selected.regionName]["description"];
		if (m_Selected is InternalRegion) {
			DomInfo i = new DomInfo((InternalRegion) m_Selected);
			return html+ "<h1>Zone: "+m_Selected.humanName+"</h1>\n" +
				"<p>"+desc+"</p>\n" +
				"<h2>Domestic</h2>"+i.html+
				"<h2>Faction Status</h2>"+factions.html+
				"<a class=\"more\" href=\""+m_Selected.URLForMessage("UpgradeInfrastructure")+"\">Upgrade Region</a>\n"+htmlFooter.text;
		} else {
			return html+"<h1>"+m_Selected.humanName+"</h1>\n" +
				"<p>"+desc+"</p>\n" +
				"<a class=\"more\" href=\"#\">more</a>\n"+htmlFooter.text;
		}
	}

	/// <summary>
	/// Required by IClickHandler; clicks do nothing here.
	/// </summary>
	public void Click(GameObject clickedOn) {
	}
}
