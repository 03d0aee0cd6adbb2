/*
 * Drives the level editor scene. It loads a LevelConfig by the typed ID and spawns one LevelUnit
 * view per grid cell under unitDisplay. It tracks hovered and selected units in static fields that
 * LevelUnit, UnitCell and UnitSelector read, and writes the grid back to XML. Configs are cached
 * per ID in levelList, so returning to a level shows its in-memory edits. The isLoadLevel flag
 * holds off save, scroll and test actions until a level has been built.
 */
using UnityEngine;
using System.Security;
using System.IO;
using Mono.Xml;
using System.Xml;
using System.Text;
using System.Collections.Generic;

public class LevelEditor : MonoBehaviour {
	public GameObject unitDisplay;
	public GameObject unitSample;

	/// <summary>
	/// selUnit is the unit the selector panel edits; focusUnit is the hovered unit that
	/// LevelUnit.UpdateImage highlights.
	/// </summary>
	public static LevelUnit selUnit;
	public static LevelUnit focusUnit;

	public UIInput levelID;
	public UISlider levelSlider;

	public UnitSelector unitSelector;
	public UIInput guideText;

	/// <summary>
	/// The views edit these cached configs directly, so edits survive switching between levels
	/// within the session.
	/// </summary>
	Dictionary<int, LevelConfig> levelList = new Dictionary<int, LevelConfig>();

	bool isLoadLevel = false;
	LevelConfig levelConfig;
	LevelUnit[,] unitList;

	public static LevelEditor instance;

	// Use this for initialization
	void Start () {
		instance = this;
		levelID.value = "1";
		unitSample.SetActive(false);
		ShowUnitDisplay();
	}

	void ClearLevel() {
		if(!isLoadLevel) {
			return;
		}

		isLoadLevel = false;
		unitList = null;

		// Detaching each child before Destroy is what lets this loop end. Destroy is deferred to
		// the end of the frame, so childCount would otherwise never drop.
		while(unitDisplay.transform.childCount > 0) {
			Transform child = unitDisplay.transform.GetChild(0);
			child.parent = null;
			GameObject.Destroy(child.gameObject);
		}
	}

	public LevelConfig GetLevelConfig() {
		return levelConfig;
	}

	/// <summary>
	/// Coordinates outside the grid return null instead of throwing.
	/// </summary>
	public LevelUnit GetUnit(int x, int y) {
		if(x < 0 || x >= levelConfig.width
			|| y < 0 || y >= levelConfig.height) {
			return null;
		}

		return unitList[x, y];
	}

	/// <summary>
	/// UpdateImage draws the border from world position, so every view must be redrawn after the
	/// display moves.
	/// </summary>
	public void UpdateUnitList() {
		for(int x=0; x<unitList.GetLength(0); ++x) {
			for(int y=0; y<unitList.GetLength(1); ++y) {
				LevelUnit unit = unitList[x, y];
				unit.UpdateImage();
			}
		}
	}

	/// <summary>
	/// The previous focus is redrawn to drop its highlight before the new one is drawn.
	/// </summary>
	void OnUnitMouseEnter(LevelUnit unit) {
		LevelUnit oldUnit = focusUnit;
		focusUnit = unit;

		if(oldUnit != null && oldUnit != unit) {
			oldUnit.UpdateImage();
		}
		unit.UpdateImage();
	}

	void OnUnitMouseDown(LevelUnit unit) {
		LevelUnit oldUnit = focusUnit;
		selUnit = unit;

		if(oldUnit != null && oldUnit != unit) {
			oldUnit.UpdateImage();
		}
		unit.UpdateImage();

		ShowUnitSelector();
	}

	void OnUnitMouseExit(LevelUnit unit) {

	}

	public bool IsLoadLevel() {
		return isLoadLevel;
	}

	public void ShowUnitDisplay() {
		unitDisplay.SetActive(true);
		unitSelector.Hide();
	}

	public void ShowUnitSelector() {
		unitDisplay.SetActive(false);
		unitSelector.Show();
	}

