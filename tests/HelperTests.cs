/*
 * Checks small game scripts one at a time in the stub engine: the sound manager's volume mix,
 * three particle helper scripts, and public calls on the firework, jewel animations and save file.
 * Each test builds its own objects, most advance game time with Engine.Run or Engine.Step, and
 * then they read back state the stubs keep, such as AudioSource.isPlaying, ParticleSystem.IsAlive,
 * layers and transform values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
	[Fact]
	public void VolumesReachEveryClipWithItsMixAndStopAllLeavesEffects()
	{
		Open("splash");
		soundmanager sm = soundmanager.Instance;
		sm.setMusicVolume(0.8f);
		sm.setSfxVolume(0.8f);
		// With both volumes at 0.8, the expected values are 0.75 of it for music, 0.35 for
		// cascade, 0.4 for the click and the full 0.8 for power-ups, compared to three decimals.
		Assert.Equal(0.6f, sm.titlebgm.volume, 3);
		Assert.Equal(0.6f, sm.bgm3.volume, 3);
		Assert.Equal(0.28f, sm.cascade.volume, 3);
		Assert.Equal(0.32f, sm.button_click.volume, 3);
		Assert.All(new[] { sm.pu1, sm.pu2, sm.pu3, sm.pu4 }, pu => Assert.Equal(0.8f, pu.volume, 3));
		sm.bgm1.Play(); sm.match1.Play();
		// stopAll must halt music such as bgm1 while a playing effect like match1 keeps going.
		sm.stopAll();
		Assert.False(sm.bgm1.isPlaying);
		Assert.True(sm.match1.isPlaying);
	}
}

public class ParticleHelperTests : GameTest
{
	[Fact]
	public void AutoRotateTurnsBySpeedPerSecond()
	{
		GameObject go = new GameObject("fx");
		go.AddComponent<CFX2_AutoRotate>();
		Engine.Run(1);
		// The comparison is at zero decimals, so after one second only the whole-degree yaw must
		// be 40.
		Assert.Equal(40f, go.transform.rotation.eulerAngles.y, 0);
	}

	[Fact]
	public void AutoDestructWaitsForTheSystemToStop()
	{
		GameObject a = new GameObject("a");
		a.AddComponent<CFX_AutoDestructShuriken>();
		GameObject b = new GameObject("b");
		b.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
		a.GetComponent<ParticleSystem>().Play();
		b.GetComponent<ParticleSystem>().Play();
		Engine.Run(1.2f);
		Assert.True(a && b.activeSelf);
		a.GetComponent<ParticleSystem>().Stop();
		b.GetComponent<ParticleSystem>().Stop();
		Engine.Run(0.5f);
		// Object's implicit bool is false once the object is destroyed, so a must be gone, while b
		// survives with activeSelf false.
		Assert.False(a);
		Assert.True(b && !b.activeSelf);
	}

	[Fact]
	public void ThreadFixTurnsEmissionOffForOneFrameAndRestartsChildren()
	{
		GameObject go = new GameObject("fx");
		ParticleSystem child = new GameObject("child").AddComponent<ParticleSystem>();
		child.transform.parent = go.transform;
		// Adding the script while the object is inactive and then activating it makes the stub's
		// SetActive call Engine.Enable, which it does only on an inactive-to-active change.
		go.SetActive(false);
		go.AddComponent<CFX_ShurikenThreadFix>();
		go.SetActive(true);
		Assert.False(child.enableEmission);
		Engine.Step();
		Assert.True(child.enableEmission);
		Assert.True(child.IsAlive(true));
	}
}

public class PublicCallTests : GameTest
{
	[Fact]
	public void FireworkLaunchesEightRocketsThatStopAndGo()
	{
		taskwindow tw = new GameObject("taskwindow").AddComponent<taskwindow>();
		GameObject rocket = new GameObject("rocket");
		Engine.MarkAsset(rocket);
		tw.result_fxBase = rocket.AddComponent<ParticleSystem>();
		tw.StartCoroutine(tw.showFirework());
		Engine.Run(0.1f);
		ParticleSystem first = Engine.Objects.Single(o => o.name == "rocket(Clone)").GetComponent<ParticleSystem>();
		first.Play();
		Engine.Run(2f);
		var rockets = Engine.Objects.Where(o => o.name == "rocket(Clone)").ToList();
		Assert.Equal(8, rockets.Count);
		// Half of the eight rockets must be left of x = 0.
		Assert.Equal(4, rockets.Count(r => r.transform.position.x < 0));
		Engine.Run(3f);
		Assert.False(first.IsAlive(true));
		Engine.Run(2f);
		Assert.False(first);
		Engine.Run(2f);
		Assert.DoesNotContain(Engine.Objects, o => o.name == "rocket(Clone)");
	}

	[Fact]
	public void ShakeLeavesTheJewelWhereItWas()
	{
		jewel j = new GameObject("jewel").AddComponent<jewel>();
		j.transform.position = new Vector3(5, 5, -1);
		j.shake();
		Engine.Run(0.3f);
		Assert.NotEqual(new Vector3(5, 5, -1), j.transform.position);
		Engine.Run(0.8f);
		// Assert.Equal goes through the stub's approximate Vector3 Equals, so the jewel must
		// return to within about 3e-5 of (5, 5, -1).
		Assert.Equal(new Vector3(5, 5, -1), j.transform.position);
	}

	[Fact]
	public void InitAnimGrowsTheJewelThenMakesItsTileIdle()
	{
		jewel j = new GameObject("jewel").AddComponent<jewel>();
		tile t = new GameObject("tile").AddComponent<tile>();
		t.setStatus(tile.tileStatus.empty);
		j.setTile(t);
		j.gameObject.layer = 2;
		j.initAnim();
		Assert.Equal(0.3f, j.transform.localScale.x, 3);
		Engine.Run(0.5f);
		Assert.Equal(1f, j.transform.localScale.x, 3);
		Assert.Equal(tile.tileStatus.idle, t.getStatus());
		Assert.Equal(0, j.gameObject.layer);
	}

	[Fact]
	public void GetScoreReturnsTheSavedTotal()
	{
		fs f = new fs();
		f.createLoc();
		f.setPlayer("Ann");
		f.createPlayer();
		f.saveLevel(3, 10, 1234);
		// The argument 7 differs from the saved level 3, yet the saved total 1234 is expected.
		Assert.Equal(1234, f.getScore(7));
	}
}
