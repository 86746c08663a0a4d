/*
 * Runs the end-of-level result panel as coroutines. showResult fills the header from
 * MainGameScript, hides the close button, drops the panel into view and then starts ResultClick.
 * ResultClick reveals score, time played, time left, total and coins one by one, with a sparkle
 * and a sound for each. On a win while fs.getZen() is 0, the seconds left are counted into the
 * total and written back with setScoreTotal. showFirework and stopFirework launch and retire
 * rising particle bursts on their own.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class taskwindow : MonoBehaviour {
	public tk2dSprite theSprite;
	public tk2dTextMesh txtResult;
	public tk2dTextMesh txtScoreVal;
	public tk2dTextMesh txtTimeVal;
	public tk2dTextMesh txtTImeLeftVal;
	public tk2dTextMesh txtTotalVal;
	public tk2dTextMesh txtCoinVal;
	public tk2dTextMesh txtCoinPlus;
	public buttons btnClose;
	public ParticleEmitter sparkles_fxBase;
	public tk2dSprite cover;
	public EmptyClass endCollection;
	public levelsetting lvlsetting;
	public fs fs;
	public ParticleSystem result_fxBase;
	
	/// <summary>
	/// Launches eight bursts 0.25 s apart from near (0,-40,-5). Each gets a random sideways offset
	/// of up to 40 units, mirrored left on even i, and tweens 50–70 units upward over 2 s.
	/// </summary>
	public IEnumerator showFirework() {

			for(int i=1; i<=8; i++){
	
				Vector3 baseloc = new Vector3(0,-40,-5);
				float x = Random.Range(0f,40f);
				float y = Random.Range(50f,70f);
			
				if(i%2==0){
					x *=-1;
				}
			

				baseloc += new Vector3(x,0,0);
	
			
				ParticleSystem p = (ParticleSystem) Instantiate(result_fxBase,baseloc,Quaternion.Euler(270,0,0));
				Vector3 toLoc = p.transform.position + new Vector3(0,y,0);
			
				TweenParms parms = new TweenParms();
				parms.Prop("position", toLoc);
		
				parms.Ease(EaseType.EaseOutQuad);
			HOTween.To( p.transform, 2,parms );
	
				StartCoroutine(stopFirework(p));
				yield return new WaitForSeconds(0.25f);
			}
	}

	/// <summary>
	/// Stops emission after 5 s, then waits 2 s more so live particles fade before the object is
	/// destroyed.
	/// </summary>
	private IEnumerator stopFirework(ParticleSystem param) {
		yield return new WaitForSeconds (5.0f);
		param.Stop ();
		yield return new WaitForSeconds (2.0f);
		Destroy (param.gameObject);
	}
	
	
	public IEnumerator showResult() {
		yield return new WaitForSeconds (1.0f);
		MainGameScript mgs = MainGameScript.Instance;
		
		// Both outcomes blank every value text so ResultClick can reveal them in turn; only the
		// Complete/Failed header differs.
		if (mgs.getIsWin () == true) {
			txtResult.text = "Level " + mgs.getCurrLevel().ToString() + " Complete";
			txtScoreVal.text = string.Empty;
			txtTimeVal.text = string.Empty;
			txtTImeLeftVal.text = string.Empty;
			txtTotalVal.text = string.Empty;
			txtCoinVal.text = string.Empty;
			txtCoinPlus.text = string.Empty;

		} else {
			txtResult.text = "Level " + mgs.getCurrLevel().ToString() + " Failed";
			txtScoreVal.text = string.Empty;
			txtTimeVal.text = string.Empty;
			txtTImeLeftVal.text = string.Empty;
			txtTotalVal.text = string.Empty;
			txtCoinVal.text = string.Empty;
			txtCoinPlus.text = string.Empty;
		}

		// Layer 2 is Unity's built-in Ignore Raycast layer, so the hidden close button cannot be
		// hit until ResultClick moves it back.
		btnClose.gameObject.layer = 2;
		btnClose.renderer.enabled = false;

		transform.position = new Vector3 (0, 70, -6);
		TweenParms parms = new TweenParms();
		parms.Prop("position", new Vector3(0, 3, -6));
		parms.Ease(EaseType.EaseOutBack);
		HOTween.To( transform, 1,parms );
		
		// Gives the 1 s drop tween time to finish before values start appearing.
		yield return new WaitForSeconds (1.0f);
		StartCoroutine (ResultClick ());
	}
	
	private IEnumerator ResultClick() {

		MainGameScript mgs = MainGameScript.Instance;
		int score = mgs.getScoreTotal ();
		// Time left is rounded to whole seconds, so time played is, for example, 120 − 37 = 83.
		// When fs.getZen() is 1, the game's own play time is used instead.
		float timeleft = Mathf.Round(mgs.getTimeLeft ());
		float timelevel = lvlsetting.getTime ();
		float timeplay = timelevel - timeleft;
		if(fs.getZen()==1)
		{
			timeplay = mgs.getTimePlay();
		}
		int coin = mgs.getCoinCnt ();

		ParticleEmitter sparkels = (ParticleEmitter)Instantiate (sparkles_fxBase, txtScoreVal.transform.position + new Vector3 (1.0f, 0, -1), transform.rotation);
		sparkels.Emit ();
		soundmanager.Instance.firework.Play ();
		
		txtScoreVal.text = score.ToString ();

		yield return new WaitForSeconds (1.0f);
		
		sparkels = (ParticleEmitter)Instantiate (sparkles_fxBase, txtTimeVal.transform.position + new Vector3 (1.0f, 0, -1), transform.rotation);
		sparkels.Emit ();
		soundmanager.Instance.firework.Play ();
			// Prefixing "0" and keeping the last two characters pads to two digits: 83 s gives
			// "01" and "023", which becomes "23", so the label shows 01:23.
			string minute2 = 0 + Mathf.FloorToInt (timeplay / 60).ToString ();
			string second2 = 0 + Mathf.FloorToInt (timeplay % 60).ToString ();
		
		txtTimeVal.text = strright (minute2, 2) + ":" + strright (second2, 2);
		
		yield return new WaitForSeconds (1.0f);
		
		sparkels = (ParticleEmitter)Instantiate (sparkles_fxBase, txtTImeLeftVal.transform.position + new Vector3 (1.0f, 0, -1), transform.rotation);
		sparkels.Emit ();
		soundmanager.Instance.firework.Play ();
		if (mgs.getIsWin () == true) {
			string minute = 0 + Mathf.FloorToInt (timeleft / 60).ToString ();
			string second = 0 + Mathf.FloorToInt (timeleft % 60).ToString ();
			txtTImeLeftVal.text = strright (minute, 2) + ":" + strright (second, 2);
		} else {
			txtTImeLeftVal.text = "0:0";
		}
		if (fs.getZen () == 1) {
			txtTImeLeftVal.text = "Relaxed";
		}
		yield return new WaitForSeconds (1.0f);
		// Each whole second left is worth 10 points; score 500 with 37 s gives a target of 870.
		float timescore = Mathf.Round(timeleft*10);
		
		txtTotalVal.text = score.ToString ();

		int bonuscnt = score;
		// The total climbs 10 per 0.01 s step, clamped to the target, while the time-left label
		// counts down one unpadded second per step. For example, 500 → 870 takes 37 steps and ends
		// at 0:0. On a loss, or when fs.getZen() is 1, bonuscnt stays equal to score.
		if (mgs.getIsWin () == true && fs.getZen()==0) {
			float timelefttemp = Mathf.Round(timeleft);
			while (bonuscnt < score+int.Parse(timescore.ToString())) {
				bonuscnt += 10;
				timelefttemp-=1;
				
				if (bonuscnt > ((score + int.Parse (timescore.ToString ())))) {
					bonuscnt = score + int.Parse (timescore.ToString ());
				}
				
				txtTotalVal.text = bonuscnt.ToString ();
			
				if(timelefttemp<0){
					timelefttemp = 0;
				}
				
				txtTImeLeftVal.text = Mathf.FloorToInt(timelefttemp/60).ToString()+":"+(timelefttemp%60).ToString();
				yield return new WaitForSeconds (0.01f);
			}
		}

		mgs.setScoreTotal (bonuscnt);

		
		bonuscnt = 0;
		txtCoinVal.text = "";
		txtCoinPlus.text = "+";
		
		// Coins count up by 10 per frame, clamped: 25 coins show 10, 20, 25. With zero coins the
		// loop never runs and the label stays empty.
		while ( bonuscnt < coin ) {
			bonuscnt += 10;
			if(bonuscnt>coin){
				bonuscnt = coin;
			}
			txtCoinVal.text = bonuscnt.ToString();
			yield return null;
		}

		sparkels = (ParticleEmitter)Instantiate (sparkles_fxBase, btnClose.transform.position + new Vector3 (0, 0, -1), transform.rotation);
		sparkels.Emit ();
		soundmanager.Instance.firework.Play ();
		
		cover.renderer.enabled = false;
		btnClose.renderer.enabled = true;
		// Taking the button off the Ignore Raycast layer makes it clickable again, only after
		// every value is shown.
		btnClose.gameObject.layer = 1;
		yield return new WaitForSeconds (0.5f);
		
	}
	
	public IEnumerator ResultClickOut() {

		yield return new WaitForSeconds (0.5f);
		MainGameScript mgs = MainGameScript.Instance;

		mgs.setIsTaskOut ();
	}
	
	/// <summary>
	/// Maps param 1–12 to fixed sprite ids on img; any other value leaves the sprite unchanged.
	/// </summary>
	private void setMenuImage(int param, tk2dSprite img) {
		switch(param) {
		case 1:
			img.SetSprite (21);
			break;
		case 2:
			img.SetSprite (23);
			break;
		case 3:
			img.SetSprite (22);
			break;
		case 4:
			img.SetSprite (30);
			break;
		case 5:
			img.SetSprite (31);
			break;
		case 6:
			img.SetSprite (29);
			break;
		case 7:
			img.SetSprite (27);
			break;
		case 8:
			img.SetSprite (24);
			break;
		case 9:
			img.SetSprite (26);
			break;
		case 10:
			img.SetSprite (32);
			break;
		case 11:
			img.SetSprite (28);
			break;
		case 12:
			img.SetSprite (25);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Returns the last chars characters; param must be at least chars long or Substring throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	private string strright(string param,int chars) {	
		return param.Substring(param.Length - chars);
	}
	
}
