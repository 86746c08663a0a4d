/*
 * Represents one piece on a match-three board: it holds the piece's type and variant and its tile,
 * and animates falls, swaps and match removal with HOTween tweens. A click in OnMouseDown stores
 * this jewel as the first pick on MainGameScript. Moving onto a neighbour fires OnMouseEnter,
 * which checks adjacency and starts doSwap. doSwap2 then exchanges the two tile links and asks
 * validSwap for a three-in-a-row; if there is none, the jewels tween back and returnSwap restores
 * the links. moveTo and initAnim end in moveComplete, and matchAnim plays the removal effect and
 * destroys the object. While a jewel moves it sits on Unity's Ignore Raycast layer 2, so it gets
 * no mouse events until it goes back to layer 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;

/// <summary>
/// One instance per board piece; MainGameScript.Instance holds the shared board and game state that
/// every handler reads and changes.
/// </summary>
public class jewel : MonoBehaviour {
	public tk2dSprite thesprite;
	public tk2dSpriteAnimator theAnimation;
	public ParticleSystem matchfx;
	public tk2dSprite frozenSprite;
	/// <summary>
	/// Runtime overlay that setFreeze creates from the frozenSprite prefab; matchAnim destroys it
	/// when a frozen jewel is matched.
	/// </summary>
	public tk2dSprite theFrozenSprite;

	/// <summary>
	/// Tile that holds this jewel; moveTo, doSwap2 and returnSwap update it together with the
	/// tile's own jewel link so the two stay in step.
	/// </summary>
	private tile thetile;

	/// <summary>
	/// Compared between cells by validSwap; setStone sets it to -1, and matchAnim adds a coin when
	/// it is 4.
	/// </summary>
	private int jewelType;
	/// <summary>
	/// True while this jewel is the first pick of a pending swap; it blocks further clicks and
	/// hover handling on this jewel.
	/// </summary>
	private bool choosed = false;
	/// <summary>
	/// Partner in the swap under way, set by doSwap and read by doSwap2, validSwap and returnSwap
	/// after the tweens finish.
	/// </summary>
	private jewel first;
	private Vector3 bounceStartPos;
	private jewelVariant variant = jewelVariant.normal;
	public enum jewelVariant
	{
		normal, frozen, stone, gold, match4, match5, item
	};
	/// <summary>
	/// While true, clicks are ignored, swaps involving this jewel are refused and validSwap skips
	/// it; a finished fall or spawn clears it.
	/// </summary>
	private bool aboveMatch = false;
	/// <summary>
	/// Makes matchAnim fly the jewel to match4Pos instead of letting it drop off the board.
	/// </summary>
	private bool isMatch4 = false;
	/// <summary>
	/// In matchAnim, -1, 0 and 1 give a leftward, straight or rightward drift to the falling path.
	/// </summary>
	private int matchDir = 0;
	/// <summary>
	/// Staggers match-4 flights by 0.07 s per step, e.g. 3 delays the tween by 0.21 s.
	/// </summary>
	private int matchDelay = 0;
	/// <summary>
	/// Chooses the taller bounce in moveTo; cleared when the jewel settles.
	/// </summary>
	private bool isBounce = false;
	private float dropDelay = 0f;
	/// <summary>
	/// Most recent fall sequence built by moveTo, exposed through getSequence.
	/// </summary>
	private Sequence theSeq;
	private ParticleSystem fx;
	
	/// <summary>
	/// Set only by setJewelType; used as the prefix for animation clip names such as spritename +
	/// "_kilau".
	/// </summary>
	private string spritename;

	public void setFx (ParticleSystem param) {
		fx = param;
	}

	public ParticleSystem getFX () {
		return fx;
	}

	public Sequence getSequence() {
		return theSeq;
	}

	/// <summary>
	/// Sets variant and type directly, without calling setJewelType; only the item variant changes
	/// the visuals, e.g. t = 2 plays and shows "jewel_item2". spritename is left as it was.
	/// </summary>
	public void setVariant (jewelVariant v, int t) {
		variant = v;
		jewelType = t;
		if (v == jewelVariant.item) {
			theAnimation.Play ("jewel_item" + t);
			thesprite.SetSprite ("jewel_item" + t);
		}
	}
	
	public jewelVariant getVariant () {
		return variant;
	}

	public void setMatch4 () {
		isMatch4 = true;
	}
	
	public void setMatchDir (int param) {
		matchDir = param;
	}
	
	public void setMatchDelay (int param) {
		matchDelay = param;
	}

	public void setBounce () {
		isBounce = true;
	}

	public bool getBounce () {
		return isBounce;
	}

	public void setDropDelay (float param) {
		dropDelay = param;
	}
	
	public tile getTile()
	{
		return thetile;
	}
	
	public void setTile(tile t)
	{
		thetile = t;
	}
	
	public bool getIsChoosed()
	{
		return choosed;
	}
	
	public void setIsChoosed(bool p)
	{
		choosed = p;
	}

	public bool getAboveMatch ()
	{
		return aboveMatch;
	}
	
	public void setAboveMatch(bool p)
	{
		aboveMatch = p;
	}

	public int getJewelType ()
	{
		return jewelType;
	}

	/// <summary>
	/// Resets the variant to normal; the sprite suffix comes from MainGameScript.getSpriteno(t),
	/// not from t itself.
	/// </summary>
	public void setJewelType (int t)
	{
		jewelType = t;
		spritename = "jewel" + MainGameScript.Instance.getSpriteno(t);
		thesprite.SetSprite (spritename);
		variant = jewelVariant.normal;
	}

	/// <summary>
	/// The overlay sits at z -1, in front of the jewel, at 60% alpha, and is parented to the jewel
	/// so it moves with it.
	/// </summary>
	public void setFreeze ()
	{
		variant = jewelVariant.frozen;
		theFrozenSprite = (tk2dSprite) GameObject.Instantiate (frozenSprite, transform.position + new Vector3 (0f, 0f, -1f), transform.rotation);
		theFrozenSprite.SetSprite ("frozen");
		theFrozenSprite.color = new Color (1f, 1f, 1f, 0.6f);
		theFrozenSprite.transform.parent = transform;
	}

	/// <summary>
	/// Sets type -1 and the stone sprite; spritename is not changed.
	/// </summary>
	public void setStone ()
	{
		jewelType = -1;
		variant = jewelVariant.stone;
		thesprite.SetSprite ("stone");
	}

	public void setGold ()
	{
		variant = jewelVariant.gold;
	}

	public void setNormal ()
	{
		variant = jewelVariant.normal;
	}

	/// <summary>
	/// Picks one of four diagonal offsets of 0.4 units, each with probability 1/4, and shakes the
	/// position for 1 s.
	/// </summary>
	public void shake ()
	{
		int rand = UnityEngine.Random.Range (0,4);
		Vector3 shakePos = new Vector3 (0f, 0f, 0f);
		if (rand == 0) {
			shakePos = new Vector3 (0.4f, 0.4f, 0f);
		} else if (rand == 1) {
			shakePos = new Vector3 (-0.4f, -0.4f, 0f);
		} else if (rand == 2) {
			shakePos = new Vector3 (-0.4f, 0.4f, 0f);
		} else {
			shakePos = new Vector3 (0.4f, -0.4f, 0f);
		}
		if (this != null)
			HOTween.Shake (transform, 1f, "position", shakePos, true, 0.3f, 0.24f);
	}
	
	/// <summary>
	/// Links jewel and tile both ways before any tween runs, so the board sees the new position at
	/// once. Then it drops to the tile and bounces. With the default speed 0.45, the fall takes
	/// 0.51 s, the small bounce adds 0.06 + 0.2 s (0.77 s in all) and the large bounce adds 0.07 +
	/// 0.25 s (0.83 s). The fall sound plays after speed seconds, just before the drop lands.
	/// </summary>
	public IEnumerator moveTo (tile target, float speed = 0.45f) {
		gameObject.layer = 2;
		
		thetile = target;
		target.setJewel(this);
		
		// AutoKill frees the sequence when it ends, and OnComplete runs moveComplete only after
		// every appended tween has finished.
		theSeq = new Sequence(new SequenceParms().OnComplete(moveComplete).AutoKill(true));
		TweenParms parms = new TweenParms();
		// z -1 keeps the jewel drawn in front of its tile.
		parms.Prop("position",target.transform.position + new Vector3(0f,0f,-1f));
		parms.Ease(EaseType.EaseInQuad);
		theSeq.Append (HOTween.To(transform, speed+0.06f, parms));
		if (isBounce) {
			bounceStartPos = target.transform.position + new Vector3(0f,1f,-1f);
			parms = new TweenParms();
			parms.Prop("position", bounceStartPos);
			parms.Ease(EaseType.EaseInQuad);
			theSeq.Append (HOTween.To(transform, 0.07f, parms));
			parms = new TweenParms();
			parms.Prop("position", bounceStartPos + new Vector3(0f,-1f,0f));
			parms.Ease(EaseType.EaseOutBack, 4f);
			theSeq.Append (HOTween.To(transform, 0.25f, parms));
		}
		else {
			bounceStartPos = target.transform.position + new Vector3(0f,0.35f,-1f);
			parms = new TweenParms();
			parms.Prop("position", bounceStartPos);
			parms.Ease(EaseType.EaseInQuad);
			theSeq.Append (HOTween.To(transform, 0.06f, parms));
			parms = new TweenParms();
			parms.Prop("position", bounceStartPos + new Vector3(0f,-0.35f,0f));
			parms.Ease(EaseType.EaseOutBack, 4f);
			theSeq.Append (HOTween.To(transform, 0.2f, parms));
		}
		
		theSeq.Play ();
		yield return new WaitForSeconds (speed);
		soundmanager.Instance.jewel_fall.Play ();
	}
	
	/// <summary>
	/// This runs when a fall or spawn tween ends. An item or stone that has come to rest with only
	/// hidden tiles below it, or in row 0, is removed: an item counts toward the win goal and a
	/// stone is destroyed. Otherwise the tile goes back to idle, and the per-drop flags are cleared
	/// so that the next fall starts fresh.
	/// </summary>
	public void moveComplete () {
		if (variant == jewelVariant.item || variant == jewelVariant.stone) {
			MainGameScript mg = MainGameScript.Instance;
			bool atBottom = true;
			// In row 0 the loop is skipped, so atBottom stays true and the item or stone is removed.
			if (thetile.getPosY () > 0) {
				int posy = thetile.getPosY ();
				int posx = thetile.getPosX ();
				for (int i = posy-1; i >=0; i--) {
					if (mg.getBoard()[posx,i].getTileType () != tile.tileType.hidden) {
						atBottom = false;
						break;
					}
				}
			}
			if (atBottom) {
				// Marking the cell empty lets the board treat it as vacant; reduceItemWin or
				// destroyStone then takes over this object, so the idle reset is skipped.
				thetile.setStatus (tile.tileStatus.empty);
				if (variant == jewelVariant.item) {
					mg.reduceItemWin (this);
				} else {
					ParticleSystem fx = (ParticleSystem) GameObject.Instantiate (matchfx, transform.position + new Vector3 (0f, 0f, -1f), transform.rotation);
					Destroy(fx.gameObject, 2f);
					StartCoroutine(mg.destroyStone (this));
				}
			} else {
				thetile.setStatus (tile.tileStatus.idle);
				aboveMatch = false;
				gameObject.layer = 0;
				isBounce = false;
				dropDelay = 0f;
			}
		} else {
			thetile.setStatus (tile.tileStatus.idle);
			aboveMatch = false;
			gameObject.layer = 0;
			isBounce = false;
			dropDelay = 0f;
		}
	}

	/// <summary>
	/// Coroutine overload that waits delay seconds and then does the same idle reset as a plain
	/// jewel, without the bottom-of-column check.
	/// </summary>
	public IEnumerator moveComplete (float delay) {
		yield return new WaitForSeconds (delay);
		thetile.setStatus (tile.tileStatus.idle);
		aboveMatch = false;
		gameObject.layer = 0;
		isBounce = false;
		dropDelay = 0f;
	}
	
	/// <summary>
	/// Spawn pop from 30% to full scale over 0.4 s; it ends in moveComplete, so a new item or stone
	/// that lands at the bottom is removed too.
	/// </summary>
	public void initAnim () {
		transform.localScale = new Vector3 (0.3f,0.3f,1f);
		TweenParms parms = new TweenParms();
		parms.Prop("localScale",new Vector3(1f,1f,1f));
		parms.Ease(EaseType.EaseOutBack);
		parms.OnComplete(moveComplete);
		HOTween.To(transform, 0.4f, parms);
	}


	private bool cekAboveMatch (jewel j)
	{
		return false;
	}
	
	/// <summary>
	/// Each guard returns with no state change, so a click only acts when play is running,
	/// unpaused, unlocked and this tile is idle.
	/// </summary>
	void OnMouseDown () {
		MainGameScript mg = MainGameScript.Instance;
		if (!mg.getisplaying() || mg.getIsPaused ()) {
			return;
		}
		if (mg.getLockJewel ()) {
			return;
		}
		if (aboveMatch) {
			return;
		}
		if (thetile.getStatus() != tile.tileStatus.idle) {
			return;
		}
		if (choosed) {
			return;
		}
		if (cekAboveMatch (this)) {
			return;
		}
		if (mg.getPuLock ()) {
			return;
		}
		if (mg.getIsWin () || mg.getIsLose ()) {
			return;
		}

		// When a power-up is armed, the click applies it to this jewel whatever the variant, then
		// resets the cursor and disarms the power-up.
		if (mg.getPuType() == powerups.puType.pu1) {
			powerups.Instance.doPU1(this);
			mg.resetCursor();
			mg.setPuType(powerups.puType.none);
		} else if (mg.getPuType() == powerups.puType.pu2) {
			powerups.Instance.doPU2(this);
			mg.resetCursor();
			mg.setPuType(powerups.puType.none);
		} else if (mg.getPuType() == powerups.puType.pu3) {
			powerups.Instance.doPU3(this);
			mg.resetCursor();
			mg.setPuType(powerups.puType.none);
		} else if (mg.getPuType() == powerups.puType.pu4) {
			powerups.Instance.doPU4(this);
			mg.resetCursor();
			mg.setPuType(powerups.puType.none);
		} else {
			// Only normal and item jewels can start a swap; frozen, stone, gold, match4 and match5
			// clicks do nothing.
			if (variant != jewelVariant.normal && variant != jewelVariant.item) {
				return;
			}
			
			// Only sets the first pick (tile preswap, choosed, stored on MainGameScript); the swap
			// itself starts when the pointer enters a neighbour.
			if (!mg.getIsFirstChoosed()) {
				soundmanager.Instance.jewel_click.Play();
				
				thetile.setStatus (tile.tileStatus.preswap);
				choosed = true;
				mg.setIsFirstChoosed(true);
				mg.setFirstJewel(this);
				// Items have no spin clip, so they are skipped.
				if (variant != jewelVariant.item && !theAnimation.IsPlaying (spritename + "_putar")) {
					theAnimation.Play (spritename + "_putar");
				}
			}
		}
	}
	
	/// <summary>
	/// Hovering plays the shine clip. If a first pick exists, it is used up here whatever happens
	/// next, so every rejection below only has to return the first tile to idle.
	/// </summary>
	void OnMouseEnter () {
		MainGameScript mg = MainGameScript.Instance;
		if (!mg.getisplaying() || mg.getIsPaused()) {
			return;
		}
		if (mg.getIsWin () || mg.getIsLose ()) {
			return;
		}
		if (mg.getLockJewel () || mg.getPuLock ()) {
			return;
		}
		if (choosed) {
			return;
		}
		if (variant != jewelVariant.item && variant != jewelVariant.stone && !theAnimation.IsPlaying (spritename + "_kilau")) {
			theAnimation.Play (spritename + "_kilau");
		}

		if (mg.getIsFirstChoosed()) {
			mg.setIsFirstChoosed(false);
			jewel first = mg.getFirstJewel();
			first.setIsChoosed(false);
			mg.setFirstJewel(null);

			if (aboveMatch || first.getAboveMatch () || cekAboveMatch (this) || cekAboveMatch (first)) {
				first.getTile().setStatus(tile.tileStatus.idle);				
				return;
			}

			if (!(thetile.getStatus() == tile.tileStatus.idle)) {
				first.getTile().setStatus(tile.tileStatus.idle);
				return;
			}
			
			if (variant != jewelVariant.normal && variant != jewelVariant.item) {
				first.getTile().setStatus(tile.tileStatus.idle);
				return;
			}
			
			// Accepts only orthogonal neighbours: first at (3,4) and this at (4,4) gives dx 1, dy
			// 0 and passes; (4,5) is diagonal with both 1 and fails; (5,4) has dx 2 and fails.
			// Entering the first pick itself never gets here, because its choosed flag returns
			// earlier.
			if (Mathf.Abs(first.getTile().getPosX() - getTile().getPosX()) > 1 
			    || Mathf.Abs(first.getTile().getPosY() - getTile().getPosY()) > 1
			    || (Mathf.Abs(first.getTile().getPosX() - getTile().getPosX()) == 1
			    && Mathf.Abs(first.getTile().getPosY() - getTile().getPosY()) == 1)) {
				first.getTile().setStatus(tile.tileStatus.idle);
				return;
			}
			
			// Both tiles are marked swapping so validSwap, which accepts idle or swapping cells,
			// still counts them.
			thetile.setStatus(tile.tileStatus.swapping);
			first.getTile().setStatus (tile.tileStatus.swapping);
			
			if (variant != jewelVariant.item && !theAnimation.IsPlaying (spritename + "_putar")) {
				theAnimation.Play (spritename + "_putar");
			}			
			
			// The lock blocks all input until doSwap2 releases it; the cascade counter is reset
			// before the new move.
			mg.doLockJewel();
			mg.resetCascade ();
			doSwap (first);
		}		
	}
	
	void OnMouseExit () {
		
	}
	
	/// <summary>
	/// Both jewels leave mouse handling for the swap. Each target is a Vector3 copied when its
	/// tween is built, so the two positions simply trade. The partner's tween is 0.31 s against 0.3
	/// s, so doSwap2 runs after both have arrived.
	/// </summary>
	void doSwap (jewel _first) {
		gameObject.layer = 2;
		_first.gameObject.layer = 2;
		first = _first;

		TweenParms parms = new TweenParms();
		parms.Prop("position", first.transform.position);
		HOTween.To(transform, 0.3f, parms);
		
		parms = new TweenParms();
		parms.Prop("position", transform.position);
		parms.OnComplete(doSwap2);
		HOTween.To(first.transform, 0.31f, parms);
	}
	
	/// <summary>
	/// Stops both spin clips and shows frame 0, then trades the tile links before validSwap, which
	/// reads the board through the tiles. The lock is released before either outcome.
	/// </summary>
	void doSwap2 () {
		if (variant != jewelVariant.item) {
			theAnimation.Stop ();
		}
		theAnimation.SetFrame (0);
		if (first.getVariant () != jewelVariant.item) {
			first.theAnimation.Stop ();
		}
		first.theAnimation.SetFrame (0);

		tile firstTile = first.getTile ();
		tile thisTile = thetile;

		firstTile.setJewel (this);
		thisTile.setJewel (first);

		first.setTile (thisTile);
		setTile (firstTile);

		MainGameScript mg = MainGameScript.Instance;
		mg.releaseLockJewel ();

		// With no match, both tween back after 0.1 s; the partner's 0.27 s tween outlasts the 0.25
		// s one, so returnSwap runs last and both stay on layer 2 until then.
		if (!validSwap ()) {
			TweenParms parms = new TweenParms();
			parms.Prop("position", first.transform.position);
			parms.Delay (0.1f);
			HOTween.To(transform, 0.25f, parms);
			
			parms = new TweenParms();
			parms.Prop("position", transform.position);
			parms.Delay (0.1f);
			parms.OnComplete(returnSwap);
			HOTween.To(first.transform, 0.27f, parms);
		}
		else {
			gameObject.layer = 0;
			first.gameObject.layer = 0;

			// Both tiles go idle; this method clears no matches itself.
			firstTile.setStatus(tile.tileStatus.idle);
			thisTile.setStatus(tile.tileStatus.idle);

			// An item or stone swapped into a column is removed only when every tile below it, down
			// to row 0, is hidden, meaning it sits at the bottom of the visible column. The same
			// check appears in moveComplete.
			if (variant == jewelVariant.item || variant == jewelVariant.stone) {
				// bakalan destroy
				bool atBottom = true;
				tile xtile = getTile();
				if (xtile.getPosY () > 0) {
					int posy = xtile.getPosY ();
					int posx = xtile.getPosX ();
					for (int i = posy-1; i >=0; i--) {
						if (mg.getBoard()[posx,i].getTileType () != tile.tileType.hidden) {
							atBottom = false;
							break;
						}
					}
				}
				if (atBottom) {
					xtile.setStatus (tile.tileStatus.empty);
					if (variant == jewelVariant.item) {
						mg.reduceItemWin (this);
					} else {
						ParticleSystem fx = (ParticleSystem) GameObject.Instantiate (matchfx, transform.position + new Vector3 (0f, 0f, -1f), transform.rotation);
						Destroy(fx.gameObject, 2f);
						StartCoroutine(mg.destroyStone (this));
					}
				}
			}

			// Repeats the bottom check for the partner at its new tile.
			if (first.getVariant () == jewelVariant.item || first.getVariant () == jewelVariant.stone) {
				// bakalan destroy
				bool atBottom = true;
				tile xtile = first.getTile();
				if (xtile.getPosY () > 0) {
					int posy = xtile.getPosY ();
					int posx = xtile.getPosX ();
					for (int i = posy-1; i >=0; i--) {
						if (mg.getBoard()[posx,i].getTileType () != tile.tileType.hidden) {
							atBottom = false;
							break;
						}
					}
				}
				if (atBottom) {
					xtile.setStatus (tile.tileStatus.empty);
					if (first.getVariant () == jewelVariant.item) {
						mg.reduceItemWin (first);
					} else {
						// The effect is spawned at first's position, where the stone leaves the board.
						ParticleSystem fx = (ParticleSystem) GameObject.Instantiate (matchfx, first.transform.position + new Vector3 (0f, 0f, -1f), transform.rotation);
						Destroy(fx.gameObject, 2f);
						StartCoroutine(mg.destroyStone (first));
					}
				}
			}
		}
	}

	/// <summary>
	/// Scans four lines: the row and column of first's tile, then the column and row of this
	/// jewel's tile. Each window of three consecutive cells must be idle or swapping, share one
	/// jewelType, have no aboveMatch and be normal or frozen. The whole line is scanned, not just
	/// windows through the swapped cell, so any run of three in these lines counts. With 8 columns,
	/// i runs 0 to 5 and the last window is cells 5, 6, 7.
	/// </summary>
	bool validSwap () {
		tile t1 = first.getTile ();
		tile t2 = thetile;
		MainGameScript mg = MainGameScript.Instance;
		tile[,] board = mg.getBoard ();
		int posx = t1.getPosX ();
		int posy = t1.getPosY ();
		
		for (int i=0; i < mg.getTileX ()-2; i++) {
			if (board[i,posy].getStatus () == tile.tileStatus.idle || board[i,posy].getStatus () == tile.tileStatus.swapping) {
				if (board[i+1,posy].getStatus () == tile.tileStatus.idle || board[i+1,posy].getStatus () == tile.tileStatus.swapping) {
					if (board[i+2,posy].getStatus () == tile.tileStatus.idle || board[i+2,posy].getStatus () == tile.tileStatus.swapping) {
						if (board[i,posy].getJewelType () == board[i+1,posy].getJewelType ()
						&& board[i,posy].getJewelType () == board[i+2,posy].getJewelType ()
						&& !board[i,posy].getJewel ().getAboveMatch () && !board[i+1,posy].getJewel ().getAboveMatch () &&
						!board[i+2,posy].getJewel ().getAboveMatch ()) {
							if (board[i,posy].getJewel ().getVariant () == jewelVariant.normal || board[i,posy].getJewel ().getVariant () == jewelVariant.frozen) {
								if (board[i+1,posy].getJewel ().getVariant () == jewelVariant.normal || board[i+1,posy].getJewel ().getVariant () == jewelVariant.frozen) {
									if (board[i+2,posy].getJewel ().getVariant () == jewelVariant.normal || board[i+2,posy].getJewel ().getVariant () == jewelVariant.frozen) {							
										return true;
									}
								}
							}
						}
					}
				}
			}
		}
		
		// Same test down the column of first's tile, using posx from t1.
		for (int i=0; i < mg.getTileY ()-2; i++) {
			if (board[posx,i].getStatus () == tile.tileStatus.idle || board[posx,i].getStatus () == tile.tileStatus.swapping) {
				if (board[posx,i+1].getStatus () == tile.tileStatus.idle || board[posx,i+1].getStatus () == tile.tileStatus.swapping) {
					if (board[posx,i+2].getStatus () == tile.tileStatus.idle || board[posx,i+2].getStatus () == tile.tileStatus.swapping) {
						if (board[posx,i].getJewelType () == board[posx,i+1].getJewelType ()
						&& board[posx,i].getJewelType () == board[posx,i+2].getJewelType ()
						&& !board[posx,i].getJewel ().getAboveMatch () && !board[posx,i+1].getJewel ().getAboveMatch () &&
						!board[posx,i+2].getJewel ().getAboveMatch ()) {
							if (board[posx,i].getJewel ().getVariant () == jewelVariant.normal || board[posx,i].getJewel ().getVariant () == jewelVariant.frozen) {
								if (board[posx,i+1].getJewel ().getVariant () == jewelVariant.normal || board[posx,i+1].getJewel ().getVariant () == jewelVariant.frozen) {
									if (board[posx,i+2].getJewel ().getVariant () == jewelVariant.normal || board[posx,i+2].getJewel ().getVariant () == jewelVariant.frozen) {							
										return true;
									}
								}
							}
						}
					}
				}
			}
		}

		// From here the column of this jewel's tile is checked; posy still holds t1's row until it
		// is replaced below.
		posx = t2.getPosX ();

		for (int i=0; i < mg.getTileY ()-2; i++) {
			if (board[posx,i].getStatus () == tile.tileStatus.idle || board[posx,i].getStatus () == tile.tileStatus.swapping) {
				if (board[posx,i+1].getStatus () == tile.tileStatus.idle || board[posx,i+1].getStatus () == tile.tileStatus.swapping) {
					if (board[posx,i+2].getStatus () == tile.tileStatus.idle || board[posx,i+2].getStatus () == tile.tileStatus.swapping) {
						if (board[posx,i].getJewelType () == board[posx,i+1].getJewelType ()
						    && board[posx,i].getJewelType () == board[posx,i+2].getJewelType ()
						    && !board[posx,i].getJewel ().getAboveMatch () && !board[posx,i+1].getJewel ().getAboveMatch () &&
						    !board[posx,i+2].getJewel ().getAboveMatch ()) {
							if (board[posx,i].getJewel ().getVariant () == jewelVariant.normal || board[posx,i].getJewel ().getVariant () == jewelVariant.frozen) {
								if (board[posx,i+1].getJewel ().getVariant () == jewelVariant.normal || board[posx,i+1].getJewel ().getVariant () == jewelVariant.frozen) {
									if (board[posx,i+2].getJewel ().getVariant () == jewelVariant.normal || board[posx,i+2].getJewel ().getVariant () == jewelVariant.frozen) {		
										return true;			
									}
								}
							}
						}
					}
				}
			}
		}

		// The last scan is the row of this jewel's tile.
		posy = t2.getPosY ();
		
		for (int i=0; i < mg.getTileX ()-2; i++) {
			if (board[i,posy].getStatus () == tile.tileStatus.idle || board[i,posy].getStatus () == tile.tileStatus.swapping) {
				if (board[i+1,posy].getStatus () == tile.tileStatus.idle || board[i+1,posy].getStatus () == tile.tileStatus.swapping) {
					if (board[i+2,posy].getStatus () == tile.tileStatus.idle || board[i+2,posy].getStatus () == tile.tileStatus.swapping) {
						if (board[i,posy].getJewelType () == board[i+1,posy].getJewelType ()
						    && board[i,posy].getJewelType () == board[i+2,posy].getJewelType ()
						    && !board[i,posy].getJewel ().getAboveMatch () && !board[i+1,posy].getJewel ().getAboveMatch () &&
						    !board[i+2,posy].getJewel ().getAboveMatch ()) {
							if (board[i,posy].getJewel ().getVariant () == jewelVariant.normal || board[i,posy].getJewel ().getVariant () == jewelVariant.frozen) {
								if (board[i+1,posy].getJewel ().getVariant () == jewelVariant.normal || board[i+1,posy].getJewel ().getVariant () == jewelVariant.frozen) {
									if (board[i+2,posy].getJewel ().getVariant () == jewelVariant.normal || board[i+2,posy].getJewel ().getVariant () == jewelVariant.frozen) {
										return true;
									}
								}
							}
						}
					}
				}
			}
		}

		return false;
	}
	
	/// <summary>
	/// Runs after the tween back; trading the links a second time restores the pre-swap pairing,
	/// then both jewels take mouse input again and both tiles go idle.
	/// </summary>
	void returnSwap () {
		gameObject.layer = 0;
		first.gameObject.layer = 0;
		
		tile thisTile = getTile();
		tile firstTile = first.getTile ();
		
		thisTile.setJewel (first);
		firstTile.setJewel (this);
		
		first.setTile (thisTile);
		setTile (firstTile);
		
		thisTile.setStatus (tile.tileStatus.idle);
		firstTile.setStatus (tile.tileStatus.idle);
	}
	
	/// <summary>
	/// Closes the tutorial at step 1 and awards a coin for type 4 or a power-up charge for the pu1
	/// type before animating. Frozen jewels lose their overlay and spawn an extra effect turned
	/// 270° about x. Stones hand off to destroyStone and return without a fall.
	/// </summary>
	public void matchAnim () {
		MainGameScript mg = MainGameScript.Instance;
		if (mg.tut.getSeq () == 1) {
			mg.tut.tutClose ();
		}
		theAnimation.Stop ();
		if (jewelType == 4) {
			mg.addCoin ();
		}
		if (jewelType == mg.getPu1Jewelno ()) {
			mg.addPu1 (this);
		}
		TweenParms parms;
		Vector3[] path;
		
		ParticleSystem fx = (ParticleSystem) GameObject.Instantiate (matchfx, transform.position + new Vector3 (0f, 0f, -1f), transform.rotation);
		Destroy(fx.gameObject, 2f);
		if (variant == jewelVariant.frozen) {
			ParticleSystem fxfrozen = (ParticleSystem) GameObject.Instantiate (mg.matchfrozen_fxbase, transform.position + new Vector3 (0f, 0f, -1f), Quaternion.Euler (270f, 0f, 0f));
			StartCoroutine (mg.stopParticle (fxfrozen, 1f));
			Destroy (theFrozenSprite.gameObject);
		} else if (variant == jewelVariant.stone) {
			ParticleSystem fxstone = (ParticleSystem) GameObject.Instantiate (matchfx, transform.position + new Vector3 (0f, 0f, -1f), transform.rotation);
			Destroy(fxstone.gameObject, 2f);
			StartCoroutine(mg.destroyStone (this));
			return;
		}

		
		if (!isMatch4) {
			if (variant != jewelVariant.stone) {
				theAnimation.Play (spritename + "_jatuh");
			}
			
			// Four points drop 1, then 8, 8 and 8 units, 25 units in all. With matchDir 0 the
			// sideways drift is random between -0.3 and 0.3 on the first two points.
			path = new Vector3[4];
			if (matchDir == -1) {
				path[0] = transform.position + new Vector3 (UnityEngine.Random.Range (-0.6f, -1f), -1f, -1f);
				path[1] = path[0] + new Vector3 (UnityEngine.Random.Range (-0.6f, -1f), -8f, -1f);
				path[2] = path[1] + new Vector3 (-0.5f, -8f, 0f);
				path[3] = path[2] + new Vector3 (-0.5f, -8f, 0f);
			} else if (matchDir == 0) {
				path[0] = transform.position + new Vector3 (UnityEngine.Random.Range (-0.3f, 0.3f), -1f, -1f);
				path[1] = path[0] + new Vector3 (UnityEngine.Random.Range (-0.3f, 0.3f), -8f, -1f);
				path[2] = path[1] + new Vector3 (0.1f, -8f, 0f);
				path[3] = path[2] + new Vector3 (-0.1f, -8f, 0f);
			} else if (matchDir == 1) {
				path[0] = transform.position + new Vector3 (UnityEngine.Random.Range (0.6f, 1f), -1f, -1f);
				path[1] = path[0] + new Vector3 (UnityEngine.Random.Range (0.6f, 1f), -8f, -1f);
				path[2] = path[1] + new Vector3 (0.5f, -8f, 0f);
				path[3] = path[2] + new Vector3 (0.5f, -8f, 0f);
			}
			parms = new TweenParms();
			parms.Prop("position",new PlugVector3Path(path, EaseType.EaseInSine, PathType.Curved));
			HOTween.To(transform, 0.8f, parms);
			
			// The fade runs from 0.4 s to 0.85 s, after the 0.8 s path, so moveCompletMatch
			// destroys the object only once it has stopped moving.
			parms = new TweenParms ();
			parms.Prop ("color", new Color (1f, 1f, 1f, 0f));
			parms.Ease (EaseType.Linear);
			parms.Delay (0.4f);
			parms.OnComplete (moveCompletMatch);
			HOTween.To (thesprite, 0.45f, parms);
		}
		else {
			// Flies to match4Pos with an overshoot of 1.2 after matchDelay * 0.07 s; the charge
			// sound starts only if it is not already playing, so jewels flying together do not
			// stack it.
			theAnimation.Play (spritename + "_jatuh");
			parms = new TweenParms();
			parms.Prop("position", mg.match4Pos.transform.position + new Vector3(0f,0f,-1f));
			parms.Ease(EaseType.EaseInBack,1.2f);
			parms.OnComplete(moveCompletMatch4);
			parms.Delay(matchDelay*0.07f);
			HOTween.To(transform, 0.8f, parms);
			
			if (!soundmanager.Instance.amulet_charge.isPlaying)
				soundmanager.Instance.amulet_charge.Play ();
		}
	}
	
	void moveCompletMatch () {
		Destroy (gameObject);
	}
	
	/// <summary>
	/// Each jewel that reaches match4Pos adds one to the amulet count and spawns a hit effect that
	/// lasts 2 s.
	/// </summary>
	void moveCompletMatch4 () {
		MainGameScript mg = MainGameScript.Instance;
		ParticleSystem fx3 = (ParticleSystem) GameObject.Instantiate(mg.amulethit2_fxbase, mg.match4Pos.transform.position + new Vector3 (0,0,-1), transform.rotation);
		mg.addAmuletCnt ();
		if (!soundmanager.Instance.amulet_charge1.isPlaying)
			soundmanager.Instance.amulet_charge1.Play ();
		Destroy (fx3.gameObject, 2f);
		Destroy (gameObject);
	}

	/// <summary>
	/// Replays the shine clip only when it is not already running, and never on items.
	/// </summary>
	public void shine () {
		if (!theAnimation.IsPlaying (spritename + "_kilau") && variant != jewelVariant.item) {
			theAnimation.Play (spritename + "_kilau");
		}
	}
}
