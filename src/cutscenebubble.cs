/*
 * Clicking the bubble raises the map's cutscene counter by one and then ignores further clicks.
 */
using UnityEngine;

public class cutscenebubble : MonoBehaviour {
	
	void OnMouseDown()
	{
		MapGameScript mgl = MapGameScript.Instance;
		mgl.setCutSceneCnt(mgl.getCutSceneCnt() + 1);
		gameObject.layer = 2;
	}
}
