using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// Mansion scene controller: offers the next of the empire's 25 buildings for coins, in slot order,
/// and leaves for the map. Prices rise with the slot: 50 coins times the slot number plus one.
/// </summary>
public class buildScript : MonoBehaviour {
	public buttons btnOk;
	public buttons btnNo;
	public buttons btnExit;

	public tk2dSprite offer;
	public tk2dTextMesh txtCoins;
	public tk2dTextMesh txtBuilding;
	public tk2dTextMesh txtPrice;
	public tk2dTextMesh txtInfo;

	public fs fs;

	public EMTransition transstart;
	public Texture2D transimgstart;
	public Texture2D transimgend;
	public Texture2D transgradstart;
	public Texture2D transgradend;

	private int buildno;
	private int price;

	private static buildScript instance;
	public static buildScript Instance{
		get{
			if(instance==null){
				Debug.LogError("buildScript instance does not exist");
			}
			return instance;
		}
	}

	void Awake () {
		instance = this;
	}

	IEnumerator Start () {
		HOTween.Init();

		transstart.renderer.material.SetTexture("_MainTex", transgradstart);
		transstart.renderer.material.SetTexture("_ImgTex", transimgstart);
		transstart.Play();

		fs.setPlayer(fs.getPlayer());
		fs.getBuild();

		// The next building is the first slot not built yet; 25 means all are built.
		for (buildno=0;buildno<25;buildno++) {
			if (fs.getbuilding(buildno)==0) break;
		}
		price = 50*(buildno+1);

		txtCoins.text = fs.getCoin().ToString();
		if (buildno<25) {
			txtBuilding.text = "Building "+(buildno+1).ToString();
			txtPrice.text = "Price "+price.ToString();
		} else {
			txtInfo.text = "Every building has been built.";
			btnOk.gameObject.layer = 2;
		}
		yield return null;
	}

	public IEnumerator buyOK(){
		if (buildno<25 && fs.getCoin()>=price) {
			fs.setBuilding(buildno,1);
			fs.saveBuild();
			// saveLevel adds the coins to the saved ones, so the price goes in negative.
			fs.saveLevel(fs.getLevel()-1, -price, fs.getScoreTotal());
			soundmanager.Instance.buildsound.Play();
			txtInfo.text = "Building "+(buildno+1).ToString()+" has been built.";

			buildno++;
			price = 50*(buildno+1);
			txtCoins.text = fs.getCoin().ToString();
			txtBuilding.text = buildno<25 ? "Building "+(buildno+1).ToString() : string.Empty;
			txtPrice.text = buildno<25 ? "Price "+price.ToString() : string.Empty;
		} else {
			txtInfo.text = "Not enough coins.";
		}
		yield return null;
		btnOk.gameObject.layer = buildno<25 ? 0 : 2;
		btnNo.gameObject.layer = 0;
	}

	public IEnumerator buyCancel(){
		btnOk.gameObject.layer = 2;
		TweenParms parms = new TweenParms().Prop("position", new Vector3(0,70,-2)).Ease(EaseType.EaseInQuad);
		HOTween.To(offer.transform, 0.8f, parms);
		yield return new WaitForSeconds(0.8f);
	}

	public IEnumerator LoadMap(){
		transstart.renderer.material.SetTexture("_MainTex", transgradend);
		transstart.renderer.material.SetTexture("_ImgTex", transimgend);

		transstart.SetFlipCurve();
		transstart.Play();

		yield return new WaitForSeconds(1.5f);

		Application.LoadLevel ("map");
	}
}
