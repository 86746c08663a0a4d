/*
 * Drives a five-slot player profile panel as a singleton registered in Awake. show reads names
 * from fs, labels each slot, flags empty ones as new and hides their delete buttons, then can
 * slide the panel in. hide slides it out and only re-enables btnok after the one-second wait.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class profile : MonoBehaviour {

	public profilebutton player1;
	public profilebutton player2;
	public profilebutton player3;
	public profilebutton player4;
	public profilebutton player5;
	public tk2dSprite btnok;
	public fs fs;
	/// <summary>
	/// Filled by show. Slots 0 to 4 map to player1 to player5, so the list from fs must hold at
	/// least five entries or indexing throws.
	/// </summary>
	string[] players;

	static profile instance;
	
	/// <summary>
	/// Logs an error but still returns null when no profile has run Awake yet.
	/// </summary>
	public static profile Instance {	get {		if (instance == null) {Debug.LogError("profile instance does not exist");}		return instance;	}	}
	
	void Awake () { instance = this; }
	
	public IEnumerator show (bool animate) {
		players = fs.getPlayerList();
		// An empty name marks a free slot: it is captioned New Player here and flagged isNew
		// below.
		player1.desc.text = (players[0]==string.Empty) ? "New Player" : players[0];
		player2.desc.text = (players[1]==string.Empty) ? "New Player" : players[1];
		player3.desc.text = (players[2]==string.Empty) ? "New Player" : players[2];
		player4.desc.text = (players[3]==string.Empty) ? "New Player" : players[3];
		player5.desc.text = (players[4]==string.Empty) ? "New Player" : players[4];
		player1.isNew = players[0]==string.Empty;
		player2.isNew = players[1]==string.Empty;
		player3.isNew = players[2]==string.Empty;
		player4.isNew = players[3]==string.Empty;
		player5.isNew = players[4]==string.Empty;
		
		// Every delete button is reset to the default layer and shown first, because a slot emptied
		// on an earlier show keeps layer 2 and a hidden renderer until reset here.
		player1.btnDel.gameObject.layer = 0;
		player2.btnDel.gameObject.layer = 0;
		player3.btnDel.gameObject.layer = 0;
		player4.btnDel.gameObject.layer = 0;
		player5.btnDel.gameObject.layer = 0;
		player1.btnDel.theSprite.renderer.enabled = true;
		player2.btnDel.theSprite.renderer.enabled = true;
		player3.btnDel.theSprite.renderer.enabled = true;
		player4.btnDel.theSprite.renderer.enabled = true;
		player5.btnDel.theSprite.renderer.enabled = true;
		
		// Empty slots get their delete button hidden and moved to layer 2, Unity's Ignore Raycast
		// layer, so it can't be tapped.
		if (players[0]== string.Empty) { player1.btnDel.theSprite.renderer.enabled = false; player1.btnDel.gameObject.layer = 2; }
		if (players[1]== string.Empty) { player2.btnDel.theSprite.renderer.enabled = false; player2.btnDel.gameObject.layer = 2; }
		if (players[2]== string.Empty) { player3.btnDel.theSprite.renderer.enabled = false; player3.btnDel.gameObject.layer = 2; }
		if (players[3]== string.Empty) { player4.btnDel.theSprite.renderer.enabled = false; player4.btnDel.gameObject.layer = 2; }
		if (players[4]== string.Empty) { player5.btnDel.theSprite.renderer.enabled = false; player5.btnDel.gameObject.layer = 2; }
		
		if (animate) {

			TweenParms parms = new TweenParms();
			parms.Prop("position", new Vector3(0,0,-4));
			parms.Ease(EaseType.EaseOutQuad);
			HOTween.To(transform, 1f,parms);

			// Waits out the full tween so a caller yielding on show resumes once the panel is in
			// place.
			yield return new WaitForSeconds(1.0f);		
		}
		
		yield return null;
	}

	public IEnumerator hide () {
		TweenParms parms = new TweenParms();
		parms.Prop("position", new Vector3(0,70,-2));
		parms.Ease(EaseType.EaseOutQuad);
		HOTween.To(transform, 1f,parms);
		// Layer 2 stops the panel from catching raycasts while it leaves.
		gameObject.layer = 2;
		yield return new WaitForSeconds(1.0f);		
		btnok.gameObject.layer = 0;
	}
}
