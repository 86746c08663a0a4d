/*
 * Derives per-level settings from a level number and hands them out through getters. setLevel must
 * run first: it resets the counters and flags, then picks a stone count and a time limit from
 * ten-level bands. It also works out pu1Jewel from the level modulo 5, and fills itemWin plus that
 * many itemX positions from a per-level table. The time limit is chosen in minutes and turned into
 * seconds as the last step, so getTime reports seconds only after setLevel has run.
 */
using UnityEngine;

public class levelsetting : MonoBehaviour {

	private int currLevel;
	private int freeze=0;
	private int stone=0;
	private int gold=0;
	/// <summary>
	/// Holds minutes while setLevel picks a band and seconds after its final multiply by 60. It
	/// stays 0 until setLevel runs.
	/// </summary>
	private float time=0;
	private bool isFreeze;
	private bool isStone;
	private bool isGold;
	
	private int itemWin;
	private int itemWinType=0;
	/// <summary>
	/// Starts at 5 and keeps that value for levels the table in setLevel does not list, such as 1
	/// and 2, unless an earlier call changed it.
	/// </summary>
	private int itemX1=5;
	private int itemX2;
	private int itemX3;
	private int itemX4;
	private int itemX5;
	private int itemX6;
	private int itemX7;
	private int itemX8;
	private int pu1=18;
	private int pu1Jewel=1;

	public int getFreeze()
	{
		return freeze;
	}
	
	public int getStone()
	{
		return stone;
	}

	public int getGold()
	{
		return gold;
	}
	
	/// <summary>
	/// Converts through the float's text form. At level 5, time is 4*60=240, which formats as "240"
	/// and parses to 240. Before any setLevel call it returns 0.
	/// </summary>
	public int getTime()
	{
		return int.Parse(time.ToString());
	}

	public bool getisFreeze()
	{
		return isFreeze;
	}
	
	public bool getisStone()
	{
		return isStone;
	}

	public bool getisGold()
	{
		return isGold;
	}

	public int getCurrLevel()
	{
		return currLevel;
	}

	public int getItemWin()
	{
		return itemWin;
	}

	/// <summary>
	/// Recomputed on every call from ten-level bands: level 35 falls in the 31–40 band and gives 4.
	/// Levels above 60 match no band and return the stored value, which setLevel sets to 1.
	/// </summary>
	public int getItemWinType()
	{
		if(currLevel<=10){itemWinType=1;}
		else if(currLevel<=20){itemWinType=2;}
		else if(currLevel<=30){itemWinType=3;}
		else if(currLevel<=40){itemWinType=4;}
		else if(currLevel<=50){itemWinType=5;}
		else if(currLevel<=60){itemWinType=6;}
		return itemWinType;
	}
	
	public int getPu1()
	{
		return pu1;
		
	}

	public int getItemX1()
	{
		return itemX1;
	}

	public int getItemX2()
	{
		return itemX2;
	}
	public int getItemX3()
	{
		return itemX3;
	}
	public int getItemX4()
	{
		return itemX4;
	}
	public int getItemX5()
	{
		return itemX5;
	}
	public int getItemX6()
	{
		return itemX6;
	}
	public int getItemX7()
	{
		return itemX7;
	}
	public int getItemX8()
	{
		return itemX8;
	}
	public int getPu1Jewel()
	{
		return pu1Jewel;
	}
	
