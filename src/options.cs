/*
 * Singleton options panel. showOption loads stored settings from fs into the toggles and sliders,
 * slides in, pauses the game and waits. okClick saves the controls to fs, restores time scale and
 * volumes, and sets the flag that lets showOption slide out. Outside the title screen both volumes
 * are muted while the panel is open. Buttons sit on layer 2 during each tween and return to 0
 * after, so no click lands mid-animation.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class options : MonoBehaviour {

    public tk2dSprite btnOK;
    public tk2dSprite btnExit;
    public tk2dSprite btnCredit;

    public tk2dUIToggleControl chkFullScreen;
    public tk2dUIToggleControl chkRelaxed;
    public tk2dUIToggleControl chkHint;

    public tk2dUIScrollbar sldSound;
    public tk2dUIScrollbar sldMusic;

    public fs fs;
	
	private static options instance;
	public static options Instance
	{
		get
		{		
			if (instance == null)
			{
				Debug.LogError("options instance does not exist");	
			}	
			return instance;
		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	/// <summary>
	/// Set by okClick and polled each frame by showOption, which clears it after seeing it.
	/// </summary>
	private bool optionOut= false;
	
	public IEnumerator showOption()
	{	
        getSettings();

        if (PlayerPrefs.GetString("prevscreen", string.Empty) != "title")
        {
            soundmanager.Instance.setSfxVolume(0);
            soundmanager.Instance.setMusicVolume(0);
        }
        
        //options layer	
        btnOK.gameObject.layer = 2;

        // Exit and credit sprites are optional; Unity's object truth check skips them when
        // unassigned.
        if (btnExit)
        {
            btnExit.gameObject.layer = 2;
        }

        if (btnCredit)
        {
            btnCredit.gameObject.layer = 2;
        }
		
		gameObject.layer = 2;	
		
		TweenParms parms = new TweenParms().Prop( "position", new Vector3(0,0,-6) ).Ease(EaseType.EaseOutBack);
		HOTween.To(transform,1.5f,parms);
		yield return new WaitForSeconds(1.6f);
		
		gameObject.layer = 0;
		
		// Pauses scaled time; the wait loop below uses yield return null, which still resumes
		// every frame at time scale 0.
		Time.timeScale = 0;
		
		if(MainGameScript.Instance)
		{
			MainGameScript.Instance.setPaused(true);
		}
       
        btnOK.gameObject.layer = 0;

        if (btnExit)
        {
            btnExit.gameObject.layer = 0;
        }

        if (btnCredit)
        {
            btnCredit.gameObject.layer = 0;
        }

		// Blocks until okClick sets optionOut.
		while(!optionOut)
		{
			yield return null;
		}

        btnOK.gameObject.layer = 2;
        if (btnExit)
        {
            btnExit.gameObject.layer = 2;
        }
        if (btnCredit)
        {
            btnCredit.gameObject.layer = 2;
        }

		optionOut = false;
		
		//layer screen off
		
		gameObject.layer = 2;			
		
		if(MainGameScript.Instance)
		{
			MainGameScript.Instance.setPaused(false);
		}		
		
		parms = new TweenParms().Prop( "position", new Vector3(0,70,-6) ).Ease(EaseType.EaseInBack);
		
		HOTween.To(transform,1f,parms);
		// This scaled wait can finish because okClick already set time scale back to 1.
		yield return new WaitForSeconds(1.1f);
        btnOK.gameObject.layer = 0;
        if (btnExit)
        {
            btnExit.gameObject.layer = 0;
        }
        if (btnCredit)
        {
            btnCredit.gameObject.layer = 0;
        }
	}
	
	public IEnumerator okClick()
	{
		Time.timeScale = 1;
		
		optionOut = true;
		
		setSettings();

        // Restores volumes from fs, undoing the mute applied outside the title screen.
        soundmanager.Instance.setMusicVolume(fs.getMusicVol());
        soundmanager.Instance.setSfxVolume(fs.getSoundVol());

		yield return null;
	}
	
	public void getSettings()
	{
        fs.getOptions();
        //get fullscreen setting	
        chkFullScreen.IsOn = fs.getFullScreen() == 1;
		//get zen setting
		chkRelaxed.IsOn = fs.getZen() == 1;
        chkHint.IsOn = fs.getHint() == 1;

        sldSound.Value = fs.getSoundVol();
        sldMusic.Value = fs.getMusicVol();
	}
	
	public void setSettings()
	{
        // Boolean.GetHashCode gives 1 for true and 0 for false, matching the == 1 checks in
        // getSettings.
        fs.setFullScreen(chkFullScreen.IsOn.GetHashCode());
        fs.setZen(chkRelaxed.IsOn.GetHashCode());
        fs.setSoundVol(sldSound.Value);
        fs.setMusicVol(sldMusic.Value);
        fs.setHint(chkHint.IsOn.GetHashCode());
        fs.setOptions();
	}
	
	public void ToggleFullScreen()
	{		
		if(chkFullScreen.IsOn){			
			if(Screen.fullScreen == false)
			{
				Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);	
			}
		}else{
			if(Screen.fullScreen == true)
			{
				// Leaving fullscreen drops to a fixed 800 by 600 window; entering uses the
				// monitor's current resolution. Each toggle also saves all settings.
				Screen.SetResolution(800, 600, false);	
			}
		}

        setSettings();
	}
}
