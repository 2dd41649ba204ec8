/*
 * Drives the strategy scene's pop-up sheets through Run. Each sheet is a GUITexture under /Sheets
 * whose texture is an HTMLTexture, so the helpers read its enabled state and the HTML it renders.
 * The tests open sheets by following links, check which one shows over the Modalizer, parse broken
 * sheet sources, and run TemplateParser on its own.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class SheetTests
{
	static GUITexture Sheet(string name) { return (GUITexture)GameObject.Find("/Sheets/" + name).GetComponent(typeof(GUITexture)); }
	/// <summary>
	/// Casts the sheet's texture to HTMLTexture to read the HTML it renders.
	/// </summary>
	static string Html(string name) { return ((HTMLTexture)Sheet(name).texture).html; }

	[Fact]
	public void APolicyChangeRendersBothSheetsAndCountsNextTurn()
	{
		Run run = new Run("strategy");
		run.Do("link Political Settings", "frames 4");
		Assert.True(Sheet("OptionSheet").enabled);
		// The Modalizer behind an open sheet is checked at alpha 0.22 after four frames.
		Assert.Equal(0.22f, Sheet("Modalizer").color.a);
		string options = Html("OptionSheet");
		foreach (string s in new[] { "Torture", "Civic Rights", "Zionism", "Occupation", "Immigration", "Managed", "Occupation: managed." })
			Assert.Contains(s, options);
		// No "$" left in the HTML means every template key in the sheet was filled.
		Assert.DoesNotContain("$", options);

		run.Do("link Change Occupation");
		Assert.True(Sheet("OptionSubSheet").enabled);
		string sub = Html("OptionSubSheet");
		Assert.Contains("Loosen: Light", sub);
		Assert.Contains("As it stands: Managed", sub);
		Assert.Contains("Tighten: Heavy", sub);

		// Level 4 takes effect at once in PoliticalSettings.instance, while lastTurn keeps Neutral
		// until the turn ends.
		run.Do("link Level 4");
		Assert.Equal(PoliticalLevel.Max, PoliticalSettings.instance.occupation);
		Assert.Equal(PoliticalLevel.Neutral, PoliticalSettings.lastTurn.occupation);
		Assert.False(Sheet("OptionSubSheet").enabled);
		Assert.Contains("Total", Html("OptionSheet"));
		run.Do("link End Turn");
		Assert.Equal(PoliticalLevel.Max, PoliticalSettings.lastTurn.occupation);
		// Around last turn's highest level there is no level above.
		run.Do("link Political Settings", "link Change Occupation");
		Assert.Contains("As it stands: Total", Html("OptionSubSheet"));
		// The "$moretitle" key stays in the HTML as written, as TemplateParser leaves keys it has
		// no value for.
		Assert.Contains("$moretitle", Html("OptionSubSheet"));
	}

	[Fact]
	public void FiscalSheetShowsTotalsAndItsLinkSetsTheSettings()
	{
		Run run = new Run("strategy");
		run.Do("link Fiscal Settings");
		int income = 0;
		// Income is the sum of CalcIncome over every InternalRegion.
		foreach (InternalRegion r in Object.FindObjectsOfType(typeof(InternalRegion))) income += r.CalcIncome();
		Assert.Contains("<th>Income</th><td>" + income + "</td>", Html("FiscalSheet"));
		run.Do("link OK");
		Assert.False(Sheet("FiscalSheet").enabled);
		Assert.Equal(20, FiscalSettings.instance.infrastructure);
		// Opening the unity: URL calls OnFiscalOKClicked on /Sheets with the query's values, which
		// land in FiscalSettings and leave the Modalizer disabled.
		run.Do("link Fiscal Settings", "open unity:OnFiscalOKClicked@/Sheets?welfare=5&education=7&infrastructure=9");
		Assert.Equal(5, FiscalSettings.instance.welfare);
		Assert.Equal(7, FiscalSettings.instance.education);
		Assert.Equal(9, FiscalSettings.instance.infrastructure);
		Assert.False(Sheet("Modalizer").enabled);
	}

	[Fact]
	public void ASheetOpenedOverAnotherReplacesIt()
	{
		Run run = new Run("strategy");
		// Only one sheet shows at a time: opening a new one disables the last, and the Modalizer
		// keeps its alpha.
		run.Do("link Political Settings", "frames 4", "link Fiscal Settings");
		Assert.False(Sheet("OptionSheet").enabled);
		Assert.True(Sheet("FiscalSheet").enabled);
		Assert.Equal(0.22f, Sheet("Modalizer").color.a);
		PopUpSheetRenderer.instance.ShowEventSheet();
		Assert.False(Sheet("FiscalSheet").enabled);
		Assert.True(Sheet("EventSheet").enabled);
		Assert.Equal(0.22f, Sheet("Modalizer").color.a);
	}

	static string Parse(string xml)
	{
		// The object starts inactive so that sheetSource is set before activation runs the sheet's
		// code. Activating it inside Run.Log then captures what it logs.
		GameObject go = new GameObject("Sheet");
		go.active = false;
		OptionSheet sheet = (OptionSheet)go.AddComponent(typeof(OptionSheet));
		if (xml != null) sheet.sheetSource = new Script("broken", xml);
		return Run.Log(() => go.active = true);
	}

	[Fact]
	public void SheetErrorsAreLoggedWithLineAndColumnAndTheParseGoesOn()
	{
		Run run = new Run("strategy");
		// Each error names the source with its line and column, and the parse goes on past it, so
		// the title after the stray text is still read.
		string log = Parse("<sheet>\n<bogus>x</bogus>\n<link>l</link>stray<title>T</title></sheet>");
		Assert.Contains("Unexpected tag <bogus>...</bogus>. broken:(2,2)", log);
		Assert.Contains("<link> is only valid inside <subsheet> tags. broken:(3,", log);
		Assert.Contains("Bare text is only valid inside <p> tags. broken:(3,", log);
		Assert.Equal("T", ((OptionSheet)GameObject.Find("Sheet").GetComponent(typeof(OptionSheet))).title);
		Assert.Contains("You have to attach a text file to the sheetSource parameter", Parse(null));
	}

	class Forms : IRendersHTML
	{
		public string html { get { return "short"; } }
		public string htmlDetailed { get { return "long"; } }
	}

	[Fact]
	public void TemplatesFillKeysWithShortOrDetailedHtml()
	{
		Hashtable d = new Hashtable();
		// $v takes the html form, ${v} takes htmlDetailed and $n a plain value, while unknown keys
		// and a "$" with no name stay as written.
		d["v"] = new Forms();
		d["n"] = 3;
		Assert.Equal("short long 3 $x ${y} 5$", TemplateParser.Run("$v ${v} $n $x ${y} 5$", d));
		// HTMLBASE needs no dictionary: it becomes a file URL to the HTML folder under
		// Application.dataPath.
		Assert.Equal("file://" + Application.dataPath + "/HTML/a.css", TemplateParser.Run("${HTMLBASE}a.css"));
	}
}
