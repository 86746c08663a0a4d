/*
 * Plays the narrated intro as one coroutine. Start reads the saved volumes through fs and plays
 * the opening transition while skip is blocked. It then steps through four scenes, and each scene
 * starts a voice clip, tweens the backdrop with HOTween and swaps subtitles after fixed waits. The
 * music is halved during narration and restored before the closing transition loads the title
 * level. LoadTitle repeats that ending on demand, after stopping the Start coroutine and any voice
 * still playing. Both paths share transstart, the scene clips and the fs instance created in
 * Start.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// Narrated intro: four voiced scenes with pans, zooms and timed subtitles, then an automatic move
/// to the title screen. LoadTitle is the early exit when skipping.
/// </summary>
public class introScript : MonoBehaviour {
	public tk2dSprite intro;
	public tk2dSprite intro2;
	
	public tk2dSprite textarea;
	
	public tk2dTextMesh thetext;
	
	public EMTransition transstart;
	public Texture2D transimgstart;
	public Texture2D transimgend;
	
	public Texture2D transgradstart;
	public Texture2D transgradend;
	
	public buttons skip;
	
	public tk2dTextMesh subs;
	
	public tk2dSprite liyuan;
	
	public AudioSource scene1;
	public AudioSource scene2;
	public AudioSource scene3;
	public AudioSource scene4;
	
    private static introScript instance;
	
    private fs fs;
	
    public static introScript Instance
    {
        get
        {
            if (instance == null)
            {
                Debug.LogError("introScript instance does not exist");
            }
            return instance;
        }
    }
	
    void Awake()
    {
        instance = this;
    }
		
	// Use this for initialization
	IEnumerator Start () {
		
		fs = new fs();
		fs.getOptions();
		// The voice is boosted relative to the saved sound volume and clamped: 0.5 gives 0.85,
		// while 0.6 would give 1.02 and is capped at 1.
		float vol = fs.getSoundVol();
		
		float voicevol = 1.7f*vol;
		if(voicevol>1f)voicevol = 1f;
		scene1.volume = voicevol;
		scene2.volume = voicevol;
		scene3.volume = voicevol;
		scene4.volume = voicevol;
		
		// This is stored before anything plays, so it is already set if the intro is skipped.
		PlayerPrefs.SetString("prevscreen","intro");
	
		transstart.renderer.material.SetTexture("_MainTex",transgradstart);
		transstart.renderer.material.SetTexture("_ImgTex",transimgstart);
		transstart.Play ();
					
		HOTween.Init();
		
		// The first backdrop starts offset and enlarged, and the tweens below move it to x -12.2
		// and shrink it to 0.94.
		intro.transform.position = new Vector3(18.0f,-4.0f,2.0f);
		intro.transform.localScale = new Vector3(1.1f,1.1f,1.0f);
		
		skip.gameObject.layer = 2;//disable skip
		
		yield return new WaitForSeconds(1.5f);
		
		// Layer 0 is Default, and moving the button back after the 1.5-second opening lets it take
		// input again.
		skip.gameObject.layer = 0;
		
		// The position and scale tweens share the same transform and the same 13.5 seconds. They
		// end just before the sprite swap, which comes 14.5 seconds later (1 + 5.5 + 7 + 1).
		TweenParms parms = new TweenParms().Prop("position", new Vector3(-12.2f,-0.14f,2.0f)).Ease(EaseType.EaseInOutSine);
		HOTween.To(intro.transform, 13.5f, parms);
		
		parms = new TweenParms().Prop("localScale", new Vector3(0.94f,0.94f,1.0f)).Ease(EaseType.EaseOutQuad);
		HOTween.To(intro.transform, 13.5f, parms);
		
		// Music drops to half the saved volume under the narration, and both exits restore the
		// full value.
		soundmanager.Instance.setMusicVolume(fs.getMusicVol()*0.5f);
		
		yield return new WaitForSeconds(1.0f);	
		
		scene1.Play ();
		
		string subtitle = "At the beginning of the seventh century, Emperor Gong of Sui dynasty ruled China.";
			
		subs.text = subtitle;
			
		yield return new WaitForSeconds(5.5f);
		
		subtitle = "He was a cruel tyrant who imposed unbearable taxes and enslaved his own people. ";
			
		subs.text = subtitle;
			
		yield return new WaitForSeconds(7f);
		
		subs.text = string.Empty;
		
		yield return new WaitForSeconds(1.0f);
		
		// The second scene reuses the same sprite with a new image, moved to the left and kept at
		// the 0.94 scale the first tweens ended on.
		intro.SetSprite("intro2");
		intro.transform.position = new Vector3(-13.3f,0f,2.0f);
		intro.transform.localScale = new Vector3(0.94f,0.94f,1.0f);
		
		// Full alpha shows the liyuan sprite, which then slides down and right while the backdrop
		// pans the other way.
		liyuan.color = new Color(1,1,1,1);
		
		yield return new WaitForSeconds(0.3f);
		
		parms = new TweenParms().Prop("position", new Vector3(13.5f,0f,2.0f)).Ease(EaseType.EaseOutQuad);
		HOTween.To(intro.transform, 12f, parms);
		
		parms = new TweenParms().Prop("position", new Vector3(10.5f,-10.6f,1f)).Ease(EaseType.EaseOutQuad);
		HOTween.To(liyuan.transform, 10.8f, parms);
		
		scene2.Play ();
		
		subtitle = "People finally took arms and rebelled against the Emperor.";
			
		subs.text = subtitle;
			
		yield return new WaitForSeconds(4f);
		
		subtitle = "Under the command of Li Yuan, the rebels finally marched into the capital of Sui dynasty.";
			
		subs.text = subtitle;
			
		yield return new WaitForSeconds(8.5f);
		
		subs.text = string.Empty;
		
		// The Li Yuan sprite is destroyed once its scene ends, and LoadTitle never touches it, so a
		// skip after this point stays valid.
		Destroy(liyuan.gameObject);
		
		intro.SetSprite("intro3");
		
		intro.transform.position = new Vector3(0f,0f,2.0f);
		intro.transform.localScale = new Vector3(0.8f,0.8f,1f);
		
		yield return new WaitForSeconds(1f);
		
		parms = new TweenParms().Prop("localScale", new Vector3(1f,1f,1.0f)).Ease(EaseType.EaseOutQuad);
		HOTween.To(intro.transform, 14f, parms);
		
		scene3.Play ();
		
		subtitle = "After long exhausting battles, finally Li Yuan and the rebels won and dethroned Emperor Gong.";
			
		subs.text = subtitle;
			
		yield return new WaitForSeconds(7.5f);
		
		subtitle = "Li Yuan has been crowned as the emperor of Tang Dynasty.";
			
		subs.text = subtitle;
			
		yield return new WaitForSeconds(6.5f);
		
		subs.text = string.Empty;
		
		
		// The first backdrop is removed and intro2 carries the last scene. It pans from x 15 to x
		// -3 over 17.5 seconds, ending just before the 18 seconds of subtitles (6 + 12) run out.
		Destroy(intro.gameObject);
		
		intro2.transform.position = new Vector3(15f,2.3f,3.0f);
		
		yield return new WaitForSeconds(1f);
		
		parms = new TweenParms().Prop("position", new Vector3(-3f,2.3f,3.0f)).Ease(EaseType.EaseOutQuad);
		HOTween.To(intro2.transform, 17.5f, parms);
		
		scene4.Play ();
		
		subtitle = "The emperor has vowed to bring back the glorious, prosperous past to China once again.";
			
		subs.text = subtitle;
			
		yield return new WaitForSeconds(6f);
		
		subtitle = "However, after centuries of chaos and civil wars, it will be a very challenging task for... The Rise Of Dynasty!";
			
		subs.text = subtitle;
			
		yield return new WaitForSeconds(12f);
		
		// The full music volume is restored before the level change, matching what LoadTitle does.
		soundmanager.Instance.setMusicVolume(fs.getMusicVol());
		
		// Skip is disabled before the closing transition so LoadTitle cannot start a second
		// transition and load alongside this one.
		skip.gameObject.layer = 2;//disable skip
		
		// This is the same closing transition as LoadTitle: end textures, flipped curve and a
		// 1-second duration, followed by 1.5 seconds before the title level loads.
		transstart.renderer.material.SetTexture("_MainTex",transgradend);
		transstart.renderer.material.SetTexture("_ImgTex",transimgend);
		transstart.SetFlipCurve();
		transstart.duration = 1.0f;
		transstart.Play();
		
		yield return new WaitForSeconds(1.5f);
				
		Application.LoadLevel("title");
	}
	
	public IEnumerator LoadTitle()
	{	
		// Ends the running Start sequence, so no later narration or subtitle starts.
		StopAllCoroutines();
		// Restores the music that was halved when narration began, using the fs instance Start
		// created.
		soundmanager.Instance.setMusicVolume(fs.getMusicVol());
		// Each clip is stopped only if it is playing, since later scenes may not have started yet.
		if(scene1.isPlaying)scene1.Stop();
		if(scene2.isPlaying)scene2.Stop();
		if(scene3.isPlaying)scene3.Stop();
		if(scene4.isPlaying)scene4.Stop();
		
		transstart.renderer.material.SetTexture("_MainTex",transgradend);
		transstart.renderer.material.SetTexture("_ImgTex",transimgend);
		transstart.SetFlipCurve();
		transstart.duration = 1.0f;
		transstart.Play();
		
		yield return new WaitForSeconds(1.5f);
				
		Application.LoadLevel("title");
	}
	
}
