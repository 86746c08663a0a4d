/*
 * Shows one-time tutorial tips during play. A caller passes a step number to showTutEnum. If that
 * step's fs.getTutSeq flag is still 0 (and, for most steps, fs.getHint() is 1), the step sets the
 * tip text, shows or collapses the cover, places or hides the pointing hint animation, and moves
 * the panel to (-27,-14,-6). It then marks the step done and saves it through fs, so later calls
 * skip it. islock keeps waiting steps from overlapping, and tutClose parks the panel and chains
 * step 2 after step 1.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class tutorials : MonoBehaviour {
	public tk2dTextMesh descr;
	public fs fs;
	public tk2dSpriteAnimator hint;
	public tk2dUIToggleControl chkHint;
	
	public tk2dSprite cover;
	/// <summary>
	/// Number of the last step that fully completed; 0 until one does.
	/// </summary>
	private int seq;
	/// <summary>
	/// True while a step from 2 onward waits; steps 3–15 called meanwhile return at once, while
	/// steps 1 and 2 do not check it.
	/// </summary>
	private bool islock;
	
	private static tutorials instance;
	
	/// <summary>
	/// Refers to the object last set in Awake; the getter logs an error when none exists but still
	/// returns null.
	/// </summary>
	public static tutorials Instance {
		get {
			if(instance==null) {
				Debug.LogError ("tutorials instance does not exist");
			}
			return instance;
		}
	}
	
	void Awake() {
		instance = this;
	}
	
	/// <summary>
	/// Resets the hint checkbox first, even when no step ends up showing; numbers outside 1–15 do
	/// nothing. Scaling cover to (0,0,1) collapses it, while (1,1,1) shows it at full size.
	/// </summary>
	public IEnumerator showTutEnum(int no){
		chkHint.IsOn = false;
		switch(no){
		case 1:
			if(fs.getTutSeq(1)==0 && fs.getHint ()==1){	
					// Step 1 has no wait, so it is marked and saved at once without ever setting
					// islock.
					cover.transform.localScale = new Vector3(0,0,1);
					descr.text = "Match 3 or more items on the board.";
					
					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(-27, -14, -6));
					parms.Ease(EaseType.EaseOutBack);
					HOTween.To( transform, 1,parms );
					hint.renderer.enabled = false;
					
					fs.setTutSeq(1,1);
					fs.saveTutSeq();
					seq = 1;
			}
			break;
		case 2:
			
			// Step 2 only follows step 1. It places the panel directly instead of tweening, then
			// marks itself done after 1.5 s.
			if(fs.getTutSeq(1)==0){
				yield break;
			}
			else{
			
				if(fs.getTutSeq(2)==0 && fs.getHint ()==1){
					islock = true;
					cover.transform.localScale = new Vector3(0,0,1);
					descr.text = "Clear all the blue tiles by creating matches on top of the tiles.";
					transform.position = new Vector3(-27, -14, -6);
					hint.renderer.enabled = false;
					yield return new WaitForSeconds(1.5f);
					
					fs.setTutSeq(2,1);
					fs.saveTutSeq();
					seq = 2;
					islock = false;
				}
			}
			break;
		case 3:
			
			// Steps 3 and 4 need steps 1 and 2 already done and no other step waiting.
			if( fs.getTutSeq(1)==0 || fs.getTutSeq(2)==0 || islock==true){
				yield break;
			}
			else{
			
				if(fs.getTutSeq(3)==0 && fs.getHint ()==1){
					islock = true;
					cover.transform.localScale = new Vector3(0,0,1);
					descr.text = "Create 4 or 5 matches to fill the Amulet.";

					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(-27, -14, -6));
					parms.Ease(EaseType.EaseOutBack);
					HOTween.To( transform, 1,parms );
					
					hint.renderer.enabled = true;
					hint.Play();
					hint.transform.position = new Vector3(-9, -30, -3);
					// The flag is saved only after this wait. If the coroutine is stopped during
					// the wait, the step stays unmarked and can show again on a later call.
					yield return new WaitForSeconds(1.5f);
					
					fs.setTutSeq(3,1);
					fs.saveTutSeq();
					seq = 3;
					islock = false;
				}
			}	
			break;
		case 4:

			if( fs.getTutSeq(1)==0 || fs.getTutSeq(2)==0 || islock==true){
				yield break;
			}
			else{
					
				if(fs.getTutSeq(4)==0 && fs.getHint ()==1){
					islock = true;
					cover.transform.localScale = new Vector3(0,0,1);
					descr.text = "Some items can also fill a power up when matched.";
						
					TweenParms parms = new TweenParms();
					parms.Prop("position", new Vector3(-27, -14, -6));
					parms.Ease(EaseType.EaseOutBack);	
					HOTween.To( transform, 1,parms );
					hint.renderer.enabled = true;
					hint.Play();
					hint.transform.position = new Vector3(-28.5f, -35.7f, -3);
					yield return new WaitForSeconds(1.5f);
						
					fs.setTutSeq(4,1);
					fs.saveTutSeq();
					seq = 4;
					islock = false;
				}
			}
			break;
			
		case 5:
			
			if(islock==true){
				yield break;
			}
			
			// Step 5 skips the hint check and shows the cover; steps 11–15 do the same, so these
			// still appear after hints are turned off.
			if(fs.getTutSeq(5)==0 ){
				islock = true;
				cover.transform.localScale = new Vector3(1,1,1);
				descr.text = "Guide special items to the bottom of the board to complete the level.";
					
				TweenParms parms = new TweenParms();
				parms.Prop("position", new Vector3(-27, -14, -6));
				parms.Ease(EaseType.EaseOutBack);	
				HOTween.To( transform, 1,parms );

				hint.renderer.enabled = false;
				yield return new WaitForSeconds(1.5f);
	
				fs.setTutSeq(5,1);
				fs.saveTutSeq();
				seq = 5;
				islock = false;
			}
			break;
			
		case 6:

			if(islock==true){
				yield break;
			}

			if(fs.getHint()==1 && fs.getTutSeq(6)==0 ){
				cover.transform.localScale = new Vector3(0,0,1);
				islock = true;	
				descr.text = "This powerup is full. Use this powerup to clear 3x3 areas around an item on the board.";
						
				TweenParms parms = new TweenParms();
				parms.Prop("position", new Vector3(-27, -14, -6));
				parms.Ease(EaseType.EaseOutBack);	
				HOTween.To( transform, 1,parms );

				hint.renderer.enabled = true;
				hint.Play();
				hint.transform.position = new Vector3(-31.6f, -32.0f, -3);
				yield return new WaitForSeconds(1.5f);
	
				fs.setTutSeq(6,1);
				fs.saveTutSeq();
				seq = 6;
				islock = false;
			}
			break;	
			
		case 7:

			if(islock==true){
				yield break;
			}

			if(fs.getHint()==1 && fs.getTutSeq(7)==0 ){
				cover.transform.localScale = new Vector3(0,0,1);
				islock = true;
				descr.text = "The Amulet is full. Click on it to release its powers!";
						
				TweenParms parms = new TweenParms();
				parms.Prop("position", new Vector3(-27, -14, -6));
				parms.Ease(EaseType.EaseOutBack);	
				HOTween.To( transform, 1,parms );

				hint.renderer.enabled = true;
				hint.Play();
				hint.transform.position = new Vector3(-9, -30, -3);
				yield return new WaitForSeconds(1.5f);
	
				fs.setTutSeq(7,1);
				fs.saveTutSeq();
				seq = 7;
				islock = false;
			}
			break;
			
		case 8:
		
			if(islock==true){
				yield break;
			}
			
			if(fs.getTutSeq(8)==0 && fs.getHint()==1){	
				cover.transform.localScale = new Vector3(0,0,1);
				islock = true;
				// Steps 8–15 set islock before a 6 s delay and keep it through the 1.5 s wait.
				// Other steps from 3 on are refused for about 7.5 s.
				yield return new WaitForSeconds(6.0f);
				descr.text = "Use this power up to clear a row of items on the board.";
						
				TweenParms parms = new TweenParms();
				parms.Prop("position", new Vector3(-27, -14, -6));
				parms.Ease(EaseType.EaseOutBack);	
				HOTween.To( transform, 1,parms );
				hint.renderer.enabled = true;
				hint.Play();
				hint.transform.position = new Vector3(-18.6f, -33, -3);
				yield return new WaitForSeconds(1.5f);
				fs.setTutSeq(8,1);
				fs.saveTutSeq();
				seq = 8;
				islock = false;
			}
			
			break;
			
		case 9:
			
			if(islock==true){
				yield break;
			}

			if(fs.getTutSeq(9)==0 && fs.getHint()==1){	
				cover.transform.localScale = new Vector3(0,0,1);
				islock = true;
				yield return new WaitForSeconds(6.0f);
				descr.text = "Use this power up to clear items horizontally and vertically.";
						
				TweenParms parms = new TweenParms();
				parms.Prop("position", new Vector3(-27, -14, -6));
				parms.Ease(EaseType.EaseOutBack);	
				HOTween.To( transform, 1,parms );
				hint.renderer.enabled = true;
				hint.Play();
				hint.transform.position = new Vector3(7, -33, -3);
				yield return new WaitForSeconds(1.5f);
				fs.setTutSeq(9,1);
				fs.saveTutSeq();
				seq = 9;
				islock = false;
			}
			
			break;	
			
		case 10:
			
			if(islock==true){
				yield break;
			}

			if(fs.getTutSeq(10)==0 && fs.getHint()==1){	
				cover.transform.localScale = new Vector3(0,0,1);
				islock = true;
				yield return new WaitForSeconds(6.0f);
				descr.text = "Use this power up to clear all similar items on the board.";

				TweenParms parms = new TweenParms();
				parms.Prop("position", new Vector3(-27, -14, -6));
				parms.Ease(EaseType.EaseOutBack);	
				HOTween.To( transform, 1,parms );
				hint.renderer.enabled = true;
				hint.Play();
				hint.transform.position = new Vector3(18, -33, -3);
				yield return new WaitForSeconds(1.5f);
				fs.setTutSeq(10,1);
				fs.saveTutSeq();
				seq = 10;
				islock = false;
			}
			
			break;
		case 11:
			
			if(islock==true){
				yield break;
			}

			if(fs.getTutSeq(11)==0 ){	
				cover.transform.localScale = new Vector3(1,1,1);
				islock = true;
				yield return new WaitForSeconds(6.0f);
				descr.text = "You will receive one power up for each new level.";
						
				TweenParms parms = new TweenParms();
				parms.Prop("position", new Vector3(-27, -14, -6));
				parms.Ease(EaseType.EaseOutBack);	
				HOTween.To( transform, 1,parms );
				hint.renderer.enabled = true;
				hint.Play();
				hint.transform.position = new Vector3(-18.6f, -33, -3);
				yield return new WaitForSeconds(1.5f);
				
				fs.setTutSeq(11,1);
				fs.saveTutSeq();
				seq = 11;
				islock = false;
			}
			
			break;
			
		case 12:
			
			if(islock==true){
				yield break;
			}

			if(fs.getTutSeq(12)==0){	
				cover.transform.localScale = new Vector3(1,1,1);
				islock = true;
				yield return new WaitForSeconds(6.0f);
				// Steps 11–13 share this text and differ only in where the hint animation is
				// placed.
				descr.text = "You will receive one power up for each new level.";
						
				TweenParms parms = new TweenParms();
				parms.Prop("position", new Vector3(-27, -14, -6));
				parms.Ease(EaseType.EaseOutBack);	
				HOTween.To( transform, 1,parms );
				hint.renderer.enabled = true;
				hint.Play();
				hint.transform.position = new Vector3(7.0f, -33, -3);
				yield return new WaitForSeconds(1.5f);
				fs.setTutSeq(12,1);
				fs.saveTutSeq();
				seq = 12;
				islock = false;
			}
			
			break;
		
		case 13:
			if(islock==true){
				yield break;
			}

			if(fs.getTutSeq(13)==0){	
				cover.transform.localScale = new Vector3(1,1,1);
				islock = true;
				yield return new WaitForSeconds(6.0f);
				descr.text = "You will receive one power up for each new level.";
						
				TweenParms parms = new TweenParms();
				parms.Prop("position", new Vector3(-27, -14, -6));
				parms.Ease(EaseType.EaseOutBack);	
				HOTween.To( transform, 1,parms );
				hint.renderer.enabled = true;
				hint.Play();
				hint.transform.position = new Vector3(18.0f, -33, -3);
				yield return new WaitForSeconds(1.5f);
				fs.setTutSeq(13,1);
				fs.saveTutSeq();
				seq = 13;
				islock = false;
			}
			
			break;
			
		case 14:
			if(islock==true){
				yield break;
			}
	
			if(fs.getTutSeq(14)==0){	
						cover.transform.localScale = new Vector3(1,1,1);
						islock = true;
						yield return new WaitForSeconds(6.0f);
						descr.text = "Tangled items is unmovable, but you can match them with other items.";
				
				TweenParms parms = new TweenParms();
				parms.Prop("position", new Vector3(-27, -14, -6));
				parms.Ease(EaseType.EaseOutBack);	
				HOTween.To( transform, 1,parms );
				// Steps 14 and 15 hide the hint animation instead of pointing it somewhere.
				hint.renderer.enabled = false;
				yield return new WaitForSeconds(1.5f);
				fs.setTutSeq(14,1);
				fs.saveTutSeq();
				seq = 14;
				islock = false;
			}
			
			break;	
			
		case 15:
			if(islock==true){
				yield break;
			}

			if(fs.getTutSeq(15)==0){	
						cover.transform.localScale = new Vector3(1,1,1);
						islock = true;
						yield return new WaitForSeconds(6.0f);
						descr.text = "Rocks are unmovable, guide them to the bottom of the board to clear them.";	
				
				TweenParms parms = new TweenParms();
				parms.Prop("position", new Vector3(-27, -14, -6));
				parms.Ease(EaseType.EaseOutBack);	
				HOTween.To( transform, 1,parms );
				
				hint.renderer.enabled = false;
				yield return new WaitForSeconds(1.5f);
				fs.setTutSeq(15,1);
				fs.saveTutSeq();
				seq = 15;
				islock = false;
			}
			
			break;	
		default:
			break;
		}
	}
	
	/// <summary>
	/// Parks the panel off-screen at x = -90 and stops and hides the hint. Only when the last
	/// completed step is 1 does it start step 2 immediately.
	/// </summary>
	public void tutClose() {	
		transform.position = new Vector3(-90, -14, -3);	
		hint.Stop();
		hint.renderer.enabled = false;
		
		if (seq == 1 ) {
			StartCoroutine(showTutEnum(2));
		}
	}
	
	/// <summary>
	/// Returns the last completed step number, 0 before any.
	/// </summary>
	public int getSeq() {
		return seq;
	}
	
	/// <summary>
	/// Turns hints off through fs (setHint(0), then setOptions) and closes the panel. Afterward
	/// only steps 5 and 11–15, which skip the hint check, can still appear.
	/// </summary>
	public void ToggleHint() {	
		fs.setHint(0);
		fs.setOptions();
		tutClose ();
	}
	
}
