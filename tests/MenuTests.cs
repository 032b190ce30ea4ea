using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void NextTileChoosesTheFloorThenRandomAgain()
    {
        Play.Start();
        Play.Do("NextTile", "NextTile");
        Assert.Equal("Grass", GameObject.Find("TileImage").GetComponent<Image>().sprite.name);
        Play.Do("StartSinglePlayer");
        Assert.All(GameObject.Find("FloorGenerator").transform.Cast<Transform>().Where(t => t.name.Contains("Tile")),
            t => Assert.Equal("GrassTile(Clone)", t.name));
        Play.Start();
        Play.Do("NextTile", "NextTile", "NextTile", "NextTile");
        Assert.Null(GameData.SelectedTile);
        Assert.Equal("QuestionMark", GameObject.Find("TileImage").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void NextSpriteChoosesThePlayersLook()
    {
        Play.Start();
        Play.Do("NextSprite", "NextSprite", "NextSprite");
        Assert.Equal("P3", GameObject.Find("SummonerImage").GetComponent<Image>().sprite.name);
        Play.Do("StartSinglePlayer");
        Assert.Equal("P3Down0", Play.Player.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void NextKeysetSwitchesToZqsd()
    {
        Play.Start();
        Play.Do("NextKeyset");
        Assert.Contains("Keyset: [ZQSD]", Host.Screen());
        Play.Do("StartSinglePlayer", "hold Z Q 30");
        Assert.Equal(new Vector3(-1.06f, 1.06f, 0).ToString(), Play.Player.transform.position.ToString());
        Play.Do("hold W A 30");
        Assert.Equal(new Vector3(-1.06f, 1.06f, 0).ToString(), Play.Player.transform.position.ToString());
    }

    [Fact]
    public void SummonersStayBetween2And8AndHumansFollow()
    {
        Play.Start();
        Play.Do("IncreaseSummoners");
        Assert.Equal(8, GameData.SummonersInGame);
        for (int i = 0; i < 8; i++)
        {
            Play.Do("DecreaseSummoners");
        }
        Assert.Equal(2, GameData.SummonersInGame);
        Assert.Equal(2, GameData.HumansInGame);
        Assert.Contains("SummonerCount: 2", Host.Screen());
    }

    [Fact]
    public void ArenaSizeStaysBetween30And70()
    {
        Play.Start();
        for (int i = 0; i < 12; i++)
        {
            Play.Do("IncreaseArena");
        }
        Assert.Equal(70, GameData.ArenaSize);
        for (int i = 0; i < 22; i++)
        {
            Play.Do("DecreaseArena");
        }
        Assert.Equal(30, GameData.ArenaSize);
        Assert.Contains("ArenaSize: 30", Host.Screen());
    }

    [Fact]
    public void HumansStayBetween2AndTheSummoners()
    {
        Play.Start();
        Play.Do("GoOnline", "HostGame", "DecreaseSummoners", "IncreaseHumans");
        Assert.Equal(7, GameData.HumansInGame);
        for (int i = 0; i < 7; i++)
        {
            Play.Do("DecreaseHumans");
        }
        Assert.Equal(2, GameData.HumansInGame);
        Play.Do("IncreaseHumans");
        Assert.Contains("HostedHumanCount: 3", Host.Screen());
    }

    [Fact]
    public void StartSinglePlayerStartsAMatch()
    {
        Play.Start();
        Play.Do("StartSinglePlayer");
        Assert.Equal("GameScene", SceneManager.activeSceneName);
        Assert.False(GameData.endlessMode);
        Assert.Equal(8, UnitManager.livingSorcerers.Count);
    }

    [Fact]
    public void StartEndlessBringsANewSummonerForEachDeath()
    {
        Play.Match(3, endless: true);
        Play.Player.GiveUpgrade();
        Play.Enemies[0].Damage(100);
        Host.Frames(2);
        Assert.True(GameData.endlessMode);
        Assert.Equal(3, UnitManager.livingSorcerers.Count);
        Assert.Equal(20, UnitManager.livingSorcerers.Last().MaxMana);
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        Play.Start();
        Play.Do("Quit");
        Assert.True(Application.hasQuit);
    }
}
