/*
 * Runs one level of a match-three board game. Start loads saved player state through fs and level
 * rules through lvlSetting. MainGameLoop then builds an 11 by 11 board from two text files, plays
 * the intro, runs playing until the level ends, shows the result and loads the next scene. playing
 * starts doClock, cekWin, dropJewel, doShine and cekHint. These share the board and coordinate
 * through each tile's status and through flags such as isPaused, itemshow, isNomoremove, isWin and
 * isLose. A level is won by turning every blue and red tile white and then collecting the item
 * jewels placed on the top row; running out of time loses it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

/// <summary>
/// Moving an object to layer 2, Unity's built-in Ignore Raycast layer, takes it out of
/// raycast-based picking, and layer 0 puts it back. The methods below use this to switch power-ups,
/// the amulet, the options button and matched jewels on and off. Board cells are addressed as
/// board[x,y], with x the column and y the row, and row 0 is at the bottom.
/// </summary>
public class MainGameScript : MonoBehaviour {
	public jewel jewels;
	public tile tiles;
	public tk2dSprite bltile;
	public levelsetting lvlSetting;
	public taskwindow taskwindow;
	public tk2dTextMesh baseText;
	public tk2dClippedSprite timebar;
	public tk2dSprite frame;
	public tk2dTextMesh txtItemCnt;
	public tk2dTextMesh txtCoins;
	public tk2dTextMesh txtLevel;
	public tk2dTextMesh txtScore;
	public tk2dSpriteAnimator hint;
	public tk2dSpriteAnimator hintJewel;
	public fs fs;
	public options theOptions;
	public buttons btnOptions;

	public tk2dSprite match4Pos;
	public tk2dSprite itempos;
	public tk2dTextMesh txtnomore;
	public EffectManager txtEffectStart;
	public EffectManager txtEffectEnd;
	public EffectManager txtEffectTimeup;

	public tk2dSprite curPu1;
	public tk2dSprite curPu2;
	public tk2dSprite curPu3;

	public tk2dSprite curPu4;
	public tk2dTextMesh txtpu2;
	public tk2dTextMesh txtpu3;
	public tk2dTextMesh txtpu4;

	public Texture2D gameCursor;

	public ParticleSystem pu1_fxBase;
	public ParticleSystem pu2_fxBase;
	public ParticleSystem pu3_fxBase;
	public ParticleSystem pu4_fxBase;
	public ParticleSystem cascade_fxbase;
	public ParticleSystem amulet_fxbase;
	public ParticleSystem amulethit_fxbase;
	public ParticleSystem jewelstart_fxbase;
	public ParticleSystem item_fxbase;
	public ParticleSystem amulet_fxFull;
	public ParticleSystem pufull_fx;
	public ParticleSystem amulethit2_fxbase;
	public ParticleSystem pumissile_fxbase;
	public ParticleSystem matchblue_fxbase;
	public ParticleSystem matchred_fxbase;
	public ParticleSystem matchstone_fxbase;
	public ParticleSystem matchfrozen_fxbase;

	public tk2dTextMesh fntFontastique;
	public tk2dSprite goSprite;
	public tk2dSprite item_sprite;
	public amulet theAmulet;
	public tk2dSpriteAnimator powerupkecil;

	public powerups thePu1;
	public powerups thePu2;
	public powerups thePu3;
	public powerups thePu4;

	public EMTransition transstart;
	public Texture2D transimgstart;
	public Texture2D transimgend;
	public Texture2D transgradstart;
	public Texture2D transgradend;
	public tutorials tut;

	public tk2dSprite bg;
	public tk2dSprite pu1jewel;

	public tk2dSprite targetblue;
	public tk2dTextMesh txtbluecnt;
	public tk2dSprite targetred;
	public tk2dTextMesh txtredcnt;

	public tk2dSprite bluechk;
	public tk2dSprite redchk;
	public tk2dSprite itemchk;

	/// <summary>
	/// Set in Awake so other objects can reach the running game through Instance.
	/// </summary>
	private static MainGameScript instance;
	private powerups.puType puType;
	private bool isFirstChoosed;
	private bool isPaused;
	private bool puLock;
	private bool amuletlock;
	private bool isLose;
	private bool isWin;
	private ParticleSystem pu_fx;
	/// <summary>
	/// While true, cekHint pauses its countdown. It is set during the board build and during a
	/// reshuffle, and it is released 0.2 s after the intro through releaseLockJewel.
	/// </summary>
	private bool lockJewel;
	private float timeLeft;
	private float timeplay;
	private int timeLevel;
	private int currScore;
	private bool isNomoremove;
	private int scoretotal;
	private int currLevel;
	/// <summary>
	/// Board size in cells. The level files must hold at least tiley lines of at least tilex
	/// characters, because they are read with Substring(i,1) from lines[tiley-j-1]. tilewidth is
	/// the spacing between tile centres, so in the drop timing a distance of 5 units is one row.
	/// </summary>
	private int tilex = 11;
	private int tiley = 11;
	private float tilewidth = 5f;
	/// <summary>
	/// itemWin is the number of items still to collect: reduceItemWin lowers it, and cekWin
	/// declares the win when it reaches 0. itemWinType selects the item sprite, which is
	/// "jewel_item" followed by the number.
	/// </summary>
	private int itemWin;
	private int itemWinType;
	/// <summary>
	/// Amulet charge, counted up by addAmuletCnt to amuletfull. The amulet sprite shows frame
	/// amuletfull-amuletcnt, so a full meter shows frame 0.
	/// </summary>
	private int amuletcnt;
	/// <summary>
	/// pu1 is the charge of the small power-up: afterpowerup counts it up to pu1base, and resetPu1
	/// sets it back to zero. pu2 to pu4 are stored counts read from fs, plus the level bonuses that
	/// Start adds.
	/// </summary>
	private int pu1;
	private int pu2;
	private int pu3;
	private int pu4;
	private int pu1base;
	private bool isTaskOut;
	/// <summary>
	/// Raised once for each match group scored in playing, and used both as the score multiplier
	/// and as the cascade label. Within this class only resetCascade sets it back to zero.
	/// </summary>
	private int cascadeCount;
	private int coincnt;
	/// <summary>
	/// While true, playing skips its match scan so the board can settle before cekWin turns top-row
	/// jewels into items.
	/// </summary>
	private bool itemshow;
	/// <summary>
	/// In zen mode doClock keeps counting playing time but never lowers timeLeft, so the level can
	/// only end by winning.
	/// </summary>
	private bool isZen;

	private jewel firstJewel;
	/// <summary>
	/// Filled once by initJewels. The tiles stay for the whole level, while the jewels they hold
	/// are replaced by dropJewel and doNomoreMove.
	/// </summary>
	private tile[,] board;
	private bool isCursor;
	private int bluecnt = 0;
	private int redcnt = 0;

	/// <summary>
	/// -1 means unset. freezeCnt becomes 1 once a frozen jewel is placed, and it only gates the
	/// frozen-jewel tutorial.
	/// </summary>
	private int freezeCnt = -1;
	/// <summary>
	/// Starts at lvlSetting.getStone() and counts down once per refilled jewel in dropJewel. When
	/// it reaches 0 it is reset and that jewel becomes a stone, so with getStone() of 10 every
	/// tenth refill is a stone.
	/// </summary>
	private int stoneCnt = -1;
	private int goldCnt = -1;

	/// <summary>
	/// Cleared by playing once the level is decided and the board has settled. dropJewel, doShine
	/// and cekHint loop on this flag and stop when it goes false.
	/// </summary>
	private bool isplaying = true;
	/// <summary>
	/// Full amulet charge. addAmuletCnt stops counting at this value and fires the ready effects
	/// when it reaches it.
	/// </summary>
	private int amuletfull = 48;

	private int pu1Jewelno = 1;
	/// <summary>
	/// Jewels found in runs during one frame of playing. The create-match methods add each jewel at
	/// most once, so a run of five that the four and three scans see again is not counted twice.
	/// playing clears the list after scoring.
	/// </summary>
	private List<jewel> matchjewels = new List<jewel>();

	/// <summary>
	/// Seconds left before cekHint looks for a hint. Every createMatch method sets it back to 15,
	/// so a hint appears only after 15 s without any match, counted only while jewels are not
	/// locked.
	/// </summary>
	private int hintctr = 15;

	public static MainGameScript Instance {
		get {
			return instance;
		}
	}

	public void resetCascade() {cascadeCount=0;}
	public void addCascade() {cascadeCount++;}
	public int getCascade() {return cascadeCount;}
	
	public int getTileY() {return tiley;}
	public int getTileX() {return tilex;}

	public void setPuType(powerups.puType param) {puType=param;}
	public powerups.puType getPuType() {return puType;}

	public void doLockJewel() {lockJewel=true;}
	/// <summary>
	/// The 0.2 s delay keeps jewels locked a little after release is requested. A doLockJewel made
	/// inside that window is overwritten when the delay ends.
	/// </summary>
	public void releaseLockJewel() {StartCoroutine(releaseLockJewel2());}
	private IEnumerator releaseLockJewel2() {
		yield return new WaitForSeconds(0.2f);
		lockJewel=false;
	}
	public bool getLockJewel() {return lockJewel;}
	public void setIsTaskOut() {isTaskOut=true;}

	public bool getIsPaused() {return isPaused;}
	
	public   void setCurrLevel(int l) {currLevel=l;}
	public  int getCurrLevel() {return currLevel;}
	public   void setScoreTotal(int l) {scoretotal=l;}
	public  int getScoreTotal() {return scoretotal;}
	public bool getisplaying() {return isplaying;}
	public tile[,] getBoard() {return board;}
	
	public  bool getIsWin() {return isWin;}
	public  bool getIsLose() {return isLose;}
	public  int getAmuletCnt() {return amuletcnt;}
	public  int getAmuletFull() {return amuletfull;}
	public  void resetAmulet() {amuletcnt=0;}
	/// <summary>
	/// Each call adds one unit, up to amuletfull. The frame is not redrawn while startAmulet holds
	/// amuletlock; startAmulet redraws it when it finishes. The ready effects fire only once per
	/// charge, because the layer check skips them when the amulet is already on layer 0. They are
	/// also skipped after the level is decided, even though the count still rises.
	/// </summary>
	public  void addAmuletCnt() {
		if(amuletcnt<amuletfull) {amuletcnt++; if(!amuletlock) theAmulet.thesprite.SetFrame(amuletfull-amuletcnt);}
		if(isWin || isLose) return;
		if(amuletcnt==amuletfull && theAmulet.gameObject.layer==2) {
			StartCoroutine(tut.showTutEnum(7));
			theAmulet.gameObject.layer=0;
			amulet_fxFull.Play();
			soundmanager.Instance.amulet_ready.Play();
		}

	}
	public  int getPu1() {return pu1;}
	public  int getPu2() {return pu2;}
	public  int getPu3() {return pu3;}
	public  int getPu4() {return pu4;}
	public int getPu1Jewelno() {return pu1Jewelno;}

	/// <summary>
	/// Charges the small power-up by one. A missile effect flies from the matched jewel to the
	/// power-up in 2 s with an overshoot ease, and afterpowerup adds the charge 0.9 s later. Calls
	/// are ignored once the charge is full, and the missile object is destroyed after 3 s.
	/// </summary>
	public void addPu1(jewel theJewel) {
		if(pu1>=pu1base) return;
		StartCoroutine(tut.showTutEnum(4));
		ParticleSystem missiles=Instantiate(pumissile_fxbase,theJewel.transform.position+new Vector3(0f,0f,-1f),transform.rotation) as ParticleSystem;
		TweenParms parms=new TweenParms().Prop("position",thePu1.transform.position+new Vector3(0f,0f,-1f)).Ease(EaseType.EaseOutBack,1f);
		HOTween.To(missiles.transform,2f,parms);
		StartCoroutine(afterpowerup());
		Destroy(missiles.gameObject,3f);

	}

	private IEnumerator afterpowerup() {
		if(!soundmanager.Instance.pusmall_charge.isPlaying) {
			soundmanager.Instance.pusmall_charge.Play();
		}
		yield return new WaitForSeconds(0.9f);
		// The full check is repeated after the wait because several missiles can be in flight when
		// the last slot fills; without it, pu1 could pass pu1base and SetFrame would receive a
		// negative frame. Example with pu1base 5: pu1 goes from 4 to 5, frame 0 is shown, the
		// ready sound plays and the power-up leaves layer 2.
		if(pu1>=pu1base) yield break;
		pu1++;
		powerupkecil.SetFrame(pu1base-pu1);
		if(pu1==pu1base) {
			soundmanager.Instance.pusmall_ready.Play();
			StartCoroutine(tut.showTutEnum(6));
			thePu1.gameObject.layer=0;
			ParticleSystem fx=Instantiate(pufull_fx,
			                              thePu1.transform.position+new Vector3(0f,0f,-1f),new Quaternion(-90,0,0,0)) as ParticleSystem;
			thePu1.setfx(fx);
		}
	}

	/// <summary>
	/// Empties the small power-up after use: the charge goes to 0, the power-up returns to layer 2,
	/// its clip is reset and the charging animation restarts.
	/// </summary>
	public void resetPu1() {
		pu1=0;
		thePu1.gameObject.layer=2;
		thePu1.setClip(0f);
		powerupkecil.Play();
	}
	/// <summary>
	/// Uses one stored charge. The count is lowered, written back through fs.setPu2 and shown, and
	/// at 0 the label and icon are hidden. resetPu3 and resetPu4 do the same for their power-ups.
	/// </summary>
	public void resetPu2() {
		pu2--;
		fs.setPu2(pu2);
		txtpu2.text=pu2.ToString();
		if(pu2==0) {txtpu2.renderer.enabled=false; thePu2.renderer.enabled=false;}
	}
	public void resetPu3() {
		pu3--;
		fs.setPu3(pu3);
		txtpu3.text=pu3.ToString();
		if(pu3==0) {txtpu3.renderer.enabled=false; thePu3.renderer.enabled=false;}
	}
	public void resetPu4() {
		pu4--;
		fs.setPu4(pu4);
		txtpu4.text=pu4.ToString();
		if(pu4==0) {txtpu4.renderer.enabled=false; thePu4.renderer.enabled=false;}
	}
	
	public  float getTimeLeft() {return timeLeft;}
	public  float getTimePlay() {return timeplay;}
	public int getCoinCnt() {return coincnt;}

	/// <summary>
	/// Adds one coin and shows a "+1" at a fixed spot that rises 4 units and fades over 1.5 s. The
	/// text is destroyed at 1.55 s, just after its tweens end. The coin total is saved only in
	/// showResult, on a win.
	/// </summary>
	public void addCoin() {
		coincnt++;
		tk2dTextMesh txt=(tk2dTextMesh)Instantiate(baseText,new Vector3(34f,-35f,-2f),transform.rotation);
		txt.text="+1";
		TweenParms parms=new TweenParms().Prop("position",new Vector3(34,-35,-2)+new Vector3(0f,4f,0f)).Ease(EaseType.EaseOutQuad);
		HOTween.To(txt.transform,1.5f,parms);
		parms.Prop("color",new Color(1f,1f,1f,0f)).Ease(EaseType.EaseOutQuad);
		HOTween.To(txt,1.5f,parms);
		Destroy(txt.gameObject,1.55f);
		txtCoins.text=coincnt.ToString();
	}

	/// <summary>
	/// Adds s to the running total and floats "+s" up 4 units from txtPos while it fades over 1.5
	/// s. The text object is destroyed at 1.55 s, right after both tweens.
	/// </summary>
	public void setScore(int s, Vector3 txtPos){
		// allocate points with text animation
		scoretotal+=s;
		tk2dTextMesh txt=(tk2dTextMesh)Instantiate(baseText,txtPos,transform.rotation);
		txt.text="+"+s.ToString();
		TweenParms parms=new TweenParms().Prop("position",txtPos+new Vector3(0f,4f,0f)).Ease(EaseType.EaseOutQuad);
		HOTween.To(txt.transform,1.5f,parms);
		parms.Prop("color",new Color(1f,1f,1f,0f)).Ease(EaseType.EaseOutQuad);
		HOTween.To(txt,1.5f,parms);
		Destroy(txt.gameObject,1.55f);
		txtScore.text=scoretotal.ToString();
	}

	/// <summary>
	/// Registers the instance. If the first background track is still playing it is left running;
	/// otherwise every sound is stopped before the level picks its own music.
	/// </summary>
	void Awake () {
		instance = this;
		if(!soundmanager.Instance.bgm1.isPlaying) soundmanager.Instance.stopAll();
	}

	/// <summary>
	/// Player data is set up in fs before the level, score and power-up counts are read from it,
	/// and lvlSetting.setLevel runs before its getters are used. The method ends by waiting 1.1 s
	/// while the opening transition started at its top plays, then hands over to MainGameLoop.
	/// </summary>
	IEnumerator Start () {		
		PlayerPrefs.SetString("prevscreen","main");
		
		transstart.renderer.material.SetTexture("_MainTex",transgradstart);
		transstart.renderer.material.SetTexture("_ImgTex",transimgstart);
		transstart.Play();

		HOTween.Init(false,false,true);
		HOTween.EnableOverwriteManager(true);
		UnityEngine.Random.seed=System.DateTime.Now.Millisecond;

		bltile.renderer.enabled=false;
		match4Pos.renderer.enabled=false;
		itempos.renderer.enabled=false;
		bluechk.renderer.enabled=false;
		redchk.renderer.enabled=false;
		itemchk.renderer.enabled=false;

		fs.setPlayer(fs.getPlayer());
		fs.getOptions();
		fs.readTutSeq();
		fs.getOptions();
		
		isZen=fs.getZen()==1;
		currLevel=fs.getLevel();
		scoretotal=fs.getScoreTotal();
		
		lvlSetting.setLevel(currLevel);
		stoneCnt=lvlSetting.getStone();
		goldCnt=lvlSetting.getGold();
		timeLeft=lvlSetting.getTime();
		timeLevel=lvlSetting.getTime();

		itemWin=lvlSetting.getItemWin();
		itemWinType=lvlSetting.getItemWinType();

		pu1base=lvlSetting.getPu1();
		pu1Jewelno=lvlSetting.getPu1Jewel();

		fs.getBuild();
		pu2=fs.getPu2();
		pu3=fs.getPu3();
		pu4=fs.getPu4();
		
		// From levels 11, 21 and 31 on, one extra charge of power-up 2, 3 or 4 is added to the
		// stored count. The tests stack, so level 35 gets one extra of each, and the matching
		// tutorial is requested each time.
		if(currLevel>10) {pu2++;StartCoroutine(tut.showTutEnum(11));}
		if(currLevel>20) {pu3++;StartCoroutine(tut.showTutEnum(12));}
		if(currLevel>30) {pu4++;StartCoroutine(tut.showTutEnum(13));}
		
		thePu1.gameObject.layer=2;
		
		// A power-up with no charges is hidden and moved to layer 2 so it cannot be clicked.
		// Otherwise its count is shown and its tutorial is requested.
		if(pu2==0) {thePu2.renderer.enabled=false; thePu2.gameObject.layer=2; txtpu2.renderer.enabled=false;}
		else {txtpu2.text=pu2.ToString();StartCoroutine(tut.showTutEnum(8));}

		if(pu3==0) {thePu3.renderer.enabled=false; thePu3.gameObject.layer=2;txtpu3.renderer.enabled=false;}
		else {txtpu3.text=pu3.ToString();StartCoroutine(tut.showTutEnum(9));}

		if(pu4==0) {thePu4.renderer.enabled=false; thePu4.gameObject.layer=2;txtpu4.renderer.enabled=false;}
		else {txtpu4.text=pu4.ToString();StartCoroutine(tut.showTutEnum(10));}

		item_sprite.SetSprite("jewel_item"+itemWinType.ToString());

		txtScore.text=scoretotal.ToString();
		txtLevel.text="Level "+currLevel.ToString();
		txtItemCnt.text=itemWin.ToString();
		txtCoins.text="0";
		// Early levels start with part of the amulet charged: 12 of 48 below level 5 (frame 36)
		// and 8 below level 10 (frame 40). From level 10 on the meter starts empty at frame 48.
		// The amulet stays on layer 2 until addAmuletCnt fills it.
		if(currLevel<5) amuletcnt=12;
		else if(currLevel<10) amuletcnt=8;
		theAmulet.thesprite.SetFrame(amuletfull-amuletcnt);
		theAmulet.gameObject.layer=2;

		// pu1jewel shows the sprite of the jewel type that lvlSetting assigns to the small
		// power-up, mapped through getSpriteno for the current level band.
		pu1jewel.SetSprite("jewel"+getSpriteno(pu1Jewelno));

		powerupkecil.SetFrame(pu1base);

		// Jewels stay locked through the board build and the intro; MainGameLoop releases them
		// after showStart.
		doLockJewel();
		tk2dSpriteCollectionData colldata;
		// Music and background come in bands of ten levels. Levels 41 to 60 load from the
		// "interlevel2" collection instead of "levels". A level above 60 leaves the background and
		// music as they are in the scene.
		if(currLevel<=10) {
			soundmanager.Instance.bgm1.Play();
			colldata=tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("levels");
			bg.transform.position=new Vector3(-3,0f,3f);
			bg.SetSprite(colldata,"lvl01");
		}else if(currLevel<=20) {
			soundmanager.Instance.bgm2.Play();
			colldata=tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("levels");
			bg.transform.position=new Vector3(-3.3f,0f,3f);
			bg.SetSprite(colldata,"lvl02");
		}else if(currLevel<=30) {
			soundmanager.Instance.bgm3.Play();
			colldata=tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("levels");
			bg.SetSprite(colldata,"lvl03");
		}else if(currLevel<=40) {
			soundmanager.Instance.bgm1.Play();
			colldata=tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("levels");
			bg.SetSprite(colldata,"lvl04");
		}else if(currLevel<=50) {
			soundmanager.Instance.bgm2.Play();
			colldata=tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("interlevel2");
			bg.transform.position=new Vector3(0f,-2.6f,3f);			
			bg.SetSprite(colldata,"lvl05");
		}else if(currLevel<=60) {
			soundmanager.Instance.bgm3.Play();
			colldata=tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("interlevel2");
			bg.transform.position=new Vector3(-3.3f,0f,3f);
			bg.SetSprite(colldata,"lvl06");
		}

		yield return new WaitForSeconds(1.1f);
		StartCoroutine(MainGameLoop());
	}

	/// <summary>
	/// Runs the level phases in order, each waiting for the previous one: build the board, intro,
	/// play, result. The options button is on layer 0 only while playing runs, and on layer 2
	/// during the build, the intro and the result. showResult is started rather than awaited
	/// because nothing follows it here.
	/// </summary>
	IEnumerator MainGameLoop() {
		btnOptions.gameObject.layer=2;
		yield return StartCoroutine(initJewels());
		yield return StartCoroutine(showStart());
		releaseLockJewel();
		btnOptions.gameObject.layer=0;
		yield return StartCoroutine(playing());
		resetCursor();
		btnOptions.gameObject.layer=2;
		StartCoroutine(showResult());
	}
	
	public void setFirstJewel(jewel j) {
		firstJewel=j;
	}

	public jewel getFirstJewel() {
		return firstJewel;
	}
	
	public bool getIsFirstChoosed() {
		return isFirstChoosed;
	}
	
	public void setIsFirstChoosed(bool p) {
		isFirstChoosed=p;
	}

	public bool getPuLock() {
		return puLock;
	}

	public void setPuLock(bool param) {
		puLock=param;
	}

	/// <summary>
	/// Shows the level caption, then after 1 s pops the GO sprite from 0.3 to full scale with a
	/// strong overshoot. 0.6 s later it slides the sprite to x -40 and fades it over 0.8 s. The
	/// coroutine returns without waiting for that slide, so jewels unlock while GO is still
	/// leaving.
	/// </summary>
	IEnumerator showStart() {
		EffectManager txtStart=Instantiate(txtEffectStart,
		                                   new Vector3(0f,10f,-5f),transform.rotation) as EffectManager;
		txtStart.Text="Level  "+currLevel.ToString();
		txtStart.PlayAnimation();
		yield return new WaitForSeconds(1f);

		goSprite.transform.localScale=new Vector3(0.3f,0.3f,3f);
		goSprite.color=new Color(1f,1f,1f,1f);

		TweenParms parms=new TweenParms().Prop("localScale",new Vector3(1f,1f,1f))
				.Ease(EaseType.EaseOutBack,3f);
		HOTween.To(goSprite.transform,1f,parms);

		yield return new WaitForSeconds(0.6f);
		parms=new TweenParms().Prop("position",new Vector3(-40f,0f,-5f))
				.Ease(EaseType.EaseInCubic);
		HOTween.To(goSprite.transform,0.8f,parms);

		parms=new TweenParms().Prop("color",new Color(1f,1f,1f,0f))
				.Ease(EaseType.EaseInQuad);
		HOTween.To(goSprite,0.8f,parms);
	}
	
	/// <summary>
	/// Builds the level in three passes. First it creates every tile and applies the tile map from
	/// lvldata/&lt;level&gt;.txt. Then it reveals the tiles in snake order. Finally it places a
	/// jewel on each visible tile, using lvldata/ext/&lt;level&gt;.txt for stones and frozen
	/// jewels. Both files are read under Application.dataPath, and a missing file makes
	/// File.ReadAllLines throw, which ends the coroutine. The red and blue counts for the win goal
	/// are summed here.
	/// </summary>
	IEnumerator initJewels() {
		Vector3 startpos=bltile.transform.position-new Vector3(0f,tilewidth,0f);
		Vector3 currpos=startpos;
		board=new tile[tilex,tiley];
		string lvldatafile=Application.dataPath+"/lvldata/"+currLevel.ToString()+".txt";

		int jewelType=1;
		// A fixed jewel layout used only when currLevel is 0. jewel1[j] is row j, and each
		// character is parsed as the jewel type for column i. Unlike the level files, rows are
		// indexed directly rather than counted from the last line.
		string[] jewel1=new string[tiley];
		jewel1[10]="12343566144";
		jewel1[9]="25225245541";
		jewel1[8]="21442463361";
		jewel1[7]="65525665265";
		jewel1[6]="35432514526";
		jewel1[5]="26614145336";
		jewel1[4]="33563643535";
		jewel1[3]="65313436422";
		jewel1[2]="35432514526";
		jewel1[1]="64525665265";
		jewel1[0]="33563643535";

		// currpos starts one tile below bltile. Column i shifts it i*5 to the right, and each row
		// step adds 5 before placement, so row 0 sits level with bltile. Example: i=2, j=3 lands
		// at bltile + (10, 15). Every tile starts white, waiting and fully transparent, and the
		// reveal pass fades it in.
		for(int i=0;i<tilex;i++) {
			currpos+=new Vector3(i*tilewidth,0,0);
			for(int j=0;j<tiley;j++) {
				currpos+=new Vector3(0,tilewidth,0);
				board[i,j]=Instantiate(tiles,currpos,transform.rotation) as tile;
				board[i,j].setPos(i,j);
				board[i,j].setStatus(tile.tileStatus.waiting);
				board[i,j].setTileType(tile.tileType.white);
				board[i,j].thesprite.color=new Color(1f,1f,1f,0f);
			}
			currpos=startpos;
		}

		// lines[tiley-j-1] holds row j, so the first line of the file is the top row. The
		// characters mean: 0 hidden, 1 white, 2 blue, 3 red; anything else stays white. A red tile
		// counts toward both totals because clearTile turns red into blue and then blue into
		// white, so it must be matched twice.
		string[] lines=File.ReadAllLines(lvldatafile);
		int leftCol=0;
		int rightCol=tilex-1;
		for(int i=0;i<tilex;i++) {
			for(int j=0;j<tiley;j++) {
			if(lines[tiley-j-1].Substring(i,1)=="0") board[i,j].setTileType(tile.tileType.hidden);
				else if(lines[tiley-j-1].Substring(i,1)=="1") board[i,j].setTileType(tile.tileType.white); 
				else if(lines[tiley-j-1].Substring(i,1)=="2") {bluecnt++; board[i,j].setTileType(tile.tileType.blue);}
				else if(lines[tiley-j-1].Substring(i,1)=="3") {bluecnt++;redcnt++;board[i,j].setTileType(tile.tileType.red);}
			}
		}

		// targetred is scaled to full size only when the level has red tiles. Both counters show
		// the starting totals.
		if(redcnt>0) targetred.transform.localScale=new Vector3(1f,1f,1f);
		txtbluecnt.text=bluecnt.ToString();
		txtredcnt.text=redcnt.ToString();

		// The frame sprite for this level fades in over 6 s, running alongside the tile reveal.
		frame.SetSprite("bingkai"+currLevel.ToString());
		TweenParms parms=new TweenParms().Prop("color",new Color(1f,1f,1f,1f)).Ease(EaseType.EaseOutQuad);
		HOTween.To(frame,6f,parms);
		
		// The tiles are revealed in a snake order. Even passes walk columns from the left with
		// leftCol, odd passes from the right with rightCol, and the two indexes meet in the middle
		// after tilex passes.
		for(int i=0;i<tilex;i++) {
			if(i%2==0) {
				for(int j=tiley-1;j>=0;j--) {
					if(board[leftCol,j].getTileType()==tile.tileType.hidden) continue;
					// Each tile starts turned away and spins back to identity over 0.7 s while
					// fading in over 0.6 s. The 0.01 s yield between tiles staggers them.
					// Left-side passes start from (-45,-180,-45) and right-side passes from
					// (-45,180,45).
					board[leftCol,j].thesprite.transform.rotation=Quaternion.Euler(new Vector3(-45,-180,-45));
					parms=new TweenParms().Prop("rotation",new PlugQuaternion(new Vector3(0f,0f,0f),EaseType.EaseOutQuad).Beyond360(false));
					HOTween.To(board[leftCol,j].thesprite.transform,0.7f,parms);
					parms=new TweenParms().Prop("color",new Color(1f,1f,1f,1f)).Ease(EaseType.EaseOutCubic);
					HOTween.To(board[leftCol,j].thesprite,0.6f,parms);
					yield return new WaitForSeconds(0.01f);
				}
				leftCol++;
			}else {
				for(int j=tiley-1;j>=0;j--) {
					if(board[rightCol,j].getTileType()==tile.tileType.hidden) continue;
					board[rightCol,j].thesprite.transform.rotation=Quaternion.Euler(new Vector3(-45f,180f,45f));
					parms=new TweenParms().Prop("rotation",new PlugQuaternion(new Vector3(0f,0f,0f),EaseType.EaseOutQuad).Beyond360(false));
					HOTween.To(board[rightCol,j].thesprite.transform,0.7f,parms);
					parms=new TweenParms().Prop("color",new Color(1f,1f,1f,1f)).Ease(EaseType.EaseOutCubic);
					HOTween.To(board[rightCol,j].thesprite,0.6f,parms);
					yield return new WaitForSeconds(0.01f);
				}
				rightCol--;
			}
		}

		// The ext file uses the same row order as the tile map. A '5' places a stone instead of a
		// coloured jewel, and a '4' freezes the jewel after its type is set. Jewels are spawned
		// only on visible tiles.
		string tangledatafile=Application.dataPath+"/lvldata/ext/"+currLevel.ToString()+".txt";
		string[] tangled=File.ReadAllLines(tangledatafile);
		for(int i=0;i<tilex;i++) {
			for(int j=0;j<tiley;j++) {
				if(board[i,j].getTileType()==tile.tileType.hidden) continue;
				currpos=board[i,j].transform.position+new Vector3(0f,0f,-1f);
				currpos.y=40f+4f;
				jewel newjewel=Instantiate(jewels,currpos,transform.rotation) as jewel;
				newjewel.gameObject.layer=0;

				if(tangled[tiley-j-1].Substring(i,1)=="5") {
					newjewel.setStone();
				}else {
					if(currLevel>0) {
						bool typeOK=false;
						// Rejection sampling: a random type from 1 to 5 is redrawn while it would
						// complete three in a row with the two neighbours on any side. During this
						// pass, only cells to the left and below already have jewels placed.
						while(!typeOK) {
							typeOK=true;
							jewelType=UnityEngine.Random.Range(1,6);
							if(i>1 && board[i-1,j].getJewelType()==jewelType
								&& board[i-2,j].getJewelType()==jewelType) typeOK=false;
							else if(i<tilex-2 && board[i+1,j].getJewelType()==jewelType
								&& board[i+2,j].getJewelType()==jewelType) typeOK=false;
							else if(j>1 && board[i,j-1].getJewelType()==jewelType
								&& board[i,j-2].getJewelType()==jewelType) typeOK=false;
							else if(j<tiley-2 && board[i,j+1].getJewelType()==jewelType
								&& board[i,j+2].getJewelType()==jewelType) typeOK=false;
						}
					}else {
						jewelType=int.Parse(jewel1[j].Substring(i,1));
					}
					newjewel.setJewelType(jewelType);
				}
				board[i,j].setJewel(newjewel);
				newjewel.setTile(board[i,j]);

				// Freezing sets freezeCnt to 1, which only triggers the frozen-jewel tutorial at
				// the end.
				if(tangled[tiley-j-1].Substring(i,1)=="4") {
					freezeCnt=1;
					newjewel.setFreeze();
				}
				
				// Each jewel starts at a random point across the board area (x -14 to 44, y -28.5
				// to 28.5), 1.25 times larger and invisible. It then flies to its tile with an
				// overshoot while shrinking to 1 and fading in. All three tweens finish within 1.2
				// s, the same time given to moveComplete.
				newjewel.transform.position=new Vector3(
					UnityEngine.Random.Range(-14f,44f),
					UnityEngine.Random.Range(-28.5f,28.5f),
					bltile.transform.position.z-1f);
				newjewel.transform.localScale=new Vector3(1.25f,1.25f,1f);
				newjewel.thesprite.color=new Color(1f,1f,1f,0f);
				parms=new TweenParms().Prop("localScale",new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutQuad);
				HOTween.To(newjewel.transform,1.2f,parms);
				parms=new TweenParms().Prop("position",newjewel.getTile().transform.position+new Vector3(0,0,-1)).Ease(EaseType.EaseOutBack,1f);
				HOTween.To(newjewel.transform,1.2f,parms);
				parms=new TweenParms().Prop("color",new Color(1f,1f,1f,1f)).Ease(EaseType.EaseOutQuad);
				HOTween.To(newjewel.thesprite,1f,parms);

				// Range(0,2) returns 0 or 1, so about half the jewels get a sparkle that follows
				// them for 1.1 s.
				int fxrand=UnityEngine.Random.Range(0,2);
				if(fxrand==1){
					ParticleSystem hit2=Instantiate(jewelstart_fxbase,newjewel.transform.position+new Vector3(0,0f,1),new Quaternion(-90,0,0,0)) as ParticleSystem;
					parms=new TweenParms().Prop("position",newjewel.getTile().transform.position+new Vector3(0,0,-1)).Ease(EaseType.EaseOutQuad);
					HOTween.To(hit2.transform,1.1f,parms);
					StartCoroutine(stopParticle(hit2,1.1f));
				}
				StartCoroutine(newjewel.moveComplete(1.2f));
				yield return new WaitForSeconds(0.01f);
			}
		}



		// Tutorials 14 and 15 are requested only when a frozen jewel was placed or the level has a
		// positive stone interval.
		if(freezeCnt>0) StartCoroutine(tut.showTutEnum(14));
		if(stoneCnt>0) StartCoroutine(tut.showTutEnum(15));
	}
	
	/// <summary>
	/// Refill loop that runs until isplaying goes false. Each round first waits until no visible
	/// tile is swapping, waiting or waiting1, so falls never start during a swap or an earlier
	/// fall. It then handles each column from bottom to top: tiles emptied by a match become
	/// waiting, jewels above slide into the lowest waiting tile, and the top waiting tiles get new
	/// jewels dropped from y 44.
	/// </summary>
	IEnumerator dropJewel(){
		while(isplaying) {
			if(isPaused) yield return null;
			bool isDroping=true;
			while(isDroping) {
				if(!isplaying) yield break;
				if(isPaused) {yield return null;continue;}
				isDroping=false;

				for(int i=0;i<tilex;i++) {
					for(int j=0;j<tiley;j++) {
						if(board[i,j].getTileType()==tile.tileType.hidden) continue;
						if(board[i,j].getStatus()==tile.tileStatus.swapping) {isDroping=true;break;}
						if(board[i,j].getStatus()==tile.tileStatus.waiting) {isDroping=true;break;}
						if(board[i,j].getStatus()==tile.tileStatus.waiting1) {isDroping=true;break;}
						if(isDroping) break;
					}
				}
				if(isDroping) yield return null;
			}

			for(int i=0;i<tilex;i++) {
				bool isBounce=false;

				for(int j=0;j<tiley;j++) {
					// An empty tile, set by playing or createMatch1, gives up its jewel reference
					// and becomes waiting. The bounce flag of its jewel is kept in isBounce and
					// applies to falls later in the same column.
					if(board[i,j].getStatus()==tile.tileStatus.empty) {
						board[i,j].setStatus(tile.tileStatus.waiting);
						isBounce=board[i,j].getJewel().getBounce();
						board[i,j].emptyJewel();
					}else if(board[i,j].getStatus()==tile.tileStatus.idle) {
						// k scans from the bottom, so the jewel goes to the lowest waiting tile
						// below it. The target becomes waiting1 and the source becomes waiting,
						// which lets jewels further up the column fall into it on later j steps of
						// the same pass.
						for(int k=0;k<j;k++) {
							if(board[i,k].getStatus()==tile.tileStatus.waiting) {
								jewel tmpJewel=board[i,j].getJewel();
								if(tmpJewel) {
									if(tmpJewel.getIsChoosed()) unselectJewel(tmpJewel);

									tile tmpTile=board[i,k];
									if(isBounce) {
										tmpJewel.setBounce();
										// Bounced falls take 0.07 s per row plus 0.2 s. For
										// example, a fall from row 6 to row 2 takes 4*0.07+0.2 =
										// 0.48 s. Other falls take a flat 0.3 s.
										float speed=(j-k) * 0.07f;
										StartCoroutine(tmpJewel.moveTo(tmpTile,speed+0.2f));
									}else {
										StartCoroutine(tmpJewel.moveTo(tmpTile,0.3f));
									}
									board[i,k].setStatus(tile.tileStatus.waiting1);
									board[i,j].setStatus(tile.tileStatus.waiting);
									board[i,j].emptyJewel();
									break;
								}
							}
						}
					}else if(board[i,j].getStatus()==tile.tileStatus.waiting1) {
						// A waiting1 tile holds a jewel that is still falling. If a lower tile has
						// opened in the meantime, the jewel's current tween sequence is killed and
						// it is sent on to the new target from where it is now.
						for(int k=0;k<j;k++) {
							if(board[i,k].getStatus()==tile.tileStatus.waiting) {
								jewel tmpJewel=board[i,j].getJewel();
								if(tmpJewel) {
									if(tmpJewel.getIsChoosed()) unselectJewel(tmpJewel);
									tile tmpTile=board[i,k];
									float distance=tmpJewel.transform.position.y-tmpTile.transform.position.y;

									tmpJewel.getSequence().Kill();

									// Time is chosen from the remaining height: up to 5 units (one
									// row) takes 0.2 s, up to 15 units takes 0.4 s with bounce,
									// and beyond that it is 0.07 s per unit plus 0.2 s, so 20
									// units take 1.6 s.
									if(distance<=5)
										StartCoroutine(tmpJewel.moveTo(tmpTile,0.2f));
									else if(distance<=15) {
										tmpJewel.setBounce();
										StartCoroutine(tmpJewel.moveTo(tmpTile,0.4f));
									}else {
										tmpJewel.setBounce();
										float speed=distance * 0.07f;
										StartCoroutine(tmpJewel.moveTo(tmpTile,speed+0.2f));
									}

									tmpJewel.moveTo(tmpTile,0.45f);
									board[i,k].setStatus(tile.tileStatus.waiting1);
									board[i,j].setStatus(tile.tileStatus.waiting);
									board[i,j].emptyJewel();
									break;
								}
							}
						}
					}
				}

				// Refill walks down from the top and gives every visible waiting tile a new jewel
				// spawned at y 44, stopping at the first tile that is not waiting. Each new tile
				// is marked waiting1 at once, so the next round's settle check waits for it.
				List<jewel> newjewels=new List<jewel>();
				for(int j=tiley-1;j>=0;j--) {
					if(board[i,j].getTileType()==tile.tileType.hidden) continue;
					if(board[i,j].getStatus()!=tile.tileStatus.waiting) break;
					Vector3 currpos=board[i,j].transform.position+new Vector3(0,0,-1);
					currpos.y=40+4;
					jewel newjewel=Instantiate(jewels,currpos,transform.rotation) as jewel;
					// Stone levels use the stoneCnt countdown; other levels always spawn a normal
					// jewel of type 1 to 5.
					if(lvlSetting.getisStone()) {
						stoneCnt--;
						if(stoneCnt==0) {
							stoneCnt=lvlSetting.getStone();
							newjewel.setStone();
						}else {
							newjewel.setJewelType(UnityEngine.Random.Range(1,6));
						}
					}else {
						newjewel.setJewelType(UnityEngine.Random.Range(1,6));
					}
					newjewel.gameObject.layer=0;

					newjewel.setBounce();
					newjewel.setTile(board[i,j]);
					board[i,j].setStatus(tile.tileStatus.waiting1);

					newjewels.Add(newjewel);
					
				}
				
				// The list is reversed so the lowest new jewel starts first. Jewels leave 0.1 s
				// apart and take (tiley-row+1)*0.07+0.2 s: row 0 takes 12*0.07+0.2 = 1.04 s, and
				// row 10 takes 0.34 s. The 0.1 s waits sit inside the column loop, so a column
				// with many new jewels delays the refill of later columns.
				newjewels.Reverse();
				foreach(jewel theJewel in newjewels) {
					yield return new WaitForSeconds(0.1f);
					float speed=(tiley-theJewel.getTile().getPosY()+1) * 0.07f;
					StartCoroutine(theJewel.moveTo(theJewel.getTile(),speed+0.2f));
				}
				newjewels.Clear();
			}
			yield return null;
		}

	}
	
	/// <summary>
	/// Main match loop. It starts the helper coroutines. Then each frame, unless the game is
	/// paused, showing items or reshuffling, it scans every column and then every row for runs of
	/// five, four and three idle jewels of one type whose variant is normal or frozen. Vertical
	/// runs are marked to bounce and horizontal ones are not. Found jewels are then scored, and
	/// their tiles are set empty for dropJewel to refill. The loop returns once the level is
	/// decided and the board has settled.
	/// </summary>
	IEnumerator playing() {
		StartCoroutine(doClock());
		StartCoroutine(cekWin());
		StartCoroutine(dropJewel());
		StartCoroutine(doShine());
		StartCoroutine(cekHint());
		StartCoroutine(tut.showTutEnum(1));
		bool adaMatch=false;
		
		while(isplaying) {
			if(isPaused) {yield return null;continue;}
			if(itemshow) {yield return null;continue;}
			if(isNomoremove) {yield return null;continue;}
			adaMatch=false;

			for(int i=0;i<tilex;i++) {
				for(int j=0;j<tiley;j++) {
					// The j<tiley-4 test comes before any access to j+1 through j+4, so
					// short-circuit evaluation keeps the index inside the board. The four and
					// three scans use tiley-3 and tiley-2 the same way, and the row scans use
					// tilex.
					if(board[i,j].getStatus()==tile.tileStatus.idle
						&& j<tiley-4
						&& board[i,j+1].getStatus()==tile.tileStatus.idle
						&& board[i,j+2].getStatus()==tile.tileStatus.idle
						&& board[i,j+3].getStatus()==tile.tileStatus.idle
						&& board[i,j+4].getStatus()==tile.tileStatus.idle
						&& board[i,j].getJewelType()==board[i,j+1].getJewelType()
						&& board[i,j].getJewelType()==board[i,j+2].getJewelType()
						&& board[i,j].getJewelType()==board[i,j+3].getJewelType()
						&& board[i,j].getJewelType()==board[i,j+4].getJewelType()) {
						// Stones, items and any other variant break a run even when the type
						// matches.
						if(board[i,j].getJewel().getVariant()==jewel.jewelVariant.normal 
							|| board[i,j].getJewel().getVariant()==jewel.jewelVariant.frozen)
						     if(board[i,j+1].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[i,j+1].getJewel().getVariant()==jewel.jewelVariant.frozen)
						     if(board[i,j+2].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[i,j+2].getJewel().getVariant()==jewel.jewelVariant.frozen)
						     if(board[i,j+3].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[i,j+3].getJewel().getVariant()==jewel.jewelVariant.frozen)
						     if(board[i,j+4].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[i,j+4].getJewel().getVariant()==jewel.jewelVariant.frozen) {
								createMatch5(board[i,j].getJewel(),board[i,j+1].getJewel(),
								             board[i,j+2].getJewel(),board[i,j+3].getJewel(),board[i,j+4].getJewel(),true);
								// Skipping past the run stops the same jewels from being queued
								// again at a smaller size. With the loop's own j++ the scan goes on
								// at the cell right after the run, and matchjewels.Contains
								// prevents duplicates.
								j+=4;
								if(!adaMatch) adaMatch=true;
							}
					}
				}
				for(int j=0;j<tiley;j++) {
					if(board[i,j].getStatus()==tile.tileStatus.idle
						&& j<tiley-3
						&& board[i,j+1].getStatus()==tile.tileStatus.idle
						&& board[i,j+2].getStatus()==tile.tileStatus.idle
						&& board[i,j+3].getStatus()==tile.tileStatus.idle
						&& board[i,j].getJewelType()==board[i,j+1].getJewelType()
						&& board[i,j].getJewelType()==board[i,j+2].getJewelType()
						&& board[i,j].getJewelType()==board[i,j+3].getJewelType()) {
						if(board[i,j].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[i,j].getJewel().getVariant()==jewel.jewelVariant.frozen)
							if(board[i,j+1].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[i,j+1].getJewel().getVariant()==jewel.jewelVariant.frozen)
							if(board[i,j+2].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[i,j+2].getJewel().getVariant()==jewel.jewelVariant.frozen)
							if(board[i,j+3].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[i,j+3].getJewel().getVariant()==jewel.jewelVariant.frozen){
								createMatch4(board[i,j].getJewel(),board[i,j+1].getJewel(),
									board[i,j+2].getJewel(),board[i,j+3].getJewel(),true);
								j+=3;
								if(!adaMatch) adaMatch=true;
							}
					}
				}
				for(int j=0;j<tiley;j++) {
					if(board[i,j].getStatus()==tile.tileStatus.idle
						&& j<tiley-2
						&& board[i,j+1].getStatus()==tile.tileStatus.idle
						&& board[i,j+2].getStatus()==tile.tileStatus.idle
						&& board[i,j].getJewelType()==board[i,j+1].getJewelType()
						&& board[i,j].getJewelType()==board[i,j+2].getJewelType()) {
						if(board[i,j].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[i,j].getJewel().getVariant()==jewel.jewelVariant.frozen)
							if(board[i,j+1].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[i,j+1].getJewel().getVariant()==jewel.jewelVariant.frozen)
							if(board[i,j+2].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[i,j+2].getJewel().getVariant()==jewel.jewelVariant.frozen){
								createMatch3(board[i,j].getJewel(),board[i,j+1].getJewel(),
								             board[i,j+2].getJewel(),true);
								j+=2;
							}
					}
				}
			}

			// Row scans repeat the column logic, with i as the row and j as the column. A jewel
			// already queued by a vertical run can be found again here as part of an L or T shape
			// without being added twice.
			for(int i=0;i<tiley;i++) {
				for(int j=0;j<tilex;j++) {
					if(board[j,i].getStatus()==tile.tileStatus.idle
						&& j<tilex-4
						&& board[j+1,i].getStatus()==tile.tileStatus.idle
						&& board[j+2,i].getStatus()==tile.tileStatus.idle
						&& board[j+3,i].getStatus()==tile.tileStatus.idle
						&& board[j+4,i].getStatus()==tile.tileStatus.idle
						&& board[j,i].getJewelType()==board[j+1,i].getJewelType()
						&& board[j,i].getJewelType()==board[j+2,i].getJewelType()
						&& board[j,i].getJewelType()==board[j+3,i].getJewelType()
						&& board[j,i].getJewelType()==board[j+4,i].getJewelType()) {
						if(board[j,i].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[j,i].getJewel().getVariant()==jewel.jewelVariant.frozen)
							if(board[j+1,i].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[j+1,i].getJewel().getVariant()==jewel.jewelVariant.frozen)
							if(board[j+2,i].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[j+2,i].getJewel().getVariant()==jewel.jewelVariant.frozen)
							if(board[j+3,i].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[j+3,i].getJewel().getVariant()==jewel.jewelVariant.frozen)
							if(board[j+4,i].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[j+4,i].getJewel().getVariant()==jewel.jewelVariant.frozen) {
								createMatch5(board[j,i].getJewel(),board[j+1,i].getJewel(),
								             board[j+2,i].getJewel(),board[j+3,i].getJewel(),board[j+4,i].getJewel(),false);
								j+=4;
								if(!adaMatch) adaMatch=true;
							}
					}
				}
				for(int j=0;j<tilex;j++) {
					if(board[j,i].getStatus()==tile.tileStatus.idle
						&& j<tilex-3
						&& board[j+1,i].getStatus()==tile.tileStatus.idle
						&& board[j+2,i].getStatus()==tile.tileStatus.idle
						&& board[j+3,i].getStatus()==tile.tileStatus.idle
						&& board[j,i].getJewelType()==board[j+1,i].getJewelType()
						&& board[j,i].getJewelType()==board[j+2,i].getJewelType()
						&& board[j,i].getJewelType()==board[j+3,i].getJewelType()) {
						if(board[j,i].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[j,i].getJewel().getVariant()==jewel.jewelVariant.frozen)
							if(board[j+1,i].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[j+1,i].getJewel().getVariant()==jewel.jewelVariant.frozen)
							if(board[j+2,i].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[j+2,i].getJewel().getVariant()==jewel.jewelVariant.frozen)
							if(board[j+3,i].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[j+3,i].getJewel().getVariant()==jewel.jewelVariant.frozen) {
								createMatch4(board[j,i].getJewel(),board[j+1,i].getJewel(),
								             board[j+2,i].getJewel(),board[j+3,i].getJewel(),false);
								j+=3;
								if(!adaMatch) adaMatch=true;
							}
					}
				}
				for(int j=0;j<tilex;j++) {
					if(board[j,i].getStatus()==tile.tileStatus.idle
						&& j<tilex-2
						&& board[j+1,i].getStatus()==tile.tileStatus.idle
						&& board[j+2,i].getStatus()==tile.tileStatus.idle
						&& board[j,i].getJewelType()==board[j+1,i].getJewelType()
						&& board[j,i].getJewelType()==board[j+2,i].getJewelType()) {
						if(board[j,i].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[j,i].getJewel().getVariant()==jewel.jewelVariant.frozen)
							if(board[j+1,i].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[j+1,i].getJewel().getVariant()==jewel.jewelVariant.frozen)
							if(board[j+2,i].getJewel().getVariant()==jewel.jewelVariant.normal
							|| board[j+2,i].getJewel().getVariant()==jewel.jewelVariant.frozen){
								createMatch3(board[j,i].getJewel(),board[j+1,i].getJewel(),
								             board[j+2,i].getJewel(),false);
								j+=2;
							}
					}
				}
			}
			// Scoring groups the frame's matched jewels by type, 1 to 6, across the whole board.
			// So two separate three-runs of one type found in the same frame form one group of
			// six. Each group raises cascadeCount before its points are given.
			int baseScore=5;
			for(int jeweltype=1;jeweltype<=6;jeweltype++) {
				int ctr=0;
				foreach(jewel thejewel in matchjewels){
					if(thejewel.getJewelType()==jeweltype) {ctr++;}
				}
				// Groups of four or more give each jewel cascadeCount*10 points and get staggered
				// match delays. A first group of four scores 4*10 = 40; the same group scored as
				// the second group scores 4*20 = 80. Groups of exactly three give cascadeCount*5
				// per jewel and spread out in directions -1, 0 and 1.
				if(ctr>3) {
					StartCoroutine(tut.showTutEnum(3));
					int order=0;
					cascadeCount++;
					// From the second group on, showCascadefx shows the multiplier; the first
					// group only plays the base match sound. matchjewels[2] and matchjewels[1]
					// exist because the list holds at least as many jewels as the group.
					if(cascadeCount>1) {
						StartCoroutine(showCascadefx(matchjewels[2]));
					}else soundmanager.Instance.match1.Play();

					foreach(jewel thejewel in matchjewels){
						if(thejewel.getJewelType()==jeweltype) {
							thejewel.setMatch4();
							thejewel.setMatchDelay(order);
							clearTile(thejewel.getTile());
							thejewel.getTile().setStatus(tile.tileStatus.empty);
							setScore(cascadeCount*baseScore*2,thejewel.transform.position+new Vector3(0f,0f,-1f));
							thejewel.matchAnim();
							order++;
						}					
					}
				}else if(ctr==3) {
					int order=0;
					cascadeCount++;
					if(cascadeCount>1) {
						StartCoroutine(showCascadefx(matchjewels[1]));
					}else soundmanager.Instance.match1.Play();
					foreach(jewel thejewel in matchjewels){
						if(thejewel.getJewelType()==jeweltype) {
							if(order==0) thejewel.setMatchDir(-1);
							else if(order==1) thejewel.setMatchDir(0);
							else thejewel.setMatchDir(1);
							clearTile(thejewel.getTile());
							thejewel.getTile().setStatus(tile.tileStatus.empty);
							setScore(cascadeCount*baseScore,thejewel.transform.position+new Vector3(0f,0f,-1f));
							thejewel.matchAnim();
							order++;
						}					
					}
				}
			}
			matchjewels.Clear();

			// After a win or loss the loop keeps running until no visible tile is waiting,
			// waiting1 or empty. This lets cascades already in motion finish and score before
			// isplaying is cleared.
			if(isLose || isWin) {
				bool endGame=true;
				for(int i=0;i<tilex;i++) {
					for(int j=0;j<tiley;j++) {
						if(board[i,j].getTileType()==tile.tileType.hidden) continue;
						if(board[i,j].getStatus()==tile.tileStatus.waiting
							|| board[i,j].getStatus()==tile.tileStatus.waiting1
							|| board[i,j].getStatus()==tile.tileStatus.empty) {
							endGame=false;
							break;
						}
					}
					if(!endGame) break;
				}
				if(endGame) isplaying=false;
			}

			yield return null;
		}
	}
	
	/// <summary>
	/// Lowers the music to 40% of the saved volume and shows "Time Up!" or "Level Completed". It
	/// fades the frame and flips out every tile in the same snake order as the reveal, while fading
	/// the jewels and stopping their effects. It then waits 1.5 s, starts the task window, and
	/// waits for setIsTaskOut before playing the closing transition.
	/// </summary>
	IEnumerator showResult() {
		soundmanager.Instance.setMusicVolume(fs.getMusicVol()*0.4f);

		EffectManager txt;
		if(isLose) {
			txt=Instantiate(txtEffectTimeup,
			                new Vector3(0f,10f,-5f),transform.rotation) as EffectManager;
			txt.Text="Time Up!";
		}else {
			txt=Instantiate(txtEffectEnd,
			                new Vector3(0f,0f,-5f),transform.rotation) as EffectManager;
			txt.Text="Level Completed";
		}

		txt.PlayAnimation();

		TweenParms parms=new TweenParms().Prop("color",new Color(1f,1f,1f,0f)).Ease(EaseType.EaseOutQuad);
		HOTween.To(frame,4f,parms);
		
		int leftCol=0;
		int rightCol=tilex-1;
		for(int i=0;i<tilex;i++) {
			if(i%2==0) {
				for(int j=tiley-1;j>=0;j--) {
					if(board[leftCol,j].getTileType()==tile.tileType.hidden) continue;
					jewel thejewel=board[leftCol,j].getJewel();
					parms=new TweenParms().Prop("rotation",new PlugQuaternion(new Vector3(-45,-90,-45),EaseType.EaseOutQuad).Beyond360(true));
					HOTween.To(board[leftCol,j].thesprite.transform,0.8f,parms);
					parms=new TweenParms().Prop("color",new Color(1f,1f,1f,0f)).Ease(EaseType.Linear);
					HOTween.To(board[leftCol,j].thesprite,0.7f,parms);
					parms=new TweenParms().Prop("color",new Color(1f,1f,1f,0f)).Ease(EaseType.EaseOutQuad);
					HOTween.To(thejewel.thesprite,1f,parms);
					if(thejewel.getFX()) thejewel.getFX().Stop();
					if(thejewel.getVariant()==jewel.jewelVariant.frozen) Destroy(thejewel.theFrozenSprite.gameObject);
					yield return new WaitForSeconds(0.01f);
				}
				leftCol++;
			}else {
				for(int j=tiley-1;j>=0;j--) {
					if(board[rightCol,j].getTileType()==tile.tileType.hidden) continue;
					jewel thejewel=board[rightCol,j].getJewel();
					parms=new TweenParms().Prop("rotation",new PlugQuaternion(new Vector3(-45f,90,45),EaseType.EaseOutQuad).Beyond360(true));
					HOTween.To(board[rightCol,j].thesprite.transform,0.8f,parms);
					parms=new TweenParms().Prop("color",new Color(1f,1f,1f,0f)).Ease(EaseType.Linear);
					HOTween.To(board[rightCol,j].thesprite,0.7f,parms);
					parms=new TweenParms().Prop("color",new Color(1f,1f,1f,0f)).Ease(EaseType.EaseOutQuad);
					HOTween.To(thejewel.thesprite,1f,parms);
					if(thejewel.getFX()) thejewel.getFX().Stop();
					if(thejewel.getVariant()==jewel.jewelVariant.frozen) Destroy(thejewel.theFrozenSprite.gameObject);
					yield return new WaitForSeconds(0.01f);
				}
				rightCol--;
			}
			yield return new WaitForSeconds(0.01f);
		}
		yield return new WaitForSeconds(1.5f);
		StartCoroutine(taskwindow.showResult());

		while(!isTaskOut) yield return null;
		// The transition reuses transstart with the end textures and a flipped curve. The 1.1 s
		// wait lets it play before the music volume is restored and the scene changes.
		transstart.renderer.material.SetTexture("_MainTex",transgradend);
		transstart.renderer.material.SetTexture("_ImgTex",transimgend);
		transstart.SetFlipCurve();
		transstart.Play();
		yield return new WaitForSeconds(1.1f);
		soundmanager.Instance.setMusicVolume(fs.getMusicVol());

		// A loss returns to the "map" scene without saving. A win below level 60 saves the level,
		// coins and score, updates the high score and build, then loads "mansion". Winning level
		// 60 loads "ending" without those saves.
		if(isLose) {
			Application.LoadLevel("map");

		}else if(isWin) {
			if(currLevel<60) {
				fs.saveLevel(currLevel,coincnt,scoretotal);
				fs.writeHighScore(scoretotal);
				fs.saveBuild();
				Application.LoadLevel("mansion");
			}else {
				Application.LoadLevel("ending");
			}
		}
	}
	
	/// <summary>
	/// Cascades 2 to 6 each play their own clip, and 7 or more share match7. From 4 on, the cascade
	/// sound also starts if it is not already playing. The "x" label and the particle sit 5 units
	/// above the jewel, with a random horizontal offset of up to 5 units either way.
	/// </summary>
	IEnumerator showCascadefx(jewel theJewel) {
		if(cascadeCount==2) soundmanager.Instance.match2.Play();
		else if(cascadeCount==3) soundmanager.Instance.match3.Play();
		else if(cascadeCount==4) soundmanager.Instance.match4.Play();
		else if(cascadeCount==5) soundmanager.Instance.match5.Play();
		else if(cascadeCount==6) soundmanager.Instance.match6.Play();
		else {soundmanager.Instance.match7.Play();}

		Vector3 pos=theJewel.transform.position+new Vector3(UnityEngine.Random.Range(-5f,5f),5f,-1f);
		ParticleSystem fx=Instantiate(cascade_fxbase,
		                              pos,new Quaternion(270f,0f,0f,0f)) as ParticleSystem;
		tk2dTextMesh txt=Instantiate(fntFontastique,
		                             fx.transform.position+new Vector3(0,0f,-2),transform.rotation) as tk2dTextMesh;
		if(cascadeCount>3){
			if(!soundmanager.Instance.cascade.isPlaying) soundmanager.Instance.cascade.Play();
		}
		// The label scale grows by 0.05 per cascade step up to 5, so cascade 3 gives (0.65, 0.55).
		// From 6 on it stays at (0.8, 0.7), the value the formula would give at 6.
		if(cascadeCount<=5) {
			txt.transform.localScale=new Vector3(0.5f+(cascadeCount*0.05f),0.4f+(cascadeCount*0.05f),1f);
		}else {
			txt.transform.localScale=new Vector3(0.8f,0.7f,1f);
		}
		txt.text="x"+cascadeCount.ToString();
		TweenParms parms=new TweenParms().Prop("position",txt.transform.position+new Vector3(0.3f,0.3f,-1f)).Ease(EaseType.Linear);
		HOTween.To(txt.transform,2f,parms);
		fx.Play();
		yield return new WaitForSeconds(0.5f);
		// After 0.5 s both text colours fade over 1.5 s. The effect is stopped at 1 s, and both
		// objects are destroyed 1 s later, as the fade ends.
		parms=new TweenParms().Prop("color",new Color(1f,1f,1f,0f)).Ease(EaseType.EaseInQuad);
		HOTween.To(txt,1.5f,parms);
		parms=new TweenParms().Prop("color2",new Color(1f,1f,1f,0f)).Ease(EaseType.EaseInQuad);
		HOTween.To(txt,1.5f,parms);
		yield return new WaitForSeconds(0.5f);
		fx.Stop();
		Destroy(fx.gameObject,1f);
		Destroy(txt.gameObject,1f);
	}
	
	/// <summary>
	/// Flags every jewel above j in the same column, from row posY+1 to the top, reading each
	/// tile's jewel directly.
	/// </summary>
	void setAboveMatch(jewel j) {
		int posy=j.getTile().getPosY()+1;
		int posx=j.getTile().getPosX();
		for(int i=posy;i<tiley;i++) {
			board[posx,i].getJewel().setAboveMatch(true);
		}
	}
	
	/// <summary>
	/// A matched blue tile turns white and a red one turns blue, so a red tile needs two matches.
	/// Each step lowers its counter, and at 0 the number is blanked and a check mark is shown.
	/// White and hidden tiles are left alone. cekWin finishes its tile phase once no visible tile
	/// is blue or red.
	/// </summary>
	private void clearTile(tile param) {
		if(param.getTileType()==tile.tileType.blue) {
			bluecnt--;
			txtbluecnt.text=bluecnt.ToString();
			if(bluecnt==0) {
				txtbluecnt.text=String.Empty;
				bluechk.renderer.enabled=true;
			}
			param.setTileType1(tile.tileType.white);
			ParticleSystem fx=(ParticleSystem)Instantiate(matchblue_fxbase,param.transform.position,new Quaternion(270,0,0,0));
			fx.Play();
			Destroy(fx.gameObject,2f);
		}else if(param.getTileType()==tile.tileType.red) {
			redcnt--;
			txtredcnt.text=redcnt.ToString();
			if(redcnt==0) {
				txtredcnt.text=String.Empty;
				redchk.renderer.enabled=true;
			}
			param.setTileType1(tile.tileType.blue);
			ParticleSystem fx=(ParticleSystem)Instantiate(matchred_fxbase,param.transform.position,new Quaternion(270,0,0,0));
			fx.Play();
			Destroy(fx.gameObject,2f);
		}
	}
	
	/// <summary>
	/// Records a run found by playing. It resets the hint countdown, adds each jewel once to
	/// matchjewels, clears the selection if one of them is the chosen jewel, and moves them to
	/// layer 2 so they can no longer be picked. Bounce is set only for vertical runs. The tiles
	/// stay idle until playing scores them; createMatch4 and createMatch3 follow the same steps.
	/// </summary>
	private void createMatch5(jewel j1,jewel j2,jewel j3,jewel j4,jewel j5,bool bounce){
		hintctr=15;
		if(!matchjewels.Contains(j1)) matchjewels.Add(j1);
		if(!matchjewels.Contains(j2)) matchjewels.Add(j2);
		if(!matchjewels.Contains(j3)) matchjewels.Add(j3);
		if(!matchjewels.Contains(j4)) matchjewels.Add(j4);
		if(!matchjewels.Contains(j5)) matchjewels.Add(j5);
		if(j1.getIsChoosed()) unselectJewel(j1);
		if(j2.getIsChoosed()) unselectJewel(j2);
		if(j3.getIsChoosed()) unselectJewel(j3);
		if(j4.getIsChoosed()) unselectJewel(j4);
		if(j5.getIsChoosed()) unselectJewel(j5);
		j1.gameObject.layer=2;
		j2.gameObject.layer=2;
		j3.gameObject.layer=2;
		j4.gameObject.layer=2;
		j5.gameObject.layer=2;
		if(bounce) {
			j1.setBounce();
			j2.setBounce();
			j3.setBounce();
			j4.setBounce();
			j5.setBounce();
		}
	}
	
	private void createMatch4(jewel j1,jewel j2,jewel j3,jewel j4,bool bounce){
		hintctr=15;
		if(!matchjewels.Contains(j1)) matchjewels.Add(j1);
		if(!matchjewels.Contains(j2)) matchjewels.Add(j2);
		if(!matchjewels.Contains(j3)) matchjewels.Add(j3);
		if(!matchjewels.Contains(j4)) matchjewels.Add(j4);
		if(j1.getIsChoosed()) unselectJewel(j1);
		if(j2.getIsChoosed()) unselectJewel(j2);
		if(j3.getIsChoosed()) unselectJewel(j3);
		if(j4.getIsChoosed()) unselectJewel(j4);
		j1.gameObject.layer=2;
		j2.gameObject.layer=2;
		j3.gameObject.layer=2;
		j4.gameObject.layer=2;

		if(bounce) {
			j1.setBounce();
			j2.setBounce();
			j3.setBounce();
			j4.setBounce();
		}
	}
	
	private void createMatch3(jewel j1,jewel j2,jewel j3,bool bounce){
		hintctr=15;
		if(!matchjewels.Contains(j1)) matchjewels.Add(j1);
		if(!matchjewels.Contains(j2)) matchjewels.Add(j2);
		if(!matchjewels.Contains(j3)) matchjewels.Add(j3);
		if(j1.getIsChoosed()) unselectJewel(j1);
		if(j2.getIsChoosed()) unselectJewel(j2);
		if(j3.getIsChoosed()) unselectJewel(j3);
		j1.gameObject.layer=2;
		j2.gameObject.layer=2;
		j3.gameObject.layer=2;
		if(bounce) {
			j1.setBounce();
			j2.setBounce();
			j3.setBounce();
		}
	}
	
	/// <summary>
	/// Removes one jewel at once, outside the per-frame scoring and with no points. missileComplete
	/// uses it, and it is public for other callers. The hint countdown is reset even when j1 is
	/// null. Range(-1,2) gives a direction of -1, 0 or 1.
	/// </summary>
	public void createMatch1(jewel j1){
		hintctr=15;
		if(j1==null) return;
		j1.gameObject.layer=2;
		if(j1.getIsChoosed()) unselectJewel(j1);
		clearTile(j1.getTile());
		j1.getTile().setStatus(tile.tileStatus.empty);
		j1.setMatchDir(UnityEngine.Random.Range(-1,2));
		j1.matchAnim();
	}
	
	/// <summary>
	/// Ticks every 0.5 s. Playing time always grows, and outside zen mode timeLeft drops by 0.5 and
	/// the time bar is clipped to timeLeft/timeLevel; for example, 60 of 120 gives half height. The
	/// loop stops on a win or when timeLeft reaches 0, and only then sets isLose if the level was
	/// not won.
	/// </summary>
	IEnumerator doClock() {
		while(timeLeft>0f && !isWin) {
			timeplay+=0.5f;
			if(isZen) {
				yield return new WaitForSeconds(0.5f);
			}else {
				timeLeft=timeLeft-0.5f;
				float pct=timeLeft/timeLevel;
				timebar.ClipRect=new Rect(0,0,1,pct);
				yield return new WaitForSeconds(0.5f);
				// The warning checks use exact float equality. They match because timeLeft starts
				// at a whole number from lvlSetting and changes by 0.5, which is exact in binary
				// floating point.
				if(timeLeft==45) {soundmanager.Instance.timer.Play();}
				if(timeLeft==30) {soundmanager.Instance.timer.Play();}
				if(timeLeft==10) {soundmanager.Instance.timer.Play();}
				if(timeLeft==3) {soundmanager.Instance.timer.Play();}
				if(timeLeft==2) {soundmanager.Instance.timer.Play();}
				if(timeLeft==1) {soundmanager.Instance.timer.Play();}
			}
		}
		if(!isWin)
			isLose=true;
		yield return null;
	}
	
	/// <summary>
	/// Pauses the game and disables the options button while the options screen runs. isPaused is
	/// not cleared here; that goes through setPaused.
	/// </summary>
	public IEnumerator showOption() {
		isPaused=true;
		btnOptions.gameObject.layer=2;
		yield return StartCoroutine(theOptions.showOption());
		btnOptions.gameObject.layer=0;
	}

	public void setPaused(bool param) {isPaused=param;}
	public bool getPaused() {return isPaused;}
	
	public IEnumerator startAmulet() {
		// The charged attack fires 24 missiles 0.2 s apart at random idle, non-item tiles.
		// Power-up use and the amulet meter are locked until it ends.
		int hits=24;

		puLock=true;
		amuletlock=true;
		for(int i=0;i<hits;i++) {
			ParticleSystem missiles=Instantiate(
				amulet_fxbase,match4Pos.transform.position+new Vector3(0f,0f,-2f),
				new Quaternion(8.7f,-90f,90,0f)) as ParticleSystem;

			bool targetidle=false;
			tile target=null;
			List<string> listxy=new List<string>();
			bool sudahada=true;
			int x=0,y=0;
			
			while(sudahada) {
				
				// This busy-loops with no yield until it hits a valid tile. A board with no idle
				// non-item tile would hang the frame.
				while(!targetidle) {
					x=UnityEngine.Random.Range(0,tilex);
					y=UnityEngine.Random.Range(0,tiley);
					target=board[x,y];
					if(target.getStatus()==tile.tileStatus.idle 
						&& target.getJewel().getVariant()!=jewel.jewelVariant.item) {
						targetidle=true;
					}
				}

				string xy=x.ToString()+y.ToString();
				if(!listxy.Contains(xy)) {
					listxy.Add(xy);
					sudahada=false;
				}
			}
			listxy.Clear();

			Vector3[] paths=new Vector3[5];
			TweenParms parms=new TweenParms();
			// stepx is a fifth of the target's x coordinate, and stepy is a fifth of the vertical
			// gap to the missile. Two random waypoints near the launcher are followed by three
			// points closing on the target; for example, a target at x 20 gives stepx 4 and
			// waypoints at x 28, 24 and 20. The linear path takes 1.2 s, the same delay that
			// missileComplete waits.
			float distancex=target.transform.position.x;
			float distancey=Mathf.Abs(target.transform.position.y-missiles.transform.position.y);
			float stepx=distancex/5;
			float stepy=distancey/5;
			if(stepx<0)paths[0]=missiles.transform.position+new Vector3(stepx*1.35f+UnityEngine.Random.Range(-6f,1f),UnityEngine.Random.Range(-3f,0f),0);
				else paths[0]=missiles.transform.position+new Vector3(stepx*1.35f+UnityEngine.Random.Range(6f,-1f),UnityEngine.Random.Range(-3f,0f),0);
			paths[1]=paths[0]+new Vector3(stepx*-1+UnityEngine.Random.Range(-3f,3f),stepy+UnityEngine.Random.Range(-3f,0f),0);
			paths[2]=target.transform.position+new Vector3(stepx*2,stepy*-2+UnityEngine.Random.Range(-3f,2f),-2);
			paths[3]=target.transform.position+new Vector3(stepx,stepy*-1f,-2);
			paths[4]=target.transform.position+new Vector3(0,0f,-2f);
			parms.Prop("position",new PlugVector3Path(paths,EaseType.Linear,PathType.Linear));
			HOTween.To(missiles.transform,1.2f,parms);

			StartCoroutine(missileComplete(missiles,target));
			yield return new WaitForSeconds(0.2f);
		}
		// The 24 launches take 4.8 s, then a 2 s wait lets the impacts resolve before power-ups
		// and the meter unlock and the sprite is redrawn. Early levels get their starting charge
		// of 12 or 8 added back. amuletcnt itself is set to zero only by resetAmulet.
		yield return new WaitForSeconds(2f);
		puLock=false;
		amuletlock=false;
		if(currLevel<5) amuletcnt+=12;
		else if(currLevel<10) amuletcnt+=8;
		theAmulet.thesprite.SetFrame(amuletfull-amuletcnt);
	}

	/// <summary>
	/// At impact, 1.2 s after launch, the missile stops and two hit effects play. 0.3 s later the
	/// jewel is removed through createMatch1, but only if the tile is still idle and not holding an
	/// item, since it may have matched or started falling during the flight. The effects stop 1 s
	/// after impact, and all three objects are destroyed 2 s after impact.
	/// </summary>
	IEnumerator missileComplete(ParticleSystem missile,tile target) {
		yield return new WaitForSeconds(1.2f);
		missile.Stop();
		soundmanager.Instance.amulet_hit.Play();
		ParticleSystem hit=Instantiate(amulethit_fxbase,target.transform.position+new Vector3(0,0f,-1),
		                                        new Quaternion(0,0,0,0)) as ParticleSystem;
		ParticleSystem hit2=Instantiate(jewelstart_fxbase,target.transform.position+new Vector3(0,0f,-1),
		                              new Quaternion(-90,0,0,0)) as ParticleSystem;
		Destroy(missile.gameObject,2f);
		Destroy(hit.gameObject,2f);
		Destroy(hit2.gameObject,2f);
		yield return new WaitForSeconds(0.3f);
		if(target.getJewel() && target.getStatus()==tile.tileStatus.idle && target.getJewel().getVariant()!=jewel.jewelVariant.item)
			createMatch1(target.getJewel());
		yield return new WaitForSeconds(0.7f);
		hit.Stop();
		hit2.Stop();
	}
	
	/// <summary>
	/// Stops the system after waittime and destroys it waittime+0.2 s after that, which is
	/// 2*waittime+0.2 s after the call; with 1.1 s that is 2.4 s.
	/// </summary>
	public IEnumerator stopParticle(ParticleSystem param,float waittime=1f) {
		yield return new WaitForSeconds(waittime);
		param.Stop();
		Destroy(param.gameObject,waittime+0.2f);
	}
	
	/// <summary>
	/// Clears the selection only when a first jewel is chosen. It resets the passed jewel's flag,
	/// and it clears firstJewel whichever jewel that is.
	/// </summary>
	private void unselectJewel(jewel theJewel) {
		if(getIsFirstChoosed()) {
			setIsFirstChoosed(false);
			theJewel.setIsChoosed(false);
			setFirstJewel(null);
		}
	}
	/// <summary>
	/// Works in three phases: wait until every visible tile is white; pause matching with itemshow
	/// and wait until every visible tile is idle; then place the items on the top row, resume
	/// matching, and wait for itemWin to reach 0. Each phase also ends as soon as the level is
	/// lost, so a time-out in the middle skips item placement.
	/// </summary>
	private IEnumerator cekWin() {
		bool allWhite=true;
		while(!isLose && !isWin) {
			allWhite=true;
			for(int i=0;i<tilex;i++) {
				for(int j=0;j<tiley;j++) {
					if(board[i,j].getTileType()==tile.tileType.hidden) continue;
					if(board[i,j].getTileType()!=tile.tileType.white) {
						allWhite=false;
						break;
					}
				}
				if(!allWhite) break;
			}

			if(allWhite) {
				break;
			}
			yield return null;
		}
		itemshow=true;
		// wait until jewel idled
		bool isidle=false;
		while(!isidle && (!isLose && !isWin)) {
			isidle=true;
			for(int i=0;i<tilex;i++) {
				for(int j=0;j<tiley;j++) {
					if(board[i,j].getTileType()==tile.tileType.hidden) continue;
					if(board[i,j].getStatus()!=tile.tileStatus.idle) {
						isidle=false;
						break;
					}
				}
				if(!isidle) break;
			}
			yield return null;
		}

		if(!isLose && !isWin) {
			int x=0;
			int y=tiley-1;
			StartCoroutine(tut.showTutEnum(5));
			// Items go on row tiley-1, at columns given by lvlSetting, one getter per item. The
			// chain covers eight items, and any further item reuses the eighth column. Each item
			// jewel gets its own attached particle effect.
			for(int i=0;i<itemWin;i++) {
				if(i==0) x=lvlSetting.getItemX1();
				else if(i==1) x=lvlSetting.getItemX2();
				else if(i==2) x=lvlSetting.getItemX3();
				else if(i==3) x=lvlSetting.getItemX4();
				else if(i==4) x=lvlSetting.getItemX5();
				else if(i==5) x=lvlSetting.getItemX6();
				else if(i==6) x=lvlSetting.getItemX7();
				else if(i==7) x=lvlSetting.getItemX8();
				jewel theJewel=board[x,y].getJewel();
				theJewel.setVariant(jewel.jewelVariant.item,itemWinType);
				ParticleSystem fx=(ParticleSystem)Instantiate(item_fxbase,
				                                             theJewel.transform.position+new Vector3(0,0f,-1),
				                                             new Quaternion(-90,0,0,0));
				fx.transform.parent=theJewel.transform;
				theJewel.setFx(fx);
			}
		}

		// itemshow is cleared on every path, including a loss during placement, so the scan in
		// playing resumes.
		itemshow=false;
		// The win is declared from the item count, which reduceItemWin lowers as soon as
		// collection starts, not when its animation ends.
		while(!isLose && !isWin) {
			if(itemWin==0) {
				isWin=true;
			}
			yield return null;
		}

		yield return null;
	}
	
	/// <summary>
	/// Starts collecting one item. It closes tutorial 5 if it is open, shifts the jewel 1 unit in
	/// -z, and sends it to itempos over 3 s with a full turn. The count drops at once so cekWin can
	/// end the level, while the label and check mark update after the 3 s flight in
	/// afterReduceItemWin.
	/// </summary>
	public void reduceItemWin(jewel thejewel) {
		if(tut.getSeq()==5)tut.tutClose();

		thejewel.transform.position=thejewel.transform.position+new Vector3(0f,0,-1);
		TweenParms parms=new TweenParms().Prop("position",itempos.transform.position+new Vector3(0f,0f,-2f)).Ease(EaseType.EaseInOutBack);

		HOTween.To(thejewel.transform,3f,parms);
		parms=new TweenParms().Prop("rotation",new PlugQuaternion(new Vector3(0,0,360f),EaseType.EaseInOutCubic).Beyond360(true));
		HOTween.To(thejewel.transform,3f,parms);
		itemWin--;
		StartCoroutine(afterReduceItemWin(thejewel));
	}
	
	/// <summary>
	/// After the flight the jewel is hidden, and 0.6 s later its effect and the jewel are
	/// destroyed. The item's tile is not touched here.
	/// </summary>
	private IEnumerator afterReduceItemWin(jewel thejewel) {
		yield return new WaitForSeconds(3f);
		txtItemCnt.text=itemWin.ToString();
		if(itemWin==0) {
			txtItemCnt.text=String.Empty;
			itemchk.renderer.enabled=true;
		}
		thejewel.renderer.enabled=false;
		yield return new WaitForSeconds(0.6f);
		thejewel.getFX().Stop();
		Destroy(thejewel.getFX().gameObject);
		Destroy(thejewel.gameObject);
	}
	
	/// <summary>
	/// Spawns the effect for power-up type 1 to 4 at the jewel. Type 1 lasts 3 s and the others 1
	/// s; any other value does nothing. pu_fx keeps only the latest effect.
	/// </summary>
	public void createPuFx(jewel j,int tipe) {
		if(tipe==1) {
			pu_fx=(ParticleSystem)Instantiate(pu1_fxBase,j.transform.position+new Vector3(0f,0f,-1f),new Quaternion(0,0,0,0));
			StartCoroutine(stopParticle(pu_fx,3f));
		}else if(tipe==2) {
			pu_fx=(ParticleSystem)Instantiate(pu2_fxBase,j.transform.position+new Vector3(0f,0f,-1f),new Quaternion(270f,0,0,0));
			StartCoroutine(stopParticle(pu_fx,1f));
		}else if(tipe==3) {
			pu_fx=(ParticleSystem)Instantiate(pu3_fxBase,j.transform.position+new Vector3(0f,0f,-1f),new Quaternion(270f,0,0,0));
			StartCoroutine(stopParticle(pu_fx,1f));
		}else if(tipe==4) {
			pu_fx=(ParticleSystem)Instantiate(pu4_fxBase,j.transform.position+new Vector3(0f,0f,-1f),new Quaternion(270f,0,0,0));
			StartCoroutine(stopParticle(pu_fx,1f));
		}
	}

	/// <summary>
	/// Decorative loop. 2 s after start it sweeps a shine across idle normal or frozen jewels, one
	/// diagonal at a time. 3 s later it shines the coloured tiles row by row from the top, then
	/// rests 15 s. It skips the sweep during a reshuffle and stops on a win, a loss or the end of
	/// play.
	/// </summary>
	private IEnumerator doShine() {
		yield return new WaitForSeconds(2f);
		while(isplaying) {
			if(isWin || isLose) yield break;
			if(isNomoremove) {yield return null;continue;}
			// The first loop covers diagonals that start on the top row: for each i it visits
			// board[i-10+j, j] for j from 10 down to 10-i, running from (i,10) to (0,10-i). The
			// second loop covers the rest, from (10,i-1) down to (11-i,0). Each of the 21
			// diagonals takes 0.15 s, about 3.2 s per sweep.
			for(int i=0;i<tilex;i++) {
				int j1=tiley-1;
				for(int j=j1;j>=tiley-i-1;j--) {
					if(board[i-j1+j,j].getStatus()==tile.tileStatus.idle ) {
						jewel theJewel=board[i-j1+j,j].getJewel();
						if(theJewel!=null)
						if(theJewel.getVariant()==jewel.jewelVariant.normal || theJewel.getVariant()==jewel.jewelVariant.frozen) {
							theJewel.shine();
						}
					}
				}
				yield return new WaitForSeconds(0.15f);
			}

			for(int i=tilex-1;i>=1;i--) {
				int i1=i-1;
				for(int j=i1;j>=0;j--) {
					if(board[tilex-1-i1+j,j].getStatus()==tile.tileStatus.idle ) {
						jewel theJewel=board[tilex-1-i1+j,j].getJewel();
						if(theJewel!=null)
						if(theJewel.getVariant()==jewel.jewelVariant.normal || theJewel.getVariant()==jewel.jewelVariant.frozen) {
							theJewel.shine();
						}
					}
				}
				yield return new WaitForSeconds(0.15f);
			}
			yield return new WaitForSeconds(3f);

			// Row by row from the top, visible red and blue tiles on idle cells shine, 0.2 s per
			// row, so 11 rows take 2.2 s.
			for(int j=tiley-1;j>=0;j--) {
				for(int i=0;i<tilex;i++) {
					if(board[i,j].getStatus()==tile.tileStatus.idle ) {
						if(board[i,j].getTileType()==tile.tileType.red || board[i,j].getTileType()==tile.tileType.blue) {
							board[i,j].shine();
						}
					}
				}
				yield return new WaitForSeconds(0.2f);
			}
			yield return new WaitForSeconds(15f);
		}
	}

	/// <summary>
	/// Plays the stone effect and hit sound, destroys the stone 0.3 s later and the effect at 0.6
	/// s. Tile status is not changed here.
	/// </summary>
	public IEnumerator destroyStone(jewel theJewel) {
		ParticleSystem fx=Instantiate(matchstone_fxbase,
		                              theJewel.transform.position+new Vector3(0,0f,-1),
		                              new Quaternion(270,0,0,0)) as ParticleSystem;
		soundmanager.Instance.amulet_hit.Play();
		Destroy(theJewel.gameObject,0.3f);
		yield return new WaitForSeconds(0.6f);
		Destroy(fx.gameObject);
	}

	/// <summary>
	/// After a 20 s start delay it waits for hintctr to count down in 1 s steps, paused while
	/// jewels are locked, then tries a fixed list of swap patterns and shows an arrow on the first
	/// one found. A hint does not reset hintctr, so until the next match a hint is shown every 5 s.
	/// If no pattern matches it points at an available power-up or, failing that, starts
	/// doNomoreMove, and then waits 20 s.
	/// </summary>
	private IEnumerator cekHint() {
		yield return new WaitForSeconds(20f);
		bool nomore=false;
		while(isplaying) {
			if(isLose || isWin) yield break;
			if(lockJewel) {yield return null; continue;}

			while(hintctr>0) {
				if(isLose || isWin) yield break;
				if(lockJewel) { yield return null; continue;}
				yield return new WaitForSeconds(1f);
				hintctr--;
			}

			// Vertical A A _ A pattern: the jewels at y and y+1 match the one at y+3, and the
			// jewel at y+3 is normal, so moving it down next to the pair is hinted. The second
			// loop mirrors this from the top down.
			nomore=true;
			for(int x=0;x<tilex;x++) {
				for(int y=0;y<tiley-3;y++) {
					jewel thejewel=board[x,y].getJewel();
					if(board[x,y].getTileType()==tile.tileType.hidden) continue;
					if(thejewel.getVariant()!=jewel.jewelVariant.normal) continue;
					jewel thejewel1=board[x,y+1].getJewel();
					jewel thejewel2=board[x,y+2].getJewel();
					jewel thejewel3=board[x,y+3].getJewel();
					if(board[x,y+1].getTileType()==tile.tileType.hidden) continue;
					if(board[x,y+2].getTileType()==tile.tileType.hidden) continue;
					if(board[x,y+3].getTileType()==tile.tileType.hidden) continue;
					if(thejewel.getJewelType()==thejewel1.getJewelType()
						&& thejewel.getJewelType()==thejewel3.getJewelType()
						&& thejewel2.getVariant()==jewel.jewelVariant.normal
					   	&& thejewel3.getVariant()==jewel.jewelVariant.normal) {
						StartCoroutine(showJewelHint(thejewel3,"down"));
						nomore=false;
						break;
					}
				}
				if(!nomore) break;

				for(int y=tiley-1;y>3;y--) {
					jewel thejewel=board[x,y].getJewel();
					if(board[x,y].getTileType()==tile.tileType.hidden) continue;
					if(thejewel.getVariant()!=jewel.jewelVariant.normal) continue;
					jewel thejewel1=board[x,y-1].getJewel();
					jewel thejewel2=board[x,y-2].getJewel();
					jewel thejewel3=board[x,y-3].getJewel();
					if(board[x,y-1].getTileType()==tile.tileType.hidden) continue;
					if(board[x,y-2].getTileType()==tile.tileType.hidden) continue;
					if(board[x,y-3].getTileType()==tile.tileType.hidden) continue;
					if(thejewel.getJewelType()==thejewel1.getJewelType()
						&& thejewel.getJewelType()==thejewel3.getJewelType()
						&& thejewel2.getVariant()==jewel.jewelVariant.normal
					   	&& thejewel3.getVariant()==jewel.jewelVariant.normal) {
						StartCoroutine(showJewelHint(thejewel3,"up"));
						nomore=false;
						break;
					}
				}
				if(!nomore) break;
			}

			// L-shapes: a normal jewel at (x,y) with two of its type at (x+1,y+1) and (x+1,y+2),
			// or at (x+1,y-1) and (x+1,y-2), is hinted to move right into (x+1,y), whose jewel
			// must be normal. The next block mirrors this to the left.
			if(nomore) {
				for(int x=0;x<tilex-1;x++) {
					for(int y=0;y<tiley-2;y++) {
						jewel thejewel=board[x,y].getJewel();
						if(board[x,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getVariant()!=jewel.jewelVariant.normal) continue;
						jewel thejewel1=board[x+1,y+1].getJewel();
						jewel thejewel2=board[x+1,y+2].getJewel();
						jewel thejewel3=board[x+1,y].getJewel();
						if(board[x+1,y+1].getTileType()==tile.tileType.hidden) continue;
						if(board[x+1,y+2].getTileType()==tile.tileType.hidden) continue;
						if(board[x+1,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getJewelType()==thejewel1.getJewelType()
							&& thejewel.getJewelType()==thejewel2.getJewelType()
						   	&& thejewel3.getVariant()==jewel.jewelVariant.normal) {
							StartCoroutine(showJewelHint(thejewel,"right"));
							nomore=false;
							break;
						}
					}
					if(!nomore) break;

					for(int y=tiley-1;y>2;y--) {
						jewel thejewel=board[x,y].getJewel();
						if(board[x,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getVariant()!=jewel.jewelVariant.normal) continue;
						jewel thejewel1=board[x+1,y-1].getJewel();
						jewel thejewel2=board[x+1,y-2].getJewel();
						jewel thejewel3=board[x+1,y].getJewel();
						if(board[x+1,y-1].getTileType()==tile.tileType.hidden) continue;
						if(board[x+1,y-2].getTileType()==tile.tileType.hidden) continue;
						if(board[x+1,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getJewelType()==thejewel1.getJewelType()
							&& thejewel.getJewelType()==thejewel2.getJewelType()
						   	&& thejewel3.getVariant()==jewel.jewelVariant.normal) {
							StartCoroutine(showJewelHint(thejewel,"right"));
							nomore=false;
							break;
						}
					}
					if(!nomore) break;
				}
			}

			if(nomore) {
				for(int x=tilex-1;x>1;x--) {
					for(int y=0;y<tiley-2;y++) {
						jewel thejewel=board[x,y].getJewel();
						if(board[x,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getVariant()!=jewel.jewelVariant.normal) continue;
						jewel thejewel1=board[x-1,y+1].getJewel();
						jewel thejewel2=board[x-1,y+2].getJewel();
						jewel thejewel3=board[x-1,y].getJewel();
						if(board[x-1,y+1].getTileType()==tile.tileType.hidden) continue;
						if(board[x-1,y+2].getTileType()==tile.tileType.hidden) continue;
						if(board[x-1,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getJewelType()==thejewel1.getJewelType()
						   	&& thejewel.getJewelType()==thejewel2.getJewelType()
						   	&& thejewel3.getVariant()==jewel.jewelVariant.normal) {
							StartCoroutine(showJewelHint(thejewel,"left"));
							nomore=false;
							break;
						}
					}
					if(!nomore) break;

					for(int y=tiley-1;y>2;y--) {
						jewel thejewel=board[x,y].getJewel();
						if(board[x,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getVariant()!=jewel.jewelVariant.normal) continue;
						jewel thejewel1=board[x-1,y-1].getJewel();
						jewel thejewel2=board[x-1,y-2].getJewel();
						jewel thejewel3=board[x-1,y].getJewel();
						if(board[x-1,y-1].getTileType()==tile.tileType.hidden) continue;
						if(board[x-1,y-2].getTileType()==tile.tileType.hidden) continue;
						if(board[x-1,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getJewelType()==thejewel1.getJewelType()
						   	&& thejewel.getJewelType()==thejewel2.getJewelType()
						   	&& thejewel3.getVariant()==jewel.jewelVariant.normal) {
							StartCoroutine(showJewelHint(thejewel,"left"));
							nomore=false;
							break;
						}
					}
					if(!nomore) break;
				}
			}

			// Middle gap: jewels of the same type above and below the neighbouring cell, at
			// (x+1,y-1) and (x+1,y+1), make moving (x,y) right a match. The next block checks the
			// left side.
			if(nomore) {
				for(int x=0;x<tilex-1;x++) {
					for(int y=1;y<tiley-1;y++) {
						jewel thejewel=board[x,y].getJewel();
						if(board[x,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getVariant()!=jewel.jewelVariant.normal) continue;
						jewel thejewel1=board[x+1,y-1].getJewel();
						jewel thejewel2=board[x+1,y+1].getJewel();
						jewel thejewel3=board[x+1,y].getJewel();
						if(board[x+1,y-1].getTileType()==tile.tileType.hidden) continue;
						if(board[x+1,y+1].getTileType()==tile.tileType.hidden) continue;
						if(board[x+1,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getJewelType()==thejewel1.getJewelType()
						   	&& thejewel.getJewelType()==thejewel2.getJewelType()
							&& thejewel3.getVariant()==jewel.jewelVariant.normal) {
							StartCoroutine(showJewelHint(thejewel,"right"));
							nomore=false;
							break;
						}
					}
					if(!nomore) break;
				}
			}

			if(nomore) {
				for(int x=tilex-1;x>1;x--) {
					for(int y=1;y<tiley-1;y++) {
						jewel thejewel=board[x,y].getJewel();
						if(board[x,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getVariant()!=jewel.jewelVariant.normal) continue;
						jewel thejewel1=board[x-1,y-1].getJewel();
						jewel thejewel2=board[x-1,y+1].getJewel();
						jewel thejewel3=board[x-1,y].getJewel();
						if(board[x-1,y-1].getTileType()==tile.tileType.hidden) continue;
						if(board[x-1,y+1].getTileType()==tile.tileType.hidden) continue;
						if(board[x-1,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getJewelType()==thejewel1.getJewelType()
						   	&& thejewel.getJewelType()==thejewel2.getJewelType()
							&& thejewel3.getVariant()==jewel.jewelVariant.normal) {
							StartCoroutine(showJewelHint(thejewel,"left"));
							nomore=false;
							break;
						}
					}
					if(!nomore) break;
				}
			}

			// Horizontal versions follow. First A A _ A along a row, hinted by moving the fourth
			// jewel toward the pair. Then L-shapes and middle gaps in the row above or below,
			// hinted as up or down.
			if(nomore) {
				for(int y=0;y<tiley;y++) {
					for(int x=0;x<tilex-3;x++) {
						jewel thejewel=board[x,y].getJewel();
						if(board[x,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getVariant()!=jewel.jewelVariant.normal) continue;
						jewel thejewel1=board[x+1,y].getJewel();
						jewel thejewel2=board[x+2,y].getJewel();
						jewel thejewel3=board[x+3,y].getJewel();
						if(board[x+1,y].getTileType()==tile.tileType.hidden) continue;
						if(board[x+2,y].getTileType()==tile.tileType.hidden) continue;
						if(board[x+3,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getJewelType()==thejewel1.getJewelType()
							&& thejewel.getJewelType()==thejewel3.getJewelType()
							&& thejewel2.getVariant()==jewel.jewelVariant.normal
						   	&& thejewel3.getVariant()==jewel.jewelVariant.normal) {
							StartCoroutine(showJewelHint(thejewel3,"left"));
							nomore=false;
							break;
						}
					}
					if(!nomore) break;

					for(int x=tilex-1;x>3;x--) {
						jewel thejewel=board[x,y].getJewel();
						if(board[x,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getVariant()!=jewel.jewelVariant.normal) continue;
						jewel thejewel1=board[x-1,y].getJewel();
						jewel thejewel2=board[x-2,y].getJewel();
						jewel thejewel3=board[x-3,y].getJewel();
						if(board[x-1,y].getTileType()==tile.tileType.hidden) continue;
						if(board[x-2,y].getTileType()==tile.tileType.hidden) continue;
						if(board[x-3,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getJewelType()==thejewel1.getJewelType()
							&& thejewel.getJewelType()==thejewel3.getJewelType()
							&& thejewel2.getVariant()==jewel.jewelVariant.normal
						   	&& thejewel3.getVariant()==jewel.jewelVariant.normal) {
							StartCoroutine(showJewelHint(thejewel3,"right"));
							nomore=false;
							break;
						}
					}
					if(!nomore) break;
				}
			}

			if(nomore) {
				for(int y=0;y<tiley-1;y++) {
					for(int x=0;x<tilex-2;x++) {
						jewel thejewel=board[x,y].getJewel();
						if(board[x,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getVariant()!=jewel.jewelVariant.normal) continue;
						jewel thejewel1=board[x+1,y+1].getJewel();
						jewel thejewel2=board[x+2,y+1].getJewel();
						jewel thejewel3=board[x,y+1].getJewel();
						if(board[x+1,y+1].getTileType()==tile.tileType.hidden) continue;
						if(board[x+2,y+1].getTileType()==tile.tileType.hidden) continue;
						if(board[x,y+1].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getJewelType()==thejewel1.getJewelType()
							&& thejewel.getJewelType()==thejewel2.getJewelType()
							&& thejewel3.getVariant()==jewel.jewelVariant.normal) {
							StartCoroutine(showJewelHint(thejewel,"up"));
							nomore=false;
							break;
						}
					}
					if(!nomore) break;

					for(int x=tilex-1;x>2;x--) {
						jewel thejewel=board[x,y].getJewel();
						if(board[x,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getVariant()!=jewel.jewelVariant.normal) continue;
						jewel thejewel1=board[x-1,y+1].getJewel();
						jewel thejewel2=board[x-2,y+1].getJewel();
						jewel thejewel3=board[x,y+1].getJewel();
						if(board[x-1,y+1].getTileType()==tile.tileType.hidden) continue;
						if(board[x-2,y+1].getTileType()==tile.tileType.hidden) continue;
						if(board[x,y+1].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getJewelType()==thejewel1.getJewelType()
							&& thejewel.getJewelType()==thejewel2.getJewelType()
							&& thejewel3.getVariant()==jewel.jewelVariant.normal) {
							StartCoroutine(showJewelHint(thejewel,"up"));
							nomore=false;
							break;
						}
					}
					if(!nomore) break;
				}
			}

			if(nomore) {
				for(int y=tiley-1;y>1;y--) {
					for(int x=0;x<tilex-2;x++) {
						jewel thejewel=board[x,y].getJewel();
						if(board[x,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getVariant()!=jewel.jewelVariant.normal) continue;
						jewel thejewel1=board[x+1,y-1].getJewel();
						jewel thejewel2=board[x+2,y-1].getJewel();
						jewel thejewel3=board[x,y-1].getJewel();
						if(board[x+1,y-1].getTileType()==tile.tileType.hidden) continue;
						if(board[x+2,y-1].getTileType()==tile.tileType.hidden) continue;
						if(board[x,y-1].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getJewelType()==thejewel1.getJewelType()
							&& thejewel.getJewelType()==thejewel2.getJewelType()
							&& thejewel3.getVariant()==jewel.jewelVariant.normal) {
							StartCoroutine(showJewelHint(thejewel,"down"));
							nomore=false;
							break;
						}
					}
					if(!nomore) break;

					for(int x=tilex-1;x>2;x--) {
						jewel thejewel=board[x,y].getJewel();
						if(board[x,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getVariant()!=jewel.jewelVariant.normal) continue;
						jewel thejewel1=board[x-1,y-1].getJewel();
						jewel thejewel2=board[x-2,y-1].getJewel();
						jewel thejewel3=board[x,y-1].getJewel();
						if(board[x-1,y-1].getTileType()==tile.tileType.hidden) continue;
						if(board[x-2,y-1].getTileType()==tile.tileType.hidden) continue;
						if(board[x,y-1].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getJewelType()==thejewel1.getJewelType()
							&& thejewel.getJewelType()==thejewel2.getJewelType()
							&& thejewel3.getVariant()==jewel.jewelVariant.normal) {
							StartCoroutine(showJewelHint(thejewel,"down"));
							nomore=false;
							break;
						}
					}
					if(!nomore) break;
				}
			}

			if(nomore) {
				for(int y=0;y<tiley-1;y++) {
					for(int x=1;x<tilex-1;x++) {
						jewel thejewel=board[x,y].getJewel();
						if(board[x,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getVariant()!=jewel.jewelVariant.normal) continue;
						jewel thejewel1=board[x-1,y+1].getJewel();
						jewel thejewel2=board[x+1,y+1].getJewel();
						jewel thejewel3=board[x,y+1].getJewel();
						if(board[x-1,y+1].getTileType()==tile.tileType.hidden) continue;
						if(board[x+1,y+1].getTileType()==tile.tileType.hidden) continue;
						if(board[x,y+1].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getJewelType()==thejewel1.getJewelType()
							&& thejewel.getJewelType()==thejewel2.getJewelType()
							&& thejewel3.getVariant()==jewel.jewelVariant.normal) {
							StartCoroutine(showJewelHint(thejewel,"up"));
							nomore=false;
							break;
						}
					}
					if(!nomore) break;
				}
			}

			// When a pattern was found it waits 5 s. Otherwise the last pattern, a middle gap
			// below, is tried first, and only then the fallback.
			if(!nomore) yield return new WaitForSeconds(5f);
			else {
				for(int y=tiley-1;y>1;y--) {
					for(int x=1;x<tilex-1;x++) {
						jewel thejewel=board[x,y].getJewel();
						if(board[x,y].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getVariant()!=jewel.jewelVariant.normal) continue;
						jewel thejewel1=board[x-1,y-1].getJewel();
						jewel thejewel2=board[x+1,y-1].getJewel();
						jewel thejewel3=board[x,y-1].getJewel();
						if(board[x-1,y-1].getTileType()==tile.tileType.hidden) continue;
						if(board[x+1,y-1].getTileType()==tile.tileType.hidden) continue;
						if(board[x,y-1].getTileType()==tile.tileType.hidden) continue;
						if(thejewel.getJewelType()==thejewel1.getJewelType()
							&& thejewel.getJewelType()==thejewel2.getJewelType()
							&& thejewel3.getVariant()==jewel.jewelVariant.normal) {
							StartCoroutine(showJewelHint(thejewel,"down"));
							nomore=false;
							break;
						}
					}
					if(!nomore) break;
				}

				// With no move left, the arrow points for 2 s at a fixed position chosen in
				// priority order: a full small power-up, then stored power-ups 2, 3 and 4, then a
				// charged and clickable amulet. Only when none of these is available is the board
				// reshuffled.
				if(nomore) {
					if(pu1==pu1base) {
						hintJewel.transform.rotation=Quaternion.Euler(new Vector3(0,0,180));
						hintJewel.transform.position=new Vector3(-28.5f,-35.7f,-3);
						yield return new WaitForSeconds(2f);
						hintJewel.transform.position=new Vector3(0f,-40f,0);
						hintJewel.Stop();
					}else if(pu2>0) {
						hintJewel.transform.rotation=Quaternion.Euler(new Vector3(0,0,180));
						hintJewel.transform.position=new Vector3(-18.6f,-33,-3);
						yield return new WaitForSeconds(2f);
						hintJewel.transform.position=new Vector3(0f,-40f,0);
						hintJewel.Stop();
					}else if(pu3>0) {
						hintJewel.transform.rotation=Quaternion.Euler(new Vector3(0,0,180));
						hintJewel.transform.position=new Vector3(7f,-33,-3);
						yield return new WaitForSeconds(2f);
						hintJewel.transform.position=new Vector3(0f,-40f,0);
						hintJewel.Stop();
					}else if(pu4>0) {
						hintJewel.transform.rotation=Quaternion.Euler(new Vector3(0,0,180));
						hintJewel.transform.position=new Vector3(18f,-33f,-3);
						yield return new WaitForSeconds(2f);
						hintJewel.transform.position=new Vector3(0f,-40f,0);
						hintJewel.Stop();
					}else if(amuletcnt==amuletfull && theAmulet.gameObject.layer==0) {
						hintJewel.transform.rotation=Quaternion.Euler(new Vector3(0,0,180));
						hintJewel.transform.position=new Vector3(-9f,-30,-3);
						yield return new WaitForSeconds(2f);
						hintJewel.transform.position=new Vector3(0f,-40f,0);
						hintJewel.Stop();
					}else {
						StartCoroutine(doNomoreMove());
					}
				}
				yield return new WaitForSeconds(20f); // wait for the player's action
			}
		}
	}

	/// <summary>
	/// Rotates the arrow to the given direction (up 270°, down 90°, left 0°, right 180°) and places
	/// it 1.5 units off the jewel on that side. It plays for 2 s, then is parked at (0,-40).
	/// </summary>
	private IEnumerator showJewelHint(jewel thejewel,string dir) {
		hintJewel.Play();
		if(dir=="up") {
			hintJewel.transform.rotation=Quaternion.Euler(new Vector3(0,0,270));
			hintJewel.transform.position=thejewel.transform.position+new Vector3(0f,1.5f,-1f);
		}else if(dir=="down") {
			hintJewel.transform.rotation=Quaternion.Euler(new Vector3(0,0,90));
			hintJewel.transform.position=thejewel.transform.position+new Vector3(0f,-1.5f,-1f);
		}else if(dir=="left") {
			hintJewel.transform.rotation=Quaternion.Euler(new Vector3(0,0,0));
			hintJewel.transform.position=thejewel.transform.position+new Vector3(-1.5f,0f,-1f);
		}else if(dir=="right") {
			hintJewel.transform.rotation=Quaternion.Euler(new Vector3(0,0,180));
			hintJewel.transform.position=thejewel.transform.position+new Vector3(1.5f,0f,-1f);
		}
		yield return new WaitForSeconds(2f);
		hintJewel.transform.position=new Vector3(0f,-40f,0);
		hintJewel.Stop();
	}

	/// <summary>
	/// Reshuffles a board with no moves. It locks jewels and pauses matching, fades out every
	/// visible non-item jewel and destroys them after 1 s. It then spawns new jewels on those tiles
	/// the same way initJewels does, reusing the ext file for stones and frozen jewels. Item jewels
	/// stay in place, and tile statuses are left as they are.
	/// </summary>
	private IEnumerator doNomoreMove() {
		lockJewel=true;
		int jewelType=1;
		isNomoremove=true;
		txtnomore.transform.position=new Vector3(0,0,-4);
		
		for(int i=0;i<tilex;i++) {
			for(int j=0;j<tiley;j++) {
				if(board[i,j].getTileType()==tile.tileType.hidden) continue;
				if(board[i,j].getJewel().getVariant()==jewel.jewelVariant.item) continue;
				if(board[i,j].getJewel().getVariant()==jewel.jewelVariant.frozen)
					Destroy(board[i,j].getJewel().theFrozenSprite.gameObject);
				TweenParms parms=new TweenParms().Prop("color",new Color(1f,1f,1f,0f));
				HOTween.To(board[i,j].getJewel().thesprite,0.8f,parms);
				yield return new WaitForSeconds(0.01f);
			}
		}
		yield return new WaitForSeconds(1f);

		for(int i=0;i<tilex;i++) {
			for(int j=0;j<tiley;j++) {
				if(board[i,j].getTileType()==tile.tileType.hidden) continue;
				if(board[i,j].getJewel().getVariant()==jewel.jewelVariant.item) continue;
				Destroy(board[i,j].getJewel().gameObject);
			}
		}

		string tangledatafile=Application.dataPath+"/lvldata/ext/"+currLevel.ToString()+".txt";
		string[] tangled=File.ReadAllLines(tangledatafile);
		for(int i=0;i<tilex;i++) {
			for(int j=0;j<tiley;j++) {
				if(board[i,j].getTileType()==tile.tileType.hidden) continue;
				// Item jewels are kept. Any exception from reading the old jewel is logged, and
				// the tile is refilled anyway.
				try {
					if(board[i,j].getJewel() &&  board[i,j].getJewel().getVariant()==jewel.jewelVariant.item) continue;
				}catch(Exception e) {
					Debug.Log(e.Message);
				}
				Vector3 currpos=board[i,j].transform.position+new Vector3(0,0,-1);
				currpos.y=40+4;
				jewel newjewel=Instantiate(jewels,currpos,transform.rotation) as jewel;
				newjewel.gameObject.layer=0;
				bool typeOK=false;
				if(tangled[tiley-j-1].Substring(i,1)=="5") {
					newjewel.setStone();
				}else {
					while(!typeOK) {
						typeOK=true;
						jewelType=UnityEngine.Random.Range(1,6);
						if(i>1 && board[i-1,j].getJewelType()==jewelType
						   	&& board[i-2,j].getJewelType()==jewelType) typeOK=false;
						else if(i<tilex-2 && board[i+1,j].getJewelType()==jewelType
							&& board[i+2,j].getJewelType()==jewelType) typeOK=false;
						else if(j>1 && board[i,j-1].getJewelType()==jewelType
							&& board[i,j-2].getJewelType()==jewelType) typeOK=false;
						else if(j<tiley-2 && board[i,j+1].getJewelType()==jewelType
							&& board[i,j+2].getJewelType()==jewelType) typeOK=false;
					}
					newjewel.setJewelType(jewelType);
				}
				board[i,j].setJewel(newjewel);
				newjewel.setTile(board[i,j]);
				
				if(tangled[tiley-j-1].Substring(i,1)=="4") {
					newjewel.setFreeze();}

				newjewel.transform.position=new Vector3(
					UnityEngine.Random.Range(-14f,44f),
					UnityEngine.Random.Range(-28.5f,28.5f),
					bltile.transform.position.z-1f);
				newjewel.transform.localScale=new Vector3(1.25f,1.25f,1f);
				newjewel.thesprite.color=new Color(1f,1f,1f,0f);
				TweenParms parms=new TweenParms().Prop("localScale",new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutQuad);
				HOTween.To(newjewel.transform,1.2f,parms);
				parms=new TweenParms().Prop("position",newjewel.getTile().transform.position+new Vector3(0,0,-1)).Ease(EaseType.EaseOutBack,1f);
				HOTween.To(newjewel.transform,1.2f,parms);
				parms=new TweenParms().Prop("color",new Color(1f,1f,1f,1f)).Ease(EaseType.EaseOutQuad);
				HOTween.To(newjewel.thesprite,1f,parms);

				int fxrand=UnityEngine.Random.Range(0,2);
				if(fxrand==1){
					ParticleSystem hit2=Instantiate(jewelstart_fxbase,newjewel.transform.position+new Vector3(0,0f,1),new Quaternion(-90,0,0,0)) as ParticleSystem;
					parms=new TweenParms().Prop("position",newjewel.getTile().transform.position+new Vector3(0,0,-1)).Ease(EaseType.EaseOutQuad);
					HOTween.To(hit2.transform,1.1f,parms);
					StartCoroutine(stopParticle(hit2,1.1f));
				}
				StartCoroutine(newjewel.moveComplete(1.2f));
				yield return new WaitForSeconds(0.01f);
			}
		}

		// Jewels unlock only after every tile has a new jewel; each new jewel finishes its flight
		// 1.2 s later through moveComplete. The message is moved back to y -70.
		lockJewel=false;
		isNomoremove=false;
		txtnomore.transform.position=new Vector3(0,-70,-4);
	}

	/// <summary>
	/// Maps jewel type 1 to 5 to a sprite number for the current band of ten levels; levels up to
	/// 10 use the type number itself. Example: level 25, type 1 gives "8". Other types, and levels
	/// above 60, give "1".
	/// </summary>
	public string getSpriteno(int jewelType) {
		string spriteno="1";
		if(currLevel<=10)
			spriteno=jewelType.ToString();		
		else if(currLevel<=20) {
			if(jewelType==1)spriteno="1";
			else if(jewelType==2)spriteno="6";
			else if(jewelType==3)spriteno="7";
			else if(jewelType==4)spriteno="4";
			else if(jewelType==5)spriteno="9";
		}else if(currLevel<=30) {
			if(jewelType==1)spriteno="8";
			else if(jewelType==2)spriteno="6";
			else if(jewelType==3)spriteno="7";
			else if(jewelType==4)spriteno="4";
			else if(jewelType==5)spriteno="9";
		}else if(currLevel<=40) {
			if(jewelType==1)spriteno="8";
			else if(jewelType==2)spriteno="3";
			else if(jewelType==3)spriteno="10";
			else if(jewelType==4)spriteno="4";
			else if(jewelType==5)spriteno="5";
		}else if(currLevel<=50) {
			if(jewelType==1)spriteno="1";
			else if(jewelType==2)spriteno="2";
			else if(jewelType==3)spriteno="10";
			else if(jewelType==4)spriteno="4";
			else if(jewelType==5)spriteno="11";
		}else if(currLevel<=60) {
			if(jewelType==1)spriteno="6";
			else if(jewelType==2)spriteno="12";
			else if(jewelType==3)spriteno="7";
			else if(jewelType==4)spriteno="4";
			else if(jewelType==5)spriteno="11";
		}
		return spriteno;
	}

	/// <summary>
	/// Makes the chosen power-up cursor follow the mouse every frame at z -9 until resetCursor
	/// clears isCursor. Types other than 1 to 3 use the fourth cursor. Afterwards all four cursors
	/// are parked at (0,-44,-9). Overlapping calls share isCursor, so one resetCursor ends them
	/// all.
	/// </summary>
	public IEnumerator setCursor(int cursorType) {
		isCursor=true;
		tk2dSprite thecursor;
		if(cursorType==1) thecursor=curPu1;
		else if(cursorType==2) thecursor=curPu2;
		else if(cursorType==3) thecursor=curPu3;
		else thecursor=curPu4;
		while(isCursor) {
			thecursor.transform.position=Camera.main.ScreenToWorldPoint(Input.mousePosition);
			thecursor.transform.position=new Vector3(thecursor.transform.position.x,thecursor.transform.position.y,-9);
			yield return null;
		}
		curPu1.transform.position=new Vector3(0,-44,-9);
		curPu2.transform.position=new Vector3(0,-44,-9);
		curPu3.transform.position=new Vector3(0,-44,-9);
		curPu4.transform.position=new Vector3(0,-44,-9);
	}

	public void resetCursor() {
		isCursor=false;
	}
}
