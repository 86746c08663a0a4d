using UnityEngine;

/// <summary>
/// Holds the sprite used as the level indicator.
/// </summary>
public class lvlindicator : MonoBehaviour {
	public tk2dSprite theSprite;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
