/*
 * Plays the strategy scene through Run. It clicks region meshes under /landscape and follows links
 * in the HTML sidebar, then checks the objects under /MapRelations, the sidebar's HTML and the
 * material each landscape renderer shows. Region state lives on the /MapRelations objects while
 * /landscape holds what is drawn, so most tests change one and read the other. Materials are
 * checked only after some frames have run.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class MapTests
{
	/// <summary>
	/// Returns the name of the shared material on the renderer at path, the form every material
	/// check compares.
	/// </summary>
	static string Mat(Run run, string path) { return run.Get<Renderer>(path).sharedMaterial.name; }

	[Fact]
	public void ClickingARegionSelectsItAndShowsItsZone()
	{
		Run run = new Run("strategy");
		run.Click("/landscape/Regions/r_3");
		Assert.Equal("r_3", MapManager.instance.selected.name);
		string sidebar = Run.Sidebar;
		Assert.Contains("<h1>Zone: Haifa</h1>", sidebar);
		Assert.Contains("<th>Farmers</th><td>5</td>", sidebar);
		Assert.Contains("<h2>Faction Status</h2>", sidebar);
		// A null value in an HTMLHashtable still renders its row, with an empty cell.
		HTMLHashtable table = new HTMLHashtable();
		table["none"] = null;
		Assert.Contains("<tr><th>none</th><td></td></tr>", table.html);
		run.Do("frames 10");
		Assert.Equal("regionSelected", Mat(run, "/landscape/Regions/r_3"));

		// Selecting r_5 turns r_3 back to the regionStrategic material and gives r_5
		// regionSelected.
		run.Click("/landscape/Regions/r_5");
		run.Do("frames 10");
		Assert.Contains("Zone: Central", Run.Sidebar);
		Assert.Equal("regionStrategic", Mat(run, "/landscape/Regions/r_3"));
		Assert.Equal("regionSelected", Mat(run, "/landscape/Regions/r_5"));
	}

	[Fact]
	public void ClicksOnForeignRegionsTheSidebarAndEmptyGround()
	{
		Run run = new Run("strategy");
		run.Click("/landscape/Regions/r_12");
		Assert.Contains("<h1>Egypt</h1>", Run.Sidebar);
		Assert.DoesNotContain("Domestic", Run.Sidebar);
		// Clicks on the sidebar and at screen point 10, 10 leave the selection on r_12.
		run.Click("/GUI/Sidebar");
		run.Do("click 10 10");
		Assert.Equal("r_12", MapManager.instance.selected.name);
	}

	[Fact]
	public void UpgradesRaiseLevelsUpToTheirMaximum()
	{
		Run run = new Run("strategy");
		InternalRegion haifa = run.Get<InternalRegion>("/MapRelations/Regions/r_3");
		run.Click("/landscape/Regions/r_3");
		// The first upgrade raises infrastructure to 1, which turns road r_3_1 to asphalt, while
		// r_3_2 does not exist yet.
		run.Do("link Upgrade Region");
		Assert.Equal(1, haifa.infrastructure);
		Assert.Equal("asphaltRoad", Mat(run, "/landscape/Roads/r_3_1"));
		Assert.Null(GameObject.Find("/landscape/Roads/r_3_2"));
		Assert.Contains("<td>1</td><td>1</td>", Run.Sidebar);
		run.Do("link Upgrade", "link Upgrade");
		Assert.Equal(3, haifa.infrastructure);
		Assert.Equal(3, haifa.perFarmerIncome);
		Assert.Contains("<th>Infrastructure</th><td>3</td><td>4</td><td>&nbsp;", Run.Sidebar);
		// At 3, sending UpgradeInfrastructure directly logs the maximum message, and the next two
		// Upgrade links leave education at 2.
		Assert.Contains("Maximum infrastructure exceeded", run.Do("send /MapRelations/Regions/r_3 UpgradeInfrastructure"));
		run.Do("link Upgrade", "link Upgrade");
		Assert.Equal(2, haifa.education);
		Assert.Contains("<td>2</td><td>4</td>", Run.Sidebar);
		// The region's four counts add up to the number of people Population lists for it.
		Assert.Equal(haifa.farmers + haifa.industry + haifa.service + haifa.unemployed, Population.instance.GetPeopleByRegion(haifa).Count);
	}

	[Fact]
	public void OwnersDecideBorderTypesAndTheirMaterials()
	{
		Run run = new Run("strategy");
		MapBorder border = run.Get<MapBorder>("/MapRelations/Borders/b_4_5");
		// After 20 frames the border is contested. Once r_4 is clicked and 20 more frames pass,
		// r_4's owner is RegionOwner.kIsrael, and the border turns friendly with its matching
		// material.
		run.Do("frames 20");
		Assert.Equal(BorderType.contested, border.type);
		Assert.Equal("borderContested", Mat(run, "/landscape/Borders/b_4_5"));
		run.Click("/landscape/Regions/r_4");
		run.Do("frames 20");
		Assert.Equal(RegionOwner.kIsrael, run.Get<MapRegion>("/MapRelations/Regions/r_4").owner);
		Assert.Equal(BorderType.friendly, border.type);
		Assert.Equal("borderFriendly", Mat(run, "/landscape/Borders/b_4_5"));
		// A border whose sides are missing or the same region is wrong.
		border.otherSide = border.oneSide;
		border.CalculateBorderType();
		Assert.Equal(BorderType.wrong, border.type);
		// ResetRelations sets the sides again, with otherSide back on r_5.
		border.ResetRelations();
		Assert.Equal("r_5", border.otherSide.name);
	}

	[Fact]
	public void CitiesShowAHouseForEveryFiveHundredthOfTheirPeople()
	{
		Run run = new Run("strategy");
		InternalRegion haifa = run.Get<InternalRegion>("/MapRelations/Regions/r_3");
		int people = Population.instance.GetPeopleByRegion(haifa).Count;
		// The particle count is people / 500 * 40, truncated, so 1250 people give 2.5 * 40 = 100.
		Assert.Equal((int)(people / 500f * 40), run.Get<ParticleEmitter>("/MapRelations/Cities/r_3").particleCount);
	}

	[Fact]
	public void ScenePathsLinksAndLookups()
	{
		Run run = new Run("strategy");
		MapRegion haifa = run.Get<MapRegion>("/MapRelations/Regions/r_3");
		Assert.Equal("/MapRelations/Regions/r_3", haifa.scenePath);
		// URLForMessage builds "unity:", then the message and "@" when one is given, then the
		// scene path, then "?" and the query when one is given.
		Assert.Equal("unity:Open@/MapRelations/Regions/r_3?x=1", haifa.URLForMessage("Open", "x=1"));
		Assert.Equal("unity:Open@/MapRelations/Regions/r_3", haifa.URLForMessage("Open"));
		Assert.Equal("unity:/MapRelations/Regions/r_3", haifa.URLForMessage());
		// A space in a parent's name becomes "+" in escapedScenePath. The name is set back so that
		// later lookups by path still work.
		haifa.transform.parent.name = "My Regions";
		Assert.Equal("/MapRelations/My+Regions/r_3", haifa.escapedScenePath);
		haifa.transform.parent.name = "Regions";
		// Depth first: the first r_3 met below MapRelations is the city, under Cities.
		Transform relations = GameObject.Find("/MapRelations").transform;
		Assert.Equal("Cities", MonoBehaviourExt.FindChildByName(relations, "r_3").parent.name);
		Assert.Null(MonoBehaviourExt.FindChildByName(relations, "nothing"));
		Renderer mesh = run.Get<Renderer>("/landscape/Regions/r_3");
		// MapRegion.Find maps the renderer or collider of a landscape mesh to its region under
		// /MapRelations, and returns null for a road's renderer.
		Assert.Same(haifa, MapRegion.Find(mesh));
		Assert.Same(haifa, MapRegion.Find((Component)run.Get<BoxCollider>("/landscape/Regions/r_3")));
		Assert.Null(MapRegion.Find(run.Get<Renderer>("/landscape/Roads/r_3_1")));
	}
}
