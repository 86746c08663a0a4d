/*
 * On click, starts the amulet only if the game is playing, unpaused, neither won nor lost, and
 * getPuType is 0.
 */
using UnityEngine;

public class amulet : MonoBehaviour {
	public tk2dSpriteAnimator thesprite;

	void OnMouseDown()
	{
		MainGameScript mg = MainGameScript.Instance;
		if (mg.getIsWin ()||mg.getIsLose()) {
			return;		
		}
		if (!mg.getisplaying ()||mg.getIsPaused()) {
			return;		
		}
		if (mg.getPuType () != 0) {
			return;		
		}
		if (mg.tut.getSeq () == 7) {
			mg.tut.tutClose ();	
		}
		soundmanager.Instance.amulet_click.Play();
		mg.amulet_fxFull.Stop();
		mg.resetAmulet ();
		thesprite.Play ();
		// Layer 2 is Ignore Raycast, so the object stops receiving clicks.
		gameObject.layer = 2;
		StartCoroutine (mg.startAmulet ());
	}
}
