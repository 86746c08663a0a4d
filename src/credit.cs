/*
 * Credits panel that slides down to the origin, then takes itself to layer 0 and moves the title
 * screen buttons to layer 2 so only it takes clicks. A click on the panel slides it up to y 70 and
 * puts the title buttons back on layer 0.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class credit : MonoBehaviour {
	
	//----------------------------------------
	// to show credit screen
	//----------------------------------------	
	public IEnumerator showCredit()
	{
		TweenParms parms = new TweenParms().Prop( "position", new Vector3(0,0,-9) ).Ease(EaseType.EaseOutBack);
		HOTween.To(transform,1.5f,parms);
		// Waits just past the 1.5 second tween so input switches only once the panel has settled.
		yield return new WaitForSeconds(1.6f);
		//layer credit on
		gameObject.layer = 0;
		
		//layer title off
		TitleGameScript tgs = TitleGameScript.Instance;
		tgs.btnCastle.gameObject.layer = 2;
		tgs.btnExit.gameObject.layer = 2;
		tgs.btnHigh.gameObject.layer = 2;
		tgs.btnOptions.gameObject.layer = 2;
		tgs.btnPlay.gameObject.layer = 2;
		tgs.changeprofile.gameObject.layer = 2;
	}
	
	//----------------------------------------
	// to close credit
	//----------------------------------------
	void OnMouseDown()
	{
		// Ignores further clicks while the panel is leaving.
		gameObject.layer = 2;
		
		StartCoroutine(hideCredit());
	}
	
	public IEnumerator hideCredit()
	{
		TweenParms parms = new TweenParms().Prop( "position", new Vector3(0,70,-9) ).Ease(EaseType.EaseInBack);
		HOTween.To(transform,1.5f,parms);
		yield return new WaitForSeconds(1.6f);
		TitleGameScript tgs = TitleGameScript.Instance;
		tgs.btnCastle.gameObject.layer = 0;
		tgs.btnExit.gameObject.layer = 0;
		tgs.btnHigh.gameObject.layer = 0;
		tgs.btnOptions.gameObject.layer = 0;
		tgs.btnPlay.gameObject.layer = 0;
		tgs.changeprofile.gameObject.layer = 0;
	}
}
