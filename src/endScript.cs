/*
 * Plays the ending scene. Start hides the end text, starts the title music through the
 * soundmanager singleton and runs the opening transition. After a pause it zooms the intro sprite
 * out while four subtitles alternate every 3 seconds, then fades the end text in. LoadTitle
 * removes the end text, reruns the same EMTransition with the end textures and a flipped curve,
 * and loads the title level once the transition has had time to finish. Awake stores the instance,
 * so Instance returns it from then on.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// Ending scene: fades the title music in under a transition, zooms the image while subtitles
/// cycle, then fades in the end text. LoadTitle leaves for the title screen.
/// </summary>
public class endScript : MonoBehaviour {
	public tk2dSprite intro;
	
	public tk2dTextMesh thetext;
	
	public EMTransition transstart;
	public Texture2D transimgstart;
	public Texture2D transimgend;
	
	public Texture2D transgradstart;
	public Texture2D transgradend;
	
	public buttons skip;
	
	public tk2dTextMesh subs;
	public tk2dSprite endText;
	
    private static endScript instance;
	
    /// <summary>
    /// Logs an error but still returns null when no endScript has woken yet, so a caller still
    /// receives the null.
    /// </summary>
    public static endScript Instance
    {
        get
        {
            if (instance == null)
            {
                Debug.LogError("endScript instance does not exist");
            }
            return instance;
        }
    }
	
    void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	IEnumerator Start () {
		
		// Alpha 0 keeps the end text invisible until the final tween raises it.
		endText.color = new Color(1,1,1,0);
		
		soundmanager.Instance.titlebgm.Play ();
	
		transstart.renderer.material.SetTexture("_MainTex",transgradstart);
		transstart.renderer.material.SetTexture("_ImgTex",transimgstart);
		transstart.Play ();
					
		// HOTween is initialised before the first HOTween.To call further down.
		HOTween.Init();
			
		yield return new WaitForSeconds(1.5f);
		
		intro.transform.position = new Vector3(18.0f,-4.0f,2.0f);
		intro.transform.localScale = new Vector3(1.1f,1.1f,1.0f);
		
		intro.transform.position = new Vector3(0.0f,0.0f,2.0f);
		intro.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		
		yield return new WaitForSeconds(1.0f);
					
		// Scale goes from 1.0 to 0.75 over 14 seconds, which outlasts the 12 seconds (4 × 3) of
		// subtitles that follow.
		TweenParms parms = new TweenParms().Prop("localScale", new Vector3(0.75f,0.75f,1.0f)).Ease(EaseType.EaseOutQuad);
		HOTween.To(intro.transform, 14.0f, parms);
		
		string subtitle = "We Love The Emperor!";
			
		subs.text = subtitle;
			
		yield return new WaitForSeconds(3f);
		
		subtitle = "Long Live The Emperor!";
			
		subs.text = subtitle;
			
		yield return new WaitForSeconds(3f);
	
		subtitle = "We Love The Emperor!";
			
		subs.text = subtitle;
			
		yield return new WaitForSeconds(3f);
		
		subtitle = "Long Live The Emperor!";
			
		subs.text = subtitle;
			
		yield return new WaitForSeconds(3f);
		
		subs.text = string.Empty;

		// Alpha tweens from the 0 set at the start up to 1 over 2 seconds, and Start ends here
		// without waiting for it.
		TweenParms parms2 = new TweenParms().Prop("color", new Color(1,1,1,1)).Ease(EaseType.EaseOutQuad);
		HOTween.To(endText, 2.0f, parms2);
	}
	
	public IEnumerator LoadTitle()
	{	
		Destroy(endText.gameObject);
		transstart.renderer.material.SetTexture("_MainTex",transgradend);
		transstart.renderer.material.SetTexture("_ImgTex",transimgend);
		transstart.SetFlipCurve();
		transstart.duration = 1.0f;
		transstart.Play();
		
		// The 1.5-second wait leaves room for the 1-second transition before the scene changes.
		yield return new WaitForSeconds(1.5f);
		
		Application.LoadLevel("title");
	}
}
