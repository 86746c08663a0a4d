using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Reads the board as a player sees it and finds drags, then plays them through the host.</summary>
public static class Board
{
	static tile[,] Tiles { get { return MainGameScript.Instance.getBoard(); } }

	static readonly System.Random random = new System.Random();
	public static bool Visible(int x, int y) { return Tiles[x, y].getTileType() != tile.tileType.hidden; }

	/// <summary>Every visible tile idle with a jewel and the jewels unlocked, and no run left standing.</summary>
	public static bool Settled()
	{
		MainGameScript mg = MainGameScript.Instance;
		if (Tiles == null || mg.getLockJewel()) return false;
		for (int x = 0; x < 11; x++)
			for (int y = 0; y < 11; y++)
				if (Visible(x, y) && (Tiles[x, y].getStatus() != tile.tileStatus.idle || !Tiles[x, y].getJewel())) return false;
		return !AnyRun();
	}

	public static void WaitSettled(float most = 20)
	{
		for (float t = 0; t < most && !Settled(); t += 0.1f) Program.Command("wait 0.1");
	}

	static bool Movable(int x, int y)
	{
		jewel j = Visible(x, y) ? Tiles[x, y].getJewel() : null;
		return j && j.getVariant() == jewel.jewelVariant.normal;
	}

	/// <summary>Colour that can match, or a unique negative number.</summary>
	static int[,] Types()
	{
		int[,] t = new int[11, 11];
		for (int x = 0; x < 11; x++)
			for (int y = 0; y < 11; y++)
			{
				jewel j = Visible(x, y) ? Tiles[x, y].getJewel() : null;
				bool matches = j && (j.getVariant() == jewel.jewelVariant.normal || j.getVariant() == jewel.jewelVariant.frozen);
				t[x, y] = matches ? j.getJewelType() : -1 - x * 11 - y;
			}
		return t;
	}

	/// <summary>Length of the longest run of three or more through (x,y), and the cells it covers.</summary>
	static int Run(int[,] t, int x, int y, List<(int, int)> cells)
	{
		int best = 0;
		foreach (var (dx, dy) in new[] { (1, 0), (0, 1) })
		{
			int a = 0, b = 0;
			while (x - (a + 1) * dx >= 0 && y - (a + 1) * dy >= 0 && t[x - (a + 1) * dx, y - (a + 1) * dy] == t[x, y]) a++;
			while (x + (b + 1) * dx < 11 && y + (b + 1) * dy < 11 && t[x + (b + 1) * dx, y + (b + 1) * dy] == t[x, y]) b++;
			if (a + b + 1 < 3) continue;
			best = Math.Max(best, a + b + 1);
			for (int k = -a; k <= b; k++) cells.Add((x + k * dx, y + k * dy));
		}
		return best;
	}

	/// <summary>Drags between orthogonal neighbours that make a run (clearing exactly runLength jewels, the cells
	/// Run gathered, if given; covering the target, if given), or that make none when wantRun is false.</summary>
	public static List<((int, int), (int, int))> FindSwaps(bool wantRun = true, int runLength = 0, (int, int)? target = null)
	{
		List<((int, int), (int, int))> found = new List<((int, int), (int, int))>();
		int[,] t = Types();
		for (int x = 0; x < 11; x++)
			for (int y = 0; y < 11; y++)
				foreach (var (x2, y2) in new[] { (x + 1, y), (x, y + 1) })
				{
					if (x2 > 10 || y2 > 10 || !Movable(x, y) || !Movable(x2, y2)) continue;
					(t[x, y], t[x2, y2]) = (t[x2, y2], t[x, y]);
					List<(int, int)> cells = new List<(int, int)>();
					int run = Math.Max(Run(t, x, y, cells), Run(t, x2, y2, cells));
					(t[x, y], t[x2, y2]) = (t[x2, y2], t[x, y]);
					bool ok = wantRun ? run > 0 && (runLength == 0 || cells.Count == runLength) && (target == null || cells.Contains(target.Value)) : run == 0;
					if (ok) found.Add(((x, y), (x2, y2)));
				}
		return found;
	}

	/// <summary>True when three or more of a colour already stand in a row somewhere.</summary>
	public static bool AnyRun()
	{
		int[,] t = Types();
		for (int x = 0; x < 11; x++)
			for (int y = 0; y < 11; y++)
				if (t[x, y] >= 0 && Run(t, x, y, new List<(int, int)>()) > 0) return true;
		return false;
	}

	public static ((int, int), (int, int))? FindSwap(bool wantRun = true, int runLength = 0, (int, int)? target = null)
	{
		var found = FindSwaps(wantRun, runLength, target);
		return found.Count > 0 ? found[0] : null;
	}

	public static jewel At(int x, int y) { return Tiles[x, y].getJewel(); }

	public static void Click(int x, int y)
	{
		Vector3 p = At(x, y).transform.position;
		Program.Command($"click {p.x} {p.y}");
	}

	/// <summary>Clicks the first jewel and moves the pointer onto the second, as a player drags.</summary>
	public static void Drag((int, int) from, (int, int) to)
	{
		Vector3 a = At(from.Item1, from.Item2).transform.position, b = At(to.Item1, to.Item2).transform.position;
		Program.Command($"click {a.x} {a.y}");
		Program.Command($"enter {b.x} {b.y}");
	}

	/// <summary>Plays moves, clearing one of the target tiles when it can, until done() or the moves run out.</summary>
	public static void PlayUntil(Func<bool> done, int moves, params (int, int)[] targets)
	{
		for (int i = 0; i < moves && !done(); i++)
		{
			WaitSettled();
			if (done()) return;
			((int, int), (int, int))? swap = null;
			foreach (var t in targets) swap ??= FindSwap(target: t);
			var any = FindSwaps();
			if (swap == null && any.Count > 0) swap = any[random.Next(any.Count)];
			if (swap == null) { Program.Command("wait 1"); continue; }
			Drag(swap.Value.Item1, swap.Value.Item2);
			Program.Command("wait 0.5");
		}
	}
}
