/*
 * Lets the player arm one of four power-ups by clicking this sprite, then applies the armed one to
 * a target jewel. OnMouseDown checks the shared MainGameScript state, records the type with
 * setPuType, swaps the cursor and resets that power-up's counter. A later doPU1 to doPU4 call
 * starts a coroutine that sets the power-up lock, plays an effect and sound, calls createMatch1 on
 * qualifying jewels and clears the lock after a wait. A jewel qualifies when its tile is idle and
 * it is not of the item variant.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class powerups : MonoBehaviour {
	public tk2dSprite theSprite;
	public powerups.puType theType=puType.none;
	public tk2dClippedSprite puclip;
	private ParticleSystem fx;	
	/// <summary>
	/// Every Awake sets this, so with several instances Instance returns the one awakened last.
	/// </summary>
	private static powerups instance;


	
	public static powerups Instance{get{
			// A missing instance is only logged, and callers still receive null.
			if(instance==null){Debug.LogError("powerups instance does not exist");}
			return instance;
		}}
	
	void Awake()
	{
		instance=this;
	}

	public void setfx(ParticleSystem param)
	{
		fx=param;
	}

	public void setClip(float param)
	{
	}
	public void OnMouseDown() 
	{
		MainGameScript mgs=MainGameScript.Instance;
		if(!mgs.getisplaying()){return;}
		if(mgs.getIsPaused()){return;}
		if(mgs.getIsWin()){return;}
		if(mgs.getIsLose()){return;}
		if(mgs.getLockJewel()){return;}
		if(mgs.getPuLock()){return;}
		// Any pending selection blocks a new one, so only one power-up can be armed at a time.
		if(mgs.getPuType()!=powerups.puType.none){return;}


			switch(theType)
			{case puType.pu1:
			fx.Stop();
			UnityEngine.Object.Destroy(fx.gameObject,0.1f);
			if(mgs.tut.getSeq()==6){mgs.tut.tutClose();}
			mgs.setPuType(theType);
			soundmanager.Instance.jewel_click.Play();
			StartCoroutine(mgs.setCursor(1));
			mgs.resetPu1();
			break;
		case puType.pu2:
			// The tutorial step is closed before the count check, so clicking an empty power-up
			// still closes those tutorial steps.
			if(mgs.tut.getSeq()==8){mgs.tut.tutClose();}
			if(mgs.tut.getSeq()==11){mgs.tut.tutClose();}
			if(mgs.getPu2()==0){return;}
			soundmanager.Instance.jewel_click.Play();
			mgs.setPuType(theType);
			StartCoroutine(mgs.setCursor(2));
			mgs.resetPu2();
			break;
		case puType.pu3:
			if(mgs.tut.getSeq()==9){mgs.tut.tutClose();}
			if(mgs.tut.getSeq()==12){mgs.tut.tutClose();}

			if(mgs.getPu3()==0){return;}
			soundmanager.Instance.jewel_click.Play();
			mgs.setPuType(theType);
			StartCoroutine(mgs.setCursor(3));
			mgs.resetPu3();
			break;
		case puType.pu4:
			if(mgs.tut.getSeq()==10){mgs.tut.tutClose();}
			if(mgs.tut.getSeq()==13){mgs.tut.tutClose();}
			if(mgs.getPu4()==0){return;}
			soundmanager.Instance.jewel_click.Play();
			mgs.setPuType(theType);
			StartCoroutine(mgs.setCursor(4));
			mgs.resetPu4();
			break;
		}

	}

	public void doPU1(jewel thejewel1)
	{StartCoroutine(doPU1_(thejewel1));}
	public void doPU2(jewel thejewel1)
	{StartCoroutine(doPU2_(thejewel1));}
	public void doPU3(jewel thejewel1)
	{StartCoroutine(doPU3_(thejewel1));}
	public void doPU4(jewel thejewel1)
	{StartCoroutine(doPU4_(thejewel1));}

	IEnumerator doPU1_(jewel thejewel1)
	{
		MainGameScript mgs=MainGameScript.Instance;
		int posx=thejewel1.getTile().getPosX();
		int posy=thejewel1.getTile().getPosY();
		tile[,] board=mgs.getBoard();
		mgs.setPuLock(true);
		mgs.createPuFx(thejewel1,1);
		soundmanager.Instance.pu1.Play();
		yield return new WaitForSeconds(0.5f);
		// The 3x3 square around the target includes the target itself. The bounds test trims it at
		// edges: a jewel at (0,0) visits only the four tiles with x and y in 0..1.
		int x1=posx-1;int y1=posy-1;
		int x2=posx+1;int y2=posy+1;

		for(int x=x1;x<=x2;x++)
		{
			for(int y=y1;y<=y2;y++)
			{if((x>=0)&&(x<mgs.getTileX())&&(y>=0)&&(y<mgs.getTileY())){
					if(board[x,y].getJewel()==null){continue;}
					if((board[x,y].getStatus()==tile.tileStatus.idle)&&(board[x,y].getJewel().getVariant()!=jewel.jewelVariant.item))
					{
					mgs.createMatch1(board[x,y].getJewel());
			}}}
		}
		yield return new WaitForSeconds(1.0f);
		mgs.setPuLock(false);
		
	}

	IEnumerator doPU2_(jewel thejewel1)
	{
		MainGameScript mgs=MainGameScript.Instance;
		int posx=thejewel1.getTile().getPosX();
		int posy=thejewel1.getTile().getPosY();
		tile[,] board=mgs.getBoard();		
		mgs.setPuLock(true);

		
		
		// Makes two passes over the row. The first plays effects on every visible tile holding a
		// jewel, 0.03 s apart; after 0.5 s the second matches the idle, non-item ones.
		int i=0;
		soundmanager.Instance.pu2.Play();
		for(i=0;i<mgs.getTileX();i++)
		{
			if(board[i,posy].getStatus()==tile.tileStatus.hidden){continue;}
			jewel thejewel=board[i,posy].getJewel();
			if(thejewel==null){continue;}
			mgs.createPuFx(thejewel,2);
			yield return new WaitForSeconds(0.03f);
		}
		yield return new WaitForSeconds(0.5f);
		for(i=0;i<mgs.getTileX();i++)
		{
			if(board[i,posy].getStatus()==tile.tileStatus.hidden){continue;}
			jewel thejewel=board[i,posy].getJewel();
			if(thejewel==null){continue;}
			if((board[i,posy].getStatus()==tile.tileStatus.idle)&&(board[i,posy].getJewel().getVariant()!=jewel.jewelVariant.item))
			{
				mgs.createMatch1(thejewel);
				yield return new WaitForSeconds(0.03f);
			}
		}
		yield return new WaitForSeconds(1.5f);
		mgs.setPuLock(false);
		
	}
	IEnumerator doPU4_(jewel thejewel1)
	{
		List<jewel> matchjewels=new List<jewel>();
		MainGameScript mgs=MainGameScript.Instance;
		int posx=thejewel1.getTile().getPosX();
		int posy=thejewel1.getTile().getPosY();
		
		tile[,] board=mgs.getBoard();
		mgs.setPuLock(true);

		// The target is matched before the scan. The scan then collects every idle, non-item jewel
		// of the same type across the board, and matching waits until all effects have played.
		mgs.createMatch1(thejewel1);
		mgs.createPuFx(thejewel1,3);
		soundmanager.Instance.pu4.Play();
		
		for(int x=0;x<mgs.getTileX();x++)
		{
			for(int y=0;y<mgs.getTileY();y++)
			{
				if(board[x,y].getStatus()==tile.tileStatus.hidden){continue;}
				if(board[x,y].getJewel()==null){continue;}
				if((board[x,y].getStatus()==tile.tileStatus.idle)&&(board[x,y].getJewel().getVariant()!=jewel.jewelVariant.item)
				   &&(board[x,y].getJewelType()==thejewel1.getJewelType()))
				{
					jewel thejewel=board[x,y].getJewel();
					mgs.createPuFx(thejewel,3);					
					matchjewels.Add(thejewel);
					yield return new WaitForSeconds(0.03f);
				}
			}
		}
		foreach(jewel j in matchjewels)
		{
			mgs.createMatch1(j);
		}
		yield return new WaitForSeconds(2.0f);
		mgs.setPuLock(false);
		
	}

	IEnumerator doPU3_(jewel thejewel1)
	{
		MainGameScript mgs=MainGameScript.Instance;
		List<jewel> matchjewels=new List<jewel>();
		int posx=thejewel1.getTile().getPosX();
		int posy=thejewel1.getTile().getPosY();
		tile[,] board=mgs.getBoard();
		mgs.setPuLock(true);
		soundmanager.Instance.pu3.Play();
		
		
		// Each step checks row tile (i, posy) and column tile (posx, i), then waits 0.06 s. A null
		// column jewel hits continue and skips that wait.
		for(int i=0;i<mgs.getTileX();i++)
		{
			if(board[i,posy].getStatus()!=tile.tileStatus.hidden)
			{
			jewel thejewel=board[i,posy].getJewel();
			if((thejewel!=null)&&(board[i,posy].getStatus()==tile.tileStatus.idle)&&(thejewel.getVariant()!=jewel.jewelVariant.item))
			{
				mgs.createPuFx(thejewel,4);
				matchjewels.Add(thejewel);
				
			}

			}
			// The column is read with the same index i, which runs up to getTileX. The chosen jewel
			// was taken by the row.
			if((i!=posy)&&(board[posx,i].getStatus()!=tile.tileStatus.hidden))
			{
				jewel thejewel2=board[posx,i].getJewel();
				if(thejewel2==null){continue;}		

				if((board[posx,i].getStatus()==tile.tileStatus.idle)&&(thejewel2.getVariant()!=jewel.jewelVariant.item))
				{
					mgs.createPuFx(thejewel2,4);
					matchjewels.Add(thejewel2);
									
				}
				
			}
			yield return new WaitForSeconds(0.06f);
		}
		// Matching starts only after the whole cross is collected, so the scan reads tile states
		// before any of these matches.
		foreach(jewel j in matchjewels)
		{
			mgs.createMatch1(j);
		}
		yield return new WaitForSeconds(2.0f);
		mgs.setPuLock(false);
		
	}

	/// <summary>
	/// none means no power-up is armed, and OnMouseDown refuses clicks while the game holds any
	/// other value.
	/// </summary>
	public enum puType{
		none,
		pu1,
		pu2,
		pu3,
		pu4
	}
}