	public void setLevel(int lvl)
	{

		currLevel=lvl;
		freeze=0;
		stone=0;
		gold=0;
		time=4;
		
		isFreeze=false;
		// isStone starts true and only levels up to 9 clear it. Above 60 no stone branch matches,
		// so stone stays 0 while isStone stays true.
		isStone=true;
		isGold=false;
		
		itemWin=1;
		itemWinType=1;

		// Higher bands get a smaller stone value, from 230 at levels 10–20 down to 190 at levels
		// 56–60.
		if(currLevel<=9){isStone=false;}
		else if (currLevel<=20){stone=230;}
		else if (currLevel<=30){stone=220;}
		else if (currLevel<=40){stone=210;}
		else if (currLevel<=50){stone=200;}
		else if (currLevel<=55){stone=195;}
		else if (currLevel<=60){stone=190;}

		// Times are in minutes here: level 25 picks 5.4, which the final step turns into about 324
		// seconds.
		if(currLevel<=9){time=4;}
		else if(currLevel<=20){time=4.7f;}
		else if(currLevel<=30){time=5.4f;}
		else if(currLevel<=40){time=6.1f;}
		else if(currLevel<=50){time=6.8f;}
		else if(currLevel<=60){time=7.5f;}

		// Levels ending in 0 or 5 give 5, for example level 10. A remainder of 4, for example
		// level 14, is replaced by Random.Range(1,4), whose integer form excludes the upper bound
		// and so yields 1, 2 or 3.
		pu1Jewel=currLevel%5;
		if(pu1Jewel==0){pu1Jewel=5;}
		if(pu1Jewel==4){pu1Jewel=UnityEngine.Random.Range(1,4);}
	
		// Each case sets itemWin and exactly that many itemX fields from itemX1 upward, with
		// values between 0 and 10. Fields a case does not assign keep their values from earlier
		// calls, and levels without a case keep itemWin at 1.
		switch(currLevel)
		{
		// Levels 3 and 4 leave itemWin at the 1 set above.
		case 3:
			itemX1=1;
			break;
		case 4:
			itemX1=4;
			break;
		case 5:
			itemWin=1;
			itemX1=1;
			break;
		case 6:
			itemWin=1;
			itemX1=9;
			break;
		case 7:
			itemWin=2;
			itemX1=1;
			itemX2=9;
			break;
		case 8:
			itemWin=2;
			itemX1=2;
			itemX2=8;
			break;
		case 9:
			itemWin=2;
			itemX1=1;
			itemX2=9;
			break;
		case 10:
			itemWin=3;
			itemX1=1;
			itemX2=5;
			itemX3=9;
			break;
		case 11:
			itemWin=3;
			itemX1=2;
			itemX2=5;
			itemX3=8;
			break;
		case 12:
			itemWin=3;
			itemX1=0;
			itemX2=5;
			itemX3=10;
			break;
		case 13:
			itemWin=3;
			itemX1=2;
			itemX2=5;
			itemX3=8;
			break;
		case 14:
			itemWin=3;
			itemX1=1;
			itemX2=5;
			itemX3=9;
			break;
		case 15:
			itemWin=3;
			itemX1=0;
			itemX2=4;
			itemX3=10;
			break;
		case 16:
			itemWin=3;
			itemX1=1;
			itemX2=5;
			itemX3=9;

			break;
		case 17:
			itemWin=3;
			itemX1=1;
			itemX2=6;
			itemX3=9;
			break;
		case 18:
			itemWin=3;
			itemX1=3;
			itemX2=5;
			itemX3=7;
			break;
		case 19:
			itemWin=3;
			itemX1=1;
			itemX2=5;
			itemX3=9;
			break;
		case 20:
			itemWin=4;
			itemX1=0;
			itemX2=4;
			itemX3=6;
			itemX4=10;
			break;
		case 21:
			itemWin=3;
			itemX1=2;
			itemX2=5;
			itemX3=8;
			break;
		case 22:
			itemWin=3;
			itemX1=2;
			itemX2=5;
			itemX3=8;
			break;
		case 23:
			itemWin=3;
			itemX1=2;
			itemX2=5;
			itemX3=8;
			break;
		case 24:
			itemWin=4;
			itemX1=0;
			itemX2=1;
			itemX3=9;
			itemX4=10;
			break;
		case 25:
			itemWin=3;
			itemX1=3;
			itemX2=5;
			itemX3=7;
			break;
		case 26:
			itemWin=3;
			itemX1=2;
			itemX2=5;
			itemX3=8;
			break;
		case 27:
			itemWin=3;
			itemX1=0;
			itemX2=1;
			itemX3=2;
			break;
		case 28:
			itemWin=3;
			itemX1=2;
			itemX2=5;
			itemX3=8;
			break;
		case 29:
			itemWin=3;
			itemX1=3;
			itemX2=5;
			itemX3=7;
			break;
		case 30:
			itemWin=5;
			itemX1=2;
			itemX2=4;
			itemX3=5;
			itemX4=6;
			itemX5=8;
			break;
		case 31:
			itemWin=4;
			itemX1=0;
			itemX2=3;
			itemX3=7;
			itemX4=10;
			break;
		case 32:
			itemWin=4;
			itemX1=2;
			itemX2=3;
			itemX3=7;
			itemX4=8;
			break;
		case 33:
			itemWin=4;
			itemX1=3;
			itemX2=4;
			itemX3=6;
			itemX4=7;
			break;
		case 34:
			itemWin=4;
			itemX1=1;
			itemX2=2;
			itemX3=8;
			itemX4=9;
			break;
		case 35:
			itemWin=4;
			itemX1=3;
			itemX2=4;
			itemX3=6;
			itemX4=7;
			break;
		case 36:
			itemWin=4;
			itemX1=1;
			itemX2=2;
			itemX3=8;
			itemX4=9;
			break;
		case 37:
			itemWin=4;
			itemX1=1;
			itemX2=3;
			itemX3=7;
			itemX4=9;
			break;
		case 38:
			itemWin=4;
			itemX1=1;
			itemX2=2;
			itemX3=8;
			itemX4=9;
			break;
		case 39:
			itemWin=4;
			itemX1=2;
			itemX2=3;
			itemX3=7;
			itemX4=8;
			break;
		case 40:
			itemWin=4;
			itemX1=1;
			itemX2=2;
			itemX3=8;
			itemX4=9;
			break;
		case 41:
			itemWin=4;
			itemX1=1;
			itemX2=2;
			itemX3=3;
			itemX4=8;
			break;
		case 42:
			itemWin=4;
			itemX1=1;
			itemX2=3;
			itemX3=7;
			itemX4=9;
			break;
		case 43:
			itemWin=4;
			itemX1=0;
			itemX2=4;
			itemX3=5;
			itemX4=6;
			break;
		case 44:
			itemWin=4;
			itemX1=2;
			itemX2=3;
			itemX3=4;
			itemX4=5;
			break;
		case 45:
			itemWin=4;
			itemX1=3;
			itemX2=4;
			itemX3=6;
			itemX4=7;
			break;
		case 46:
			itemWin=4;
			itemX1=2;
			itemX2=4;
			itemX3=6;
			itemX4=8;
			break;
		case 47:
			itemWin=5;
			itemX1=1;
			itemX2=2;
			itemX3=5;
			itemX4=8;
			itemX5=9;
			break;
		case 48:
			itemWin=5;
			itemX1=4;
			itemX2=5;
			itemX3=6;
			itemX4=7;
			itemX5=8;
			break;
		case 49:
			itemWin=4;
			itemX1=2;
			itemX2=3;
			itemX3=7;
			itemX4=8;
			break;
		case 50:
			itemWin=5;
			itemX1=1;
			itemX2=2;
			itemX3=5;
			itemX4=8;
			itemX5=9;
			break;
		case 51:
			itemWin=4;
			itemX1=2;
			itemX2=3;
			itemX3=7;
			itemX4=8;
			break;
		case 52:
			itemWin=5;
			itemX1=1;
			itemX2=2;
			itemX3=5;
			itemX4=8;
			itemX5=9;
			break;
		case 53:
			itemWin=5;
			itemX1=3;
			itemX2=4;
			itemX3=5;
			itemX4=6;
			itemX5=7;
			break;
		case 54:
			itemWin=5;
			itemX1=3;
			itemX2=4;
			itemX3=5;
			itemX4=6;
			itemX5=7;
			break;
		case 55:
			itemWin=4;
			itemX1=3;
			itemX2=4;
			itemX3=6;
			itemX4=7;
			break;
		case 56:
			itemWin=5;
			itemX1=3;
			itemX2=4;
			itemX3=5;
			itemX4=6;
			itemX5=7;
			break;
		case 57:
			itemWin=6;
			itemX1=2;
			itemX2=3;
			itemX3=4;
			itemX4=6;
			itemX5=7;
			itemX6=8;
			break;
		case 58:
			itemWin=6;
			itemX1=1;
			itemX2=2;
			itemX3=3;
			itemX4=7;
			itemX5=8;
			itemX6=9;
			break;
		case 59:
			itemWin=5;
			itemX1=3;
			itemX2=4;
			itemX3=5;
			itemX4=6;
			itemX5=7;
			break;
		case 60:
			itemWin=6;
			itemX1=0;
			itemX2=1;
			itemX3=2;
			itemX4=8;
			itemX5=9;
			itemX6=10;
			break;
		}
		// Must stay last: the bands above choose minutes, and this turns them into the seconds
		// getTime reports.
		time=time*60;
	}
}
