/*
 * Checks the world map scene: the saved stats, stage sprites and flag, the cutscenes that start at
 * fixed building counts, and the buttons that lead to other scenes. Each test first seeds a player
 * and, where it needs one, the cutscene keys in PlayerPrefs. Map opens the scene and waits, and
 * ButtonsClickable reports whether any cutscene or dialog is still blocking the three main
 * buttons.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
	static void Buildings(fs f, int count)
	{
		// getBuild loads the current building state first, so saveBuild writes the whole set back
		// with the first count entries set to 1.
		f.getBuild();
		for (int i = 0; i < count; i++) f.setBuilding(i, 1);
		f.saveBuild();
	}

	static MapGameScript Map(float wait)
	{
		Open("map");
		Do("wait " + wait);
		return Root<MapGameScript>();
	}

	static bool ButtonsClickable(MapGameScript m)
	{
		// True only when none of the three buttons is on layer 2, the layer that blocks clicks.
		return new[] { m.btnPlay, m.btnCastle, m.btnOptions }.All(b => b.gameObject.layer != 2);
	}

	[Fact]
	public void ShowsTheSavedStatsStagesAndFlag()
	{
		Player("Ann", 37, 4, 1200);
		// Marking cutscene1 as seen keeps the first cutscene from covering the map.
		PlayerPrefs.SetString("cutscene1", "1");
		MapGameScript m = Map(4f);
		// The save holds level 4, and the map shows the next level, 5.
		Assert.Equal(("Level 5", "Score 1200", "37"), (m.txtLevel.text, m.txtScore.text, m.txtCoin.text));
		Assert.Equal("theSprite_clear", m.lvl5.theSprite.CurrentSprite.name);
		Assert.Equal("theSprite", m.lvl6.theSprite.CurrentSprite.name);
		// The flag sits at a fixed offset from the current stage marker, here lvl5.
		Assert.Equal(m.lvl5.transform.position + new Vector3(2.7f, 1.5f, -1), m.bendera.transform.position);
		// 55 live "map_fx" particle clones are expected once the map has loaded.
		Assert.Equal(55, Engine.Objects.Count(o => o.name == "map_fx(Clone)" && o.GetComponent<ParticleSystem>().IsAlive(true)));
		Assert.True(ButtonsClickable(m));
	}

	[Fact]
	public void FirstCutsceneIsClickedThroughBeforeTheButtonsWork()
	{
		Player("Ann");
		MapGameScript m = Map(3.3f);
		Assert.Equal("Greetings Your Majesty!", m.thetext.Text);
		Assert.Equal(new Vector3(-32, -16, -2), m.pejabat.transform.position);
		// The key is set to "1" as soon as the cutscene starts, not when it ends.
		Assert.Equal("1", PlayerPrefs.GetString("cutscene1"));
		Do("click textbox");
		Assert.False(ButtonsClickable(m));
		List<string> lines = new List<string>();
		// Each pass waits until the text box can take clicks, records its line and clicks on, so
		// six passes collect the whole dialogue in order.
		for (int step = 0; step < 6; step++)
		{
			WaitUntil(() => m.textbox.gameObject.layer != 2, 5);
			lines.Add(m.thetext.Text);
			Do("click textbox");
		}
		Assert.Equal(new[] { "Greetings Your Majesty!",
			"Li Jing, your humble servant has come to report about the empire's agriculture situations.",
			"Currently, many farmers are still living under poverty and are unable to properly cultivate their farms.",
			"Then we must do whatever we can to improve their lives.",
			"Good food and joyful society will be the foundation of the empire!",
			"I will personally see that they have everything they need." }, lines);
		Assert.False(ButtonsClickable(m));
		// After the last line the buttons stay blocked until the emperor has moved to his final
		// place.
		Do("wait 1.2");
		Assert.Equal(new Vector3(70, -16, -2), m.emperor.transform.position);
		Assert.True(ButtonsClickable(m));
	}

	[Theory]
	[InlineData(9, "cutscene2", "Long live The Emperor!")]
	[InlineData(15, "cutscene3", "Long live The Emperor!")]
	[InlineData(18, "cutscene4", "Greetings Your Majesty! ")]
	[InlineData(21, "cutscene5", "Long live The Emperor!")]
	public void LaterCutscenesPlayAtTheirBuildingCount(int built, string key, string firstLine)
	{
		Buildings(Player("Ann"), built);
		MapGameScript m = Map(3.3f);
		Assert.Equal(firstLine, m.thetext.Text);
		Assert.Equal("1", PlayerPrefs.GetString(key));
		Assert.False(ButtonsClickable(m));
	}

	[Fact]
	public void NoCutsceneWhenSeenOrOffMilestone()
	{
		// Three buildings is not one of the counts in the cases above, so no cutscene plays and
		// the text stays empty.
		Buildings(Player("Ann"), 3);
		MapGameScript m = Map(0.2f);
		Assert.Equal("", m.thetext.Text);
		Assert.True(ButtonsClickable(m));
	}

	[Fact]
	public void PlayLoadsTheLevelAndCastleTheMansion()
	{
		Player("Ann");
		PlayerPrefs.SetString("cutscene1", "1");
		MapGameScript m = Map(0.2f);
		Do("click btnPlay");
		Assert.False(ButtonsClickable(m));
		Do("wait 1.5");
		Assert.Equal("lvl01", Scenes.Current);
		m = Map(0.2f);
		Do("click btnCastle");
		// The castle button records "map" as the screen to return to before the mansion loads.
		Assert.Equal("map", PlayerPrefs.GetString("prevscreen"));
		Assert.False(ButtonsClickable(m));
		Do("wait 1.5");
		Assert.Equal("mansion", Scenes.Current);
	}

	[Fact]
	public void OptionsMuteTheMapUntilOk()
	{
		SaveOptions(0.4f, 0.4f, 0);
		Player("Ann");
		PlayerPrefs.SetString("cutscene1", "1");
		MapGameScript m = Map(0.2f);
		Do("click btnOptions");
		Assert.False(ButtonsClickable(m));
		// Opening options sets the music and click sound to 0 while the dialog is shown.
		Assert.Equal(0f, soundmanager.Instance.titlebgm.volume);
		Assert.Equal(0f, soundmanager.Instance.button_click.volume);
		Do("wait 1.7");
		Do("click theOptions.btnOK");
		// After OK the title music is 0.75 times the saved music level: 0.75 × 0.4 = 0.3.
		Assert.Equal(0.3f, soundmanager.Instance.titlebgm.volume, 3);
		Do("wait 1.2");
		Assert.True(ButtonsClickable(m));
	}
}
