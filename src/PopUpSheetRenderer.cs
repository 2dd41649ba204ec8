/*
 * Builds the HTML pop-up sheets for events, policy options, a single policy's sub-sheet and the
 * fiscal budget. Each one fills a Hashtable of template keys, runs a TemplateParser over its
 * Script and assigns the result to an HTMLTexture. The Show methods switch which child GUITexture
 * is enabled and fade in a shared modalizer. Page links built with URLForMessage come back as the
 * callback methods, which store settings and hide or refresh sheets. Awake must run first to find
 * the children and textures.
 */
using System.Collections;
using UnityEngine;


[AddComponentMenu("Strategic/GUI/Pop-Up Sheet Renderer")]
public class PopUpSheetRenderer : MonoBehaviourExt {
	readonly float[] kPositions = {0.25f, 0.15f, 0f, -0.15f, -0.25f};
	
	public Script eventTemplate;
	public Script optionTemplate;
	public Script subTemplate;
	public Script fiscalTemplate;
	
	GUITexture optionGt, eventGt, fiscalGt, subGt, modGt;
	HTMLTexture optionTex, eventTex, fiscalTex, subTex;
	string currentOptionSubSheet;
	
	public static PopUpSheetRenderer instance;
	
	public void RenderEventSheet() {
		OptionSheet sheet = GetComponent(typeof(OptionSheet)) as OptionSheet;
		TemplateParser t = new TemplateParser(eventTemplate);
		Hashtable d = new Hashtable();
		
		d["heading"] = "Serious Times";
		d["change"] = sheet.change;
		d["okurl"] = URLForMessage("OnOKClicked");
		// Event keys are numbered from 1 (event1, event1headline, and so on), one pair for each
		// event GetActualEvents returns.
		int i = 0;
		foreach(_Event e in  EventMgr.get.GetActualEvents(3)) {
			++i;
			d[string.Format("event{0}headline", i)] = e.headline;
			d[string.Format("event{0}", i)] = e;
		}
		
		eventTex.html = t.Run(d);
		
	}
	
	public void RenderOptionSheet() {
		OptionSheet sheet = GetComponent(typeof(OptionSheet)) as OptionSheet;
		TemplateParser t = new TemplateParser(optionTemplate);
		Hashtable d = new Hashtable();
		
		d["heading"] = sheet.title;
		d["change"] = sheet.change;
		d["okurl"] = URLForMessage("OnOKClicked");
		
		// Keys carry the sub-sheet's zero-based index plus one. The current PoliticalSettings
		// level picks the option shown, so level 2 shows the title and first paragraph of
		// options[2].
		foreach (SubSheet s in sheet.subSheets) {
			
			
			int i = (int) PoliticalSettings.instance[s.id];
			d[string.Format("subheading{0}", s.index+1)] = s.title;
			d[string.Format("setting{0}", s.index+1)] = s.options[i].title;
			d[string.Format("summary{0}", s.index+1)] = s.options[i].paragraphs[0];
			d[string.Format("changeurl{0}", s.index+1)] = URLForMessage("OnChangeClicked",s.id);
		}
		
		optionTex.html = t.Run(d);
	}
	
	public void RenderOptionSubSheet(string id) {
		OptionSheet sheet = GetComponent(typeof(OptionSheet)) as OptionSheet;
		TemplateParser t = new TemplateParser(subTemplate);
		Hashtable d = new Hashtable();
		
		SubSheet s = sheet.subSheets[id];
		int current = (int) PoliticalSettings.instance[id];
		int last = (int) PoliticalSettings.lastTurn[id];
		
		d["heading"] = s.title;
		d["less"] = s.less;
		d["more"] = s.more;
		// The lower neighbour is filled only when last turn's level is above zero, so options[-1]
		// is never read.
		if(last > 0) {
			d["lesstitle"] = s.options[last-1].title;
			d["lessdesc"] = s.options[last-1].Paragraphs2Html();
		}
		
		d["currenttitle"] = s.options[last].title;
		d["currentdesc"] = s.options[last].Paragraphs2Html();
		
		// The upper neighbour stops at the highest level, which assumes exactly five options per
		// sub-sheet.
		if (last < (int)PoliticalLevel.Max) {
			d["moretitle"] = s.options[last+1].title;
			d["moredesc"] = s.options[last+1].Paragraphs2Html();
		}
		
		// currentactive carries this turn's setting, while lastTurn is the level the three
		// descriptions are built around.
		d["currentactive"] = current;
		d["lastTurn"] = last;
		d["okurl"] = URLForMessage("OnSubOKClicked");
		
		subTex.html = t.Run(d);
		
	}
	
	public void RenderFiscalSheet() {
		TemplateParser t = new TemplateParser(fiscalTemplate);
		// The totals are written into the Hashtable that FiscalSettings.instance.saveData returns,
		// next to its stored values, before rendering.
		Hashtable d = FiscalSettings.instance.saveData;
		int uEducation = 0, uInfrastructure = 0, income = 0;
		
		// Upkeep and income are summed over every InternalRegion in the scene at render time.
		foreach (InternalRegion r in FindObjectsOfType(typeof(InternalRegion))) {
			uEducation += r.educationUpkeep;
			uInfrastructure += r.infrastructureUpkeep;
			income += r.CalcIncome();
		}
		
		d["educationUpkeep"] = uEducation;
		d["infrastructureUpkeep"] = uInfrastructure;
		d["income"] = income;
		d["okurl"] = URLForMessage("OnFiscalOKClicked");
		fiscalTex.html = t.Run(d);
	}
	
