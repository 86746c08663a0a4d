/*
 * Singleton high score panel. showHigh reads entries from fs, fills the five name and score text
 * pairs, and slides the panel to the origin. hideHigh slides it back up to y 70.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Holoville.HOTween;

public class highscore : MonoBehaviour {
	
	private static highscore instance;
	public tk2dTextMesh player1;
	public tk2dTextMesh player2;
	public tk2dTextMesh player3;
	public tk2dTextMesh player4;
	public tk2dTextMesh player5;
	
	public tk2dTextMesh score1;
	public tk2dTextMesh score2;
	public tk2dTextMesh score3;
	public tk2dTextMesh score4;
	public tk2dTextMesh score5;
	
	private List<string> highscores;
	
	public static highscore Instance
	{
		get
		{		
			if (instance == null)
			{
				Debug.LogError("highscore instance does not exist");	
			}	
			return instance;
		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	public IEnumerator showHigh()
	{	
	
		fs fs = new fs();
		// Needs at least five entries, each "name,score" with a comma; e.g. "name,120" shows
		// "name" and "120". Fewer entries or no comma throws an index exception.
		highscores = fs.getHighScore();
		string[] scorename = highscores[0].Split(',');
		player1.text = scorename[0];
		score1.text = scorename[1];
		scorename = highscores[1].Split(',');
		player2.text = scorename[0];
		score2.text = scorename[1];
		scorename = highscores[2].Split(',');
		player3.text = scorename[0];
		score3.text = scorename[1];
		scorename = highscores[3].Split(',');
		player4.text = scorename[0];
		score4.text = scorename[1];
		scorename = highscores[4].Split(',');
		player5.text = scorename[0];
		score5.text = scorename[1];
		
		TweenParms parms = new TweenParms().Prop( "position", new Vector3(0,0,-3) ).Ease(EaseType.EaseOutBack);
		HOTween.To(transform,1.5f,parms);
		// Waits past the 1.5 second tween so callers resume once the panel is in place.
		yield return new WaitForSeconds(1.6f);
	}
	
	public IEnumerator hideHigh()
	{
		TweenParms parms = new TweenParms().Prop( "position", new Vector3(0,70,-3) ).Ease(EaseType.EaseInBack);
		HOTween.To(transform,1.5f,parms);
		yield return new WaitForSeconds(1.6f);
	}
}
