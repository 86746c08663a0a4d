/*
 * Keeps players, options, tutorial values, build values and high scores in plain text files under
 * a folder in the user's application data, one value per line. setPlayer must run before any
 * per-player call, since it builds the three per-player paths. Values live in fields: readers load
 * a file into them, setters change only memory, and save methods rewrite the whole file from them.
 * currplay.dat holds the current player and playlist.dat lists all players. Most reads index lines
 * by fixed position, so a short or non-numeric file throws.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;


public class fs : MonoBehaviour {
	private string playername;
	private string playerFile;
	private string buildFile;
	private string hintFile;
	private int zen;
	private int tutseq1;
	private int tutseq2;
	private int tutseq3;
	private int tutseq4;
	private int tutseq5;
	private int tutseq6;
	private int tutseq7;
	private int tutseq8;
	private int tutseq9;
	private int tutseq10;
	private int tutseq11;
	private int tutseq12;
	private int tutseq13;
	private int tutseq14;
	private int tutseq15;
	private int pu2;
	private int pu3;
	private int pu4;
	private float musicvol = 0.8f;
	private float soundvol = 0.8f;
	private int fullscreen = 1;
	private int hint = 1;
	/// <summary>
	/// Indexed 0 to 24; other ids throw in getbuilding and setBuilding.
	/// </summary>
	private int[] build = new int[25];
	string  saveLoc = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)+"/Garsarex Games/Rise of Dynasty";


	/// <summary>
	/// Writes into a missing folder throw, so this must run first.
	/// </summary>
	public void createLoc()
	{
		if(!Directory.Exists(saveLoc))
		{
			Directory.CreateDirectory(saveLoc); 
		}
	}

	/// <summary>
	/// Only stores the name and derives paths; name x gives x.dat, hintx.dat and buildx.dat.
	/// </summary>
	public void setPlayer(string p)
	{
		playername = p;
		playerFile = saveLoc+"/"+p+".dat";
		hintFile = saveLoc+"/hint"+p+".dat";
		buildFile = saveLoc+"/build"+p+".dat";
	}		


	/// <summary>
	/// Zeroes all 25 build values first, so a missing file leaves them zero while pu2, pu3 and pu4
	/// keep their values. A present file needs 28 lines: pu2, pu3, pu4, then build 0 to 24.
	/// </summary>
	public void getBuild()
	{
		for (int x = 0; x<25; x++) {
			build [x] = 0;
		}
		if (File.Exists (buildFile)) {
			//read
			string[] s = File.ReadAllLines (buildFile);
			pu2 = int.Parse (s [0]);
			pu3 = int.Parse (s [1]);
			pu4 = int.Parse (s [2]);
			for (int x = 0; x<25; x++) {
				build [x] = int.Parse (s [3 + x]);
			}
		}
	}
	public int getPu2()
	{
		return pu2;
	}
	public int getPu3()
	{
		return pu3;
	}
	public int getPu4()
	{
		return pu4;
	}
	public int getbuilding(int buildid)
	{
		return build [buildid];
	}
	public void setPu2(int param)
	{
		pu2 = param;
	}
	public void setPu3(int param)
	{
		pu3 = param;
	}
	public void setPu4(int param)
	{
		pu4 = param;
	}
	public void setBuilding(int buildid, int param)
	{
		build [buildid] = param;
	}

	/// <summary>
	/// Writes the 28-line layout getBuild reads; WriteAllText truncates, then each value is
	/// appended in order.
	/// </summary>
	public void saveBuild()
	{
		File.WriteAllText (buildFile, pu2.ToString () + "\n");
		File.AppendAllText (buildFile, pu3.ToString () + "\n");
		File.AppendAllText (buildFile, pu4.ToString () + "\n");
		for (int x = 0; x<25; x++) {
			File.AppendAllText (buildFile, build [x].ToString () + "\n");
		} 
	}

	/// <summary>
	/// Ignores i.
	/// </summary>
	public int getScore(int i)
	{
		return getScoreTotal();
	}
	/// <summary>
	/// Rewrites level, coins, score only if the player file exists; 5 stored coins plus coins 3
	/// saves 8.
	/// </summary>
	public void saveLevel(int lvl, int coins, int score)
	{
		// Must run before the truncating write below, which leaves a one-line file getCoin could
		// not parse.
		coins += getCoin ();
		if (File.Exists (playerFile)) { 
			File.WriteAllText (playerFile, lvl.ToString () + "\n");
			File.AppendAllText (playerFile, coins.ToString () + "\n");
			File.AppendAllText (playerFile, score.ToString () + "\n");
		}
	}

	public string getPlayer()
	{
		string p = string.Empty;
		if (File.Exists (saveLoc+"/currplay.dat")) {
			p = File.ReadAllText (saveLoc+"/currplay.dat");
		}
		return p;
	}	

	/// <summary>
	/// Exact, case-sensitive line match; false without playlist.dat.
	/// </summary>
	public bool getPlayerExist(string a)
	{
		bool ada= false;
		if (File.Exists (saveLoc+"/playlist.dat")) {
			string[] d = File.ReadAllLines (saveLoc+"/playlist.dat");
			foreach (string nm in d) {
				if(a == nm)
				{
					ada = true;
				}
			}
		}
		return ada;
	}

	public void changePlayer()
	{
		File.WriteAllText (saveLoc+"/currplay.dat", playername);
	}

	/// <summary>
	/// Returns five slots, empty where unused; a sixth line in playlist.dat throws
	/// IndexOutOfRangeException.
	/// </summary>
	public string[] getPlayerList()
	{
		string[] playerlist = new string[5];
		for (int x = 0; x<5; x++) {
			playerlist [x] = string.Empty;
		}
		int i = 0;
		if (File.Exists (saveLoc+"/playlist.dat")) {
			string[] s = File.ReadAllLines (saveLoc+"/playlist.dat");
			foreach (string nm in s) {
				playerlist [i] = nm;
				i += 1;
			}
		}
		return playerlist;
	}
	/// <summary>
	/// Writes a three-line player file and a seven-line hint file of zeros, makes the player
	/// current and appends the name to playlist.dat even if already listed.
	/// </summary>
	public void createPlayer()
	{
		File.WriteAllText (playerFile, "0\n");  //check bintang
		File.AppendAllText (playerFile, "0\n");  //coin
		File.AppendAllText (playerFile, "0\n");  //score

		File.WriteAllText (hintFile, "0\n");
		File.AppendAllText (hintFile, "0\n");
		File.AppendAllText (hintFile, "0\n");
		File.AppendAllText (hintFile, "0\n");
		File.AppendAllText (hintFile, "0\n");
		File.AppendAllText (hintFile, "0\n");
		File.AppendAllText (hintFile, "0\n");
		changePlayer ();
		File.AppendAllText (saveLoc+"/playlist.dat", playername + "\n");
	}

	/// <summary>
	/// urutan is the zero-based line in playlist.dat, matching getPlayerList slots. Deletes that
	/// player's three files and currplay.dat, makes the first remaining player current, and
	/// rewrites the list without the removed name.
	/// </summary>
	public void deletePlayer(int urutan){
		if (File.Exists (saveLoc+"/playlist.dat")) {
			string[] playerlist = File.ReadAllLines (saveLoc+"/playlist.dat");
			//playerlist [urutan] -> hapus file deletefile 
			File.Delete (saveLoc+"/" + playerlist [urutan] + ".dat");   //playerfile
			File.Delete (saveLoc+"/hint" + playerlist [urutan] + ".dat");  //hintfile
			File.Delete (saveLoc+"/build" + playerlist [urutan] + ".dat"); //buildfile
			File.Delete (saveLoc+"/currplay.dat");
			// A blank slot is skipped both when choosing the next current player and when
			// rewriting the list.
			playerlist [urutan] = string.Empty;
			foreach (string nm in playerlist) {
				if (nm != string.Empty) {
					// This also repoints this object's name and file paths to that player.
					setPlayer (nm);
					changePlayer ();
					break;
				}
			}
			//cetak lagi txtnya
			File.Delete (saveLoc+"/playlist.dat");
			foreach (string nm in playerlist) {
				if (nm != string.Empty) {
					File.AppendAllText (saveLoc+"/playlist.dat", nm + "\n");
				}
			}
		}
	}

	/// <summary>
	/// Without prefs.dat the defaults stay: volumes 0.8, fullscreen 1, hint 1, zen 0.
	/// </summary>
	public void getOptions()
	{
		if (File.Exists (saveLoc+"/prefs.dat")) {
			string[] s = File.ReadAllLines (saveLoc+"/prefs.dat");
			musicvol = float.Parse (s [0]);
			soundvol = float.Parse (s [1]);
			fullscreen = int.Parse (s [2]);
			zen = int.Parse (s [3]);
			hint = int.Parse (s [4]);
		}
	}
	public float getMusicVol()
	{
		return musicvol;
	}
	public float getSoundVol()
	{
		return soundvol;
	}
	public int getFullScreen()
	{
		return fullscreen;
	}
	public int getZen()
	{
		return zen;
	}
	public int getHint()
	{
		return hint;
	}
	public void setMusicVol(float param)
	{
		musicvol = param;
	}
	public void setSoundVol(float param)
	{
		soundvol = param;
	}
	public void setFullScreen(int param)
	{
		fullscreen = param;
	}
	public void setZen(int param)
	{
		zen = param;
	}
	public void setHint(int param)
	{
		hint = param;
	}
	/// <summary>
	/// Order must match getOptions: music, sound, fullscreen, zen, hint.
	/// </summary>
	public void setOptions()
	{
		//create
		File.WriteAllText (saveLoc+"/prefs.dat", musicvol.ToString () + "\n");
		File.AppendAllText (saveLoc+"/prefs.dat", soundvol.ToString () + "\n");
		File.AppendAllText (saveLoc+"/prefs.dat", fullscreen.ToString () + "\n");
		File.AppendAllText (saveLoc+"/prefs.dat", zen.ToString () + "\n");
		File.AppendAllText (saveLoc+"/prefs.dat", hint.ToString () + "\n");
	}

	/// <summary>
	/// Stored first line plus one, so a new player or missing file gives 1.
	/// </summary>
	public int getLevel()
	{
		int bintang = 0;
		if (File.Exists (playerFile)) {
			string[] s = File.ReadAllLines (playerFile);
			bintang = int.Parse (s [0]);	

		}
		return bintang+1;
	}

	public int getScoreTotal()
	{
		int score = 0;
		if (File.Exists (playerFile)) {
			string[] s = File.ReadAllLines (playerFile);
			score = int.Parse (s [2]);	
			
		}
		return score;
	}

	public int getCoin()
	{
		int coins = 0;
		if (File.Exists (playerFile)) {
			string[] s = File.ReadAllLines (playerFile);
			coins = int.Parse (s [1]);	
			
		}
		return coins;
	}

	public void readTutSeq()
	{
		if(File.Exists(hintFile))
		{
			string[] s = File.ReadAllLines(hintFile);
			tutseq1 = int.Parse(s[0]);
			tutseq2 = int.Parse(s[1]);
			tutseq3 = int.Parse(s[2]);
			tutseq4 = int.Parse(s[3]);
			tutseq5 = int.Parse(s[4]);
			tutseq6 = int.Parse(s[5]);
			tutseq7 = int.Parse(s[6]);
			try
			{
				tutseq8 = int.Parse(s[7]);
			}
			catch(Exception e)
			{
				tutseq8 = 0;
			}
			try
			{
				tutseq9 = int.Parse(s[8]);
			}
			catch(Exception e)
			{
				tutseq9 = 0;
			}
			try
			{
				tutseq10 = int.Parse(s[9]);
			}
			catch(Exception e)
			{
				tutseq10 = 0;
			}
			try
			{
				tutseq11= int.Parse(s[10]);
			}
			catch(Exception e)
			{
				tutseq11 = 0;
			}
			try
			{
				tutseq12 = int.Parse(s[11]);
			}
			catch(Exception e)
			{
				tutseq12 = 0;
			}
			try
			{
				tutseq13 = int.Parse(s[12]);
			}
			catch(Exception e)
			{
				tutseq13= 0;
			}
			try
			{
				tutseq14 = int.Parse(s[13]);
			}
			catch(Exception e)
			{
				tutseq14 = 0;
			}
			try
			{
				tutseq15 = int.Parse(s[14]);
			}
			catch(Exception e)
			{
				tutseq15 = 0;
			}
		}
	}

	/// <summary>
	/// Numbers outside 1 to 15 return 0; setTutSeq ignores them.
	/// </summary>
	public int getTutSeq(int no)
	{
		switch (no) {
			case 1: return tutseq1;
			case 2: return tutseq2;
			case 3: return tutseq3;
			case 4: return tutseq4;
			case 5: return tutseq5;
			case 6: return tutseq6;
			case 7: return tutseq7;
			case 8: return tutseq8;
			case 9: return tutseq9;
			case 10: return tutseq10;
			case 11: return tutseq11;
			case 12: return tutseq12;
			case 13: return tutseq13;
			case 14: return tutseq14;
			case 15: return tutseq15;
		}
		return 0;
	}

	public void setTutSeq(int no, int val)
	{
		switch (no) {
			case 1: tutseq1 = val; break;
			case 2: tutseq2 = val; break;
			case 3: tutseq3 = val; break;
			case 4: tutseq4 = val; break;
			case 5: tutseq5 = val; break;
			case 6: tutseq6 = val; break;
			case 7: tutseq7 = val; break;
			case 8: tutseq8 = val; break;
			case 9: tutseq9 = val; break;
			case 10: tutseq10 = val; break;
			case 11: tutseq11 = val; break;
			case 12: tutseq12 = val; break;
			case 13: tutseq13 = val; break;
			case 14: tutseq14 = val; break;
			case 15: tutseq15 = val; break;
		}
	}

	/// <summary>
	/// Always writes all fifteen lines.
	/// </summary>
	public void saveTutSeq()
	{
		File.WriteAllText (hintFile, tutseq1.ToString () + "\n");
		File.AppendAllText (hintFile, tutseq2.ToString () + "\n");
		File.AppendAllText (hintFile, tutseq3.ToString () + "\n");
		File.AppendAllText (hintFile, tutseq4.ToString () + "\n");
		File.AppendAllText (hintFile, tutseq5.ToString () + "\n");
		File.AppendAllText (hintFile, tutseq6.ToString () + "\n");
		File.AppendAllText (hintFile, tutseq7.ToString () + "\n");
		File.AppendAllText (hintFile, tutseq8.ToString () + "\n");
		File.AppendAllText (hintFile, tutseq9.ToString () + "\n");
		File.AppendAllText (hintFile, tutseq10.ToString () + "\n");
		File.AppendAllText (hintFile, tutseq11.ToString () + "\n");
		File.AppendAllText (hintFile, tutseq12.ToString () + "\n");
		File.AppendAllText (hintFile, tutseq13.ToString () + "\n");
		File.AppendAllText (hintFile, tutseq14.ToString () + "\n");
		File.AppendAllText (hintFile, tutseq15.ToString () + "\n");
	}

	/// <summary>
	/// Keeps one name,score line per player, replacing the current player's score even if lower, or
	/// appending it.
	/// </summary>
	public void writeHighScore(int score)
	{
		string file = saveLoc+"/highscore.dat";
		bool ada = false;
		int x = 0;
		string[] s;
		// A saved file resizes this to its entries plus one for a new player.
		string[] highs = new string[5];
		if (File.Exists (file)) {
			s = File.ReadAllLines(file);
			// One spare slot for a new entry; x counts lines to write.
			highs = new string[s.Length+1];
				
			foreach (string a in s)
			{
				highs[x]=a;
				string[] b = a.Split(',');
				if(b[0]==playername)
				{
					highs[x] = playername+","+score.ToString();
					ada = true;
				}
				x+=1;
			} 
			// Lines a,5 and b,7 with player c scoring 9: highs has 3 slots, x becomes 3, all three
			// are written.
			if (!ada) {
				highs[x] = playername+","+score.ToString();
				x+=1;
			}
		} else {
			// x stays 0, so the loop below writes nothing more.
			highs[x] = playername+","+score.ToString();
			}
		File.WriteAllText(file, highs[0] + "\n");
		for(int i = 1; i<x;i+=1)
		{
			File.AppendAllText (file, highs [i] + "\n");	
		}

	}

	/// <summary>
	/// Adds saved lines to five built-in entries and sorts by score, highest first; each line needs
	/// a number after its first comma.
	/// </summary>
	public List<string> getHighScore()
	{
		List<string> highs = new List<string>();
		highs.Add ("Emperor Huang Di,100000");
		highs.Add ("Emperor Li Yuan,90000");
		highs.Add ("Emperor Gong,80000");
		highs.Add ("Emperor Dai Zong,70000");
		highs.Add ("Emperor Han,50000");
		string file = saveLoc+"/highscore.dat";
		string[] s;
		if (File.Exists (file)) {
			s = File.ReadAllLines(file);
			foreach (string a in s)
			{
				highs.Add(a);
			} 
		}
		int limit = highs.Count;
		for (int i = 0; i<limit-1;i+=1) {
			for (int j = i+1; j<limit; j+=1) {
				string[] x = highs[i].Split(',');
				string[] y = highs[j].Split(',');
				// Swapping whenever a later entry scores higher leaves the highest remaining score
				// at i after each pass; ties are not swapped.
				if(int.Parse(x[1]) < int.Parse(y[1]))
				{
					string a = highs[i];
					highs[i] = highs[j];
					highs[j] = a;
				}
			}
		}

		return highs;
	}
}
