/*
 * Checks that the splash scene applies the saved options to the sound volumes and the window
 * before it loads the intro after a fixed delay. Volumes follow fixed factors: title music 0.75 ×
 * music (0.225), bgm1 equal to music (0.3), cascade 0.35 × sound (0.175).
 */
using UnityEngine;
using Xunit;

public class SplashTests : GameTest
{
	[Fact]
	public void SplashAppliesSavedOptionsThenLoadsIntro()
	{
		SaveOptions(0.3f, 0.5f, 0);
		Open("splash");
		soundmanager sm = soundmanager.Instance;
		Assert.Equal(0.225f, sm.titlebgm.volume, 3);
		Assert.Equal(0.3f, sm.bgm1.volume, 3);
		Assert.Equal(0.175f, sm.cascade.volume, 3);
		Assert.Equal((1024, 768, false), (Screen.width, Screen.height, Screen.fullScreen));
		// At 8 seconds the splash is still showing, with title music playing; by 8.5 the intro has
		// loaded.
		Do("wait 8");
		Assert.Equal("splash", Scenes.Current);
		Assert.True(sm.titlebgm.isPlaying);
		Do("wait 0.5");
		Assert.Equal("intro", Scenes.Current);
	}
}
