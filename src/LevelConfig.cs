/*
 * Holds one level's grid of LevelUnitInfo cells, indexed [x, y], and fills it from a level XML
 * asset. Load clears the old state, fetches Config/Level/LevelNNN through Resources, and parses it
 * with Mono's SecurityParser. It then builds an empty grid with InitUnit and overwrites each cell
 * named by a LevelUnit child element. When no asset exists, it builds a blank 100 by 10 grid so
 * the editor still has something to show.
 */
using UnityEngine;
using System.Text;
using Mono.Xml;
using System.Security;
using System.IO;

public class LevelConfig {
	public int levelID;
	public int width;
	public int height;
	public LevelUnitInfo[,] unitList;

	/// <summary>
	/// Reads the same XML straight from disk under Application.dataPath instead of through
	/// Resources. Any exception is logged, and the method then returns null.
	/// </summary>
	private SecurityElement LoadByFile() {
		// The "d3" format pads the ID to three digits, e.g. levelID 7 gives Level007.xml.
		string path = Application.dataPath
			+"/Resources/Config/Level/Level"
			+ levelID.ToString("d3")
			+ ".xml";	

		try {
			FileStream fp = new FileStream(path, FileMode.Open);
			byte[] buffer = new byte[fp.Length];

			fp.Read(buffer, 0, buffer.Length);

			Encoding coding = new UTF8Encoding();
			string str = coding.GetString(buffer);

			SecurityParser parser = new SecurityParser();
			parser.LoadXml(str);
			return parser.ToXml();
		} catch(System.Exception e) {
			Debug.Log(e.Message);
		}

		return null;
	}

	public void Clear() {
		unitList = null;
		width = 0;
		height = 0;
	}

	/// <summary>
	/// Width and height must be set before this call. Each cell records its own coordinates, which
	/// SaveLevel writes back out.
	/// </summary>
	public void InitUnit() {
		unitList = new LevelUnitInfo[width, height];
		for(int x=0; x<width; ++x) {
			for(int y=0; y<height; ++y) {
				LevelUnitInfo unit = new LevelUnitInfo();

				unit.x = x;
				unit.y = y;

				unitList[x, y] = unit;
			}
		}
	}

	private SecurityElement LoadByResources() {
		// Resources paths carry no extension. Resources.Load returns null when no asset matches,
		// and Load turns that into the default grid.
		var path = "Config/Level/Level" + levelID.ToString("d3");
		var e = Resources.Load(path);
		if(e == null) {
			return null;
		}

		string xml = e.ToString();
		SecurityParser parser = new SecurityParser();
		parser.LoadXml(xml);
		return parser.ToXml();
	}

	public void Load() {
		Clear();
		SecurityElement e = LoadByResources();

		if(e != null) {
			// Both attributes sit on the root element; int.Parse throws if either is missing.
			width = int.Parse(e.Attribute("width"));
			height = int.Parse(e.Attribute("height"));
			// The grid must exist before children are applied, because each child only writes into
			// the cell at its x, y. Cells not listed keep their default values.
			InitUnit();

			if(e.Children != null) {
				foreach(SecurityElement ee in e.Children) {
					if(ee.Tag.Equals("LevelUnit")) {
						int x = int.Parse(ee.Attribute("x"));
						int y = int.Parse(ee.Attribute("y"));
						LevelUnitInfo unit = unitList[x, y];

						// The three types are stored as their integer enum values.
						unit.entityType = (EntityType)int.Parse(ee.Attribute("entityType"));
						unit.boxType = (BoxType)int.Parse(ee.Attribute("boxType"));
						unit.propType = (PropType)int.Parse(ee.Attribute("propType"));
						if(unit.entityType == EntityType.guide) {
							// guideID is read only for guide entities; TryParse leaves 0 when the
							// attribute is missing or not numeric.
							int.TryParse(ee.Attribute("guideID"), out unit.guideID);
						}
					}
				}
			}
		} else {
			width = 100;
			height = 10;
			InitUnit();
		}
	}
}