	public void ShowEventSheet() {
		// The sheet is re-rendered only when it replaces the fiscal or option sheet. Opening it
		// from nothing shows whatever HTML the event texture last held.
		if (fiscalGt.enabled) {
			fiscalGt.enabled = false;
			RenderEventSheet();
		} else if (optionGt.enabled) {
			optionGt.enabled = false;
			RenderEventSheet();
		}
		
		HideOptionSubSheet();
		
		// The fade starts only when the modalizer is off, so switching from one sheet to another
		// doesn't restart it.
		if (! modGt.enabled) {
			StartCoroutine("FadeIn");
		}
		
		eventGt.enabled = true;
	}
	
	public void ShowOptionSheet() {
		
		if (fiscalGt.enabled) {
			fiscalGt.enabled = false;
			RenderOptionSheet();
		} else if (eventGt.enabled) {
			eventGt.enabled = false;
			RenderOptionSheet();
		}
		
		if (! modGt.enabled) {
			StartCoroutine("FadeIn");
		}
		
		optionGt.enabled = true;
	}
	
	public void ShowFiscalSheet() {
		
		if (optionGt.enabled) {
			optionGt.enabled = false;
			RenderFiscalSheet();
		} else if (eventGt.enabled) {
			eventGt.enabled = false;
			RenderFiscalSheet();
		}
		
		HideOptionSubSheet();
		
		if (! modGt.enabled) {
			StartCoroutine("FadeIn");
		}
		
		fiscalGt.enabled = true;	
	}
	
	public void Hide() {
		HideOptionSubSheet();
		eventGt.enabled = false;
		optionGt.enabled = false;
		fiscalGt.enabled = false;
		modGt.enabled = false;
		// Only the option sheet's HTML is cleared; the event and fiscal textures keep theirs.
		optionTex.html = "";
	}
	
	public void ShowOptionSubSheet(string id) {
		currentOptionSubSheet = id;
		RenderOptionSubSheet(id);
		subGt.enabled = true;
	}
	
	public void HideOptionSubSheet() {
		// subGt is null until Awake runs, so an earlier call returns instead of throwing.
		if (subGt == null) { return; }
		subGt.enabled = false;
		subTex.html = "";
	}
	
	#region callbacks from javascript	
	void OnOKClicked() {
		Hide();
	}
	
	void OnFiscalOKClicked(string v) {
		
		Hashtable d = new Hashtable();
		
		// Parses a query-style string such as "infrastructure=3&education=2&welfare=1". The split
		// limit of 2 keeps any later '=' in the value, and int.Parse throws on a value that isn't
		// an integer.
		foreach(string pair in v.Split('&')) {
			string[] nv = pair.Split(new char[]{'='},2);
			d[nv[0]] = int.Parse(nv[1]);
		}
		
		// All three keys must be present, because casting a missing entry's null to int throws.
		FiscalSettings.instance.infrastructure = (int) d["infrastructure"];
		FiscalSettings.instance.education = (int) d["education"];
		FiscalSettings.instance.welfare = (int) d["welfare"];
		
		Hide();
	}
	
	void OnChangeClicked(string id) {
		ShowOptionSubSheet(id);
	}
	
	void OnSubOKClicked(string s_value) {
		HideOptionSubSheet();
		int value = int.Parse(s_value);
		// The level is stored for the sub-sheet that ShowOptionSubSheet recorded, so that must
		// have run first. Re-rendering then refreshes the option sheet's setting and summary.
		PoliticalSettings.instance[currentOptionSubSheet] = (PoliticalLevel) value;
		// update opitions rendering too
		RenderOptionSheet();
	}
	#endregion
	
	void HideAndSelectRegion(string regionName) {
		Hide();
		
		// Matches on the GameObject name and selects the first region found.
		foreach (MapRegion region in FindObjectsOfType(typeof(MapRegion))) {
			if (region.name == regionName) {
				MapManager.instance.selected = region;
				break;
			}
		}
	}
	
	void Awake() {
		// The five children must exist under these exact names and the sheets must carry
		// HTMLTextures, or later lookups and assignments fail.
		Transform eventSheetTransform = transform.Find("EventSheet");
		Transform optionSheetTransform = transform.Find("OptionSheet");
		Transform fiscalSheetTransform = transform.Find("FiscalSheet");
		Transform modalizerTransform = transform.Find("Modalizer");
		Transform optionSubTransform = transform.Find("OptionSubSheet");
		
		eventGt = eventSheetTransform.GetComponent(typeof(GUITexture)) as GUITexture;
		optionGt = optionSheetTransform.GetComponent(typeof(GUITexture)) as GUITexture;
		fiscalGt = fiscalSheetTransform.GetComponent(typeof(GUITexture)) as GUITexture;
		modGt = modalizerTransform.GetComponent(typeof(GUITexture)) as GUITexture;
		subGt = optionSubTransform.GetComponent(typeof(GUITexture)) as GUITexture;
		
		eventTex = eventGt.texture as HTMLTexture;
		optionTex = optionGt.texture as HTMLTexture;
		fiscalTex = fiscalGt.texture as HTMLTexture;
		subTex = subGt.texture as HTMLTexture;
		
		optionTex.html = "";
		subTex.html = "";
		
		instance = this;
	}
	
	public IEnumerator FadeIn() {
		// The overlay is enabled while transparent, then darkened over four frames through alpha
		// 0.05, 0.1 and 0.13 to 0.22, where it stays.
		modGt.color = new Color(0.03f,0.03f,0.03f,0);
		modGt.enabled = true;
		yield return 0;
		modGt.color = new Color(0.03f,0.03f,0.03f,0.05f);
		yield return 0;
		modGt.color = new Color(0.03f,0.03f,0.03f,0.1f);
		yield return 0;
		modGt.color = new Color(0.03f,0.03f,0.03f,0.13f);
		yield return 0;
		modGt.color = new Color(0.03f,0.03f,0.03f,0.22f);
	}
	
}
