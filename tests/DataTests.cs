using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The data the scripts load.</summary>
public class DataTests
{
	[Fact]
	public void TheTutorialLoadsWithItsGuidesAndTheFlagColumnAfterIt()
	{
		GameRun.Start("Main", "127.0.0.1:1");
		GameRun.Do("click Main/menu/start", "click Main/modeSelector/stageMode", "wait 0.2");
		Assert.Equal(0, GameLogic.levelID);
		List<UIEntityGroup> groups = GameRun.All<UIEntityGroup>("Play/levelManager/entityRoot");
		Dictionary<int, UIEntityGroup> byX = groups.ToDictionary(g => g.xIndex);
		// 21 columns, a wall on the left, and the three end columns with the flag on the middle one.
		Assert.Equal(Enumerable.Range(-1, 25), byX.Keys.OrderBy(x => x));
		Assert.Equal(EntityGroupType.wall, byX[-1].groupType);
		Assert.Equal(PropType.flag, byX[22].GetEntityEntry(2).entityInfo.propType);
		List<int> guides = new List<int>();
		foreach (UIEntityGroup g in groups.OrderBy(g => g.xIndex))
			for (int y = 0; y < 10; y++)
			{
				UIEntityEntry e = g.GetEntityEntry(y);
				if (e != null && e.entityInfo.entityType == EntityType.guide) guides.Add(e.entityInfo.guideID);
			}
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, guides);
	}
}
