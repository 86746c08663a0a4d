/*
 * Runs the opening splash scene and then loads the "intro" scene. Awake applies the saved volumes
 * and the screen mode, and Start launches SplashLoop one frame later. SplashLoop fades out the
 * background, starts a slow skybox pan, plays the two logo animations, runs the closing transition
 * and fades in the frame sprite. It then hands off to showPreload, which loads "intro" about 8.4
 * seconds after SplashLoop began.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class SplashGameScript : MonoBehaviour {

	public tk2dSprite bg;

	public Texture2D cursor;
	public tk2dSprite preloadbg;
	public tk2dClippedSprite preloadbar;
	public tk2dTextMesh preloadtxt;


	public tk2dSprite bingkai;

	public EffectManager txtlogo;
	public EffectManager txtlogo2;
	public tk2dSprite kutalogo;



	private static SplashGameScript instance;
	/// <summary>
	/// Logs an error when no instance has been assigned in Awake, but still returns null to the
	/// caller.
	/// </summary>
	public static SplashGameScript Instance{
		get{
			if(instance==null){
				Debug.LogError("SplashGameScript instance does not exist");
			}
			return instance;
		}
	}

	public soundmanager soundmgr;
	public Camera skyboxcam;

	public EMTransition transstart;
	public Texture2D transimgend;
	public Texture2D transgradend;



	// Use this for initialization
	void Awake () {
		fs fsobj = new fs ();
		fsobj.createLoc();
		fsobj.getOptions();
		soundmanager.Instance.setMusicVolume(fsobj.getMusicVol());
		soundmanager.Instance.setSfxVolume(fsobj.getSoundVol());
		// Any value other than 1 gives a 1024x768 window, and 1 gives fullscreen at the current
		// desktop resolution.
		if(fsobj.getFullScreen()!=1){
			Screen.SetResolution(1024, 768, false);
		}else{
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
		}
		// The instance is assigned only after the option calls, so a failure in them leaves
		// Instance null.
		instance = this;
		preloadbg.renderer.enabled = false;
	}

	// Use this for initialization
	IEnumerator Start () {
		bingkai.renderer.enabled = false;
		HOTween.Init();
		// Millisecond yields only 0 to 999, so at most a thousand distinct seeds occur.
		UnityEngine.Random.seed = DateTime.Now.Millisecond;
		// Waits one frame so that Awake on every object has finished before the sequence starts.
		yield return 0;
		StartCoroutine(SplashLoop());
	}

	void animateSky(){
		TweenParms parms_sky = new TweenParms ();
		// Beyond360(false) makes the tween rotate toward the 50-degree yaw by the short path, not
		// by wrapping around.
		parms_sky.Prop("rotation", new PlugQuaternion(new Vector3(0, 50, 0)).Beyond360(false));
		HOTween.To (skyboxcam.transform, 100, parms_sky);
	}

	IEnumerator SplashLoop(){
		// Timeline: a 2 s pause, 1.5 s background fade, 1.6 s wait, logos 0.5 s apart, 2.5 s hold,
		// then the transition and frame fade.
		yield return new WaitForSeconds(2);

		skyboxcam.transform.rotation = Quaternion.Euler (new Vector3 (0, -52, 0));


		TweenParms parms = new TweenParms();
		parms.Prop("color", new Color(1f,1f, 1f, 0f));
		parms.Ease(EaseType.EaseInExpo);
		HOTween.To(bg, 1.5f, parms);
		soundmanager.Instance.titlebgm.Play();

		yield return new WaitForSeconds(1.6f);

		animateSky();

		txtlogo.PlayAnimation(0);
		yield return new WaitForSeconds(0.5f);
		txtlogo2.PlayAnimation(0);
		yield return new WaitForSeconds(2.5f);



		transstart.renderer.material.SetTexture("_MainTex", transgradend);
		transstart.renderer.material.SetTexture("_ImgTex", transimgend);
		
		transstart.duration = 1.5f;
		transstart.Play();
		
		bingkai.renderer.enabled=true;
		// Alpha starts at zero so the linear tween below fades the frame in from invisible.
		bingkai.color= new Color(1,1,1,0);
		
		parms = new TweenParms();
		parms.Prop("color", new Color(1,1, 1, 1));
		parms.Ease(EaseType.Linear);
		HOTween.To(bingkai, 1.3f, parms);


		yield return new WaitForSeconds(0.8f);


		StartCoroutine(showPreload());

	}

	IEnumerator showPreload(){
		yield return new WaitForSeconds(1);
		Application.LoadLevel ("intro");

	}
}
