/*
 * Row button in the profile list. urutan 0 marks the select button, which switches fs to the name
 * in desc for an existing profile, hides the list, updates the title and loads the map. For the
 * new-profile entry it instead disables the title buttons, hides the list and opens the new-player
 * dialog. Any other urutan opens the delete confirmation for the profile at index urutan minus
 * one.
 */
using UnityEngine;
using System.Collections;

public class profilebutton : MonoBehaviour
{

    public tk2dSprite theSprite;

    public profilebutton btnDel;

    public tk2dTextMesh desc;

    public int urutan;

    public bool isNew = true;

    /// <summary>
    /// Only the select button has hover sprites.
    /// </summary>
    void OnMouseEnter()
    {
        if (urutan == 0)
        {
            theSprite.SetSprite("change_over");
        }
    }

    void OnMouseExit()
    {
        if (urutan == 0)
        {
            theSprite.SetSprite("change");
        }
    }

    IEnumerator OnMouseDown()
    {
        TitleGameScript tgs = TitleGameScript.Instance;
        if (urutan == 0)
        {
            if (!isNew)
            {
                profile.Instance.fs.setPlayer(desc.text);
                profile.Instance.fs.changePlayer();

                // Waits for the list to finish hiding before updating the title and leaving.
                yield return StartCoroutine(profile.Instance.hide());

                tgs.playername.text = desc.text;

                tgs.buttonOut();

                yield return new WaitForSeconds(0.8f);

                StartCoroutine(tgs.LoadMap());
            }
            else
            {
                tgs.btnPlay.gameObject.layer = 2;
                tgs.btnCastle.gameObject.layer = 2;
                tgs.btnOptions.gameObject.layer = 2;
                tgs.btnHigh.gameObject.layer = 2;
                tgs.btnExit.gameObject.layer = 2;

                yield return StartCoroutine(profile.Instance.hide());

                StartCoroutine(tgs.theNewplayer.show());
            }
        }
        else
        {
            // Passes the zero-based index, e.g. urutan 3 gives 2, then restores urutan so the
            // button keeps its own value.
            urutan--;
            TitleGameScript.Instance.setDelete_no(urutan);
            StartCoroutine(confirm.Instance.show(confirm.confirmType.deleteplayer));
            urutan++;
        }


    }
}
