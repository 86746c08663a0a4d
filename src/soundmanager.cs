/*
 * Holds every music and sound-effect AudioSource in one persistent object and applies volume
 * settings to them. setSfxVolume and setMusicVolume spread one value over their sources, scaling
 * some by fixed factors, while stopAll halts just the four music tracks. Awake keeps a single
 * instance alive across level loads, and the static Instance property returns it, logging an error
 * if none exists yet.
 */
using UnityEngine;

public class soundmanager : MonoBehaviour {
	
	public AudioSource titlebgm;
	
	public AudioSource bgm1;
	public AudioSource bgm2;
	public AudioSource bgm3;
	
	public AudioSource amulet_charge;
	public AudioSource amulet_charge1;
	public AudioSource amulet_click;
	public AudioSource amulet_hit;
	public AudioSource amulet_ready;
	public AudioSource button_click;
	public AudioSource button_over;
	public AudioSource cascade;
	public AudioSource jewel_click;
	public AudioSource jewel_fall;
	public AudioSource pu1;
	public AudioSource pu2;
	public AudioSource pu3;
	public AudioSource pu4;
	public AudioSource pusmall_charge;
	public AudioSource pusmall_click;
	public AudioSource pusmall_ready;
	public AudioSource timer;
	public AudioSource firework;
	public AudioSource buildsound;
	
	public AudioSource match1;
	public AudioSource match2;
	public AudioSource match3;
	public AudioSource match4;
	public AudioSource match5;
	public AudioSource match6;
	public AudioSource match7;
	
	/// <summary>
	/// Louder clips are scaled down, so 0.35 times 0.8 gives 0.28 for cascade.
	/// </summary>
	public void setSfxVolume(float vol)
	{
		amulet_charge.volume = vol;
		amulet_charge1.volume = vol;
		amulet_click.volume = vol;
		// Every factor is at most 1, so a volume of 1 never drives a source above 1.
		amulet_hit.volume = 0.5f*vol;
		amulet_ready.volume = vol;
		button_click.volume = 0.4f*vol;
		button_over.volume = vol;
		cascade.volume = 0.35f*vol;
		jewel_click.volume = vol;
		jewel_fall.volume = 0.4f*vol;
		pu1.volume = vol;
		pu2.volume = vol;
		pu3.volume = vol;
		pu4.volume = vol;
		pusmall_charge.volume = vol;
		pusmall_click.volume = vol;
		pusmall_ready.volume = vol;
		timer.volume = vol;
		match1.volume = 0.27f*vol;
		match2.volume = 0.3f*vol;
		match3.volume = 0.3f*vol;
		match4.volume = 0.3f*vol;
		match5.volume = 0.3f*vol;
		match6.volume = 0.3f*vol;
		match7.volume = 0.3f*vol;
		firework.volume = vol;
		buildsound.volume = vol;
	}
	
	/// <summary>
	/// Title music and bgm3 play at 0.75 of the given volume, while bgm1 and bgm2 play at full. A
	/// setting of 0.5 gives 0.375 for the title track.
	/// </summary>
	public void setMusicVolume(float vol)
	{
		titlebgm.volume = 0.75f*vol;
		bgm1.volume = vol;
		bgm2.volume = vol;
		bgm3.volume = vol*0.75f;
	}
	
	private static soundmanager instance;

	
    /// <summary>
    /// Returns null after logging if it is accessed before any soundmanager has woken.
    /// </summary>
    public static soundmanager Instance
    {
        get
        {
            if (instance == null)
            {
                Debug.LogError("soundmanager instance does not exist");
            }
            return instance;
        }
    }

	// Use this for initialization
	void Awake () {
		// The object is kept across level loads. A scene loaded again brings a copy, which
		// removes itself so the first one keeps playing and taking the settings.
		if(instance!=null && instance!=this) {Destroy(gameObject); return;}
		DontDestroyOnLoad(this.gameObject);
		instance = this;
	}
	
	/// <summary>
	/// Only the music sources are checked here, and sound effects keep playing.
	/// </summary>
	public void stopAll()
	{
		if(titlebgm.isPlaying)titlebgm.Stop();
		if(bgm1.isPlaying)bgm1.Stop();
		if(bgm2.isPlaying)bgm2.Stop();
		if(bgm3.isPlaying)bgm3.Stop();
	}
}
