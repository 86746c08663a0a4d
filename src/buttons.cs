/*
 * Drives a clickable menu button. Hovering, pressing and leaving either swap the button's sprite
 * or play an animation clip, named from a base name plus "_over", "_click" or "_up". Pressing also
 * plays a sound and, by the button's type, starts a coroutine on one of the scene singletons.
 * Start captures the base sprite name one frame after startup and picks the animation base name
 * from the type. Most presses move the button to layer 2, Unity's Ignore Raycast layer, so it gets
 * no mouse events until other code resets its layer.
 */
using UnityEngine;
using System.Collections;

public class buttons : MonoBehaviour {
	
	/// <summary>
	/// Selects which action OnMouseDown runs; shop, start, preload, recipes and upgrades have no
	/// case there and give only the click sound and sprite.
	/// </summary>
	public enum buttonType
	{
		play,
		option,
		optionmap,
		optionlvl,
		credit,
		quit2,
		mansion,
		shop,
		high,
		playmap,
		start,
		result,
		ok,
		optionexit,
		newplayer,
		relaxed,
		normal,
		profile,
		yes,
		no,
		recipes,
		upgrades,
		preload,
		changeplayer,
		skip,
		tutorial,
		mansionexit,
		highexit,
		mansionok,
		mansionno,
		ending
	}
	
	public tk2dSprite theSprite;
	public tk2dSpriteAnimator theanimation;
	
	public buttonType theType;
	
	/// <summary>
	/// When true, feedback plays animator clips built from animori; when false, it swaps sprites
	/// built from spriteoriginal.
	/// </summary>
	public bool isAnimation = false;	
	
	/// <summary>
	/// Base sprite name read in Start; setSpriteoriginal lets other code replace it when the
	/// button's face changes.
	/// </summary>
	private string spriteoriginal;
	
	/// <summary>
	/// Animation base name set in Start from theType; types not listed there keep the default
	/// "options".
	/// </summary>
	private string animori;
	
	public string getAnimori()
	{
		return animori;
	}
	
	public void setSpriteoriginal(string param)
	{
		spriteoriginal = param;
	}
	
