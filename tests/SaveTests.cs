/*
 * Checks saving and loading a game against a private copy of the game's data folder. The
 * constructor copies every file under Application.dataPath into a new temp folder and points
 * dataPath there. Dispose, which xUnit calls after each test, clears dataPath and deletes the
 * copy, so saves never reach the first folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : IDisposable
{
	/// <summary>
	/// The Guid in the name keeps each test's copy apart from the others.
	/// </summary>
	readonly string folder = Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid());

	public SaveTests()
	{
		Directory.CreateDirectory(folder);
		foreach (string f in Directory.GetFiles(Application.dataPath, "*", SearchOption.AllDirectories))
		{
			// Keeps each file's path relative to dataPath, so the copied tree has the same shape.
			string to = Path.Combine(folder, Path.GetRelativePath(Application.dataPath, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		Application.dataPath = folder;
	}

	public void Dispose()
	{
		Application.dataPath = null;
		Directory.Delete(folder, true);
	}

	[Fact]
	public void ALoadedGameIsTheSavedOneInThisSceneAndInANewOne()
	{
		Run run = new Run("strategy");
		run.Do("where /landscape/Regions/r_3");
		// Selects r_3, upgrades it, sets occupation to level 4, ends two turns and saves, so the
		// saved game stands at turn 3 with infrastructure 1.
		run.Do("click 99 384", "link Upgrade", "link Political Settings", "link Change Occupation", "link Level 4", "link OK",
			"link End Turn", "link End Turn", "link OK", "link Save Game");
		InternalRegion haifa = run.Get<InternalRegion>("/MapRelations/Regions/r_3");
		// This is changed after the save, so the load must set it back to 0.
		run.Get<InternalFaction>("/Factions/Shas").playerStanding = 0.75f;
		// The save file reads back through Store.Thaw as a Hashtable.
		Assert.IsType<System.Collections.Hashtable>(Store.Thaw(File.OpenRead(Path.Combine(folder, "saveGame.isv"))));
		int people = Population.instance.people.Count;
		string total = "<th>Total</th><th>" + (haifa.farmers + haifa.industry + haifa.service + haifa.unemployed) + "</th>";
		Person first = (Person)Population.instance.people[0];

		// Two more turns and two upgrades follow, and the load must undo them all.
		run.Do("link End Turn", "link End Turn", "link Upgrade", "send /MapRelations/Regions/r_3 UpgradeEducation", "link Load Game");
		Assert.Equal(3, Turn.turnNumber);
		Assert.Equal(1, haifa.infrastructure);
		Assert.Equal(0, haifa.education);
		Assert.Contains("<th>Infrastructure</th><td>1</td>", Run.Sidebar);
		Assert.Contains(total, Run.Sidebar);
		Assert.Equal(people, Population.instance.people.Count);
		Assert.Equal(people, Population.instance.size);
		Person loaded = (Person)Population.instance.people[0];
		// The loaded people are new objects, but their home and faction point at the same scene
		// objects as before.
		Assert.NotSame(first, loaded);
		Assert.Same(first.home, loaded.home);
		Assert.Same(first.faction, loaded.faction);
		Assert.Equal(first.type, loaded.type);
		Assert.Equal(first.job, loaded.job);
		Assert.Equal(first.opinion.milPeace, loaded.opinion.milPeace);
		Assert.Equal(PoliticalLevel.Max, PoliticalSettings.instance.occupation);
		Assert.Equal(PoliticalLevel.Max, PoliticalSettings.lastTurn.occupation);
		Assert.Equal(0f, run.Get<InternalFaction>("/Factions/Shas").playerStanding);

		// A new Run has nothing selected, and loading there restores the turn, the selection, the
		// region state and the people.
		Run next = new Run("strategy");
		Assert.Null(MapManager.instance.selected);
		next.Do("link Load Game");
		Assert.Equal(3, Turn.turnNumber);
		Assert.Equal("r_3", MapManager.instance.selected.name);
		Assert.Equal(1, next.Get<InternalRegion>("/MapRelations/Regions/r_3").infrastructure);
		Assert.Contains(total, Run.Sidebar);
		Assert.Equal(people, Population.instance.people.Count);
	}

	[Fact]
	public void LoadingWithoutASaveOrFromAnotherFileLogsAndChangesNothing()
	{
		Run run = new Run("strategy");
		// With no save file the load logs FileNotFoundException. With a file that is not a
		// property list it logs FormatException, the turn reached by End Turn, 2, stays, and End
		// Turn is still shown.
		Assert.Contains("[Error] FileNotFoundException", run.Do("link Load Game"));
		File.WriteAllText(Path.Combine(folder, "saveGame.isv"), "<html>not a plist</html>");
		run.Do("link End Turn");
		Assert.Contains("[Error] FormatException: Not a property list", run.Do("link Load Game"));
		Assert.Equal(2, Turn.turnNumber);
		Assert.Contains("End Turn", run.Do("show"));
	}
}
