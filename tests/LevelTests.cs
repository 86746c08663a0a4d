/*
 * Drives the level scene end to end through the shared GameTest helpers: each test seeds a save,
 * opens the level with Level, acts through Board and Do commands, then checks the labels, board
 * cells, banner text and the files written on leaving. Level and Result do the waiting a test
 * needs before it can act or read the result panel. Layer 2 stands for "not clickable" throughout.
 * The save files checked here hold three lines in the order level, coins, score.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	/// <summary>A saved player at the given level (the save holds level-1), then the level scene up to open input.</summary>
	internal static MainGameScript Level(int level, bool testData, int coins = 0, int score = 0)
	{
		// The level argument minus one goes into the save, so Level(31, ...) stores 30 and the
		// scene is expected to show "Level 31".
		Player("Ann", coins, level - 1, score);
		// With testData the scene reads its layout and settings from the testdata folder beside
		// the test binaries instead of the normal data path.
		if (testData) Application.dataPath = Path.Combine(AppContext.BaseDirectory, "testdata");
		Open("lvl01");
		// The eight-second wait lets the opening transition and banner pass; WaitSettled then
		// waits until no jewels are still falling.
		Do("wait 8");
		Board.WaitSettled();
		return Root<MainGameScript>();
	}

	/// <summary>Waits for the result panel to count up and its close button to take clicks.</summary>
	internal static void Result(MainGameScript g)
	{
		// Both conditions are needed: the result text fills in first, and the close button leaves
		// layer 2 only once the count-up ends, so clicking earlier would be ignored.
		WaitUntil(() => g.taskwindow.txtResult.text != "" && g.taskwindow.btnClose.gameObject.layer != 2, 40);
	}

	/// <summary>
	/// Takes the last effect whose text is non-empty, so the newest banner wins. It returns null if
	/// there is none; the Unity bool check on e also skips destroyed components.
	/// </summary>
	internal static string Banner() { return Engine.Objects.Select(o => o.GetComponent<EffectManager>()).LastOrDefault(e => e && e.Text != "")?.Text; }

	[Fact]
	public void LevelStartsFromItsFilesAndSettings()
	{
		MainGameScript g = Level(31, false, 0, 1200);
		Assert.Equal(("Level 31", "1200", "8", "3"), (g.txtLevel.text, g.txtScore.text, g.txtbluecnt.text, g.txtredcnt.text));
		Assert.Equal(g.lvlSetting.getItemWin().ToString(), g.txtItemCnt.text);
		// The expected time is 6.1 minutes, that is 366 seconds, compared to zero decimal places.
		Assert.Equal(6.1f * 60, g.getTimeLeft(), 0);
		// The banner text has two spaces between the word and the number, and the assertion keeps
		// them.
		Assert.Equal("Level  31", Banner());
		Assert.Equal(jewel.jewelVariant.stone, Board.At(3, 7).getVariant());
		Assert.Equal(jewel.jewelVariant.frozen, Board.At(8, 2).getVariant());
		Assert.Equal(1, g.getPu1Jewelno());
		Assert.Equal(("1", "1", "1"), (g.txtpu2.text, g.txtpu3.text, g.txtpu4.text));
		Assert.True(Board.Settled());
		Assert.False(Board.AnyRun());
		Assert.False(g.getLockJewel());
	}

	[Fact]
	public void SwapThatMakesARunClearsScoresAndRefills()
	{
		MainGameScript g = Level(1, false, 0, 100);
		var swap = Board.FindSwap(runLength: 3).Value;
		Board.Drag(swap.Item1, swap.Item2);
		Do("wait 0.4");
		// The score starts at 100, so at least 115 means the clear plus any cascade added 15 or
		// more; an exact value is not used because refills are random.
		Assert.True(g.getScoreTotal() >= 115);
		Assert.Equal(g.getScoreTotal().ToString(), g.txtScore.text);
		// A floating "+5" text must appear for the clear, separate from the score label.
		Assert.Contains(Engine.Objects, o => o.GetComponent<tk2dTextMesh>()?.text == "+5");
		Board.WaitSettled();
		Assert.True(Board.Settled());
	}

	[Fact]
	public void SwapWithoutARunOrNotBesideGoesBack()
	{
		Level(1, false);
		var swap = Board.FindSwap(wantRun: false).Value;
		jewel a = Board.At(swap.Item1.Item1, swap.Item1.Item2);
		Board.Drag(swap.Item1, swap.Item2);
		Do("wait 1");
		Assert.Equal(a, Board.At(swap.Item1.Item1, swap.Item1.Item2));
		// A jewel that swapped back rests one unit in front of its tile on z (offset -1).
		Assert.Equal(a.getTile().transform.position + new Vector3(0, 0, -1), a.transform.position);
		Board.WaitSettled();
		jewel b = Board.At(0, 0), far = Board.At(1, 1);
		// Cells (0,0) and (1,1) are diagonal, not side by side, so the drag must leave both jewels
		// in place and the tile idle.
		Board.Drag((0, 0), (1, 1));
		Do("wait 1");
		Assert.Equal((b, far), (Board.At(0, 0), Board.At(1, 1)));
		Assert.Equal(tile.tileStatus.idle, b.getTile().getStatus());
	}

	[Fact]
	public void FourOfAColourScoreDoubleFillTheAmuletAndClearTiles()
	{
		MainGameScript g = Level(0, true);
		// The test data starts with four blue tiles and one red tile.
		Assert.Equal(("4", "1"), (g.txtbluecnt.text, g.txtredcnt.text));
		Board.Drag((1, 9), (1, 10));
		Do("wait 0.4");
		// The test data sets up a single four-jewel run here, and it must score 40.
		Assert.Equal(40, g.getScoreTotal());
		// Clearing the last red tile leaves its counter empty and shows the red check mark.
		Assert.Equal(("1", ""), (g.txtbluecnt.text, g.txtredcnt.text));
		Assert.True(g.redchk.renderer.enabled);
		Assert.Equal(tile.tileType.blue, g.getBoard()[0, 9].getTileType());
		Assert.Equal(tile.tileType.white, g.getBoard()[1, 9].getTileType());
		Do("wait 1.5");
		// The amulet fills over time, so the check waits 1.5 more and only needs a lower bound of
		// 16.
		Assert.True(g.getAmuletCnt() >= 16);
	}

	[Fact]
	public void StonesDoNotMove()
	{
		Level(31, false);
		jewel stone = Board.At(3, 7), next = Board.At(4, 7);
		Board.Drag((3, 7), (4, 7));
		Do("wait 1");
		Assert.Equal((stone, next), (Board.At(3, 7), Board.At(4, 7)));
	}

	[Fact]
	public void ClearingTheGoalItemsWinsSavesAndGoesToTheMansion()
	{
		Stock(1, 0, 0);
		// Five earlier high-score entries are written in "name,score" lines, so the test can check
		// that the winner is added after them.
		File.WriteAllText(Path.Combine(SaveDir, "highscore.dat"), "Bo,1\nCy,2\nDi,3\nEd,4\nFay,5\n");
		MainGameScript g = Level(1, true, 50, 100);
		Do("click thePu2");
		Board.Click(0, 10);
		// PlayUntil keeps making moves until the win flag is set, with a limit of 80.
		Board.PlayUntil(() => g.getIsWin(), 80, (5, 9));
		Assert.True(g.getIsWin());
		Do("wait 4");
		Assert.Equal("Level Completed", Banner());
		Result(g);
		Assert.Equal("Level 1 Complete", g.taskwindow.txtResult.text);
		Assert.Equal(g.getCoinCnt().ToString(), g.taskwindow.txtCoinVal.text == "" ? "0" : g.taskwindow.txtCoinVal.text);
		int total = g.getScoreTotal();
		Assert.Equal(total.ToString(), g.taskwindow.txtTotalVal.text);
		// The total is the level score plus the seconds left, rounded, times 10; for example 250
		// with 12.4 seconds left gives 250 + 12 × 10 = 370.
		Assert.Equal(int.Parse(g.taskwindow.txtScoreVal.text) + (int)Mathf.Round(g.getTimeLeft()) * 10, total);
		int coins = g.getCoinCnt();
		Do("click taskwindow.btnClose");
		Do("wait 2");
		Assert.Equal("mansion", Scenes.Current);
		// The saved coins are the starting 50 plus those earned in the level, and the saved score
		// is the new total.
		Assert.Equal($"1\n{50 + coins}\n{total}\n", Saved("Ann.dat"));
		Assert.Equal($"Bo,1\nCy,2\nDi,3\nEd,4\nFay,5\nAnn,{total}\n", Saved("highscore.dat"));
		// A first win also creates the building save, which starts with three zero lines.
		Assert.StartsWith("0\n0\n0\n", Saved("buildAnn.dat"));
	}

	[Fact]
	public void WinningTheLastLevelEndsTheGameWithoutSaving()
	{
		Stock(1, 0, 0);
		MainGameScript g = Level(60, true);
		Do("click thePu2");
		Board.Click(5, 9);
		WaitUntil(() => g.getIsWin(), 20);
		Assert.True(g.getIsWin());
		Result(g);
		Do("click taskwindow.btnClose");
		Do("wait 2");
		Assert.Equal("ending", Scenes.Current);
		// The save still holds level 59 with no coins or score added, so winning the last level
		// writes nothing.
		Assert.Equal("59\n0\n0\n", Saved("Ann.dat"));
	}

	[Fact]
	public void RunningOutOfTimeFailsWithoutSaving()
	{
		MainGameScript g = Level(1, false, 5, 100);
		// 240 seconds is more than the level's time, so the clock runs out with no move made.
		Do("wait 240");
		Assert.True(g.getIsLose());
		Do("wait 4");
		Assert.Equal("Time Up!", Banner());
		Result(g);
		Assert.Equal("Level 1 Failed", g.taskwindow.txtResult.text);
		Do("click taskwindow.btnClose");
		Do("wait 2");
		Assert.Equal("map", Scenes.Current);
		// After a loss the save keeps its level 0, 5 coins and 100 score.
		Assert.Equal("0\n5\n100\n", Saved("Ann.dat"));
	}
}
