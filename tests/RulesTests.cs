using UnityEngine;
using Xunit;

// The rules the menu jobs rest on: localized texts, loyalty stars, distances on the ground.
public class RulesTests
{
    public RulesTests()
    {
        World.Fresh();
    }

    // A known key gives its English text; an unknown one the "[ERROR KEY" text the stadium cards fall back on.
    [Fact]
    public void LocalizedTextOrErrorKey()
    {
        LocalizationService texts = MonoSingleton<LocalizationService>.Instance;
        Assert.Equal("Four Player Tournament", texts.GetTextByKey("WAR_FOURPLAYERTOURNAMENT"));
        Assert.StartsWith("[ERROR KEY", texts.GetTextByKey("WAR_NO_SUCH_STADIUM"));
    }

    // Levels 1-5 show 1-5 silver stars, 6-10 show 1-5 gold stars.
    [Theory]
    [InlineData(0, "Silver", 0)]
    [InlineData(5, "Silver", 5)]
    [InlineData(6, "Gold", 1)]
    [InlineData(10, "Gold", 5)]
    public void StarTypeAndCountOfALevel(int level, string type, int count)
    {
        Assert.Equal(type, Utility.GetPlayerStarType(level));
        Assert.Equal(count, Utility.GetPlayerStarCount(level));
    }

    [Fact]
    public void GroundDistanceLeavesOutTheHeight()
    {
        Assert.Equal(5f, Utility.GetDistance2D(new Vector3(0, 7, 0), new Vector3(3, -2, 4)));
    }
}
