/*
 * Uses xUnit to check GameLogic's rules: the sign JudgePower gives for each pairing of hands, and
 * the clamping applied when HP and score are assigned.
 */
using Xunit;

/// <summary>The rules the play rests on.</summary>
public class RulesTests
{
	[Fact]
	public void HandsBeatTheirPreyAndDrawOtherwise()
	{
		// Rock beats scissor, paper beats rock, scissor beats paper.
		Assert.Equal(1, GameLogic.JudgePower(HandType.rock, HandType.scissor));
		Assert.Equal(1, GameLogic.JudgePower(HandType.paper, HandType.rock));
		Assert.Equal(1, GameLogic.JudgePower(HandType.scissor, HandType.paper));
		Assert.Equal(-1, GameLogic.JudgePower(HandType.scissor, HandType.rock));
		Assert.Equal(-1, GameLogic.JudgePower(HandType.rock, HandType.paper));
		Assert.Equal(-1, GameLogic.JudgePower(HandType.paper, HandType.scissor));
		foreach (HandType h in new[] { HandType.scissor, HandType.rock, HandType.paper })
		{
			Assert.Equal(0, GameLogic.JudgePower(h, h));
			Assert.Equal(0, GameLogic.JudgePower(h, HandType.none));
			Assert.Equal(0, GameLogic.JudgePower(HandType.none, h));
			// A hand against none, or against a value outside the named hands such as (HandType)4,
			// is scored as a draw.
			Assert.Equal(0, GameLogic.JudgePower(h, (HandType)4));
		}
	}

	[Fact]
	public void HpStaysInRangeAndScoreAtOrAboveZero()
	{
		// HP and score are static, so these assignments change shared GameLogic state.
		GameLogic.HP = GameLogic.maxHP + 500;
		Assert.Equal(GameLogic.maxHP, GameLogic.HP);
		GameLogic.HP = -20;
		Assert.Equal(0, GameLogic.HP);
		GameLogic.score = -5;
		Assert.Equal(0, GameLogic.score);
		// Score has no upper cap, so 123456 reads back unchanged.
		GameLogic.score = 123456;
		Assert.Equal(123456, GameLogic.score);
	}
}
