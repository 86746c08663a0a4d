/*
 * Checks the title scene: the greeting, creating, choosing and deleting profiles, the options,
 * credits and high-score panels, and the exit and castle buttons. Tests seed players and options,
 * open the scene with Title, and move through it with typed, clicked, slid and toggled commands.
 * They then check the text, positions, layers and the files in SaveDir. prefs.dat holds music,
 * sound, full screen, relaxed mode and a fifth field, one per line.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
	static TitleGameScript Title(float wait = 1.2f)
	{
		Open("title");
		Do("wait " + wait);
		return Root<TitleGameScript>();
	}

	/// <summary>Two saved players and the title's profile list open.</summary>
	static TitleGameScript ProfileList()
	{
		Player("Ann"); Player("Bob");
		TitleGameScript t = Title();
		Do("click changeprofile");
		Do("wait 1.1");
		return t;
	}

	/// <summary>
	/// Layer 2 blocks clicks, so any other layer counts as clickable.
	/// </summary>
	static bool Clickable(Component c) { return c.gameObject.layer != 2; }

	[Fact]
	public void GreetsTheCurrentPlayerOnly()
	{
		TitleGameScript t = Title(3.2f);
		// With no current player the greeting stays empty.
		Assert.Equal("", t.playername.text);
		Player("Ann");
		t = Title(3.2f);
		Assert.Equal("Hello Ann", t.playername.text);
		Assert.Equal(new Vector3(0, -34, -2), t.changeprofile.transform.position);
	}

	[Fact]
	public void NewPlayerIsCreatedAndPicksAMode()
	{
		TitleGameScript t = Title();
		Do("click btnPlay");
		Do("wait 1");
		Assert.Equal(1f, t.theNewplayer.transform.localScale.x, 3);
		// The typed text with its spaces, dashes and exclamation marks ends up as the name "Ann";
		// the next test shows that input with no letters or digits is refused.
		Do("type theNewplayer.txtName  --Ann!!");
		Do("click theNewplayer.btnOk");
		Assert.Equal("Hello Ann", t.theNewplayer.hellotxt.text);
		Assert.Equal("Ann", Saved("currplay.dat"));
		Assert.Equal("Ann\n", Saved("playlist.dat"));
		Assert.Equal("0\n0\n0\n", Saved("Ann.dat"));
		// Creating a player also writes a hint file and resets cutscene3 to "0".
		Assert.True(File.Exists(Path.Combine(SaveDir, "hintAnn.dat")));
		Assert.Equal("0", PlayerPrefs.GetString("cutscene3"));
		Do("click theNewplayer.btnRelaxed");
		Do("wait 2.1");
		// Choosing relaxed mode sets the fourth line of prefs.dat to "1".
		Assert.Equal("1", Saved("prefs.dat").Split('\n')[3]);
		Assert.Equal("map", Scenes.Current);
	}

	[Fact]
	public void NewPlayerIsSavedInAConfigFolderThatDidNotExistYet()
	{
		string home = Path.Combine(config, "new");
		// XDG_CONFIG_HOME points at a folder that does not exist yet; the save must be created
		// somewhere below it.
		System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
		Title();
		Do("click btnPlay");
		Do("wait 1");
		Do("type theNewplayer.txtName Ann");
		Do("click theNewplayer.btnOk");
		Do("click theNewplayer.btnRelaxed");
		Do("wait 2.1");
		Assert.Equal("map", Scenes.Current);
		Assert.Equal("0\n0\n0\n", File.ReadAllText(Assert.Single(Directory.GetFiles(home, "Ann.dat", SearchOption.AllDirectories))));
	}

	[Fact]
	public void BadOrTakenNamesAreRefused()
	{
		Player("Ann");
		// Deleting the current-player file makes Play open the new-player dialog even though Ann
		// is in the list.
		File.Delete(Path.Combine(SaveDir, "currplay.dat"));
		TitleGameScript t = Title();
		Do("click btnPlay");
		Do("wait 1");
		Do("type theNewplayer.txtName (!)");
		Do("click theNewplayer.btnOk");
		Assert.Equal("Please enter alphanumeric character.", t.theNewplayer.playererror.text);
		Do("type theNewplayer.txtName Ann");
		Do("click theNewplayer.btnOk");
		Assert.Equal("Player already exist.", t.theNewplayer.playererror.text);
		Assert.Equal("Ann\n", Saved("playlist.dat"));
	}

	[Fact]
	public void PlayWithACurrentPlayerGoesToTheMap()
	{
		Player("Ann");
		Title();
		Do("click btnPlay");
		Do("wait 2.8");
		Assert.Equal("map", Scenes.Current);
	}

	[Fact]
	public void ProfileListPicksAPlayerOrOpensTheNewPlayerDialog()
	{
		TitleGameScript t = ProfileList();
		profile p = t.theProfile;
		// The list has five slots, and empty ones read "New Player" with their delete button
		// hidden and on layer 2.
		Assert.Equal(new[] { "Ann", "Bob", "New Player", "New Player", "New Player" },
			new[] { p.player1.desc.text, p.player2.desc.text, p.player3.desc.text, p.player4.desc.text, p.player5.desc.text });
		Assert.False(Clickable(p.player3.btnDel));
		Assert.False(p.player3.btnDel.theSprite.renderer.enabled);
		Do("click theProfile.player3");
		Do("wait 1.8");
		Assert.Equal(1f, t.theNewplayer.transform.localScale.x, 3);
		Do("type theNewplayer.txtName Cy");
		Do("click theNewplayer.btnOk");
		Do("click changeprofile");
		Do("wait 1.1");
		Assert.Equal("Cy", p.player3.desc.text);
		Assert.True(Clickable(p.player3.btnDel) && p.player3.btnDel.theSprite.renderer.enabled);
		Do("click theProfile.player1");
		// Picking an existing profile makes it current and moves on to the map.
		Do("wait 3.4");
		Assert.Equal("Ann", Saved("currplay.dat"));
		Assert.Equal("map", Scenes.Current);
	}

	[Fact]
	public void DeletingAProfileAsksFirst()
	{
		TitleGameScript t = ProfileList();
		Do("click theProfile.player1.btnDel");
		Assert.Equal("Delete player profile?", Scenes.Find<confirm>("confirm").descr.text);
		Do("click confirm.btnNo");
		Assert.Equal("Ann\nBob\n", Saved("playlist.dat"));
		Do("click theProfile.player1.btnDel");
		// Confirming deletes both of Ann's files, makes Bob current and moves him up to the first
		// slot.
		Do("click confirm.btnYes");
		Do("wait 0.1");
		Assert.False(File.Exists(Path.Combine(SaveDir, "Ann.dat")));
		Assert.False(File.Exists(Path.Combine(SaveDir, "hintAnn.dat")));
		Assert.Equal("Bob\n", Saved("playlist.dat"));
		Assert.Equal("Bob", Saved("currplay.dat"));
		Assert.Equal("Bob", t.theProfile.player1.desc.text);
		Assert.Equal("New Player", t.theProfile.player2.desc.text);
	}

	[Fact]
	public void OptionsShowSavedSettingsAndOkSavesAndApplies()
	{
		SaveOptions(0.2f, 0.5f, 1);
		TitleGameScript t = Title();
		Assert.Equal(0.15f, soundmanager.Instance.titlebgm.volume, 3);
		Do("click btnOptions");
		Do("wait 1.7");
		Assert.Equal(0.2f, t.theOptions.sldMusic.Value, 3);
		Assert.True(t.theOptions.chkFullScreen.IsOn);
		Assert.False(Clickable(t.btnPlay));
		Do("slide theOptions.sldMusic 0.6");
		Do("toggle theOptions.chkRelaxed");
		Do("click theOptions.btnOK");
		// The slider and relaxed toggle are saved at once with the unchanged sound and full-screen
		// values: "0.6\n0.5\n1\n1\n1\n".
		Assert.Equal("0.6\n0.5\n1\n1\n1\n", Saved("prefs.dat"));
		// Title music follows the new level: 0.75 × 0.6 = 0.45.
		Assert.Equal(0.45f, soundmanager.Instance.titlebgm.volume, 3);
		Do("wait 1.2");
		Assert.True(Clickable(t.btnPlay));
	}

	[Fact]
	public void FullScreenToggleResizesAndSavesAtOnce()
	{
		SaveOptions(0.8f, 0.8f, 1);
		Title();
		Do("click btnOptions");
		Do("wait 1.7");
		Do("toggle theOptions.chkFullScreen");
		// Turning full screen off switches to an 800 × 600 window and writes "0" to the third line
		// straight away, without OK.
		Assert.Equal((800, 600, false), (Screen.width, Screen.height, Screen.fullScreen));
		Assert.Equal("0", Saved("prefs.dat").Split('\n')[2]);
		Do("toggle theOptions.chkFullScreen");
		Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
	}

	[Fact]
	public void CreditsSlideInOverTheOptionsAndOutOnClick()
	{
		TitleGameScript t = Title();
		Do("click btnOptions");
		Do("wait 1.7");
		Do("click theOptions.btnCredit");
		Do("wait 1.7");
		Assert.Equal(new Vector3(0, 0, -9), t.theCredit.transform.position);
		// The options panel moves up to y = 70 and back to z = -6 while the credits cover the
		// screen at z = -9.
		Assert.Equal(new Vector3(0, 70, -6), t.theOptions.transform.position);
		Assert.False(Clickable(t.btnPlay));
		Do("click theCredit");
		Do("wait 1.7");
		Assert.Equal(70f, t.theCredit.transform.position.y, 3);
		Assert.True(Clickable(t.btnPlay));
	}

	[Fact]
	public void HighScoresMergeSavedEntriesHighestFirst()
	{
		Player("Ann").writeHighScore(95000);
		TitleGameScript t = Title();
		Do("click btnHigh");
		// Ann's 95000 is placed between the two built-in emperor entries, so the list is sorted by
		// score with the highest first.
		Assert.Equal("Emperor Huang Di", t.high.player1.text);
		Assert.Equal(("Ann", "95000"), (t.high.player2.text, t.high.score2.text));
		Assert.Equal("Emperor Li Yuan", t.high.player3.text);
		Do("wait 1.6");
		Do("click highexit");
		Do("wait 1.6");
		Assert.Equal(70f, t.high.transform.position.y, 3);
	}

	[Fact]
	public void ExitAsksThenQuitsOrStays()
	{
		Title();
		Do("click btnExit");
		confirm c = Scenes.Find<confirm>("confirm");
		Assert.Equal(("Exit Game", "Exit to windows?"), (c.title.text, c.descr.text));
		Do("wait 1");
		Do("click confirm.btnNo");
		Do("wait 1");
		// After "No" the dialog slides up to y = 55 and no quit is requested.
		Assert.Equal(55f, c.transform.position.y, 3);
		Assert.False(Engine.QuitRequested);
		Do("click btnExit");
		Do("wait 1");
		Do("click confirm.btnYes");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void CastleButtonLoadsTheMansion()
	{
		Title();
		Do("click btnCastle");
		// The castle button records "title" as the screen to return to.
		Assert.Equal("title", PlayerPrefs.GetString("prevscreen"));
		Do("wait 1.6");
		Assert.Equal("mansion", Scenes.Current);
	}
}
