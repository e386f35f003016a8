/*
 * Stores one level's number, unlock value and UI texts and images, and orders such records by
 * level number so lists of them sort.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : System.IComparable<LevelButton>{
	public int lnum, iunlocked;
	public Text lname, lprice;
	public Image limage, luimage;
	public LevelButton (int levelNum, int levelUnlocked, Text levelName, Text levelPrice, Image lockImage, Image unlockImage)
	{
		lnum = levelNum; 
		iunlocked = levelUnlocked;
		lname = levelName;
		lprice = levelPrice;
		limage = lockImage;
		luimage = unlockImage;
	}
	/// <summary>
	/// Orders by lnum ascending, and a null sorts before any record.
	/// </summary>
	public int CompareTo(LevelButton other)
	{
		// A null value means that this object is greater.
		if (other == null)
		{
			return 1;
		}
		else
			return lnum.CompareTo(other.lnum);
	}

}
