/*
 * Checks game rules without loading a scene by building objects directly and calling the game's
 * managers, curves, paths and price methods. Most tests call EngineHost.Reset first, before
 * reaching singletons through their get property. A shared helper builds bare LevelBase objects
 * carrying the credits and mine counts a test needs. Some tests then set saved prefs or run
 * frames, and assert on the notifications and values that come back.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on that need no scene, through the game's own classes.</summary>
public class ScriptRuleTests
{
    /// <summary>
    /// Names the GameObject after the scene, gives it a fresh AbilitiesAmount and adds one mine
    /// info per count, so Level(A01, 30, 10, 5) yields 30 credits and mines of 10 and 5.
    /// </summary>
    static LevelBase Level(SceneName scene, int credits = 0, params int[] mines)
    {
        var level = new GameObject(scene.ToString()).AddComponent<LevelBase>();
        level.SceneName = scene;
        level.Credits = credits;
        level.Amount = new AbilitiesAmount();
        foreach (int count in mines)
            level.BalanceInfo.ArgelliumMines.Add(new LevelArgelliumMineInfo { Count = count });
        return level;
    }

    [Fact]
    public void ResourceManager_ClampsAtZeroNotifiesChangesAndCountsEnough()
    {
        EngineHost.Reset();
        ResourceManager resources = ResourceManager.get;
        // The assertions below expect Argellium to start at 15, the sum of the mine counts 10 and
        // 5.
        resources.Initialize(Level(SceneName.Level_A01, 30, 10, 5));
        var seen = new List<string>();
        // Registering the delegate reports the current amounts at once, which is why both entries
        // appear before any change.
        resources.AddResourceChangedDelegate(r => seen.Add(r.Type + "=" + r.CurrentAmount));
        Assert.Equal(new[] { "Credits=30", "Argellium=15" }, seen);
        // Adding zero credits must not notify. Removing 50 from 30 clamps at 0 rather than going
        // negative. Adding 5 Argellium reaches 20 while MaxAmount stays at the starting 15.
        resources.AddResourceAmount(ResourceType.Credits, 0);
        resources.RemoveResourceAmount(ResourceType.Credits, 50);
        resources.AddResourceAmount(ResourceType.Argellium, 5);
        Assert.Equal(new[] { "Credits=30", "Argellium=15", "Credits=0", "Argellium=20" }, seen);
        Assert.True(resources.IsEnoughResource(ResourceType.Credits, 0));
        Assert.False(resources.IsEnoughResource(ResourceType.Credits, 1));
        Assert.Equal(15, resources.GetResource(ResourceType.Argellium).MaxAmount);
    }

    [Fact]
    public void LevelCollector_NextLevelFollowsTheListAndEndsAtTheLast()
    {
        EngineHost.Reset();
        LevelCollector collector = LevelCollector.get;
        collector.levels = new List<LevelBase> { Level(SceneName.Level_A01), Level(SceneName.Level_A02), Level(SceneName.Level_A03) };
        Assert.Equal(SceneName.Level_A02, collector.GetNextLevel(SceneName.Level_A01).SceneName);
        // Both the last listed level and a scene missing from the list give null.
        Assert.Null(collector.GetNextLevel(SceneName.Level_A03));
        Assert.Null(collector.GetNextLevel(SceneName.Level_A09));
        Assert.Null(collector.GetLevelBySceneName(SceneName.Survival));
    }

    [Fact]
    public void AbilitiesManager_SpendsFreeBeforeBoughtAndSavesBought()
    {
        EngineHost.Reset();
        // One bought AirStrike is saved. The first Decrease leaves FreeAbilities at 0 and the
        // saved count at 1, so free stock is spent before bought. Two more Decreases bring bought
        // to 0 without going below.
        PlayerPrefs.SetInt("AirStrike", 1);
        LevelRuntimeBalance.get.levelBase = Level(SceneName.Level_A01);
        AbilitiesManager.LoadAbilities();
        AbilitiesManager.Decrease("AirStrike");
        Assert.Equal(0, AbilitiesManager.FreeAbilities.AirStrike);
        Assert.Equal(1, PlayerPrefs.GetInt("AirStrike"));
        AbilitiesManager.Decrease("AirStrike");
        AbilitiesManager.Decrease("AirStrike");
        Assert.Equal(0, AbilitiesManager.BoughtAbilities.AirStrike);
        // The pack saves 3 AirStrike and 2 OrbitalStrike to prefs, and LoadAbilities reads the 3
        // back.
        AbilitiesManager.Add(new AbilitiesPack(3, 0, 0, 2));
        Assert.Equal(3, PlayerPrefs.GetInt("AirStrike"));
        Assert.Equal(2, PlayerPrefs.GetInt("OrbitalStrike"));
        AbilitiesManager.LoadAbilities();
        Assert.Equal(3, AbilitiesManager.BoughtAbilities.AirStrike);
    }

    [Fact]
    public void Curves_RunThroughTheirEnds()
    {
        var a = new Vector3(0, 0, 0);
        var b = new Vector3(4, 0, 0);
        var c = new Vector3(4, 0, 4);
        var d = new Vector3(8, 0, 4);
        // The spline runs from its second point at 0 to its fourth at 1.
        var spline = new CRSpline(a, b, c, d, a);
        Assert.True(spline.Interp(0f) == b);
        Assert.True(spline.Interp(1f) == d);
        // Arguments are start, end, control. At t=0.5 the weights are 0.25, 0.5 and 0.25: 0.25·a +
        // 0.5·b + 0.25·c = (2,0,0) + (1,0,1) = (3,0,1).
        var quad = new QuadBez(a, c, b);
        Assert.True(quad.Interp(0.5f) == new Vector3(3, 0, 1));
        Assert.True(quad.Velocity(0f) == 2f * (b - a));
        // Start a, end d, controls b and c, so the end velocity is 3·(d − c).
        var cubic = new CubicBez(a, d, b, c);
        Assert.True(cubic.Interp(0f) == a && cubic.Interp(1f) == d);
        Assert.True(cubic.Velocity(1f) == 3f * (d - c));
    }

    [Fact]
    public void Paths_AreEqualByEndsAndMeasureTheirLength()
    {
        // Equality compares only start and end and ignores the point list. The length sums
        // segments 3 + 4 = 7, and a single point gives 0.
        var p = new PathPoints(Vector3.zero, Vector3.one, new List<Vector3> { Vector3.zero, new Vector3(3, 0, 0), new Vector3(3, 4, 0) });
        Assert.True(p.Equals(new PathPoints(Vector3.zero, Vector3.one)));
        Assert.False(p.Equals(new PathPoints(Vector3.one, Vector3.zero)));
        Assert.Equal(7f, p.GetPathLength(), 4);
        Assert.Equal(0f, new PathPoints(Vector3.zero, Vector3.one, new List<Vector3> { Vector3.zero }).GetPathLength());

        EngineHost.Reset();
        var curve = new GameObject("curve").AddComponent<CurvePath>();
        curve.transform.position = new Vector3(5, 5, 0);
        curve.begin = new GameObject("begin").transform;
        curve.end = new GameObject("end").transform;
        curve.end.position = new Vector3(10, 0, 0);
        LevelPath levels = LevelPath.get;
        // Begin sits at the origin, end at (10,0,0) and the curve object at (5,5,0). This gives 21
        // points, or 20 steps, that hit both ends exactly.
        List<Vector3> air = levels.CalculateAirPath(curve);
        Assert.Equal(21, air.Count);
        Assert.True(air[0] == Vector3.zero && air[20] == new Vector3(10, 0, 0));
        levels.AddCachedAirPath(curve);
        // The cached path is found by its ends and returned as the same list. Unknown ends give
        // null, while GetPath falls back to a two-point list.
        Assert.Same(levels.GetAirPath(Vector3.zero, new Vector3(10, 0, 0)), levels.cachedAirPaths[0].path);
        Assert.Null(levels.GetAirPath(Vector3.zero, Vector3.one));
        Assert.Equal(2, levels.GetPath(Vector3.zero, Vector3.one).Count);
    }

    [Fact]
    public void GunPrices_SellForSeventyPercentAndUpgradeAtTheNextGunsCost()
    {
        var host = new GameHost(false);
        GunCollector.get.guns = host.Prefabs.Guns;
        GunBase gun = host.Prefabs.Guns[0];
        // The first gun sells for 35 and upgrades for 60. At cost 15, seventy percent is 10.5,
        // which becomes 10. Guns[1] is expected to report 0 as its upgrade price.
        Assert.Equal(35, gun.GetSellPrice());
        Assert.Equal(60, gun.GetUpgradePrice());
        gun.cost = 15;
        Assert.Equal(10, gun.GetSellPrice());
        Assert.Equal(0, host.Prefabs.Guns[1].GetUpgradePrice());
    }

    [Fact]
    public void CooldownManager_CountsDownToZeroThenAllowsTheAbilityAgain()
    {
        EngineHost.Reset();
        var left = new List<float>();
        // A 1-second cooldown blocks only SniperShot. Over 1.5 s of frames the callback gets the
        // time left, starting just under 1 and ending at exactly 0, which is reported once.
        CooldownManager.get.AddAbility(AbilityName.SniperShot, 1f, t => left.Add(t));
        Assert.False(CooldownManager.get.CanAddAbility(AbilityName.SniperShot));
        Assert.True(CooldownManager.get.CanAddAbility(AbilityName.AirStrike));
        EngineHost.Run(1.5f);
        Assert.Equal(0f, left[left.Count - 1]);
        Assert.True(left[0] < 1f && left[0] > 0.9f);
        Assert.Single(left, 0f);
        Assert.True(CooldownManager.get.CanAddAbility(AbilityName.SniperShot));
    }
}
