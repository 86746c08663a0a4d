/*
 * New-player dialog with two stages swapped by scaling one to zero. show pops the panel in with
 * the name stage visible and focuses the name field. okClick checks and creates the player, resets
 * the four cutscene flags and switches to the mode stage with a greeting. hide slides the panel up
 * to y 55.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class newplayer : MonoBehaviour {
	
	public EmptyClass nama;

    public EmptyClass mode;
    public buttons btnOk;

    public tk2dUITextInput txtName;

    public buttons btnRelaxed;
    public buttons btnTimed;

    public fs fs;

    public tk2dTextMesh playererror;

    public tk2dTextMesh hellotxt;
	
	public IEnumerator show()
	{
		mode.transform.localScale = new Vector3(0,0,1);
		nama.transform.localScale = new Vector3(1,1,1);
		transform.localScale = new Vector3(0.1f,0.1f,1);
		transform.position = new Vector3(0,15,-2);
		TweenParms parms = new TweenParms().Prop( "localScale", new Vector3(1,1,1) ).Ease(EaseType.EaseOutBack);
		HOTween.To(transform,0.5f,parms);
		yield return new WaitForSeconds(0.7f);
        txtName.SetFocus(true);
	}
	
	public IEnumerator okClick()
	{
        playererror.text = string.Empty;

        // Only leading and trailing symbols and spaces are trimmed; e.g. " #bob! " becomes "bob",
        // and inner characters stay.
        char[] charsToTrim = { '=', '+', '-', '*', '^', '#', '%', '|', '\'', '\\', '/', '&', '`', '~', '(', ')', '!', '<', '>', '\"', ' '};

        string playername = txtName.Text;

        playername = playername.Trim(charsToTrim);
        
        // A name made only of these characters trims to empty and is rejected, leaving OK
        // clickable for another try.
        if (playername == string.Empty)
        {
            playererror.text = "Please enter alphanumeric character.";
            yield break;
        }

        // An existing profile name is rejected the same way.
        if (fs.getPlayerExist(playername))
        {
            playererror.text = "Player already exist.";
            yield break;
        }

        // OK is disabled only after the name passes both checks.
        btnOk.gameObject.layer = 2;
        fs.setPlayer( playername );
		fs.createPlayer();
		
		PlayerPrefs.SetString("cutscene1", "0");
		PlayerPrefs.SetString("cutscene2", "0");
		PlayerPrefs.SetString("cutscene3", "0");
		PlayerPrefs.SetString("cutscene4", "0");
		
		TitleGameScript.Instance.playername.text = playername;

        // Scale 1 shows the mode stage and scale 0 hides the name stage.
        mode.transform.localScale = new Vector3(1, 1, 1);
        nama.transform.localScale = new Vector3(0, 0, 1);

        hellotxt.text = "Hello " + playername;
		
		yield return null;
	}
	
	public IEnumerator hide()
	{
		TweenParms parms = new TweenParms().Prop( "position", new Vector3(0,55,-2) ).Ease(EaseType.EaseInQuad);
		
		HOTween.To(transform,0.8f,parms);
		yield return new WaitForSeconds(0.5f);
	}
}