	void OnMouseDown()
	{
		soundmanager.Instance.button_click.Play();
		if(isAnimation == false){ 
			if(theType != buttonType.changeplayer){
				// Changeplayer buttons keep their sprite on press; other sprite buttons show the
				// "_click" variant, e.g. base "ok" becomes "ok_click".
				theSprite.SetSprite(spriteoriginal + "_click");
			}
		}else{
			theanimation.Play(animori+"_click");
		}
		
		switch(theType)
		{
			case buttonType.play:
				// Layer 2 is Ignore Raycast, so this button gets no further clicks and cannot
				// start the same coroutine twice.
				gameObject.layer = 2;
				StartCoroutine(TitleGameScript.Instance.playGame());
				break;
			case buttonType.option:
				gameObject.layer = 2;
				StartCoroutine(TitleGameScript.Instance.showOption());
				break;
			case buttonType.optionmap:
				gameObject.layer = 2;
				StartCoroutine(MapGameScript.Instance.showOption());
				break;
			case buttonType.optionlvl:					
				StartCoroutine(MainGameScript.Instance.showOption());
				break;
			case buttonType.credit:
				gameObject.layer = 2;
				// Both coroutines run together: the options panel closes while the credits slide
				// in.
				StartCoroutine(options.Instance.okClick());
				StartCoroutine(TitleGameScript.Instance.theCredit.showCredit());
				break;
			case buttonType.quit2:
				StartCoroutine(confirm.Instance.show(confirm.confirmType.quit));
				break;
			case buttonType.mansion:
				gameObject.layer = 2;
				// The mansion is reached from the title or the map, whichever screen stored its
				// name in "prevscreen"; with any other value nothing loads.
				if(PlayerPrefs.GetString("prevscreen") == "title")
				{
					StartCoroutine(TitleGameScript.Instance.LoadMansion());
				}else if(PlayerPrefs.GetString("prevscreen") == "map")
				{
					StartCoroutine(MapGameScript.Instance.LoadMansion());	
				}
				break;
			case buttonType.high:
				StartCoroutine(highscore.Instance.showHigh());
				break;
			case buttonType.playmap:
				gameObject.layer = 2;
				StartCoroutine(MapGameScript.Instance.LoadLevel());
				break;
			case buttonType.result:
				gameObject.layer = 2;
				StartCoroutine(MainGameScript.Instance.taskwindow.ResultClickOut());
				break;
			case buttonType.ok:
				gameObject.layer = 2;
				StartCoroutine(options.Instance.okClick());
				break;
			case buttonType.optionexit:
				StartCoroutine(confirm.Instance.show(confirm.confirmType.quitlvl));
				break;
			case buttonType.relaxed:
				gameObject.layer = 2;
				StartCoroutine(TitleGameScript.Instance.setZenMode(1));
				break;
			case buttonType.normal:
				gameObject.layer = 2;
				StartCoroutine(TitleGameScript.Instance.setZenMode(0));
				break;
			case buttonType.newplayer:
				StartCoroutine(TitleGameScript.Instance.theNewplayer.okClick());
				break;
			case buttonType.profile:
				gameObject.layer = 2;
				StartCoroutine(profile.Instance.hide());
				break;
			case buttonType.yes:
				gameObject.layer = 2;
				// Puts back the default system cursor before the confirmed action runs.
				Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
				StartCoroutine(confirm.Instance.YesClick());
				break;
			case buttonType.no:
				StartCoroutine(confirm.Instance.NoClick());
				break;
			case buttonType.changeplayer:
				StartCoroutine(TitleGameScript.Instance.theProfile.show(true));
				break;
			case buttonType.skip:
				gameObject.layer = 2;
				StartCoroutine(introScript.Instance.LoadTitle());
				break;			
			case buttonType.tutorial:
				tutorials.Instance.tutClose();
				break;
			case buttonType.mansionexit:
				gameObject.layer = 2;
				StartCoroutine(buildScript.Instance.LoadMap());
				break;
			case buttonType.mansionok:
				gameObject.layer = 2;
				StartCoroutine(buildScript.Instance.buyOK());
				break;
			case buttonType.mansionno:
				gameObject.layer = 2;
				StartCoroutine(buildScript.Instance.buyCancel());
				break;
			case buttonType.highexit:
				StartCoroutine(highscore.Instance.hideHigh());
				break;
			case buttonType.ending:
				gameObject.layer = 2;
				StartCoroutine(endScript.Instance.LoadTitle());
				break;
		}
	}
	
	 /// <summary>
	 /// Waits one frame before reading the current sprite name, which becomes the base for the
	 /// hover and press variants.
	 /// </summary>
	 IEnumerator Start () {
		yield return null;
		spriteoriginal = theSprite.CurrentSprite.name;
		animori = "options";
		switch(theType)
		{
			case buttonType.play:
				animori = "play";
				break;
			case buttonType.option:
				animori = "options";
				break;
			case buttonType.mansion:
				animori = "build";
				break;
			case buttonType.high:
				animori = "high";
				break;
			case buttonType.quit2:
				animori = "exit";
				break;
		}
	}
	
	void OnMouseEnter()
	{
		soundmanager.Instance.button_over.Play();
		if(isAnimation == false){
			theSprite.SetSprite(spriteoriginal + "_over");
		}else{
			theanimation.Play(animori+"_over");
		}
	}
	
	/// <summary>
	/// Restores the base sprite, or plays the "_up" clip, e.g. animori "play" gives "play_up".
	/// </summary>
	void OnMouseExit()
	{
		if(isAnimation == false){
			theSprite.SetSprite(spriteoriginal);
		}else{
			theanimation.Play(animori+"_up");
		}
	}
	
	/// <summary>
	/// Keeps the "_click" sprite visible for half a second after release. WaitForSeconds uses
	/// scaled time, so while Time.timeScale is 0 the reset waits. Animated buttons are left on
	/// their click clip.
	/// </summary>
	IEnumerator OnMouseUp()
	{
		yield return new WaitForSeconds(0.5f);
		if(isAnimation == false){
			theSprite.SetSprite(spriteoriginal);	
		}
	}
}
