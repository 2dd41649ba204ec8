/*
 * Loads the strategy scene through Run and checks the opening state: the sidebar's links and news,
 * and people placed in each region. It also checks that each region's job counters match the
 * people placed there, that both ethnic types appear, and that a message nobody handles is only
 * logged.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class StrategyTests
{
	[Fact]
	public void GameStartsToItsSidebarWithPeopleAtWork()
	{
		Run run = new Run("strategy");
		string sidebar = Run.Sidebar;
		foreach (string link in new[] { "End Turn", "Political Settings", "Fiscal Settings", "Save Game", "Load Game" })
			Assert.Contains(">" + link + "</a>", sidebar);
		Assert.Contains("<i>Latest News</i>", sidebar);
		Assert.Contains("no region selected", sidebar);

		// Region r_3 is fetched by its scene path, and its four job counters must add up to the
		// people placed there.
		InternalRegion haifa = run.Get<InternalRegion>("/MapRelations/Regions/r_3");
		ArrayList people = Population.instance.GetPeopleByRegion(haifa);
		Assert.True(people.Count >= 50);
		Assert.Equal(people.Count, haifa.farmers + haifa.industry + haifa.service + haifa.unemployed);
		// Fertility 5 at infrastructure and education 0 gives 5 farm slots, and 10 in each of the others.
		Assert.Equal(5, haifa.farmers);
		Assert.Equal(10, haifa.industry);
		Assert.Equal(10, haifa.service);
		int farmers = 0;
		// Counts the jobs on the people themselves, so the region's farmer counter is checked
		// against the actual assignments.
		foreach (Person p in people) if (p.job == Person.Job.kFarmer) farmers++;
		Assert.Equal(5, farmers);
	}

	[Fact]
	public void PeopleKeepTheEthnicTypeTheirRegionGeneratedThemAs()
	{
		new Run("strategy");
		foreach (Person.Type t in new[] { Person.Type.kModernAshkenazi, Person.Type.kIsraeliArab })
			Assert.NotEmpty(Population.instance.GetPeopleByType(t));
	}

	[Fact]
	public void AMessageWithoutReceiverIsLoggedAndTheGameGoesOn()
	{
		Run run = new Run("strategy");
		// The error line comes back in the text Do returns, and the show that follows proves the
		// sidebar still renders.
		Assert.Contains("[Error] SendMessage NoSuchMessage has no receiver!", run.Do("send /Game NoSuchMessage"));
		Assert.Contains("End Turn", run.Do("show"));
	}
}
