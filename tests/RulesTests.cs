using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RulesTests
{
    [Fact]
    public void AnAbilityNeedsASlotItsCooldownAndTheMana()
    {
        Sorcerer player = Play.Match();
        Assert.False(player.CanUseAbility(2));
        player.abilityIndices[2] = Play.Kind("Tower");
        Assert.True(player.CanUseAbility(2));
        Play.Summon("Warrior");
        Assert.False(player.CanUseAbility(0));
        Assert.True(player.CanUseAbility(1));
        Assert.False(player.CanUseAbility(2));
    }

    [Fact]
    public void OffersAreDistinctAndAbilitiesStopAtTen()
    {
        Sorcerer player = Play.Match();
        for (int i = 0; i < 12; i++)
        {
            if (player.abilityIndices[9] < 0)
            {
                Assert.Equal(3, player.upgradesAvailable.Distinct().Count());
            }
            Play.Do("hold E 1");
            player.GiveUpgrade();
            Play.Do("wait 1");
        }
        Assert.All(player.abilityIndices, a => Assert.True(a >= 0));
        Assert.Equal(10, GameObject.Find("UnitButtons").transform.childCount);
        Assert.Equal("0", GameObject.Find("UnitButtons").transform.GetChild(9).GetChild(2).GetComponent<TextMeshProUGUI>().text);
        Assert.DoesNotContain("Upgrades on offer", Host.Screen());
    }

    [Fact]
    public void ClericHealsWoundedAlliesUpToTheirMaximum()
    {
        Sorcerer player = Play.Match();
        Play.Enemies[0].transform.position = new Vector3(20, 20, 0);
        Play.Spawn<Cleric>(player, 0, 0);
        Unit warrior = Play.Spawn<Warrior>(player, 1, 0);
        warrior.hitPoints = 3;
        Play.Do("wait 84");
        Assert.Equal(3, warrior.hitPoints);
        Play.Do("wait 8");
        Assert.Equal(4, warrior.hitPoints);
        Play.Do("wait 95");
        Assert.Equal(4, warrior.hitPoints);
    }

    [Fact]
    public void BloodmageSharesHealthAmongAlliesInRange()
    {
        Sorcerer player = Play.Match();
        Play.Enemies[0].transform.position = new Vector3(20, 20, 0);
        Unit bloodmage = Play.Spawn<Bloodmage>(player, 0, 0);
        Unit hurt = Play.Spawn<Warrior>(player, 1, 0);
        Unit whole = Play.Spawn<Warrior>(player, 0, 1);
        hurt.hitPoints = 1;
        Play.Do("wait 40");
        Assert.Equal(4 * 8 / 11f, hurt.hitPoints, 3);
        Assert.Equal(4 * 8 / 11f, whole.hitPoints, 3);
        Assert.Equal(3 * 8 / 11f, bloodmage.hitPoints, 3);
    }

    [Fact]
    public void BardBuffsAlliesInRangeUntilItDies()
    {
        Sorcerer player = Play.Match();
        Play.Enemies[0].transform.position = new Vector3(20, 20, 0);
        Unit bard = Play.Spawn<Bard>(player, 0, 0);
        Unit warrior = Play.Spawn<Warrior>(player, 1, 0);
        Play.Do("wait 40");
        Assert.Equal(1, warrior.damageBuff);
        bard.Die();
        Assert.Equal(0, warrior.damageBuff);
    }

    [Fact]
    public void BombHurtsOnlyEnemyUnitsInItsRadius()
    {
        Sorcerer player = Play.Match();
        Sorcerer enemy = Play.Enemies[0];
        enemy.transform.position = new Vector3(-20, -20, 0);
        Unit near = Play.Spawn<Mortar>(enemy, 5.5f, 5);
        Unit far = Play.Spawn<Mortar>(enemy, 8, 5);
        Unit own = Play.Spawn<Mortar>(player, 5, 5.5f);
        GameObject bomb = Object.Instantiate(Play.Get<GameObject>(own, "projectile"), new Vector3(5, 5, 0), Quaternion.identity);
        bomb.GetComponent<Bomb>().owner = player;
        Play.Do("wait 62");
        Assert.True(near == null);
        Assert.Equal(4, far.hitPoints);
        Assert.Equal(4, own.hitPoints);
        Assert.True(bomb == null);
    }

    [Fact]
    public void BoomerBlastHurtsEnemiesInRangeAndEndsIt()
    {
        Sorcerer player = Play.Match();
        Sorcerer enemy = Play.Enemies[0];
        enemy.transform.position = new Vector3(1.5f, 0, 0);
        Unit near = Play.Spawn<Mortar>(enemy, 2.5f, 0);
        Unit far = Play.Spawn<Mortar>(enemy, 6, 0);
        Unit own = Play.Spawn<Mortar>(player, 0, 1);
        Unit boomer = Play.Summon("Boomer");
        Play.Do("wait 30");
        Assert.True(boomer == null);
        Assert.Equal(6, enemy.CurrentHealth);
        Assert.Equal(0, near.hitPoints);
        Assert.True(near == null);
        Assert.Equal(4, far.hitPoints);
        Assert.Equal(4, own.hitPoints);
    }

    [Fact]
    public void UnitsAreFoundNearTheirPlaceInTheArena()
    {
        Sorcerer player = Play.Match();
        player.transform.position = new Vector3(25, 25, 0);
        Unit warrior = Play.Summon("Warrior");
        Assert.Contains(warrior, UnitManager.GetUnitsNearPoint(new Vector3(25, 25, 0), 1));
        Assert.DoesNotContain(warrior, UnitManager.GetUnitsNearPoint(new Vector3(-25, -25, 0), 1));
    }

    [Fact]
    public void BerserkerHitsHarderAndFasterWhenHurt()
    {
        Sorcerer player = Play.Match();
        Unit berserker = Play.Spawn<Berserker>(player, 0, 0);
        Assert.Equal(5, Play.Get<int>(berserker, "damage"));
        Assert.Equal(1, Play.Get<float>(berserker, "damageCooldown"));
        berserker.hitPoints = 3;
        Play.Do("wait 1");
        Assert.Equal(8, Play.Get<int>(berserker, "damage"));
        Assert.Equal(0.6f, Play.Get<float>(berserker, "damageCooldown"), 3);
    }

    [Theory]
    [InlineData("Spammer", new[] { 1, 6, 7 }, 7)]
    [InlineData("Fortress", new[] { 7, 5, 1 }, 1)]
    [InlineData("RandomFavorite", new[] { 3, 5, 8 }, 5)]
    [InlineData("Flex", new[] { 0, 2, 12 }, 12)]
    public void AiTacticsChooseTheirUpgrade(string tactic, int[] offers, int chosen)
    {
        Play.Match();
        Sorcerer enemy = Play.Enemies[0];
        CharacterController ai = Play.Get<CharacterController>(enemy, "characterController");
        Play.Set(ai, "aiType", tactic);
        Play.Set(ai, "favoriteIndex", 5);
        enemy.abilityIndices[2] = 0;
        enemy.upgradesAvailable = offers;
        ai.UpgradesAvailable = true;
        enemy.enabled = true;
        Play.Do("wait 1");
        Assert.Equal(chosen, enemy.abilityIndices[3]);
    }
}