	public void LoadLevel() {
		int id;
		// IDs must parse and fall in 0 to GameLogic.levelCount - 1; anything else leaves the
		// current level untouched.
		if(!int.TryParse(levelID.value, out id) || id < 0 || id >= GameLogic.levelCount) {
			return;
		}

		ClearLevel();

		if(!levelList.TryGetValue(id, out levelConfig)) {
			levelConfig = new LevelConfig();
			levelConfig.levelID = id;
			// The config is cached before Load runs, and Load is called only the first time an ID
			// is opened.
			levelList[id] = levelConfig;
			levelConfig.Load();
		}

		unitList = new LevelUnit[levelConfig.width, levelConfig.height];

		for(int x=0; x<levelConfig.width; ++x) {
			for(int y=0; y<levelConfig.height; ++y) {
				LevelUnitInfo unit = levelConfig.unitList[x, y];
				GameObject o = Instantiate(unitSample) as GameObject;
				o.transform.parent = unitDisplay.transform;

				LevelUnit u = o.GetComponent<LevelUnit>();
				// The view shares the config's info object, so edits through the view change the
				// data SaveLevel writes.
				u.unitInfo = unit;

				o.transform.localPosition = new Vector3(GameLogic.LogicToPixelX(x), GameLogic.LogicToPixelY(y));
				o.SetActive(true);

				u.mouseEnter = OnUnitMouseEnter;
				u.mouseDown = OnUnitMouseDown;
				u.mouseExit = OnUnitMouseExit;

				unitList[x, y] = u;
			}
		}

		// Selection defaults to the first cell, so the selector always has a target.
		selUnit = unitList[0, 0];
		isLoadLevel = true;
	}

	/// <summary>
	/// Writes to the same disk path that LevelConfig.LoadByFile reads. The root Level element
	/// carries width and height, with one LevelUnit element per cell, empty cells included.
	/// </summary>
	public void SaveLevel() {
		if(!isLoadLevel) {
			return;
		}

		string path = Application.dataPath
			+"/Resources/Config/Level/Level"
				+ levelConfig.levelID.ToString("d3")
				+ ".xml";

		XmlDocument doc = new XmlDocument();

		XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", "yes");
		doc.AppendChild(dec);

		XmlElement leveldat = doc.CreateElement("Level");
		leveldat.SetAttribute("width", levelConfig.width.ToString());
		leveldat.SetAttribute("height", levelConfig.height.ToString());
		doc.AppendChild(leveldat);

		// foreach over a two-dimensional array visits every element.
		foreach(LevelUnitInfo unit in levelConfig.unitList) {
			XmlElement unitdat = doc.CreateElement("LevelUnit");
			leveldat.AppendChild(unitdat);

			unitdat.SetAttribute("x", unit.x.ToString());
			unitdat.SetAttribute("y", unit.y.ToString());
			unitdat.SetAttribute("entityType", "" + (int)unit.entityType);
			unitdat.SetAttribute("boxType", "" + (int)unit.boxType);
			unitdat.SetAttribute("propType", "" + (int)unit.propType);

			if(unit.entityType == EntityType.guide) {
				unitdat.SetAttribute("guideID", unit.guideID.ToString());
			}
		}

		// Passing false omits the UTF-8 byte-order mark.
		UTF8Encoding encoding = new UTF8Encoding(false);
		StreamWriter fp = new StreamWriter(path, false, encoding);

		doc.Save(fp);
		fp.WriteLine();
		fp.Close();
	}

	public void OnChangeLevelSlider() {
		if(!isLoadLevel) {
			return;
		}

		// The slider's 0 to 1 value is scaled to a column, e.g. 0.5 with width 100 gives column
		// 50. The display then shifts left by that column's pixel offset.
		float mx = levelSlider.value * levelConfig.width;
		unitDisplay.transform.localPosition = new Vector3(-GameLogic.LogicToPixelX(Mathf.RoundToInt(mx)), 0, 0);

		UpdateUnitList();
	}

	public void TestLevel() {
		if(!isLoadLevel) {
			return;
		}

		// These static settings tell the Play scene to run this level in test mode.
		GameLogic.isTestMode = true;
		GameLogic.levelID = levelConfig.levelID;
		GameLogic.gameMode = GameMode.stage;
		Application.LoadLevel("Play");
	}
}
