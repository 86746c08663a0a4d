// The start: runs the game from scene splash and turns typed commands, one a line, into game time
// and mouse events, printing what changed on screen. See README.md for the commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Texts printed as of the last command, by path; PrintChanges diffs against it so each command
	/// prints only what it changed.
	/// </summary>
	static Dictionary<string, string> shown = new Dictionary<string, string>();
	/// <summary>
	/// Object that last got OnMouseEnter; an enter on a different object first sends it
	/// OnMouseExit.
	/// </summary>
	static GameObject hovered;

	public static int Main(string[] args)
	{
		// Invariant culture, so numbers the game turns into text, such as positions printed by
		// look, use a dot on any machine.
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.Start("splash");
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Command(line);
		}
		if (Engine.QuitRequested) Console.WriteLine("quit");
		return 0;
	}

	/// <summary>Runs one typed command and prints the texts it changed on screen.</summary>
	public static void Command(string line)
	{
		// A failing command prints its message and is logged, and the texts it changed before
		// failing are still printed.
		try { Run(line); }
		catch (Exception ex) { Console.WriteLine("error: " + ex.Message); Debug.Log(ex); }
		PrintChanges();
	}

	static void PrintChanges()
	{
		Dictionary<string, string> now = Scenes.Texts();
		foreach (var kv in now.OrderBy(k => k.Key, StringComparer.Ordinal))
			if (shown.TryGetValue(kv.Key, out string was) ? was != kv.Value : kv.Value != string.Empty)
				Console.WriteLine(kv.Key + ": " + kv.Value);
		shown = now;
	}

	static void Run(string line)
	{
		// Splits at the first space only, so type name hello world gives the verb type and the
		// rest name hello world.
		string[] w = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string rest = w.Length > 1 ? w[1].Trim() : string.Empty;
		switch (w[0])
		{
			case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
			case "click":
				GameObject target = Target(rest);
				if (!Engine.Mouse(target, "OnMouseDown")) Console.WriteLine("not clickable: " + rest);
				Engine.Mouse(target, "OnMouseUp");
				// One frame after the press and release lets Update and waiting coroutines react
				// before the texts are read.
				Engine.Step();
				break;
			case "enter":
				GameObject over = Target(rest);
				if (hovered && hovered != over) Engine.Mouse(hovered, "OnMouseExit");
				hovered = over;
				if (!Engine.Mouse(over, "OnMouseEnter")) Console.WriteLine("not clickable: " + rest);
				Engine.Step();
				break;
			case "type":
				string[] pt = rest.Split(' ', 2);
				// Sets the text without running a frame; a path with no such component gives null
				// here, and the resulting exception is reported as an error.
				Scenes.Find<tk2dUITextInput>(pt[0]).Text = pt.Length > 1 ? pt[1] : string.Empty;
				break;
			case "toggle": Scenes.Find<tk2dUIToggleControl>(rest).Toggle(); Engine.Step(); break;
			case "slide":
				string[] ps = rest.Split(' ');
				Scenes.Find<tk2dUIScrollbar>(ps[0]).Value = float.Parse(ps[1], CultureInfo.InvariantCulture);
				break;
			case "look": Look(rest); break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
	}

	/// <summary>An object path, or world coordinates X Y (the frontmost clickable object there).</summary>
	static GameObject Target(string target)
	{
		string[] xy = target.Split(' ');
		// Exactly two numbers are taken as world coordinates, such as 3 -1.5; anything else is
		// looked up as an object path.
		if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
			&& float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
			return Engine.HitTest(x, y);
		return Scenes.Find(target);
	}

	static void Look(string part)
	{
		if (part.Length == 0)
		{
			foreach (var kv in Scenes.Texts().Where(k => k.Value != string.Empty).OrderBy(k => k.Key, StringComparer.Ordinal))
				Console.WriteLine(kv.Key + ": " + kv.Value);
			return;
		}
		foreach (GameObject go in Engine.Objects.ToArray())
		{
			tk2dSprite s = go.GetComponent<tk2dSprite>();
			string path = Scenes.PathOf(go);
			if (s && !Engine.IsAsset(go) && path.Contains(part))
				Console.WriteLine(path + ": " + s.CurrentSprite.name + " " + go.transform.position);
		}
	}
}
