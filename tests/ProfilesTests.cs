/*
 * Exercises the save slots of Profiles and PlayerProfile against the test's own PlayerPrefs file.
 * NewRun is used to drop everything except what was written. The same slot objects are read after
 * NewRun, and their values must match what Flush wrote before it.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Save slots kept in PlayerPrefs.
/// </summary>
public class ProfilesTests : EngineTest
{
	[Fact]
	public void ASlotsProgressIsKeptAcrossRuns()
	{
		PlayerProfile profile = Profiles.PROFILE2;
		profile.incCurrentLevel();
		profile.setCurrentLevelname("Tutorial01");
		profile.incPlayTime(75f);
		profile.incDeaths();
		profile.incCheatsUsed();
		// Flush writes the slot to PlayerPrefs before the simulated restart.
		profile.Flush();

		NewRun();

		Assert.Equal(1, profile.getCurrentLevel());
		Assert.Equal("Tutorial01", profile.getCurrentLevelname());
		Assert.Equal(75f, profile.getPlayTime());
		Assert.Equal(1, profile.getDeaths());
		Assert.Equal(1, profile.getCheatsUsed());
		// The other slots keep their defaults: Tutorial00 and no deaths.
		Assert.Equal("Tutorial00", Profiles.PROFILE1.getCurrentLevelname());
		Assert.Equal(0, Profiles.PROFILE1.getDeaths());
	}

	[Fact]
	public void TheActiveSlotIsTheProfilesObjectsElseTheFallback()
	{
		// Without a Profiles object in the scene, setAcitve has no effect and FALLBACK stays
		// active.
		Profiles.setAcitve(Profiles.PROFILE3);
		Assert.Same(Profiles.FALLBACK, Profiles.getActive());

		Scenes.Profiles();
		Host.Step();
		// After the Profiles object's first frame the fallback is still active, until a slot is
		// chosen.
		Assert.Same(Profiles.FALLBACK, Profiles.getActive());
		Profiles.setAcitve(Profiles.PROFILE3);
		Assert.Same(Profiles.PROFILE3, Profiles.getActive());
	}

	[Fact]
	public void ProgressRoundsUpAndTheEndingCountsAsFull()
	{
		PlayerProfile profile = Profiles.PROFILE1;
		Assert.Equal("0%", profile.getProgressString());
		// One level already shows 4%, and naming the ending sets the level to NUMBER_OF_LEVELS, so
		// the string reads 100%.
		profile.incCurrentLevel();
		Assert.Equal("4%", profile.getProgressString());
		profile.setCurrentLevelname("Ending");
		Assert.Equal(PlayerProfile.NUMBER_OF_LEVELS, profile.getCurrentLevel());
		Assert.Equal("100%", profile.getProgressString());
	}

	[Fact]
	public void PlayTimeShowsADashSecondsOrHoursAndMinutes()
	{
		PlayerProfile profile = Profiles.PROFILE1;
		// Under a second shows a dash. 30.5 seconds shows seconds with one decimal, and 3725.5
		// seconds, which is 1 h 2 min, shows as 01:02.
		profile.incPlayTime(0.5f);
		Assert.Equal("-", profile.getPlayTimeString());
		profile.incPlayTime(30f);
		Assert.Equal("30.5", profile.getPlayTimeString());
		profile.incPlayTime(3695f);
		Assert.Equal("01:02", profile.getPlayTimeString());
	}

	[Fact]
	public void ClearEmptiesTheSlotOnDisk()
	{
		PlayerProfile profile = Profiles.PROFILE1;
		profile.incCurrentLevel();
		profile.setCurrentLevelname("Tutorial01");
		profile.incPlayTime(10f);
		profile.incDeaths();
		profile.incCheatsUsed();
		profile.Flush();
		// Clear follows a Flush, so it must also wipe what is on disk, as the reads after NewRun
		// show.
		profile.Clear();

		NewRun();

		Assert.Equal(0, profile.getCurrentLevel());
		Assert.Equal("Tutorial00", profile.getCurrentLevelname());
		Assert.Equal("-", profile.getPlayTimeString());
		Assert.Equal(0, profile.getDeaths());
		Assert.Equal(0, profile.getCheatsUsed());
	}
}
