/*
 * MonoBehaviour with empty Start and Update methods, so it adds no behaviour.
 */
using UnityEngine;
using Holoville.HOTween;
 
public class CutsceneScreen : MonoBehaviour {
 
	void Start () {
		
	}
	
	void Update () {
		
	}
}
