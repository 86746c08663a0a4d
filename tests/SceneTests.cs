/*
 * Checks the intro, ending and mansion scenes by opening each one, stepping time with "wait" and
 * "click" commands, and reading its text, positions, volumes, save files and the scene that
 * follows. Subtitle and cheer checks depend on each line staying on screen at set times, so the
 * waits are tuned to those times.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class IntroTests : GameTest
{
	[Fact]
	public void IntroSubtitlesRunInOrderThenTitleWithMusicRestored()
	{
		SaveOptions(0.4f, 0.4f, 0);
		Open("intro");
		introScript intro = Root<introScript>();
		List<string> subs = new List<string>();
		// The loop samples every half second until the scene changes; the cap of 100 ends it even
		// if the intro never finishes.
		while (Scenes.Current == "intro" && subs.Count < 100)
		{
			Do("wait 0.5");
			// A subtitle is recorded only when it differs from the last one, so a line shown
			// across many samples counts once.
			if (Scenes.Current == "intro" && intro.subs.text != "" && (subs.Count == 0 || subs[subs.Count - 1] != intro.subs.text)) subs.Add(intro.subs.text);
		}
		Assert.Equal(8, subs.Count);
		Assert.StartsWith("At the beginning of the seventh century", subs[0]);
		Assert.StartsWith("However, after centuries of chaos and civil wars", subs[7]);
		Assert.Equal("title", Scenes.Current);
		// Leaving the intro puts bgm1 back to the saved music level of 0.4.
		Assert.Equal(0.4f, soundmanager.Instance.bgm1.volume, 3);
	}

	[Fact]
	public void SkipWorksOnlyAfterTheOpeningTransition()
	{
		SaveOptions(0.4f, 0.4f, 0);
		Open("intro");
		introScript intro = Root<introScript>();
		Do("wait 1");
		// At one second the opening transition is still running, so this skip must be ignored.
		Do("click skip");
		Do("wait 2");
		Assert.Equal("intro", Scenes.Current);
		Assert.True(intro.scene1.isPlaying);
		// During the intro bgm1 plays at half the saved level: 0.4 / 2 = 0.2.
		Assert.Equal(0.2f, soundmanager.Instance.bgm1.volume, 3);
		Do("click skip");
		Assert.False(intro.scene1.isPlaying);
		Assert.Equal(0.4f, soundmanager.Instance.bgm1.volume, 3);
		Do("wait 1.5");
		Assert.Equal("title", Scenes.Current);
	}
}

public class EndingTests : GameTest
{
	[Fact]
	public void CheersAlternateThenEndTextFadesInAndButtonGoesToTitle()
	{
		Open("ending");
		endScript end = Root<endScript>();
		string[] cheers = { "We Love The Emperor!", "Long Live The Emperor!", "We Love The Emperor!", "Long Live The Emperor!" };
		// The first cheer appears by 2.6 seconds; after that each one is sampled 3 seconds later.
		Do("wait 2.6");
		foreach (string cheer in cheers)
		{
			Assert.Equal(cheer, end.subs.text);
			Do("wait 3");
		}
		Assert.Equal("", end.subs.text);
		// The end text is still faint once the cheers stop and has fully faded in two seconds
		// later.
		Assert.True(end.endText.color.a < 0.5f);
		Do("wait 2");
		Assert.Equal(1f, end.endText.color.a, 3);
		Do("click skip");
		Do("wait 1.5");
		Assert.Equal("title", Scenes.Current);
	}
}

public class MansionTests : GameTest
{
	[Fact]
	public void OkBuildsTheFirstBuildingAndPaysForIt()
	{
		fs f = Player("Ann", 120);
		Open("mansion");
		buildScript b = Root<buildScript>();
		Do("wait 0.1");
		Assert.Equal("120", b.txtCoins.text);
		Assert.Equal("Price 50", b.txtPrice.text);
		Do("click btnOk");
		Do("wait 0.1");
		// The fourth line of the building file, index 3, is set to "1" for the first building.
		Assert.Equal("1", File.ReadAllLines(Path.Combine(SaveDir, "buildAnn.dat"))[3]);
		Assert.Equal(70, f.getCoin());
		Assert.Equal("70", b.txtCoins.text);
		// Paying 50 of 120 coins leaves 70, and the price for the next building rises to 100.
		Assert.Equal("Price 100", b.txtPrice.text);
		Assert.Equal(0, b.btnOk.gameObject.layer);
	}

	[Fact]
	public void ShortOfCoinsOkBuildsNothing()
	{
		fs f = Player("Ann", 30);
		Open("mansion");
		Do("wait 0.1");
		Do("click btnOk");
		Do("wait 0.1");
		Assert.Equal("Not enough coins.", Root<buildScript>().txtInfo.text);
		// With 30 coins, fewer than the price of 50, no building file is written at all.
		Assert.False(File.Exists(Path.Combine(SaveDir, "buildAnn.dat")));
		Assert.Equal(30, f.getCoin());
	}

	[Fact]
	public void NoClosesTheOfferAndExitGoesToMap()
	{
		Player("Ann", 120);
		Open("mansion");
		buildScript b = Root<buildScript>();
		Do("wait 0.1");
		Do("click btnNo");
		Do("wait 1");
		// "No" moves the offer up to y = 70 and puts its OK button on layer 2.
		Assert.Equal(70f, b.offer.transform.position.y, 3);
		Assert.Equal(2, b.btnOk.gameObject.layer);
		Do("click btnExit");
		Do("wait 1.5");
		Assert.Equal("map", Scenes.Current);
	}
}
