/*
 * Plays real levels through the host's typed commands and the Board helper, checking power-ups,
 * the amulet, hints, tips and the options panel. Each test opens a level with LevelTests.Level and
 * drives it with Do clicks, waits and toggles. Results are read back from MainGameScript getters,
 * label text, object layers, whether jewels still exist, and files under SaveDir. Where Player or
 * Stock are used, they write the player and build files before the level opens.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelHelperTests : GameTest
{
	[Fact]
	public void ChargedPowerUpFillsFromItsColourThenClearsABlock()
	{
		MainGameScript g = LevelTests.Level(1, false);
		// A power-up that is not charged ignores the click and leaves no type selected.
		Do("click thePu1");
		Assert.Equal(powerups.puType.none, g.getPuType());
		// Up to 300 moves are played until the pu1 meter reads 18, after which a click selects it.
		Board.PlayUntil(() => g.getPu1() == 18, 300);
		Board.WaitSettled();
		// Layer 0 marks the charged power-up and layer 2 the spent one, and the test uses the
		// layer as the ready sign.
		Assert.Equal(0, g.thePu1.gameObject.layer);
		Do("click thePu1");
		Assert.Equal(powerups.puType.pu1, g.getPuType());
		jewel[] block = { Board.At(1, 4), Board.At(2, 5), Board.At(3, 6), Board.At(1, 6) };
		Board.Click(2, 5);
		Assert.Equal(powerups.puType.none, g.getPuType());
		Do("wait 2");
		Assert.All(block, j => Assert.False(j));
		Assert.True(g.getPu1() < 18);
		Assert.Equal(2, g.thePu1.gameObject.layer);
	}

	[Fact]
	public void StockedPowerUpsComeFromTheBuildFileAndAreUsedOnAJewel()
	{
		Player("Ann");
		Stock(1, 0, 2);
		MainGameScript g = LevelTests.Level(1, false);
		// Stock(1, 0, 2) shows as "1" and "2", and pu3, with none in stock, is hidden and ignores
		// clicks.
		Assert.Equal(("1", "2"), (g.txtpu2.text, g.txtpu4.text));
		Assert.False(g.thePu3.renderer.enabled);
		Do("click thePu3");
		Assert.Equal(powerups.puType.none, g.getPuType());
		Do("click thePu2");
		Assert.Equal(powerups.puType.pu2, g.getPuType());
		// With pu2 selected, clicking pu4 neither switches the choice nor spends one, so its label
		// stays "2".
		Do("click thePu4");
		Assert.Equal(powerups.puType.pu2, g.getPuType());
		Assert.Equal("2", g.txtpu4.text);
		// The eleven jewels of row 5 are captured before pu2 is used on (3, 5), so that afterwards
		// they can be checked as destroyed.
		jewel[] row = Enumerable.Range(0, 11).Select(x => Board.At(x, 5)).ToArray();
		Board.Click(3, 5);
		Do("wait 3");
		Assert.All(row, j => Assert.False(j));
		Assert.Equal("0", g.txtpu2.text);
		Assert.False(g.thePu2.renderer.enabled);
	}

	[Fact]
	public void RowAndColumnPowerUpClearsBothLinesAndTheChosenTileOnce()
	{
		Stock(0, 1, 0);
		MainGameScript g = LevelTests.Level(0, true);
		// This is row 9 plus column 0, so the jewel at (0, 9) appears twice, and its tile must end
		// blue with the blue count at "1".
		jewel[] cross = Enumerable.Range(0, 11).Select(i => Board.At(i, 9)).Concat(Enumerable.Range(0, 11).Select(i => Board.At(0, i))).ToArray();
		Do("click thePu3");
		Board.Click(0, 9);
		WaitUntil(() => cross.All(j => !j), 3);
		Assert.All(cross, j => Assert.False(j));
		Assert.Equal(tile.tileType.blue, g.getBoard()[0, 9].getTileType());
		Assert.Equal(("1", ""), (g.txtbluecnt.text, g.txtredcnt.text));
	}

	[Fact]
	public void FullAmuletFiresMissilesThenRefillsAsItStarted()
	{
		MainGameScript g = LevelTests.Level(1, false);
		Assert.Equal(12, g.getAmuletCnt());
		Do("click theAmulet");
		Assert.Equal(12, g.getAmuletCnt());
		// From the starting 12, 36 more fill the amulet to 48, where it shows layer 0 and its full
		// effect.
		for (int i = 0; i < 36; i++) g.addAmuletCnt();
		Assert.Equal(0, g.theAmulet.gameObject.layer);
		Assert.True(g.amulet_fxFull.IsAlive(true));
		Do("click theAmulet");
		Assert.True(g.getPuLock());
		Assert.Equal(0, g.getAmuletCnt());
		var missiles = new System.Collections.Generic.HashSet<GameObject>();
		// Eight seconds are sampled every 0.1 s, and the HashSet counts each missile clone once
		// even when it is seen in several samples.
		for (int i = 0; i < 80; i++)
		{
			Do("wait 0.1");
			missiles.UnionWith(Engine.Objects.Where(o => o.name == "amulet_fxbase(Clone)"));
		}
		Assert.Equal(24, missiles.Count);
		Assert.False(g.getPuLock());
		// The refill must reach at least the starting 12 but stay below the 48 that filled it.
		Assert.InRange(g.getAmuletCnt(), 12, 47);
		Assert.Equal(2, g.theAmulet.gameObject.layer);
	}

	[Fact]
	public void HintPointsAtAMoveAfterFifteenIdleSeconds()
	{
		MainGameScript g = LevelTests.Level(1, false);
		Vector3 start = g.hintJewel.transform.position;
		Do("wait 24");
		Assert.Equal(start, g.hintJewel.transform.position);
		WaitUntil(() => g.hintJewel.transform.position != start, 20);
		Vector3 p = g.hintJewel.transform.position;
		// The hint must end within 2.5 units of a jewel, checked as a squared distance under 6.25.
		Assert.Contains(Engine.Objects, o => o.GetComponent<jewel>() && (o.transform.position - p).sqrMagnitude < 2.5f * 2.5f);
	}

	[Fact]
	public void WithoutMovesThePowerUpIsPointedAtThenTheBoardIsReshuffled()
	{
		Player("Ann");
		Stock(1, 0, 0);
		// Level 2 is loaded from the testdata folder instead of data.
		Application.dataPath = Path.Combine(System.AppContext.BaseDirectory, "testdata");
		MainGameScript g = LevelTests.Level(2, true);
		WaitUntil(() => g.hintJewel.transform.position == new Vector3(-18.6f, -33, -3), 50);
		Assert.Equal(new Vector3(-18.6f, -33, -3), g.hintJewel.transform.position);
		Do("wait 2");
		Do("click thePu2");
		Board.Click(4, 10);
		WaitUntil(() => g.txtnomore.transform.position == new Vector3(0, 0, -4), 60);
		Assert.Equal(new Vector3(0, 0, -4), g.txtnomore.transform.position);
		jewel item = Board.At(5, 10);
		Do("wait 4");
		Assert.Equal(new Vector3(0, -70, -4), g.txtnomore.transform.position);
		// Object.Equals is reference equality, so the very same jewel must still stand at (5, 10).
		Assert.Equal(item, Board.At(5, 10));
		Board.WaitSettled();
		Assert.True(Board.Settled());
	}

	[Fact]
	public void TipsShowOncePerPlayerAndHideHintsTurnsThemOff()
	{
		MainGameScript g = LevelTests.Level(1, false);
		Assert.Equal("Match 3 or more items on the board.", g.tut.descr.text);
		Do("click tutclose");
		Assert.Equal("Clear all the blue tiles by creating matches on top of the tiles.", g.tut.descr.text);
		Do("wait 1.6");
		Assert.StartsWith("1\n1\n", Saved("hintAnn.dat"));
		Do("toggle tut.chkHint");
		// The fifth line of prefs.dat must read 0 once the hint checkbox is toggled.
		Assert.Equal("0", Saved("prefs.dat").Split('\n')[4]);
		g = LevelTests.Level(1, false);
		Assert.Equal("", g.tut.descr.text);
		// A new player gets no tip either, so turning hints off holds across players.
		Player("Bob");
		Open("lvl01");
		Do("wait 8");
		Assert.Equal("", Root<MainGameScript>().tut.descr.text);
	}

	[Fact]
	public void OptionsPauseTheLevelAndExitAsksFirst()
	{
		MainGameScript g = LevelTests.Level(1, false);
		Do("click btnOptions");
		Do("wait 1.7");
		Assert.True(g.getIsPaused());
		float left = g.getTimeLeft();
		Vector3 panel = g.theOptions.transform.position;
		Do("wait 3");
		Assert.Equal(left, g.getTimeLeft());
		Board.Click(2, 2);
		Assert.False(g.getIsFirstChoosed());
		Do("click theOptions.btnExit");
		confirm c = Scenes.Find<confirm>("confirm");
		Assert.Equal(("Game has been saved", "Exit to main menu?"), (c.title.text, c.descr.text));
		Do("click confirm.btnNo");
		// Declining must move the confirm box back to y 55.
		Assert.Equal(55f, c.transform.position.y, 3);
		Do("click theOptions.btnOK");
		Do("wait 3");
		Assert.False(g.getIsPaused());
		Assert.True(g.getTimeLeft() < left);
		Do("click btnOptions");
		Do("wait 1.7");
		Do("click theOptions.btnExit");
		Do("click confirm.btnYes");
		Do("wait 0.1");
		// Yes must reach the title scene within a tenth of a second.
		Assert.Equal("title", Scenes.Current);
	}
}
