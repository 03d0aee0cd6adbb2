using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level editor.</summary>
public class EditorTests
{
	[Fact]
	public void AnEditedCellIsSavedAndTestPlaysTheLevel()
	{
		// The editor writes under the assets folder: a copy of src/Resources.
		string assets = Directory.CreateTempSubdirectory("assets").FullName;
		string resources = Path.Combine(GameRun.Root, "src", "Resources");
		foreach (string f in Directory.GetFiles(resources, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(assets, "Resources", Path.GetRelativePath(resources, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		GameRun.Start("LevelEditor", "127.0.0.1:1", assets);
		// Level 1 is loaded; its cell x=1 y=0, empty, is at 90,40 on screen.
		GameRun.Do("click LevelEditor/editor/LevelUI/load", "tap 90 40");
		Assert.True(GameRun.Shown("LevelEditor/editor/unitSelector/selectorUI"));
		Assert.False(GameRun.Shown("LevelEditor/editor/LevelUI"));
		// The palette's metal box, at 480,200.
		GameRun.Do("tap 480 200");
		Assert.False(GameRun.Shown("LevelEditor/editor/unitSelector"));
		// Cell x=1 y=1 becomes a guide; picked again, the selector's own field takes its number.
		GameRun.Do("tap 90 100", "tap 880 360", "tap 90 100", "set LevelEditor/editor/unitSelector/guideText 3", "click LevelEditor/editor/unitSelector/ok");
		GameRun.Do("click LevelEditor/editor/LevelUI/save");

		XElement[] cells = XDocument.Load(Path.Combine(assets, "Resources/Config/Level/Level001.xml")).Root.Elements("LevelUnit")
			.Where(e => (int)e.Attribute("x") == 1).OrderBy(e => (int)e.Attribute("y")).ToArray();
		XElement cell = cells[0];
		Assert.Equal((int)EntityType.box, (int)cell.Attribute("entityType"));
		Assert.Equal((int)BoxType.metal, (int)cell.Attribute("boxType"));
		Assert.Equal((int)EntityType.guide, (int)cells[1].Attribute("entityType"));
		Assert.Equal(3, (int)cells[1].Attribute("guideID"));

		GameRun.Do("click LevelEditor/editor/LevelUI/test", "wait 0.2");
		Assert.Equal("Play", Application.loadedLevelName);
		Assert.Equal(GameMode.stage, GameLogic.gameMode);
		Assert.Equal(1, GameLogic.levelID);
		Assert.Equal("1", GameRun.Text("Play/levelManager/gameLevel/levelNum"));
		// The level as saved: the new metal box in column 1.
		UIEntityGroup column = GameRun.All<UIEntityGroup>("Play/levelManager/entityRoot").Single(g => g.xIndex == 1);
		Assert.Equal(BoxType.metal, column.GetEntityEntry(0).entityInfo.boxType);
	}
}
