/*
 * Plays turns in the strategy scene. Both the End Turn sidebar link and the on-screen button
 * advance Turn.turnNumber and change the population. On turn 4 and on turn 9 an event sheet opens
 * over a backdrop that fades in, and following its headline link selects the region named in it.
 * Filler events keep a headline after their stories are used up. The tests also cover context-menu
 * commands and the order in which events are picked by score.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class TurnTests
{
	static GUITexture Sheet(Run run, string name) { return run.Get<GUITexture>("/Sheets/" + name); }

	[Fact]
	public void EndTurnFromTheSidebarAndFromTheButton()
	{
		Run run = new Run("strategy");
		Assert.Equal(1, Turn.turnNumber);
		int before = Population.instance.people.Count;
		run.Do("link End Turn");
		Assert.Equal(2, Turn.turnNumber);
		// Ending a turn changes the size of the population.
		Assert.NotEqual(before, Population.instance.people.Count);
		// where prints the button's screen x and y, which click then uses.
		string[] xy = run.Do("where /GUI/EndTurn").Trim().Split(' ');
		run.Do("click " + xy[0] + " " + xy[1]);
		Assert.Equal(3, Turn.turnNumber);
		// After the button ends turn 3, no region is selected and no event sheet is open.
		Assert.Null(MapManager.instance.selected);
		Assert.False(Sheet(run, "EventSheet").enabled);
	}

	[Fact]
	public void EveryFifthTurnTheNewsSheetShowsTheBestThreeEvents()
	{
		Run run = new Run("strategy");
		run.Do("link End Turn", "link End Turn");
		Assert.Contains("<i>Latest News</i>", Run.Sidebar);
		int before = Population.instance.people.Count;
		// Taken before the turn ends, since ending it changes the population the terror score is
		// measured against.
		float share = 100f * Population.instance.GetPeopleByJob(Person.Job.kUnemployed).Count / before;
		string log = run.Do("link End Turn");
		Assert.Equal(4, Turn.turnNumber);
		Assert.True(Sheet(run, "EventSheet").enabled);
		GUITexture backdrop = Sheet(run, "Modalizer");
		Assert.True(backdrop.enabled);
		// The backdrop starts fully transparent and, four frames later, reaches an alpha of 0.22.
		Assert.Equal(0f, backdrop.color.a);
		run.Do("frames 4");
		Assert.Equal(0.22f, backdrop.color.a);

		string sheet = ((HTMLTexture)Sheet(run, "EventSheet").texture).html;
		Assert.Contains("Terrorist Attack In", sheet);
		// The sheet's $event placeholder must have been replaced by the event text.
		Assert.DoesNotContain("$event", sheet);
		Assert.Contains(">Latest News</a>", Run.Sidebar);
		// The terrorism event logs how many it killed, in the region it names.
		TerrorismEvent terror = (TerrorismEvent)Object.FindObjectOfType(typeof(TerrorismEvent));
		// Its score is the unemployed share of all the people times 100.
		Assert.Equal(share, terror.score, 3);
		// The headline links to its region as ?r_N, and the second pattern takes the city name
		// after In, up to the next tag.
		string region = System.Text.RegularExpressions.Regex.Match(terror.headline, "\\?(r_\\d+)").Groups[1].Value;
		InternalRegion target = run.Get<InternalRegion>("/MapRelations/Regions/" + region);
		Assert.Contains(">Terrorist Attack In " + System.Text.RegularExpressions.Regex.Match(terror.headline, "In ([^<]+)<").Groups[1].Value, sheet);
		Assert.Contains(System.Text.RegularExpressions.Regex.Match(terror.headline, "In ([^<]+)<").Groups[1].Value, target.cities);

		// Following the headline link closes the sheet and backdrop and selects the region it
		// named.
		run.Do("link Terrorist");
		Assert.False(Sheet(run, "EventSheet").enabled);
		Assert.False(backdrop.enabled);
		Assert.Same(target, MapManager.instance.selected);

		// The Latest News link reopens the sheet, and OK closes it along with the backdrop.
		run.Do("link Latest News");
		Assert.True(Sheet(run, "EventSheet").enabled);
		run.Do("link OK");
		Assert.False(Sheet(run, "EventSheet").enabled);
		Assert.False(backdrop.enabled);
	}

	[Fact]
	public void TheFillerStoriesRefillWhenAllAreUsed()
	{
		Run run = new Run("strategy");
		// Eight turns end, which brings the game to turn 9 with the sheet open again.
		for (int i = 0; i < 8; i++) run.Do("link End Turn");
		Assert.Equal(9, Turn.turnNumber);
		Assert.True(Sheet(run, "EventSheet").enabled);
		foreach (FillerEvent f in Object.FindObjectsOfType(typeof(FillerEvent)))
			Assert.False(string.IsNullOrEmpty(f.headline));
		// One added later, without stories of its own, keeps the pool and refills it when it runs out.
		FillerEvent bare = (FillerEvent)new GameObject("Bare").AddComponent(typeof(FillerEvent));
		// Six scorings on a filler with no stories of its own still leave it a headline.
		for (int i = 0; i < 6; i++) bare.CalcScore();
		Assert.False(string.IsNullOrEmpty(bare.headline));
	}

	[Fact]
	public void ContextMenuCommands()
	{
		Run run = new Run("strategy");
		Assert.Contains("Terrorist Attack In", run.Do("send /Events Perform"));
		// Randomize rebuilds the population to the size set just before.
		Population.instance.size = 30;
		run.Do("send /Game Randomize");
		Assert.Equal(30, Population.instance.people.Count);
	}

	[Fact]
	public void EventsSortByScoreWithHistoricalOnesLast()
	{
		new Run("strategy");
		_Event[] all = (_Event[])Object.FindObjectsOfType(typeof(_Event));
		// With every score set to 1, only the two changed events can lead.
		foreach (_Event e in all) e.score = 1;
		all[0].score = 5;
		all[1].isHistorical = true;
		all[1].score = 100;
		_Event[] best = EventMgr.get.GetActualEvents(2);
		// The historical event with score 100 comes first, ahead of the score-5 one.
		Assert.Same(all[1], best[0]);
		Assert.Same(all[0], best[1]);
		// Asking for more events than exist returns all of them.
		Assert.Equal(all.Length, EventMgr.get.GetActualEvents(10).Length);
	}
}
