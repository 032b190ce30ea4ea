using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void ArenaSizeStaysBetween30And70()
    {
        Play.Start();
        for (int i = 0; i < 12; i++)
        {
            Host.Execute("IncreaseArena");
        }
        Assert.Equal(70, GameData.ArenaSize);
        Assert.Contains("ArenaSize: 70", Host.Screen());
    }
}
