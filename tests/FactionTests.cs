/*
 * Runs the "strategy" scene and checks the faction list, the faction card, the subvert action's
 * pick mode, opinion matching and the standings of countries and people. Facts click objects by
 * path with Run.Click, follow HTML links with "link", and read GUI pages through Html, which casts
 * a GUITexture's texture to HTMLTexture. FactionCardMgr.instance, MapManager.instance and
 * ActionMgr.instance hold the selections and visibility that the clicks change, and the facts read
 * them after each step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FactionTests
{
	/// <summary>
	/// Path prefix of the list items, to which an item's clone name is appended.
	/// </summary>
	const string kItems = "/GUICamera/FactionList/";

	static string Html(Run run, string path) { return ((HTMLTexture)run.Get<GUITexture>(path).texture).html; }

	[Fact]
	public void TheListShowsFriendlyFactionsFirst()
	{
		Run run = new Run("strategy");
		Transform list = GameObject.Find("/GUICamera/FactionList").transform;
		Assert.Equal(5, list.childCount);
		string[] names = new string[5];
		for (int i = 0; i < 5; i++)
		{
			FriendlyFactionItem item = (FriendlyFactionItem)list.GetChild(i).GetComponent(typeof(FriendlyFactionItem));
			names[i] = item.factionName.text;
			// Items sit 0.16 apart in x, so the third is at 0.32.
			Assert.Equal(i * 0.16f, item.transform.localPosition.x, 3);
			// The bar's alpha shows the faction's player standing.
			Assert.Equal(item.faction.playerStanding, item.bar.sharedMaterial.color.a);
			Assert.Same(item.faction.icon, item.icon.sharedMaterial.mainTexture);
		}
		Assert.Equal(new[] { "Labour", "Likud", "Shas", "Meretz", "Balad" }, names);
		// The third entry, Shas, comes from MaybeItem, so clicking MaybeItem(Clone) below picks
		// Shas, while FriendlyItem(Clone) picks the first, Labour.
		Assert.Equal("MaybeItem(Clone)", list.GetChild(2).name);
	}

	[Fact]
	public void TheCardShowsTheFactionAndHidesWhenARegionIsSelected()
	{
		Run run = new Run("strategy");
		run.Click(kItems + "FriendlyItem(Clone)");
		Assert.Equal("Labour", FactionCardMgr.instance.selected.factionName);
		string card = Html(run, "/GUI/FactionCard");
		Assert.Contains("<h1>Labour</h1>", card);
		Assert.Contains("kibbutz", card);
		Assert.Contains(">Subvert</a>", card);
		// A region click clears the faction selection, removes the card object and points the
		// card's texture at about:blank.
		run.Click("/landscape/Regions/r_3");
		Assert.Null(FactionCardMgr.instance.selected);
		Assert.Null(GameObject.Find("/GUI/FactionCard"));
		Assert.Equal("about:blank", ((HTMLTexture)FactionCardMgr.instance.card.texture).url);
	}

	[Fact]
	public void SubvertAsksForAFactionIgnoresRegionsAndReports()
	{
		Run run = new Run("strategy");
		run.Click(kItems + "FriendlyItem(Clone)");
		// Following Subvert drops the card selection and asks for a faction in the status window.
		run.Do("link Subvert");
		Assert.Null(FactionCardMgr.instance.selected);
		Assert.Contains("Pick Faction:", Html(run, "/GUI/StatusWindow"));
		// In pick mode a region click selects nothing and the prompt stays.
		run.Click("/landscape/Regions/r_3");
		Assert.Null(MapManager.instance.selected);
		Assert.Contains("Pick Faction:", Html(run, "/GUI/StatusWindow"));
		run.Click(kItems + "MaybeItem(Clone)");
		// The report only shows after one more frame, and three seconds later the action window is
		// hidden.
		run.Do("frames 1");
		Assert.Contains("<p>Shas subverted</p>", Html(run, "/GUI/StatusWindow"));
		Assert.Null(FactionCardMgr.instance.selected);
		run.Do("wait 3");
		Assert.False(ActionMgr.instance.visible);
		// Back in main mode, a faction click shows its card again.
		run.Click(kItems + "MaybeItem(Clone)");
		// Back in main mode, a faction click selects its card again.
		Assert.Equal("Shas", FactionCardMgr.instance.selected.factionName);
	}

	[Fact]
	public void TheActionButtonAndARegionPick()
	{
		Run run = new Run("strategy");
		Assert.Equal("Subvert", run.Get<GUIText>("/GUI/ExecuteSubvert").text);
		run.Click("/GUI/ExecuteSubvert");
		Assert.True(ActionMgr.instance.visible);
		Assert.Contains("Pick Faction:", Html(run, "/GUI/StatusWindow"));

		// The pick is started directly; its value is read only after the region click and one
		// frame.
		MapClicker.Retval pick = MapClicker.PickRegion();
		// While a region is being picked, a faction click selects no card.
		run.Click(kItems + "MaybeItem(Clone)");
		Assert.Null(FactionCardMgr.instance.selected);
		run.Click("/landscape/Regions/r_5");
		run.Do("frames 1");
		Assert.Equal("r_5", ((MapRegion)pick.value).name);
		Assert.Null(MapManager.instance.selected);
	}

	[Fact]
	public void OpinionsMatchAndStandingsAccumulate()
	{
		Run run = new Run("strategy");
		Opinion a = new Opinion(ReligiousStanding.ActiveSecular, MilPeace.Pacifist, LeftRight.Red, Nationalism.None);
		Opinion b = new Opinion(ReligiousStanding.Secular, MilPeace.Pacifist, LeftRight.Red, Nationalism.None);
		// Matching is not symmetric: a against b gives 3.75, b against a 3.25.
		Assert.Equal(3.75f, a.CalcMatching(b));
		Assert.Equal(3.25f, b.CalcMatching(a));
		Opinion copy = new Opinion();
		// A copy through the array list matches as the source does, while a default Opinion
		// matches nothing.
		copy.SetArrayList(a.GetArrayList());
		Assert.Equal(0f, copy.CalcMatching(new Opinion()));
		Assert.Equal(a.CalcMatching(a), copy.CalcMatching(a));
		// Randomize rolls all five ordinals of an axis.
		HashSet<int> rolled = new HashSet<int>();
		// The stub Random starts from a fixed seed, so the 50 rolls repeat each run; a missing
		// value among five would have a chance of about 5 × 0.8^50 ≈ 0.00007.
		for (int i = 0; i < 50; i++)
		{
			copy.Randomize();
			rolled.Add((int)copy.religious);
		}
		Assert.Equal(new HashSet<int> { 0, 1, 2, 3, 4 }, rolled);

		DistantCountry usa = run.Get<DistantCountry>("/Countries/USA");
		usa.religous = ReligiousStanding.ActiveSecular;
		// The country's standing becomes 1, and its text shows the name and standing on two lines.
		usa.ReactTo(a);
		Assert.Equal(1f, usa.playerStanding);
		Assert.Equal("USA\n1", run.Get<TextMesh>("/Countries/USA").text);

		Faction meretz = run.Get<Faction>("/Factions/Meretz"), likud = run.Get<Faction>("/Factions/Likud");
		Person p = new Person();
		p.m_Opinion = new Opinion(a);
		// Meretz matches first, but after three actions by Likud with the same opinion the person
		// moves to Likud.
		p.UpdateFaction(new ArrayList { likud, meretz });
		Assert.Same(meretz, p.faction);
		for (int i = 0; i < 3; i++) p.UpdateAction(a, likud);
		p.UpdateFaction(new ArrayList { likud, meretz });
		Assert.Same(likud, p.faction);
		Person q = new Person();
		// A copy through the array list keeps the faction and type.
		q.SetArrayList(p.GetArrayList());
		Assert.Same(likud, q.faction);
		Assert.Equal(p.type, q.type);
	}
}
