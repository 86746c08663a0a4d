/*
 * Represents one board slot: it keeps its type, status, grid position and the jewel it holds, and
 * picks the matching sprite and shine animation. setTileType sets the static look and switches
 * hidden tiles off, while setTileType1 sets the look through the animator. When the pointer enters
 * a non-idle tile while MainGameScript has a first jewel chosen, the choice is cancelled and that
 * jewel's tile returns to idle.
 */
using UnityEngine;

public class tile : MonoBehaviour {
	
	public tk2dSprite thesprite;
	public tk2dSpriteAnimator theAnimation;
	
	public enum tileType {white,blue,red,hidden};
	//slot tile status
	public enum tileStatus{idle,empty,waiting,waiting1,swapping,preswap,clearing,hidden};
	
	private tileStatus status;
	
	private tileType thetype;
	
	private jewel thejewel;
	
	private int jewelType;
	
	private string spritename;
	private int posx;
	private int posy;
	
	public tileStatus getStatus()
	{
		return status;
	}
	
	public void setStatus(tileStatus s)
	{
		status = s;
	}
	
	public tileType getTileType()
	{
		return thetype;
	}
	
	public void setTileType(tileType param)
	{	
		thetype = param;
		
		// Hidden tiles force the hidden status and stop rendering.
		if( param == tileType.hidden )
		{
			status = tileStatus.hidden;
			thesprite.renderer.enabled = false;
			
		}
		else if(param == tileType.blue)
		{
			spritename = "tileblue";
		}
		else if(param == tileType.red)
		{
			spritename = "tilered";
		}
		else
		{
			spritename = "tile";
		}
		
		thesprite.SetSprite(spritename);
		
	}
	
	public void setTileType1(tileType param)
	{
		
		thetype = param;
		
		// Blue tiles start the blue shine clip only to stop it on frame 21, while other types keep
		// the plain shine playing.
		if( param == tileType.blue )
		{
			theAnimation.Play("tileblue_kilau");
			theAnimation.Stop();
			theAnimation.SetFrame(21);
			spritename = "tileblue";
			
		}
		else
		{
			theAnimation.Play("tile_kilau");
			spritename = "tile";
		}
		
		thesprite.SetSprite(spritename);
	}
	
	public void emptyJewel()
	{
		thejewel = null;
		
	}
	
	public jewel getJewel()
	{
		return thejewel;
	}
	
	public void setJewel(jewel j)
	{
		thejewel = j;
		
		// The jewel type is cached here, so getJewelType keeps returning it after emptyJewel
		// clears the reference.
		jewelType = j.getJewelType();
	}
	
	public void setPos(int x, int y)
	{
		posx = x;
		posy = y;
	}
	
	public int getPosX()
	{
		return posx;
	}
	
	public int getPosY()
	{
		return posy;
	}
	
	public int getJewelType()
	{
		return jewelType;
	}
	
	public void shine()
	{
		// The clip name is the sprite name plus "_kilau", so spritename tileblue plays
		// tileblue_kilau. A clip that is already running is not restarted.
		if(!theAnimation.IsPlaying(spritename+"_kilau"))
			theAnimation.Play(spritename+"_kilau");
	}
	
	
	void OnMouseEnter()
	{
		MainGameScript script = MainGameScript.Instance;
		
		// Entering any tile that is not idle cancels a pending first choice.
		if(status != tileStatus.idle)
		{
			if(script.getIsFirstChoosed())
			{
				script.setIsFirstChoosed(false);
				jewel j = script.getFirstJewel();
				j.setIsChoosed(false);
				script.setFirstJewel(null);
				
				// The status is reset on the chosen jewel's own tile, not on the tile the pointer
				// entered.
				j.getTile().setStatus(tileStatus.idle);	
			}
		}
		
	}
	
}
