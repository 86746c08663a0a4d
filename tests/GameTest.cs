using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays in a fresh engine with its own temporary config folder.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string config;

	protected GameTest()
	{
		config = Directory.CreateTempSubdirectory("game-test").FullName;
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Application.dataPath = AppContext.BaseDirectory + "data";
		Engine.Reset();
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(config, true);
	}

	/// <summary>The game's save folder, as fs makes it.</summary>
	protected static string SaveDir
	{
		get
		{
			fs f = new fs();
			f.createLoc();
			return (string)typeof(fs).GetField("saveLoc", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
		}
	}

	protected static void SaveOptions(float music, float sound, int fullscreen, int zen = 0, int hint = 1)
	{
		fs f = new fs();
		f.createLoc();
		f.setMusicVol(music); f.setSoundVol(sound); f.setFullScreen(fullscreen); f.setZen(zen); f.setHint(hint);
		f.setOptions();
	}

	/// <summary>A saved player, made current, with the given level, coins and score.</summary>
	protected static fs Player(string name, int coins = 0, int level = 0, int score = 0)
	{
		fs f = new fs();
		f.createLoc();
		f.setPlayer(name);
		f.createPlayer();
		f.saveLevel(level, coins, score);
		return f;
	}

	/// <summary>Ann's build file with the given power-up stock.</summary>
	protected static void Stock(int pu2, int pu3, int pu4)
	{
		fs f = new fs();
		f.createLoc();
		f.setPlayer("Ann");
		f.getBuild();
		f.setPu2(pu2); f.setPu3(pu3); f.setPu4(pu4);
		f.saveBuild();
	}

	protected static string Saved(string file) { return File.ReadAllText(Path.Combine(SaveDir, file)); }

	/// <summary>Starts the game at splash, as the host does, then goes to the scene as the game would.</summary>
	protected static void Open(string scene)
	{
		Scenes.Start("splash");
		if (scene == "splash") return;
		Application.LoadLevel(scene);
		Engine.Step();
	}

	/// <summary>Runs game time in half seconds until done() or the given seconds have passed.</summary>
	protected static void WaitUntil(Func<bool> done, float most)
	{
		for (float t = 0; t < most && !done(); t += 0.5f) Do("wait 0.5");
	}

	/// <summary>A typed host command: wait, click, enter, type, toggle, slide.</summary>
	protected static void Do(string command) { Program.Command(command); }

	protected static T Root<T>() where T : class { return Scenes.Root as T; }
}
