/*
 * Checks small GameData rules and which touches make a grounded player jump.
 */
using Xunit;

public class Rules : Play
{
	[Fact]
	public void ClearAllStringKeepsOnlyTheDigits()
	{
		Assert.Equal("120345", GameData.instance.clearAllString("Best : 12,03 [4]-5 kong!"));
	}

	[Fact]
	public void ConsumablesAddAndSpend()
	{
		GameData.instance.addConsumableItem("Magnet", 3);
		GameData.instance.consumeConsumableItem("Magnet", 1);
		Assert.Equal(2, GameData.instance.getConsumableItem("Magnet"));
	}

	[Theory]
	[InlineData("swipe left", true)]
	[InlineData("swipe up", false)]
	[InlineData("swipe down", false)]
	[InlineData("tap", true)]
	public void OnTheGroundOnlyASwipeLeftOrATapJumps(string touch, bool jumps)
	{
		// Ten frames in, the player stands on the ground, so only the touch decides.
		Run("press start", "frames 10");
		Assert.Equal(jumps, Run(touch).Contains("sound jump"));
	}
}
