/*
 * Drives the title screen. Start records which scene came before, plays the opening transition,
 * loops the skybox pan, restores the saved volumes and decides whether to restart the title music,
 * then runs MainLoop. MainLoop shows the player greeting and cycles the title and button
 * animations without end. The public coroutines are entry points for the buttons and dialogs. They
 * disable button raycasts, show a dialog or play the flipped closing transition, and then load the
 * "map", "mansion" or "intro" scene. Button input is switched by moving objects between layer 2
 * and layer 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class TitleGameScript : MonoBehaviour {
	public buttons btnPlay;
	public buttons btnCastle;
	public buttons btnOptions;
	public buttons btnHigh;
	public buttons btnExit;
	public fs fs;
	public options theOptions;
	public newplayer theNewplayer;
	public profile theProfile;

	public buttons changeprofile;
	public tk2dTextMesh playername;

	public highscore high;

	public tk2dSpriteAnimator title;

	public tk2dSpriteAnimator pohon;
	public tk2dSpriteAnimator perahu;
	public tk2dSpriteAnimator perahubayangan;

	public Camera skyboxcam;

	public EMTransition transstart;
	public Texture2D transimgstart;
	public Texture2D transimgend;
	public Texture2D transgradstart;
	public Texture2D transgradend;

	public credit theCredit;

	private static TitleGameScript instance;
	public static TitleGameScript Instance{
		get{
			if(instance==null){
				Debug.LogError("TitleGameScript instance does not exist");
			}
			return instance;
		}
	}
	/// <summary>
	/// Index of the profile to remove. setDelete_no must be called before deletePlayer, which reads
	/// it.
	/// </summary>
	private int delete_no;
	public void setDelete_no(int param){
		delete_no=param;
	}
	public int getDelete_No(){
		return delete_no;
	}


	void Awake () {
		instance = this;
	}

	IEnumerator Start () {

		// The old value is read before "title" overwrites it, so the music check below still sees
		// the previous scene.
		string prevscreen = PlayerPrefs.GetString("prevscreen");
		PlayerPrefs.SetString("prevscreen","title");

		HOTween.Init();
		UnityEngine.Random.seed = DateTime.Now.Millisecond;

		transstart.renderer.material.SetTexture("_MainTex", transgradstart);
		transstart.renderer.material.SetTexture("_ImgTex", transimgstart);
		
		transstart.Play();
		
		StartCoroutine(animateSky());
		yield return new WaitForSeconds(1);

		fs.getOptions();
		soundmanager.Instance.setMusicVolume(fs.getMusicVol());
		soundmanager.Instance.setSfxVolume(fs.getSoundVol());

		// Music restarts when it is silent, or when it is playing but the previous scene was not
		// "intro". Only arriving from intro with the music already playing keeps it running.
		if(soundmanager.Instance.titlebgm.isPlaying==false){
			soundmanager.Instance.stopAll();
			soundmanager.Instance.titlebgm.Play();
		}else{
			if(prevscreen!="intro"){
				soundmanager.Instance.stopAll();
				soundmanager.Instance.titlebgm.Play();
			}
		}

		StartCoroutine(MainLoop());
	}

	IEnumerator animateSky(){
		while(true){
		TweenParms parms_sky = new TweenParms ();
		skyboxcam.transform.rotation = Quaternion.Euler (new Vector3 (0, -52, 0));
		parms_sky.Prop("rotation", new PlugQuaternion(new Vector3(0, 50, 0)).Beyond360(false));
		HOTween.To (skyboxcam.transform, 300, parms_sky);
			// The wait equals the 300 s tween length, so each cycle resets the rotation to -52
			// just as the previous pan ends.
			yield return new WaitForSeconds(5*60);
		}
	}

	IEnumerator MainLoop(){
		// Layer 2 is Unity's Ignore Raycast layer, so the buttons cannot be hit while the screen
		// sets up.
		btnPlay.gameObject.layer=2;
		btnCastle.gameObject.layer=2;
		btnOptions.gameObject.layer=2;
		btnHigh.gameObject.layer=2;
		btnExit.gameObject.layer=2;
		changeprofile.gameObject.layer=2;

		// The greeting is set, and the profile button slides in after a 1 s delay, only when a
		// player name exists.
		if(fs.getPlayer()!=String.Empty){
			playername.text="Hello "+fs.getPlayer();

			TweenParms parms = new TweenParms();
			parms.Prop("position", new Vector3(0f,-34,-2f));
			parms.Ease(EaseType.EaseOutQuad);
			parms.Delay(1f);
			HOTween.To(changeprofile.transform, 1f, parms);
		}
		
		yield return null;

		btnPlay.gameObject.layer=1;
		btnCastle.gameObject.layer=1;
		btnOptions.gameObject.layer=1;
		btnHigh.gameObject.layer=1;
		btnExit.gameObject.layer=1;
		changeprofile.gameObject.layer=1;

		yield return new WaitForSeconds(0.5f);

		// Each pass lasts 7.5 s: 2 s after the title, four 0.5 s gaps between the buttons, then
		// 0.5 s plus 3 s before repeating.
		while(true){
		title.Play();
		yield return new WaitForSeconds(2);
		btnPlay.theanimation.Play(btnPlay.getAnimori());
		yield return new WaitForSeconds(0.5f);
		btnCastle.theanimation.Play(btnCastle.getAnimori());
		yield return new WaitForSeconds(0.5f);
		btnHigh.theanimation.Play(btnHigh.getAnimori());
		yield return new WaitForSeconds(0.5f);
		btnOptions.theanimation.Play(btnOptions.getAnimori());
		yield return new WaitForSeconds(0.5f);
		btnExit.theanimation.Play(btnExit.getAnimori());

		yield return new WaitForSeconds(0.5f);

		yield return new WaitForSeconds(3);
		}
	}

	public void buttonOut(){
		btnPlay.gameObject.layer=2;
		btnCastle.gameObject.layer=2;
		btnOptions.gameObject.layer=2;
		btnHigh.gameObject.layer=2;
		btnExit.gameObject.layer=2;
		changeprofile.gameObject.layer=2;
	}


	public IEnumerator playGame(){
		btnPlay.gameObject.layer=2;
		btnCastle.gameObject.layer=2;
		btnOptions.gameObject.layer=2;
		btnHigh.gameObject.layer=2;
		btnExit.gameObject.layer=2;
		yield return null;

		// With no player name, the new-player dialog opens and the buttons stay on layer 2, so
		// setZenMode or another caller must move on from there.
		if(fs.getPlayer()==String.Empty){
		StartCoroutine(theNewplayer.show());
		}else{
			
			buttonOut();
		
			yield return new WaitForSeconds(1.2f);
			
			StartCoroutine(LoadMap());
		}
	}


	public IEnumerator LoadMap(){
		transstart.renderer.material.SetTexture("_MainTex", transgradend);
		transstart.renderer.material.SetTexture("_ImgTex", transimgend);

		// Flips the transition curve so it closes toward the end image instead of opening.
		transstart.SetFlipCurve();
		transstart.Play();
		
		// Waits 1.5 s, the length given to the transition, so the scene changes only once the
		// screen is covered.
		yield return new WaitForSeconds(1.5f);
		
		Application.LoadLevel ("map");
	}
	public IEnumerator LoadMansion(){
		transstart.renderer.material.SetTexture("_MainTex", transgradend);
		transstart.renderer.material.SetTexture("_ImgTex", transimgend);
		
		transstart.SetFlipCurve();
		transstart.Play();
		
		yield return new WaitForSeconds(1.5f);

		Application.LoadLevel ("mansion");
	}
	public IEnumerator LoadIntro(){
		yield return null;
		Application.LoadLevel ("intro");
	}

	public IEnumerator setZenMode(int param){
		fs.getOptions ();
		fs.setZen(param);
		fs.setOptions ();

		// Waits for the dialog to hide before the buttons are disabled and the map loads.
		yield return StartCoroutine(theNewplayer.hide());
		buttonOut();
		StartCoroutine(LoadMap());
	}



	public IEnumerator showOption(){
		btnPlay.gameObject.layer=2;
		btnCastle.gameObject.layer=2;
		btnOptions.gameObject.layer=2;
		btnHigh.gameObject.layer=2;
		btnExit.gameObject.layer=2;

		// Blocks until the options coroutine finishes. The profile button is not touched here and
		// keeps its layer.
		yield return StartCoroutine(theOptions.showOption());

		btnPlay.gameObject.layer=1;
		btnCastle.gameObject.layer=1;
		btnOptions.gameObject.layer=1;
		btnHigh.gameObject.layer=1;
		btnExit.gameObject.layer=1;
	}

	public void deletePlayer(){
		this.fs.deletePlayer(delete_no);
		// The name text is refreshed from whatever getPlayer returns after the deletion, without
		// the "Hello " prefix.
		playername.text=this.fs.getPlayer();
		StartCoroutine(theProfile.show(false));
	}

}
