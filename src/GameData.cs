/*
 * Keeps the game's settings and progress in static fields and copies them to and from PlayerPrefs.
 * Load runs once per process because of the isLoad guard: it reads the language first so
 * StringTable.Load can use it, then reads scores, volumes, the challenge flag, the unlocked level
 * and stars. Save writes the same keys back, plus the language. Scores and stars are held in
 * SecureInt. hiScore picks its slot from GameLogic.gameMode and levelID.
 */
using UnityEngine;
using System;

/// <summary>
/// Stores a value as two ints whose sum is the value, with a new random split on every write; an
/// unset instance reads as 0.
/// </summary>
public struct SecureInt
{
	int v1, v2;
	
	public int data
	{
		get
		{
			return v1 + v2;
		}
		set
		{
			System.Random rd = new System.Random();
			// Next(-100, 100) gives -100 to 99; for value 500 and v1 = -37, v2 becomes 537 and the
			// getter returns 500.
			v1 = rd.Next(-100, 100);
			v2 = value - v1;
		}
	}
}

public class GameData
{
	public static bool isLoad = false;
	public static float musicVolume = 1.0f;
	public static float soundVolume = 1.0f;
	public static bool challengeModeEnabled = false;
	public static SecureInt[] hiScoreList = new SecureInt[5];
	public static SecureInt[] levelHiScoreList = new SecureInt[GameLogic.levelCount + 1];
	public static int unlockLevelID = 0;
	public static SecureInt[] levelStar = new SecureInt[GameLogic.levelCount + 1];
	public static LangType lang;

	public static void Load()
	{
		if (isLoad) return;
		isLoad = true;
		InitLang();
		
		StringTable.Load();

		// Only slots 1 to 4 are read and written, so slot 0 of hiScoreList keeps its default of 0.
		for (int i = 1; i <= 4; ++i)
		{
			hiScoreList[i].data = PlayerPrefs.GetInt("GameData.hiScore" + i, 0);
		}
		for (int i = 1; i <= GameLogic.levelCount; ++i)
		{
			levelHiScoreList[i].data = PlayerPrefs.GetInt("GameData.levelHiScore" + i, 0);
		}
		musicVolume = PlayerPrefs.GetFloat("GameData.musicVolume", 0.5f);
		soundVolume = PlayerPrefs.GetFloat("GameData.soundVolume", 1.0f);
		if (PlayerPrefs.GetInt("GameData.challengeModeEnabled", 0) == 1)
		{
			challengeModeEnabled = true;
		}
		else
		{
			challengeModeEnabled = false;
		}
		unlockLevelID = PlayerPrefs.GetInt("GameData.unlockLevelID", 0);
		// Stars start at index 0, while level high scores start at 1, so levelStar has one more
		// persisted entry.
		for (int i = 0; i <= GameLogic.levelCount; ++i)
		{
			levelStar[i].data = PlayerPrefs.GetInt("GameData.levelStar" + i, 0);
		}
	}

	public static void Save()
	{
		PlayerPrefs.SetInt("GameData.lang", (int)lang);
		for (int i = 1; i <= 4; ++i)
		{
			PlayerPrefs.SetInt("GameData.hiScore" + i, hiScoreList[i].data);
		}
		for (int i = 1; i <= GameLogic.levelCount; ++i)
		{
			PlayerPrefs.SetInt("GameData.levelHiScore" + i, levelHiScoreList[i].data);
		}
		PlayerPrefs.SetFloat("GameData.musicVolume", musicVolume);
		PlayerPrefs.SetFloat("GameData.soundVolume", soundVolume);
		PlayerPrefs.SetInt("GameData.challengeModeEnabled", challengeModeEnabled ? 1 : 0);
		PlayerPrefs.SetInt("GameData.unlockLevelID", unlockLevelID);
		for (int i = 0; i <= GameLogic.levelCount; ++i)
		{
			PlayerPrefs.SetInt("GameData.levelStar" + i, levelStar[i].data);
		}
	}

	static void InitLang()
	{
		lang = (LangType)PlayerPrefs.GetInt("GameData.lang", (int)LangType.cn);
		// A stored value of 0 or below, or at or past Count, falls back to cn.
		if (lang <= 0 || lang >= LangType.Count) lang = LangType.cn;
	}

	public static int CountStageStar()
	{
		int stageStar = 0;
		// Sums stars up to and including unlockLevelID; with stars 0, 3, 2 and unlockLevelID 2,
		// the result is 5.
		for (int i = 0; i <= unlockLevelID; i++)
		{
			stageStar += levelStar[i].data;
		}
		return stageStar;
	}

	public static int hiScore
	{
		get
		{
			if (GameLogic.gameMode == GameMode.stage)
			{
				return levelHiScoreList[GameLogic.levelID].data;
			}
			else
			{
				return hiScoreList[(int)GameLogic.gameMode].data;
			}
		}
		set
		{
			if (GameLogic.gameMode == GameMode.stage)
			{
				// Only a higher score replaces the record: with 1200 stored, 1000 is ignored and
				// 1500 is kept.
				if (value <= levelHiScoreList[GameLogic.levelID].data) return;
				levelHiScoreList[GameLogic.levelID].data = value;
			}
			else
			{
				if (value <= hiScoreList[(int)GameLogic.gameMode].data) return;
				hiScoreList[(int)GameLogic.gameMode].data = value;
			}
		}
	}
}
