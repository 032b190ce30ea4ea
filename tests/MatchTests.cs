using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MatchTests
{
    [Fact]
    public void FloorAndWallsHaveTheChosenSize()
    {
        Play.Start();
        for (int i = 0; i < 10; i++)
        {
            Play.Do("DecreaseArena");
        }
        Play.Do("StartSinglePlayer");
        Transform[] pieces = GameObject.Find("FloorGenerator").transform.Cast<Transform>().ToArray();
        Assert.Equal(31 * 31, pieces.Count(t => t.name.EndsWith("Tile(Clone)")));
        Assert.Equal(4 * 31 + 4, pieces.Count(t => t.name.StartsWith("Wall")));
        Assert.Equal(new Vector3(16, 16, 0), pieces.First(t => t.name == "WallTR(Clone)").position);
    }

    [Fact]
    public void SummonersSpawnEachWithItsOwnLookAndColour()
    {
        Play.Start();
        Play.Do("StartSinglePlayer");
        Sorcerer[] sorcerers = Object.FindObjectsOfType<Sorcerer>();
        Assert.Single(sorcerers, s => s.gameObject.tag == "Player");
        Assert.Equal(7, Play.Enemies.Length);
        Assert.Equal(8, sorcerers.Select(s => s.sorcererMaterial.GetColor("_HighlightColor").ToString()).Distinct().Count());
        Assert.Equal(8, sorcerers.Select(s => s.GetComponent<SpriteRenderer>().sprite.name).Distinct().Count());
    }

    [Fact]
    public void PlayerWalksWithTheKeysAndStaysInTheArena()
    {
        Sorcerer player = Play.Match();
        SpriteRenderer sprite = player.GetComponent<SpriteRenderer>();
        Play.Do("hold D 30");
        Assert.Equal(1.5f, player.transform.position.x, 2);
        Assert.Equal("Right", player.GetComponent<SpriteAnimationController>().CurrentAnimation());
        string frame = sprite.sprite.name;
        Play.Do("hold D 5");
        Assert.NotEqual(frame, sprite.sprite.name);
        Play.Do("hold A S 1200");
        Assert.Equal(new Vector3(-25, -25, 0), player.transform.position);
        Assert.Equal(-1, player.transform.localScale.x);
    }

    [Fact]
    public void ManaAndHealthRegenerateAndTheHudShowsThem()
    {
        Sorcerer player = Play.Match();
        player.Damage(5);
        Play.Summon("Warrior");
        Assert.InRange(player.CurrentMana, 7, 7.1f);
        Play.Do("wait 30");
        Assert.Equal(7.1f, player.CurrentHealth, 1);
        Assert.Equal("8", GameObject.Find("ManaText").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(71, GameObject.Find("HealthBar").GetComponent<Image>().rectTransform.rect.height, 0);
        Assert.InRange(GameObject.Find("ManaBar").GetComponent<Image>().rectTransform.rect.height, 80, 81);
        Play.Do("wait 150");
        Assert.Equal(10, player.CurrentHealth);
        Assert.Equal(10, player.CurrentMana);

        GameObject prefab = Play.Get<GameObject>(GameStarter.Instance, "SorcererPrefab");
        GameObject ownBar = new GameObject("OwnBar");
        ownBar.transform.parent = prefab.transform;
        ownBar.AddComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50);
        Play.Set(prefab.GetComponent<Sorcerer>(), "HealthBar", ownBar.AddComponent<Image>());
        GameStarter.Instance.AddSummoner();
        Play.Do("wait 1");
        UnitManager.livingSorcerers.Last().Damage(5);
        Play.Do("wait 1");
        Assert.InRange(Play.Get<Image>(UnitManager.livingSorcerers.Last(), "HealthBar").rectTransform.rect.height, 25, 26);
    }

    [Fact]
    public void SummoningSpendsManaAndWaitsForTheCooldown()
    {
        Sorcerer player = Play.Match();
        Play.Do("hold Alpha1 10");
        Assert.Single(player.summonedUnits);
        Assert.IsType<Warrior>(player.summonedUnits[0]);
        Assert.Equal(7.3f, player.CurrentMana, 1);
        Assert.True(GameObject.Find("Cooldown").GetComponent<Image>().enabled);
        Play.Do("wait 30", "hold Keypad1 Keypad2 1", "wait 1");
        Assert.Equal(new[] { "Warrior", "Warrior", "Archer" }, player.summonedUnits.Select(u => u.GetType().Name));
        Assert.False(player.CanUseAbility(0));
    }

    [Fact]
    public void UpgradesAreOfferedPickedDroppedAndBanked()
    {
        Sorcerer player = Play.Match();
        Assert.Contains("Upgrades on offer: E ", Host.Screen());
        int offered = player.upgradesAvailable[0];
        Play.Do("hold E 1");
        Assert.Equal(offered, player.abilityIndices[2]);
        Assert.Equal(3, GameObject.Find("UnitButtons").transform.childCount);
        Assert.DoesNotContain("Upgrades on offer", Host.Screen());

        Object.Instantiate(Play.Get<GameObject>(player, "itemDrop"), player.transform.position, Quaternion.identity);
        Play.Do("wait 2");
        Assert.Equal(20, player.MaxMana);
        Assert.Equal(1, GameData.UpgradesCollected);
        Assert.Contains("Upgrades on offer", Host.Screen());
        Play.Do("hold X 1");
        Assert.DoesNotContain("Upgrades on offer", Host.Screen());
        Assert.Equal(-1, player.abilityIndices[3]);
    }

    [Theory]
    [InlineData("Warrior")]
    [InlineData("Swarmer")]
    [InlineData("Hiver")]
    [InlineData("Berserker")]
    [InlineData("Archer")]
    [InlineData("Sniper")]
    [InlineData("Tower")]
    [InlineData("Boomer")]
    [InlineData("Archer", 9)]
    public void AttackersHurtTheEnemySummoner(string kind, float distance = 3)
    {
        Play.Match();
        Sorcerer enemy = Play.Enemies[0];
        enemy.transform.position = new Vector3(distance, 0, 0);
        Play.Summon(kind);
        Play.Do("wait 120");
        Assert.True(enemy.CurrentHealth < enemy.MaxHealth);
    }

    [Fact]
    public void ShielderStandsBetweenItsOwnerAndTheEnemy()
    {
        Play.Match();
        Sorcerer enemy = Play.Enemies[0];
        enemy.transform.position = new Vector3(6, 0, 0);
        Unit shielder = Play.Summon("Shielder");
        Play.Do("wait 90");
        Assert.InRange(shielder.transform.position.x, 2, 6);
        Assert.Equal(enemy.MaxHealth, enemy.CurrentHealth);
        enemy.transform.position = new Vector3(20, 0, 0);
        Play.Do("wait 150");
        Assert.InRange(shielder.transform.position.x, 0, 3.1f);
    }

    [Fact]
    public void MortarLobsABombAtTheEnemy()
    {
        Sorcerer player = Play.Match();
        Play.Enemies[0].transform.position = new Vector3(4, 3, 0);
        Play.Summon("Mortar");
        Play.Do("wait 89");
        Assert.Null(Object.FindObjectOfType<Bomb>());
        Play.Do("wait 2");
        Bomb bomb = Object.FindObjectOfType<Bomb>();
        Assert.Equal(new Vector3(4, 3, 0), bomb.transform.position);
        Assert.Equal(player, bomb.owner);
    }

    [Fact]
    public void AiSummonersMoveSummonAndPickUpgrades()
    {
        Play.Match(still: false, seed: 3);
        Sorcerer enemy = Play.Enemies[0];
        Vector3 start = enemy.transform.position;
        Play.Do("wait 150");
        Assert.NotEqual(start, enemy.transform.position);
        Assert.NotEmpty(enemy.summonedUnits);
        Assert.True(enemy.abilityIndices[2] >= 0);
    }

    [Fact]
    public void AFallenSummonerDropsAnUpgradeAndTakesItsUnits()
    {
        Play.Match(3);
        Sorcerer enemy = Play.Enemies[0];
        Unit warrior = Play.Spawn<Warrior>(enemy, 5, 5);
        Vector3 fell = enemy.transform.position;
        enemy.Damage(6);
        enemy.Damage(6);
        enemy.Damage(6);
        Play.Do("wait 1");
        Assert.True(enemy == null && warrior == null);
        GameObject drop = Assert.Single(GameObject.FindGameObjectsWithTag("Upgrade"));
        Assert.Equal(fell, drop.transform.position);
        Assert.Equal(2, GameData.SummonersRemaining);
        Assert.Equal(2, UnitManager.livingSorcerers.Count);
    }

    [Fact]
    public void CameraFollowsAndTheLoseAndWinPanelsShow()
    {
        Play.Match();
        Transform camera = GameObject.Find("Main Camera").transform;
        Play.Do("hold W 60", "wait 60");
        Assert.InRange(camera.position.y, 0.5f, 3);
        Assert.Equal(-10, camera.position.z);
        Play.Enemies[0].Damage(100);
        Play.Do("wait 140");
        Assert.DoesNotContain("WinPanel", Host.Screen());
        Play.Do("wait 12");
        Assert.Contains("Panels: WinPanel", Host.Screen());
        Assert.Contains("WinText: Upgrades: 0", Host.Screen());

        Play.Match();
        Play.Player.Damage(100);
        Play.Do("wait 160");
        Assert.Contains("Panels: LosePanel", Host.Screen());
    }

    [Fact]
    public void ReturnToMenuLeavesTheMatch()
    {
        Play.Match();
        Play.Player.Damage(100);
        Play.Do("wait 160", "ReturnToMenu");
        Assert.Equal("MenuScene", SceneManager.activeSceneName);
        Assert.Contains("Panels: MenuPanel", Host.Screen());
        Assert.Single(Object.FindObjectsOfType<AudioManager>());
        Assert.Single(Object.FindObjectsOfType<NetManager>());
        Play.Do("StartSinglePlayer");
        Assert.Equal(2, UnitManager.livingSorcerers.Count);
    }

    [Fact]
    public void MusicPlaysAndSoundsGoWhenSpent()
    {
        Sorcerer player = Play.Match();
        Play.Do("wait 30");
        Assert.Contains(AudioManager.Instance.musicSources, m => m.sound.name == "Song1" && m.source.isPlaying);
        for (int i = 1; i <= 6; i++)
        {
            AudioManager.Instance.musicFiles.Add(new Sound { name = "Layer" + i, clip = new AudioClip { name = "Layer" + i, length = 60 } });
        }
        AudioManager.Instance.musicIndex = 1;
        Play.Do("wait 1");
        Assert.Equal(new[] { "Layer4", "Layer5", "Layer6" }, AudioManager.Instance.musicSources.Select(m => m.source.clip.name));
        Assert.All(AudioManager.Instance.musicSources, m => Assert.True(m.source.isPlaying));
        Unit warrior = Play.Summon("Warrior");
        Assert.Equal("WarriorSpawn", warrior.GetComponent<AudioSource>().clip.name);
        player.Damage(1);
        Assert.Single(AudioManager.Instance.soundSources, s => s.sound.name == "PlayerDamage");
        warrior.Die();
        Play.Do("wait 1");
        Assert.Single(Object.FindObjectsOfType<AudioExpire>());
        Play.Do("wait 16");
        Assert.Empty(AudioManager.Instance.soundSources);
        Assert.Empty(Object.FindObjectsOfType<AudioExpire>());
    }

    [Fact]
    public void ExplosionsAnimateInAChainAndGoAfterTheirTime()
    {
        Play.Match();
        Sorcerer enemy = Play.Enemies[0];
        enemy.transform.position = new Vector3(1.5f, 0, 0);
        Play.Summon("Boomer");
        while (Object.FindObjectOfType<EffectRemover>() == null)
        {
            Play.Do("wait 1");
        }
        SpriteAnimationController effect = Object.FindObjectOfType<EffectRemover>().GetComponent<SpriteAnimationController>();
        effect.Animations[1].NextAnimation = "Smoke";
        Play.Do("wait 1");
        Assert.Equal("Explode", effect.CurrentAnimation());
        Play.Do("wait 14");
        Assert.Equal("Smoke", effect.CurrentAnimation());
        Play.Do("wait 10");
        Assert.Equal("Smoke0", effect.GetComponent<SpriteRenderer>().sprite.name);
        Play.Do("wait 6");
        Assert.True(effect == null);
    }
}
