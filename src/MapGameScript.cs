/*
 * Runs the level-select map scene. On load it reads the player's progress from fs, fills the
 * level, score and coin labels, and restarts the title music if it isn't already playing. Start
 * then plays at most one story cutscene, picked from the first unbuilt building slot and a
 * PlayerPrefs flag. The cutscene moves to its next step only when cutscenecnt is changed through
 * setCutSceneCnt. Afterwards Start marks cleared levels, moves the flag marker and hands off to
 * MainLoop, which shows the indicators, starts the particle loop and re-enables the three buttons.
 * LoadLevel, LoadMansion and showOption block the buttons before a transition, a scene change or
 * the options panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
 
/// <summary>
/// Scene singleton: Awake stores the instance, and the static Instance getter exposes it together
/// with the cutscene counter accessors and the LoadLevel, LoadMansion and showOption coroutines.
/// </summary>
public class MapGameScript : MonoBehaviour {
	public tk2dSprite bg;
	/// <summary>
	/// Progress store. Start reads the player, build state, level, score, coin and each building
	/// slot from it.
	/// </summary>
	public fs fs;

	/// <summary>
	/// Prefab that doMapfx clones at every indicator above the current level.
	/// </summary>
	public ParticleSystem map_fx;
	/// <summary>
	/// Light whose intensity setLight pulses for the life of the scene.
	/// </summary>
	public Light thelight;
	/// <summary>
	/// Flag marker placed beside the current level's indicator at the end of Start.
	/// </summary>
	public tk2dSpriteAnimator bendera;
	public tk2dTextMesh txtLevel;
	public tk2dTextMesh txtScore;
	public tk2dTextMesh txtCoin;
	/// <summary>
	/// Cutscene speaker that slides to x -32 to talk and leaves to x -70. Its sprite is swapped to
	/// pejabat2, pejabat3 or pejabat4 in the later cutscenes.
	/// </summary>
	public tk2dSprite pejabat;
	/// <summary>
	/// Second cutscene speaker that slides to x 32 to talk and leaves to x 70.
	/// </summary>
	public tk2dSprite emperor;
	/// <summary>
	/// Dialogue box. It sits at y -27.5 while a line shows and at y -47 when lowered, at x 15 for
	/// pejabat and x -15 for emperor. It is moved to layer 0 only after each line has shown for two
	/// seconds.
	/// </summary>
	public tk2dSprite textbox;
	/// <summary>
	/// Carries each dialogue line through its Text and PlayAnimation.
	/// </summary>
	public EffectManager thetext;
	/// <summary>
	/// Prompt that gets "Click here to continue." after each line and is emptied at the start of
	/// the next step.
	/// </summary>
	public EffectManager clickcontinue;
	
	/// <summary>
	/// Set by buttonOut when the scene is being left. doMapfx checks it to stop spawning particles.
	/// </summary>
	private bool isbuttonOut;
	
	public tk2dSprite info;
	public tk2dTextMesh info_txt;

	public tk2dSpriteAnimator thesign;
	
  	/// <summary>
  	/// The three map buttons. Their GameObject layer is switched between 2, Unity's built-in Ignore
  	/// Raycast layer, while they are blocked and 0 or 1 otherwise.
  	/// </summary>
  	public buttons btnPlay;
  	public buttons btnCastle;
  	public buttons btnOptions;
	/// <summary>
	/// Options panel. showOption waits on its own showOption coroutine.
	/// </summary>
	public options theOptions;
	/// <summary>
	/// Screen transition. It is played on entry with the start textures, and on exit with the end
	/// textures and a flipped curve.
	/// </summary>
	public EMTransition transstart;
	public Texture2D transimgstart;
	public Texture2D transimgend;
	public Texture2D transgradstart;
	public Texture2D transgradend;
	
	/// <summary>
	/// Sixty level markers, one per level. Start copies them into lvlindicators in this order, so
	/// list index k holds level k+1.
	/// </summary>
	public lvlindicator lvl1;
	public lvlindicator lvl2;
	public lvlindicator lvl3;
	public lvlindicator lvl4;
	public lvlindicator lvl5;
	public lvlindicator lvl6;
	public lvlindicator lvl7;
	public lvlindicator lvl8;
	public lvlindicator lvl9;
	public lvlindicator lvl10;
	public lvlindicator lvl11;
	public lvlindicator lvl12;
	public lvlindicator lvl13;
	public lvlindicator lvl14;
	public lvlindicator lvl15;
	public lvlindicator lvl16;
	public lvlindicator lvl17;
	public lvlindicator lvl18;
	public lvlindicator lvl19;
	public lvlindicator lvl20;
	public lvlindicator lvl21;
	public lvlindicator lvl22;
	public lvlindicator lvl23;
	public lvlindicator lvl24;
	public lvlindicator lvl25;
	public lvlindicator lvl26;
	public lvlindicator lvl27;
	public lvlindicator lvl28;
	public lvlindicator lvl29;
	public lvlindicator lvl30;
	public lvlindicator lvl31;
	public lvlindicator lvl32;
	public lvlindicator lvl33;
	public lvlindicator lvl34;
	public lvlindicator lvl35;
	public lvlindicator lvl36;
	public lvlindicator lvl37;
	public lvlindicator lvl38;
	public lvlindicator lvl39;
	public lvlindicator lvl40;
	public lvlindicator lvl41;
	public lvlindicator lvl42;
	public lvlindicator lvl43;
	public lvlindicator lvl44;
	public lvlindicator lvl45;
	public lvlindicator lvl46;
	public lvlindicator lvl47;
	public lvlindicator lvl48;
	public lvlindicator lvl49;
	public lvlindicator lvl50;
	public lvlindicator lvl51;
	public lvlindicator lvl52;
	public lvlindicator lvl53;
	public lvlindicator lvl54;
	public lvlindicator lvl55;
	public lvlindicator lvl56;
	public lvlindicator lvl57;
	public lvlindicator lvl58;
	public lvlindicator lvl59;
	public lvlindicator lvl60;
	
	/// <summary>
	/// Returns the instance set in Awake. When none exists it logs an error and still returns null,
	/// so callers get null rather than an exception here.
	/// </summary>
	public static MapGameScript Instance
	{
	    get
	    {
	        if (instance == null)
	        {
	            Debug.LogError("MapGameScript instance does not exist");
	        }
	        return instance;
	    }
	}

	static MapGameScript instance;
	/// <summary>
	/// Awake runs before any Start in the scene, so Instance is already set when other scripts'
	/// Start methods run.
	/// </summary>
	void Awake() {
		instance=this;
	}
	/// <summary>
	/// Read from fs in Start. currLevel is 1-based and decides which indicators are cleared, where
	/// the flag goes and where particles spawn.
	/// </summary>
	int currLevel;
	int scoreTotal;
	
	/// <summary>
	/// Index of the first building slot, from 0 to 24, whose fs.getbuilding value is 0. Its value
	/// decides which cutscene may play.
	/// </summary>
	int buildcnt;
	
	/// <summary>
	/// Current cutscene step. Start's cutscene loops only read it, and each step waits until it
	/// changes.
	/// </summary>
	int cutscenecnt;
	public int getCutSceneCnt() {
		return cutscenecnt;
	}
	/// <summary>
	/// Changing the value releases the current step's wait loop. A value that matches no branch
	/// leaves the cutscene loop yielding every frame and never ending.
	/// </summary>
	public void setCutSceneCnt(int param) {
		cutscenecnt = param;
	}
	
	/// <summary>
	/// Controls whether doMapfx waits 1.5 s before its first pass. Any cutscene clears it, so
	/// particles start as soon as MainLoop runs.
	/// </summary>
	bool delaymapfx=true;
	/// <summary>
	/// Filled in Start from lvl1..lvl60 in level order. Start, doMapfx and MainLoop all iterate it.
	/// </summary>
	List<lvlindicator> lvlindicators= new List<lvlindicator>();
	/// <summary>
	/// Start is a coroutine so the cutscene can wait across frames. MainLoop is started only after
	/// any cutscene has finished and the flag tween has begun.
	/// </summary>
	IEnumerator Start() {
		// Other sounds are stopped and the title music restarted only when it isn't already
		// playing, so music carried over from another screen continues without a restart.
		if (!soundmanager.Instance.titlebgm.isPlaying) {
			soundmanager.Instance.stopAll();
			soundmanager.Instance.titlebgm.Play();

		}
		// Stores "map" under the prevscreen key in PlayerPrefs.
		PlayerPrefs.SetString("prevscreen","map");
		// HOTween is initialised before the first tween is created, both in the cutscenes below
		// and in setLight.
		HOTween.Init();
		// Sets the shader's _MainTex and _ImgTex to the entry textures before Play. LoadLevel and
		// LoadMansion later swap in the end textures on the same material.
		transstart.GetComponent<Renderer>().material.SetTexture("_MainTex",transgradstart);
		transstart.GetComponent<Renderer>().material.SetTexture("_ImgTex",transimgstart);
		transstart.Play();
		// Passes the value from getPlayer straight back to setPlayer, then getBuild reads the build
		// file. Both calls are made for their side effects on fs, and they come before the getLevel
		// and getScoreTotal reads.
		fs.setPlayer(fs.getPlayer()); 
		fs.getBuild();
		currLevel=fs.getLevel();
		scoreTotal=fs.getScoreTotal();
		
	   	// For example, currLevel 4 and scoreTotal 1200 give the labels "Level 4" and "Score 1200".
	   	txtLevel.text = "Level "+currLevel.ToString();
		txtScore.text = "Score "+scoreTotal.ToString();
		txtCoin.text = fs.getCoin().ToString();
		// Light pulsing runs in its own coroutine, alongside any cutscene and until the component
		// is destroyed.
		StartCoroutine(setLight());		
		// Insertion order matters: the later loops treat the position in this list as the level
		// number.
		lvlindicators.Add(lvl1);
		lvlindicators.Add(lvl2);
		lvlindicators.Add(lvl3);
		lvlindicators.Add(lvl4);
		lvlindicators.Add(lvl5);
		lvlindicators.Add(lvl6);
		lvlindicators.Add(lvl7);
		lvlindicators.Add(lvl8);
		lvlindicators.Add(lvl9);
		lvlindicators.Add(lvl10);
		lvlindicators.Add(lvl11);
		lvlindicators.Add(lvl12);
		lvlindicators.Add(lvl13);
		lvlindicators.Add(lvl14);
		lvlindicators.Add(lvl15);
		lvlindicators.Add(lvl16);
		lvlindicators.Add(lvl17);
		lvlindicators.Add(lvl18);
		lvlindicators.Add(lvl19);
		lvlindicators.Add(lvl20);
		lvlindicators.Add(lvl21);
		lvlindicators.Add(lvl22);
		lvlindicators.Add(lvl23);
		lvlindicators.Add(lvl24);
		lvlindicators.Add(lvl25);
		lvlindicators.Add(lvl26);
		lvlindicators.Add(lvl27);
		lvlindicators.Add(lvl28);
		lvlindicators.Add(lvl29);
		lvlindicators.Add(lvl30);
		lvlindicators.Add(lvl31);
		lvlindicators.Add(lvl32);
		lvlindicators.Add(lvl33);
		lvlindicators.Add(lvl34);
		lvlindicators.Add(lvl35);
		lvlindicators.Add(lvl36);
		lvlindicators.Add(lvl37);
		lvlindicators.Add(lvl38);
		lvlindicators.Add(lvl39);
		lvlindicators.Add(lvl40);
		lvlindicators.Add(lvl41);
		lvlindicators.Add(lvl42);
		lvlindicators.Add(lvl43);
		lvlindicators.Add(lvl44);
		lvlindicators.Add(lvl45);
		lvlindicators.Add(lvl46);
		lvlindicators.Add(lvl47);
		lvlindicators.Add(lvl48);
		lvlindicators.Add(lvl49);
		lvlindicators.Add(lvl50);
		lvlindicators.Add(lvl51);
		lvlindicators.Add(lvl52);
		lvlindicators.Add(lvl53);
		lvlindicators.Add(lvl54);
		lvlindicators.Add(lvl55);
		lvlindicators.Add(lvl56);
		lvlindicators.Add(lvl57);
		lvlindicators.Add(lvl58);
		lvlindicators.Add(lvl59);
		lvlindicators.Add(lvl60);

		// Indicators stay hidden through any cutscene. MainLoop turns their renderers back on.
		foreach (lvlindicator lvl in lvlindicators) {
			lvl.GetComponent<Renderer>().enabled = false;
		}


		
		// Example: slots 0 to 8 nonzero and slot 9 zero give buildcnt 9. If all 25 slots are
		// nonzero, the loop never breaks and buildcnt keeps its default of 0.
		int i;
		for (i=0;i<25;i++) {
			if (fs.getbuilding(i)==0) {
				buildcnt=i;
				break;
			}
		}
		// Set by the closing step of whichever cutscene runs, which ends that cutscene's while
		// loop.
		bool cutsceneend=false;
		// The dialogue box starts on layer 2 (Ignore Raycast) and is moved to layer 0 only once a
		// line has been shown.
		textbox.gameObject.layer=2;
		// First cutscene: plays when slot 0 is unbuilt and the cutscene1 flag is unset. The flag
		// is written before the dialogue runs, so leaving the scene midway still counts it as
		// seen. The buttons show their _click sprites and sit on layer 2 until MainLoop restores
		// them.
		if (buildcnt==0 && PlayerPrefs.GetString("cutscene1","0")=="0") {
			delaymapfx=false;
			PlayerPrefs.SetString("cutscene1","1");
			btnCastle.theSprite.SetSprite("buildmansion_click");
			btnOptions.theSprite.SetSprite("menu_click");
			btnPlay.theSprite.SetSprite("play_click");
			
	      	btnPlay.gameObject.layer = 2;
	      	btnCastle.gameObject.layer = 2;
	      	btnOptions.gameObject.layer = 2;
			// Each pass dispatches on cutscenecnt. A step ends by spinning until the counter
			// changes, and the next pass then runs the new step. Jumping over a value skips that
			// step entirely.
			while (!cutsceneend) {
	
				// Step 0 timeline: a 1.5 s pause, then the speaker slides to (-32,-16) over 1 s.
				// At 2.2 s the box starts rising to (15,-27.5), at 3.2 s the line plays, and at
				// 5.2 s the box becomes layer 0 and the prompt appears.
				if (cutscenecnt==0) {

					yield return new WaitForSeconds(1.5f);
					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(-32, -16, -2));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(pejabat.transform, 1f, parms);
					
					yield return new WaitForSeconds(0.7f);
					parms = new TweenParms();
					parms.Prop("position", new Vector3(15, -27.5f, -3));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(textbox.transform, 1f, parms);

					
					yield return new WaitForSeconds(1f);
					thetext.Text="Greetings Your Majesty!";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					// Held here, one frame at a time, until setCutSceneCnt changes the step.
					while (cutscenecnt==0) {
						yield return null;
					}
				}
				else if (cutscenecnt==1) {
					// Empties both texts and resets their animations before the next line is set
					// and played.
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
					
					thetext.Text="Li Jing, your humble servant has come to report about the empire's agriculture situations.";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==1) {
						yield return null;
					}
				}
				else if (cutscenecnt==2) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
					thetext.Text="Currently, many farmers are still living under poverty and are unable to properly cultivate their farms.";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==2) {
						yield return null;
					}
				}
				else if (cutscenecnt==3) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
					
					// Speaker change. pejabat leaves to x -70 while the box drops to y -47. After
					// 0.3 s emperor slides in to x 32, and at 1.0 s the box is moved to the left
					// and rises again.
					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(-70, -16, -2));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(pejabat.transform, 1f, parms);
					
					parms = new TweenParms();
					parms.Prop("position", new Vector3(15, -47, -3));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(textbox.transform, 1f, parms);

					yield return new WaitForSeconds(0.3f);
					parms = new TweenParms();
					parms.Prop("position", new Vector3(32, -16, -2));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(emperor.transform, 1f, parms);


					yield return new WaitForSeconds(0.7f);
					// At 1.0 s the drop tween has just finished. Moving the box to x -15 at the
					// same low height means the next tween only raises it on the left, with no
					// sideways slide.
					textbox.transform.position=new Vector3(-15, -47, -3);
					parms = new TweenParms();
					parms.Prop("position", new Vector3(-15, -27.5f, -3));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(textbox.transform, 1f, parms);

					
					yield return new WaitForSeconds(1f);
					// From here until the closing step, the lines belong to emperor, with the box
					// on the left.
					thetext.Text="Then we must do whatever we can to improve their lives.";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==3) {
						yield return null;
					}
				}
				else if (cutscenecnt==4) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();

					thetext.Text="Good food and joyful society will be the foundation of the empire!";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==4) {
						yield return null;
					}
				}
				else if (cutscenecnt==5) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();

					thetext.Text="I will personally see that they have everything they need.";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==5) {
						yield return null;
					}
				}
				else if (cutscenecnt==6) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
				
					// Closing step: emperor leaves to x 70 and the box drops. After 1 s,
					// cutsceneend ends the loop and Start continues to the level markers.
					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(70, -16, -2));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(emperor.transform, 1f, parms);
					
					parms = new TweenParms();
					parms.Prop("position", new Vector3(-15, -47, -3));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(textbox.transform, 1f, parms);

					yield return new WaitForSeconds(1f);
					cutsceneend=true;
				}

				// Yields a frame on every pass, so the loop never spins within a single frame,
				// even when no branch matches the counter.
				yield return null;
			}
		}
		else if (buildcnt==9 && PlayerPrefs.GetString("cutscene2","0")=="0") {
			delaymapfx=false;
			PlayerPrefs.SetString("cutscene2","1");
			btnCastle.theSprite.SetSprite("buildmansion_click");
			btnOptions.theSprite.SetSprite("menu_click");
			btnPlay.theSprite.SetSprite("play_click");
			
	      	btnPlay.gameObject.layer = 2;
	      	btnCastle.gameObject.layer = 2;
	      	btnOptions.gameObject.layer = 2;
			while (!cutsceneend) {
	
				if (cutscenecnt==0) {
	 				// The speaker sprite is swapped before the 1.5 s pause, so the new look is in
	 				// place before the slide-in.
	 				pejabat.SetSprite("pejabat2");
					yield return new WaitForSeconds(1.5f);
					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(-32, -16, -2));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(pejabat.transform, 1f, parms);
					
					yield return new WaitForSeconds(0.7f);
					parms = new TweenParms();
					parms.Prop("position", new Vector3(15, -27.5f, -3));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(textbox.transform, 1f, parms);

					
					yield return new WaitForSeconds(1f);
					thetext.Text="Long live The Emperor!";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==0) {
						yield return null;
					}
				}
				else if (cutscenecnt==1) {
					// Clearing and resetting before each new line works the same as in the first
					// cutscene.
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
					
					thetext.Text="Under your wise leadership, the people are now prosperous, and the kingdom's commerce has expanded.";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==1) {
						yield return null;
					}
				}
				else if (cutscenecnt==2) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
					thetext.Text="But many people are still illiterate and they cannot enjoy poems and arts from our great scholars.";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==2) {
						yield return null;
					}
				}
				else if (cutscenecnt==3) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
					
					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(-70, -16, -2));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(pejabat.transform, 1f, parms);
					
					parms = new TweenParms();
					parms.Prop("position", new Vector3(15, -47, -3));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(textbox.transform, 1f, parms);

					yield return new WaitForSeconds(0.3f);
					parms = new TweenParms();
					parms.Prop("position", new Vector3(32, -16, -2));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(emperor.transform, 1f, parms);


					yield return new WaitForSeconds(0.7f);
					// The same snap to the left as in the first cutscene, which keeps the box from
					// sliding across between speakers.
					textbox.transform.position=new Vector3(-15, -47, -3);
					parms = new TweenParms();
					parms.Prop("position", new Vector3(-15, -27.5f, -3));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(textbox.transform, 1f, parms);

					
					yield return new WaitForSeconds(1f);
					thetext.Text="I see, thank you for your report.";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==3) {
						yield return null;
					}
				}
				else if (cutscenecnt==4) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();

					thetext.Text="An empire is defined by its culture, therefore, we cannot underestimate its importance.";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==4) {
						yield return null;
					}
				}
				else if (cutscenecnt==5) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();

					thetext.Text="We must start by building more school to bring basic education to the people!";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==5) {
						yield return null;
					}
				}
				else if (cutscenecnt==6) {
					// Closing step for this cutscene: reached when the counter is 6.
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
				
					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(70, -16, -2));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(emperor.transform, 1f, parms);
					parms = new TweenParms();
					parms.Prop("position", new Vector3(-15, -47, -3));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(textbox.transform, 1f, parms);

					yield return new WaitForSeconds(1f);
					cutsceneend=true;
				}

				yield return null;
			}
		}
		else if (buildcnt==15 && PlayerPrefs.GetString("cutscene3","0")=="0") {
			delaymapfx=false;
			PlayerPrefs.SetString("cutscene3","1");
			
			btnCastle.theSprite.SetSprite("buildmansion_click");
			btnOptions.theSprite.SetSprite("menu_click");
			btnPlay.theSprite.SetSprite("play_click");
			
	      	btnPlay.gameObject.layer = 2;
	      	btnCastle.gameObject.layer = 2;
	      	btnOptions.gameObject.layer = 2;
			while (!cutsceneend) {
				if (cutscenecnt==0) {
	 				// Speaker sprite pejabat3 is set before the entry pause.
	 				pejabat.SetSprite("pejabat3");
					yield return new WaitForSeconds(1.5f);
					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(-32, -16, -2));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(pejabat.transform, 1f, parms);
					
					yield return new WaitForSeconds(0.7f);
					parms = new TweenParms();
					parms.Prop("position", new Vector3(15, -27.5f, -3));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(textbox.transform, 1f, parms);

					
					yield return new WaitForSeconds(1f);
					thetext.Text="Long live The Emperor!";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==0) {
						yield return null;
					}
				}
				else if (cutscenecnt==1) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
					
					thetext.Text="I heard whispers that the western empires have begun building powerful ships to rule the sea!";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==1) {
						yield return null;
					}
				}
				else if (cutscenecnt==2) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
					thetext.Text="We must prepare ourselves and build even more powerful navy.";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==2) {
						yield return null;
					}
				}
				else if (cutscenecnt==3) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
					
					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(-70, -16, -2));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(pejabat.transform, 1f, parms);
					
					parms = new TweenParms();
					parms.Prop("position", new Vector3(15, -47, -3));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(textbox.transform, 1f, parms);

					yield return new WaitForSeconds(0.3f);
					parms = new TweenParms();
					parms.Prop("position", new Vector3(32, -16, -2));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(emperor.transform, 1f, parms);


					yield return new WaitForSeconds(0.7f);
					// Box repositioned to x -15 before rising, as in the earlier cutscenes.
					textbox.transform.position=new Vector3(-15, -47, -3);
					parms = new TweenParms();
					parms.Prop("position", new Vector3(-15, -27.5f, -3));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(textbox.transform, 1f, parms);

					
					yield return new WaitForSeconds(1f);
					thetext.Text="Thank you my great general! It seems that I couldn't agree more.";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==3) {
						yield return null;
					}
				}
				else if (cutscenecnt==4) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();

					thetext.Text="Summon our best builder and have them work on the shipyard right away!";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==4) {
						yield return null;
					}
				}
				else if (cutscenecnt==5) {
					// Closing step at counter value 5: both figures leave, and cutsceneend is set
					// 1 s later.
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
				
					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(70, -16, -2));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(emperor.transform, 1f, parms);
					
					parms = new TweenParms();
					parms.Prop("position", new Vector3(-15, -47, -3));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(textbox.transform, 1f, parms);

					yield return new WaitForSeconds(1f);
					cutsceneend=true;
				}

				yield return null;
			}
		}
		else if (buildcnt==18 && PlayerPrefs.GetString("cutscene4","0")=="0") {
			delaymapfx=false;
			PlayerPrefs.SetString("cutscene4","1");

			btnCastle.theSprite.SetSprite("buildmansion_click");
			btnOptions.theSprite.SetSprite("menu_click");
			btnPlay.theSprite.SetSprite("play_click");
			
	      	btnPlay.gameObject.layer = 2;
	      	btnCastle.gameObject.layer = 2;
	      	btnOptions.gameObject.layer = 2;
			while (!cutsceneend) {
				if (cutscenecnt==0) {
	 				// Speaker sprite pejabat4 is set before the entry pause.
	 				pejabat.SetSprite("pejabat4");
					yield return new WaitForSeconds(1.5f);
					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(-32, -16, -2));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(pejabat.transform, 1f, parms);
					
					yield return new WaitForSeconds(0.7f);
					parms = new TweenParms();
					parms.Prop("position", new Vector3(15, -27.5f, -3));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(textbox.transform, 1f, parms);

					
					yield return new WaitForSeconds(1f);
					thetext.Text="Greetings Your Majesty! ";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==0) {
						yield return null;
					}
				}
				else if (cutscenecnt==1) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
					
					thetext.Text="Your great leadership has made Tang Empire as one of the greatest empire known!";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==1) {
						yield return null;
					}
				}
				else if (cutscenecnt==2) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
					thetext.Text="But we might have overlooked temples and place of worship so the people can meditate and achieve true happiness.";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==2) {
						yield return null;
					}
				}
				else if (cutscenecnt==3) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
					
					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(-70, -16, -2));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(pejabat.transform, 1f, parms);
					
					parms = new TweenParms();
					parms.Prop("position", new Vector3(15, -47, -3));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(textbox.transform, 1f, parms);

					yield return new WaitForSeconds(0.3f);
					parms = new TweenParms();
					parms.Prop("position", new Vector3(32, -16, -2));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(emperor.transform, 1f, parms);


					yield return new WaitForSeconds(0.7f);
					// Snap to the left side before the rise, the same as in every speaker change.
					textbox.transform.position=new Vector3(-15, -47, -3);
					parms = new TweenParms();
					parms.Prop("position", new Vector3(-15, -27.5f, -3));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(textbox.transform, 1f, parms);

					
					yield return new WaitForSeconds(1f);
					thetext.Text="Religion is very important, it calms people's mind and help bring order to the empire.";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==3) {
						yield return null;
					}
				}
				else if (cutscenecnt==4) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();

					thetext.Text="Let us start by building more temples and pagodas.";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==4) {
						yield return null;
					}
				}
				else if (cutscenecnt==5) {
					// Closing step: both figures leave, and the loop ends 1 s later.
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
				
					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(70, -16, -2));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(emperor.transform, 1f, parms);
					
					parms = new TweenParms();
					parms.Prop("position", new Vector3(-15, -47, -3));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(textbox.transform, 1f, parms);

					yield return new WaitForSeconds(1f);
					cutsceneend=true;
				}

				yield return null;
			}
		}
		else if (buildcnt==21 && PlayerPrefs.GetString("cutscene5","0")=="0") {
			delaymapfx=false;
			PlayerPrefs.SetString("cutscene5","1");
			
			btnCastle.theSprite.SetSprite("buildmansion_click");
			btnOptions.theSprite.SetSprite("menu_click");
			btnPlay.theSprite.SetSprite("play_click");
			
	      	btnPlay.gameObject.layer = 2;
	      	btnCastle.gameObject.layer = 2;
	      	btnOptions.gameObject.layer = 2;

			
			// Only one of the five branches can run per load, because the else-if chain tests a
			// single buildcnt value.
			while (!cutsceneend) {
	
				if (cutscenecnt==0) {
	 				pejabat.SetSprite("pejabat4");
					yield return new WaitForSeconds(1.5f);
					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(-32, -16, -2));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(pejabat.transform, 1f, parms);
					
					yield return new WaitForSeconds(0.7f);
					parms = new TweenParms();
					parms.Prop("position", new Vector3(15, -27.5f, -3));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(textbox.transform, 1f, parms);

					
					yield return new WaitForSeconds(1f);
					thetext.Text="Long live The Emperor!";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==0) {
						yield return null;
					}
				}
				else if (cutscenecnt==1) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
					
					thetext.Text="Our Intelligence has detected suspicious activities from the mountains.";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==1) {
						yield return null;
					}
				}
				else if (cutscenecnt==2) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
					thetext.Text="It seems that the barbaric Mongol Empire has been building their army for unknown reasons.";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==2) {
						yield return null;
					}
				}
				else if (cutscenecnt==3) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
					
					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(-70, -16, -2));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(pejabat.transform, 1f, parms);
					
					parms = new TweenParms();
					parms.Prop("position", new Vector3(15, -47, -3));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(textbox.transform, 1f, parms);

					yield return new WaitForSeconds(0.3f);
					parms = new TweenParms();
					parms.Prop("position", new Vector3(32, -16, -2));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(emperor.transform, 1f, parms);


					yield return new WaitForSeconds(0.7f);
					// The box is moved to the left side, then rises for emperor's lines.
					textbox.transform.position=new Vector3(-15, -47, -3);
					parms = new TweenParms();
					parms.Prop("position", new Vector3(-15, -27.5f, -3));
					parms.Ease(EaseType.EaseOutQuad);
					HOTween.To(textbox.transform, 1f, parms);

					
					yield return new WaitForSeconds(1f);
					thetext.Text="The Mongols has envied our prosperity for a very long time.";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==3) {
						yield return null;
					}
				}
				else if (cutscenecnt==4) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();

					thetext.Text="We have no choice but to defense ourselves, prepare our soldiers for training right away!";
					thetext.PlayAnimation(0f);				
					
					yield return new WaitForSeconds(2f);
					textbox.gameObject.layer=0;
					clickcontinue.Text="Click here to continue.";
					clickcontinue.PlayAnimation(0f);		
					while (cutscenecnt==4) {
						yield return null;
					}
				}
				else if (cutscenecnt==5) {
					clickcontinue.Text="";
					thetext.Text="";
					clickcontinue.ResetAnimation();
					thetext.ResetAnimation();
				
					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(70, -16, -2));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(emperor.transform, 1f, parms);
					
					parms = new TweenParms();
					parms.Prop("position", new Vector3(-15, -47, -3));
					parms.Ease(EaseType.EaseInQuad);
					HOTween.To(textbox.transform, 1f, parms);

					yield return new WaitForSeconds(1f);
					// Ends the fifth cutscene. Nothing resets cutscenecnt here, so it keeps its
					// final value.
					cutsceneend=true;
				}

				yield return null;
			}
		}

		// i is the 1-based level number running alongside the list. Indicators below and at
		// currLevel get "_clear" appended to their current sprite name. Example: currLevel 3
		// clears levels 1 to 3 and places the flag at level 3.
		i=1;
		foreach (lvlindicator lvl in lvlindicators) {
			if (i<currLevel) {
				lvl.theSprite.SetSprite(lvl.theSprite.CurrentSprite.name+"_clear");	
			}
			else if (i==currLevel) {
				lvl.theSprite.SetSprite(lvl.theSprite.CurrentSprite.name+"_clear");	

				// At level 1 the flag is placed directly. Otherwise it starts beside the previous
				// indicator (list index i-2, offset y 1.7) and moves linearly over 1.5 s to the
				// current one (offset y 1.5). With currLevel 0 or above 60, no indicator matches
				// and the flag is not moved.
				if (i==1)
					bendera.transform.position = lvl.transform.position + new Vector3(2.7f,1.5f,-1);
				else {
					bendera.transform.position = lvlindicators[i-2].transform.position + new Vector3(2.7f,1.7f,-1);
					TweenParms parms = new TweenParms();
					parms.Prop("position", lvl.transform.position + new Vector3(2.7f,1.5f,-1));
					parms.Ease(EaseType.Linear);
					HOTween.To(bendera.transform, 1.5f, parms);
					
				}
			}
			i++;
		}
		// One frame passes before MainLoop takes over.
		yield return null;
		
		StartCoroutine(MainLoop());
	}
	/// <summary>
	/// Repeats passes over the indicators above currLevel, spawning one effect per indicator 0.03 s
	/// apart, then pausing 5 s. Example: currLevel 58 spawns at levels 59 and 60 on each pass. Once
	/// buttonOut sets the flag, the loop stops at its next check, which can be up to 5 s later
	/// during the pause.
	/// </summary>
	IEnumerator doMapfx() {
		// The 1.5 s head start applies only when no cutscene played this load.
		if (delaymapfx) 
		yield return new WaitForSeconds(1.5f);
		
		while (!isbuttonOut) {
			int i=1;
			foreach (lvlindicator lvl in lvlindicators) {
				if (isbuttonOut)
					break;
				if (i>currLevel) {
					// Each clone is placed at its indicator with a z offset of -1 and rotated 270
					// degrees about x, then played.
					ParticleSystem fx = Instantiate(map_fx, lvl.transform.position + new Vector3(0,0,-1), Quaternion.Euler(270, 0, 0)) as ParticleSystem;
		        	fx.Play();
					yield return new WaitForSeconds(0.03f);
				}
				i++;
			}
			yield return new WaitForSeconds(5f);
		}
	}
	/// <summary>
	/// Keeps the buttons on layer 2 while it starts doMapfx and reveals the indicators. One frame
	/// later it restores the normal button sprites and records them with setSpriteoriginal, then
	/// moves the buttons to layer 0.
	/// </summary>
	IEnumerator MainLoop() {
      	btnPlay.gameObject.layer = 2;
      	btnCastle.gameObject.layer = 2;
      	btnOptions.gameObject.layer = 2;
		StartCoroutine(doMapfx());
		foreach (lvlindicator lvl in lvlindicators) {
			lvl.GetComponent<Renderer>().enabled = true;
		}
		
		yield return null;
		
		btnCastle.theSprite.SetSprite("buildmansion");
		// Recorded as the buttons' original sprite, so later sprite changes by the buttons return
		// to the normal image rather than the _click one set for cutscenes.
		btnCastle.setSpriteoriginal("buildmansion");
		btnOptions.theSprite.SetSprite("menu");
		btnOptions.setSpriteoriginal("menu");
		btnPlay.theSprite.SetSprite("play");
		btnPlay.setSpriteoriginal("play");
		
      	btnPlay.gameObject.layer = 0;
      	btnCastle.gameObject.layer = 0;
      	btnOptions.gameObject.layer = 0;

	}
	/// <summary>
	/// Starts at intensity 0.5, then forever alternates a 1.5 s linear tween up to a random value
	/// between 1.5 and 2 and down to one between 0.5 and 0.7. Each wait equals the tween length, so
	/// consecutive tweens don't overlap.
	/// </summary>
	IEnumerator setLight() {
		thelight.intensity=0.5f;
		while (true) {
			TweenParms parms = new TweenParms();
			parms.Prop("intensity", Random.Range(1.5f,2));
			parms.Ease(EaseType.Linear);
			HOTween.To(thelight, 1.5f, parms);
			
			yield return new WaitForSeconds(1.5f);
			parms = new TweenParms();
			parms.Prop("intensity", Random.Range(0.5f,0.7f));
			parms.Ease(EaseType.Linear);
			HOTween.To(thelight, 1.5f, parms);
			
			yield return new WaitForSeconds(1.5f);
		}
	}	
	/// <summary>
	/// Shared first step of both scene exits. It stops doMapfx's loop and puts the buttons on layer
	/// 2 so they stay inert during the transition.
	/// </summary>
	void buttonOut() {
		isbuttonOut=true;
      	btnPlay.gameObject.layer = 2;
      	btnCastle.gameObject.layer = 2;
      	btnOptions.gameObject.layer = 2;
		
	}
	
	/// <summary>
	/// Must be run with StartCoroutine. Plays the exit transition with the end textures and a
	/// flipped curve, waits its 1.5 s, then loads the scene named lvl01.
	/// </summary>
	public IEnumerator LoadLevel() {
		buttonOut();		
		transstart.GetComponent<Renderer>().material.SetTexture("_MainTex",transgradend);
		transstart.GetComponent<Renderer>().material.SetTexture("_ImgTex",transimgend);
		transstart.SetFlipCurve();
		transstart.Play();
		yield return new WaitForSeconds(1.5f);
		Application.LoadLevel("lvl01");
  	}
	/// <summary>
	/// Same exit sequence as LoadLevel, ending in the scene named mansion.
	/// </summary>
	public IEnumerator LoadMansion() {
		buttonOut();
		transstart.GetComponent<Renderer>().material.SetTexture("_MainTex",transgradend);
		transstart.GetComponent<Renderer>().material.SetTexture("_ImgTex",transimgend);
		transstart.SetFlipCurve();
		transstart.Play();
		yield return new WaitForSeconds(1.5f);
		Application.LoadLevel("mansion");
  	}
	
	/// <summary>
	/// Blocks the three buttons while the options panel runs, then moves them to layer 1 once it
	/// returns.
	/// </summary>
	public IEnumerator showOption() {
	    btnPlay.gameObject.layer = 2;
	    btnCastle.gameObject.layer = 2;
	    btnOptions.gameObject.layer = 2;

		// Yielding the started coroutine suspends this one until the options coroutine completes.
		yield return StartCoroutine(theOptions.showOption());
		
	    btnPlay.gameObject.layer = 1;
	    btnCastle.gameObject.layer = 1;
	    btnOptions.gameObject.layer = 1;
	}
}
