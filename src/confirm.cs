/*
 * Singleton confirmation dialog. show records the pending action and sets the title and
 * description. It re-enables the yes and no buttons and places the panel at y 15, popping it in
 * with a scale tween only for quit. YesClick acts on the stored type, and NoClick moves the panel
 * up to y 55. The type set by show must therefore still be current when either button responds.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class confirm : MonoBehaviour
{
	private static confirm instance;
	/// <summary>
	/// Logs an error but still returns null if no instance has run Awake yet.
	/// </summary>
	public static confirm Instance
	{
		get
		{		
			if (instance == null)
			{
				Debug.LogError("confirm instance does not exist");	
			}	
			return instance;
		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	public enum confirmType
	{
		quitlvl,
		quit,
		deleteplayer,
		/// <summary>
		/// changeMode has no case in show or YesClick, so the texts stay as last set and Yes only
		/// resets the time scale.
		/// </summary>
		changeMode,
	}
	
	private confirmType theType;
	public buttons btnYes;
    public buttons btnNo;
    public tk2dTextMesh title;
    public tk2dTextMesh descr;
	
	public IEnumerator show(confirmType t)
	{
		theType = t;
		// Layer 0 makes both buttons clickable again after an earlier yes press moved them to
		// layer 2.
		btnNo.gameObject.layer = 0;
        btnYes.gameObject.layer = 0;
		
		switch(theType)
		{
			case confirmType.quitlvl:
				title.text = "Game has been saved";
                descr.text = "Exit to main menu?";
				break;
			case confirmType.quit:
				title.text = "Exit Game";
                descr.text = "Exit to windows?";
				break;
			case confirmType.deleteplayer:
                title.text = "Delete Player";
                descr.text = "Delete player profile?";
				break;
		}
		
		if(theType == confirmType.quit){
			transform.localScale = new Vector3(.1f,.1f,1f);
			transform.position = new Vector3(0,15,-8);
			TweenParms parms = new TweenParms().Prop( "localScale", new Vector3(1,1,1) ).Ease(EaseType.EaseOutBack);
			HOTween.To(transform,0.8f,parms);
			yield return new WaitForSeconds(1f);
		}else{
			transform.localScale = new Vector3(1,1,1);
			transform.position = new Vector3(0,15,-8);
		}
	}
	
	public IEnumerator YesClick()
	{
		// The options panel sets time scale to 0, so it is restored before loading the title or
		// quitting.
		Time.timeScale = 1;
		yield return null;
		switch(theType)
		{
			case confirmType.quitlvl:
				Application.LoadLevel("title");
				break;
			case confirmType.quit:
				Application.Quit();
				break;
			case confirmType.deleteplayer:
				TitleGameScript.Instance.deletePlayer();
				// After deleting, the dialog closes the same way a No press does.
				StartCoroutine(NoClick());
				break;
		}
	}
	
	public IEnumerator NoClick()
	{
		// Quit and delete slide away over 0.8 seconds; quitlvl and changeMode jump straight off
		// screen.
		if(theType == confirmType.quit || theType == confirmType.deleteplayer){
			TweenParms parms = new TweenParms().Prop( "position", new Vector3(0,55,-8) ).Ease(EaseType.EaseInQuad);
			HOTween.To(transform,0.8f,parms);
			yield return new WaitForSeconds(0.5f);
		}else{
			transform.position = new Vector3(0,55,-8);	
		}
		
	}
}
