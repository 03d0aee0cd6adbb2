/*
 * Holds level layout data: LevelUnitInfo describes one grid cell, and LevelConfigManager keeps a
 * list of LevelConfig objects.
 */
using UnityEngine;
using System.Collections.Generic;

//LevelConfig
public class LevelUnitInfo
{
	public int x;
	public int y;
	public EntityType entityType;
	public BoxType boxType;
	public PropType propType;
	public int guideID = 1;
}

public class LevelConfigManager
{
	public List<LevelConfig> levelList = new List<LevelConfig> ();

	public static void Load ()
	{
	}

	public static void Save ()
	{
	}
}
