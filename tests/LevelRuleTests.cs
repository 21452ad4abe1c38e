/*
 * Checks the single rules the job tests rest on, mostly by building the situation directly rather
 * than playing up to it. Many tests open a level with Play.Level, call Arena.StopWaves and place
 * their own creeps with Arena.Creep. Its arguments give flying, position and, when passed, hit
 * points, with 100 otherwise, as the BioGun check implies. Tests then call game methods such as
 * Hit, StealArgellium or OnWinButtonClick and assert after a short wait. Arena.Targets exposes a
 * gun's target slots. Other tests reach state outside play: PlayerPrefs seeded in a setup action,
 * a level's ability amounts in the host prefabs, a private static field set by reflection, and
 * touches fed frame by frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on, in a level or on the map.</summary>
public class LevelRuleTests
{
    [Fact]
    public void ArgelliumMine_GivesUpToWhatACreepCanStillCarryAndTakesUnitsBack()
    {
        // The mine returns how many units it hands over. A carrier already holding 1 gets 1 more,
        // then 0 once it holds 2. A creep with argelliumCount raised to 100 gets 15, the rest of a
        // 16-unit stock (1 + 15). That leaves 0 for the next creep.
        var play = Play.Level("Level_A02");
        Arena.StopWaves();
        var mine = Play.One<ArgelliumMine>();
        CreepBase carrier = Arena.Creep(play, false, Vector3.zero);
        carrier.StealArgellium(1);
        Assert.Equal(1, mine.StealArgellium(carrier));
        carrier.StealArgellium(1);
        Assert.Equal(0, mine.StealArgellium(carrier));
        CreepBase greedy = Arena.Creep(play, false, Vector3.zero);
        greedy.argelliumCount = 100;
        Assert.Equal(15, mine.StealArgellium(greedy));
        Assert.Equal(0, mine.StealArgellium(Arena.Creep(play, false, Vector3.zero)));
        // After a second the greedy creep holds its units as children. Handing one back through
        // RevertArgellium lets the mine give exactly one to a fresh creep.
        play.Do("wait 1");
        mine.RevertArgellium(greedy.GetComponentInChildren<Argellium>());
        Assert.Equal(1, mine.StealArgellium(Arena.Creep(play, false, Vector3.zero)));
    }

    [Fact]
    public void BafEffect_HitsEveryRateForItsTimeThenRemovesItself()
    {
        var play = Play.Level("Level_A02");
        Arena.StopWaves();
        CreepBase creep = Arena.Creep(play, false, new Vector3(20, 0, -8), 10f);
        // With 10 hit points, Damage 2 every 0.5 seconds for 1 second lands twice: 10 − 2 − 2 = 6
        // after 1.2 seconds. The Burn child and the BafEffect component must both be gone by then.
        creep.gameObject.AddComponent<BafEffect>().CreateBafEffect(new BafEffect.Baf { EffectName = "Burn", Damage = 2f, DamageRate = 0.5f, EffetcTime = 1f });
        Assert.NotNull(creep.transform.Find("Burn"));
        play.Do("wait 1.2");
        Assert.Equal(6f, creep.hp);
        Assert.Null(creep.transform.Find("Burn"));
        Assert.Null(creep.GetComponent<BafEffect>());
    }

    [Fact]
    public void Creep_HitAgainInTheFrameItDiesPaysItsBountyOnce()
    {
        var play = Play.Level("Level_A02");
        Arena.StopWaves();
        CreepBase creep = Arena.Creep(play, false, new Vector3(20, 0, -8), 10f);
        // CreepsAlive is set to 2 so that a single decrement reads 1. The first hit of 10 kills
        // the creep, and the second hit in the same frame must neither pay the bounty again nor
        // count a second death.
        LevelRuntimeBalance.get.CreepsAlive = 2;
        int credits = Play.Credits;
        creep.Hit(10f);
        creep.Hit(5f);
        play.Do("wait 0.1");
        Assert.Equal(credits + creep.bounty, Play.Credits);
        Assert.Equal(1, LevelRuntimeBalance.get.CreepsAlive);
    }

    [Fact]
    public void Argellium_AFlyingCreepTakesAUnitWalkingHome()
    {
        var play = Play.Level("Level_A02");
        Arena.StopWaves();
        Vector3 at = new Vector3(8, 0, 0);
        CreepBase carrier = Arena.Creep(play, false, at);
        carrier.argelliumCount = 1;
        // The carrier takes exactly what the mine returns, here one unit. The flyer is placed
        // under Waves before the carrier dies. It must then hold that same unit as a child, with
        // no exception logged.
        carrier.StealArgellium(Play.One<ArgelliumMine>().StealArgellium(carrier));
        play.Do("wait 1");
        var unit = carrier.GetComponentInChildren<Argellium>();
        CreepBase flyer = Arena.Creep(play, true, at);
        flyer.transform.parent = Play.Find("Waves").transform;
        carrier.Hit(1000f);
        play.Do("wait 1");
        Assert.Equal(1, flyer.stealedArgellium);
        Assert.Same(flyer.transform, unit.transform.parent);
        Assert.False(Play.Logged("Exception"));
    }

    [Fact]
    public void GunTargeting_KindsCarriersFirstFreeSlotAndLeavingTarget()
    {
        var play = Play.Level("Level_A17");
        Arena.StopWaves();
        play.Do("drag 0_MachineGun Platform_01", "drag 1_FlameThrower Platform_04", "wait 1.5");
        // A flyer just above the flamethrower leaves the flamethrower's first slot empty, while
        // the machine gun takes the walker. A creep carrying argellium then takes the first slot
        // over the walker. Once moved far out of range, the first slot goes back to the walker.
        GunBase mg = Play.Platform("Platform_01").Gun, flame = Play.Platform("Platform_04").Gun;
        Vector3 near = mg.transform.position + new Vector3(0, 0, -2);
        Arena.Creep(play, true, flame.transform.position + Vector3.up * 2);
        CreepBase walker = Arena.Creep(play, false, near);
        play.Do("wait 0.1");
        Assert.Null(Arena.Targets(flame)[0]);
        Assert.Same(walker, Arena.Targets(mg)[0]);
        CreepBase carrier = Arena.Creep(play, false, near + Vector3.right);
        carrier.StealArgellium(1);
        play.Do("wait 0.1");
        Assert.Same(carrier, Arena.Targets(mg)[0]);
        carrier.transform.position = new Vector3(20, 0, -9);
        play.Do("wait 0.1");
        Assert.Same(walker, Arena.Targets(mg)[0]);
    }

    [Fact]
    public void BioGun_HitsEveryCreepInItsSplash()
    {
        var play = Play.Level("Level_A17");
        Arena.StopWaves();
        play.Do("drag 2_BioGun Platform_01", "wait 1.5");
        var bio = (BioGun)Play.Platform("Platform_01").Gun;
        // With the projectile's Bio.Damage set to 0, all three creeps, half a unit apart, must
        // still drop below 100 hit points within three seconds.
        bio.Bio.Damage = 0f;
        Vector3 at = bio.transform.position + new Vector3(0, 0, -2);
        CreepBase[] creeps = { Arena.Creep(play, false, at), Arena.Creep(play, false, at + Vector3.right * 0.5f), Arena.Creep(play, false, at + Vector3.left * 0.5f) };
        play.Do("wait 3");
        Assert.All(creeps, c => Assert.True(c.hp < 100f));
    }

    [Fact]
    public void FlameThrower_FiresOnlyOnceItFacesTheTarget()
    {
        var play = Play.Level("Level_A17");
        Arena.StopWaves();
        play.Do("drag 1_FlameThrower Platform_01", "wait 1.5");
        GunBase flame = Play.Platform("Platform_01").Gun;
        ParticleEmitter nozzle = flame.GetComponentInChildren<ParticleEmitter>();
        // With a million hit points the creep outlives the check. Just after the flamethrower
        // takes it as a target, no flame_start sound may exist yet. The nozzle must then start
        // emitting within two seconds.
        CreepBase creep = Arena.Creep(play, false, flame.transform.position + new Vector3(0, 0, -2), 1e6f);
        Assert.True(play.Until(() => Arena.Targets(flame)[0] == creep, 1));
        Assert.DoesNotContain(Object.FindObjectsOfType<SoundGroupVariation>(), sound => sound.name == "flame_start(Clone)");
        Assert.True(play.Until(() => nozzle.emit, 2));
    }

    [Theory]
    [InlineData("0_MachineGun")]
    [InlineData("2_BioGun")]
    [InlineData("3_Laser")]
    public void Guns_AnActionBegunAgainAfterItsEndStillFires(string button)
    {
        var play = Play.Level("Level_A17");
        Arena.StopWaves();
        play.Do("drag " + button + " Platform_01", "wait 1.5");
        GunBase gun = Play.Platform("Platform_01").Gun;
        // Ending and then beginning the gun action on a ready gun must leave it firing. The creep
        // losing hit points within two seconds shows this for each class listed.
        gun.OnEndGunAction();
        gun.OnBeginGunAction();
        CreepBase creep = Arena.Creep(play, false, gun.transform.position + new Vector3(0, 0, -2), 1e6f);
        play.Do("wait 2");
        Assert.True(creep.hp < 1e6f);
        Assert.Equal(0, EngineHost.ExceptionCount);
    }

    [Fact]
    public void WorldInput_HoverAndAFingerHeldStillPressesOnce()
    {
        var play = Play.Level("Level_A02");
        Arena.StopWaves();
        // Heard's Said list is expected to hold the callbacks the platform received as text, such
        // as OnHover True.
        Heard platform = Play.Find("Platform_01").AddComponent<Heard>();
        play.Do("tap Platform_01");
        Assert.Contains("OnHover True", platform.Said);
        platform.Said.Clear();
        // WorldToScreenPoint returns a Vector3, and assigning it to a Vector2 drops z through the
        // implicit conversion.
        Vector2 at = Camera.main.WorldToScreenPoint(platform.transform.position);
        // Each phase is set and then one frame is run. Began, Stationary, Stationary, Ended must
        // give exactly one press and one release, so a held finger does not press again.
        foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Stationary, TouchPhase.Stationary, TouchPhase.Ended })
        {
            EngineHost.SetTouches(new[] { new Touch { fingerId = 0, position = at, phase = phase } });
            EngineHost.Frame();
        }
        EngineHost.SetTouches(null);
        Assert.Equal(new[] { "OnWorldPress True", "OnWorldPress False" }, platform.Said);
    }

    [Fact]
    public void WinWaitsForTheLastWaveAndLoseComesAtZeroArgellium()
    {
        var play = Play.Level("Level_A02");
        // Each poll kills every creep present and reports whether the win panel shows. No win
        // within 20 means later waves are still due. A win within 30 more shows the level ends
        // after the last wave.
        System.Func<bool> killAll = () =>
        {
            foreach (CreepBase creep in Play.Creeps)
                creep.Hit(1000f);
            return Play.Shown("PanelLevelWin");
        };
        Assert.False(play.Until(killAll, 20));
        Assert.True(play.Until(killAll, 30));

        play = Play.Level("Level_A02");
        // From Level_A02's 16 units, removing 15 leaves 1 and no lose panel. Removing the last one
        // must show PanelLevelLose.
        ResourceManager.get.RemoveResourceAmount(ResourceType.Argellium, 15);
        play.Do("wait 1.5");
        Assert.False(Play.Shown("PanelLevelLose"));
        ResourceManager.get.RemoveResourceAmount(ResourceType.Argellium, 1);
        play.Do("wait 1.5");
        Assert.True(Play.Shown("PanelLevelLose"));
    }

    [Fact]
    public void Unlock_OpensOnlyADisabledNextLevelAndLevel01IsAlwaysOpen()
    {
        // A01 is saved as disabled yet shown as enabled. A02, unset, is shown as disabled. The
        // out-of-range value 7 for A04 is shown as -.
        var play = new Play("Campaign", () =>
        {
            PlayerPrefs.SetInt("Level_A01_LevelStatus", (int)LevelStatus.Disabled);
            PlayerPrefs.SetInt("Level_A03_LevelStatus", (int)LevelStatus.Completed);
            PlayerPrefs.SetInt("Level_A04_LevelStatus", 7);
        });
        Assert.Contains("Level_A01=LevelEnabled, Level_A02=LevelDisabled, Level_A03=LevelCompleted, Level_A04=-", play.Do("state"));
        play.Do("click Slot_Level_A03");
        Assert.Equal("Replay", Play.Find("PlayLabel").GetComponent<UILabel>().text);
        play.Do("click ButtonPopupClose", "click Slot_Level_A01", "click ButtonPopupPlay", "wait 1");
        play.AnswerNotices();
        // Calling OnWinButtonClick directly wins the level without playing it.
        GUIManager.Get().OnWinButtonClick(null);
        play.Do("wait 1.5");
        // Winning A01 saves the next level as ReadyToGo, not Enabled.
        Assert.Equal((int)LevelStatus.ReadyToGo, PlayerPrefs.GetInt("Level_A02_LevelStatus"));
        play.Do("load Level_A02");
        play.AnswerNotices();
        GUIManager.Get().OnWinButtonClick(null);
        play.Do("wait 1.5");
        // Winning A02 must leave the already completed A03 as Completed rather than reopening it.
        Assert.Equal((int)LevelStatus.Completed, PlayerPrefs.GetInt("Level_A03_LevelStatus"));
    }

    [Fact]
    public void Guns_AReleaseOffAPlatformOrAnUnaffordableGunChargesNothing()
    {
        var play = Play.Level("Level_A02");
        Arena.StopWaves();
        // Releasing a gun over the mine, or on its own button, must charge nothing and build
        // nothing, so credits stay at the level's 140.
        play.Do("drag 0_MachineGun ArgelliumMine_01", "press 0_MachineGun", "release 0_MachineGun", "wait 0.5");
        Assert.Equal(140, Play.Credits);
        Assert.Empty(Object.FindObjectsOfType<MachineGun>());
        play.Do("drag 0_MachineGun Platform_01", "drag 0_MachineGun Platform_02");
        // Two builds leave 140 − 50 − 50 = 40. The third drag is refused, with the command output
        // saying the button takes no touch, and the platform stays empty.
        Assert.Equal(40, Play.Credits);
        Assert.Contains("takes no touch", play.Do("drag 0_MachineGun Platform_03"));
        Assert.True(Play.Platform("Platform_03").isEmpty);
    }

    [Fact]
    public void Upgrade_UnaffordableShowsRedAndChargesNothingUntilCreditsRise()
    {
        var play = Play.Level("Level_A02");
        Arena.StopWaves();
        // With 40 credits, the 60 upgrade price shows in red. Adding 20 to reach 60 clears the red
        // without waiting a frame.
        play.Do("drag 0_MachineGun Platform_01", "drag 0_MachineGun Platform_02", "wait 1.5", "tap Platform_01");
        UILabel price = Play.Find("UpgradeLabel").GetComponent<UILabel>();
        Assert.Contains("[ff0000]60", price.text);
        ResourceManager.get.AddResourceAmount(ResourceType.Credits, 20);
        Assert.DoesNotContain("[ff0000]", price.text);
        ResourceManager.get.RemoveResourceAmount(ResourceType.Credits, 20);
        // Back at 40, the upgrade charges nothing, shows the red not-enough message, and the gun
        // keeps its first-level name.
        play.Do("click ButtonUpgrade");
        Assert.Equal(40, Play.Credits);
        Assert.Equal("[ff0000]Not enough credits", Play.Find("MessageLabel").GetComponent<UILabel>().text);
        play.Do("wait 2");
        Assert.Equal("MachineGun(Clone)", Play.Platform("Platform_01").Gun.name);
    }

    [Fact]
    public void Ability_ReleasedOnItsButtonCastsNothing()
    {
        var play = Play.Level("Level_A02");
        // Pressing and releasing on the ability's own button casts nothing and leaves no aim
        // object. The one free AirStrike charge stays unspent.
        play.Do("press AirStrike", "release AirStrike", "wait 0.5");
        Assert.Null(Play.Find("AirStrike(Clone)"));
        Assert.Null(Play.Find("AbilityAim(Clone)"));
        Assert.Equal(1, AbilitiesManager.FreeAbilities.AirStrike);
    }

    [Fact]
    public void Ability_WithNoChargesStartsDisabled()
    {
        var play = new Play();
        // Levels[1], which the test pairs with Level_A02, has its ElectricStorm amount set to 0
        // before the load. That button starts disabled while AirStrike stays enabled.
        play.Host.Prefabs.Levels[1].Amount.ElectricStorm = 0;
        play.Do("load Level_A02");
        play.AnswerNotices();
        Assert.False(Play.Find("ElectricStorm").GetComponent<BoxCollider>().enabled);
        Assert.True(Play.Find("AirStrike").GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void Shop_PaidPurchaseAddsSavesAndEnablesTheAbilities()
    {
        // The private static flag is set by reflection to act as a paid purchase. The finally
        // block clears it because a static field outlives the test.
        var paid = typeof(AndroidInAppPurchaseManager).GetField("paid", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        var play = Play.Level("Level_A02");
        play.Do("drag AirStrike Platform_05", "wait 0.5");
        Assert.False(Play.Find("AirStrike").GetComponent<BoxCollider>().enabled);
        paid.SetValue(null, true);
        try
        {
            play.Do("click ButtonShop", "wait 0.5", "click ButtonBuy_3");
        }
        finally
        {
            paid.SetValue(null, false);
        }
        // A paid ButtonBuy_3 saves 3 of each ability and re-enables the AirStrike button that the
        // earlier cast had disabled. Its amount label shows 3, and no shop message appears.
        Assert.Equal(3, PlayerPrefs.GetInt("AirStrike"));
        Assert.Equal(3, PlayerPrefs.GetInt("ElectricStorm"));
        Assert.True(Play.Find("AirStrike").GetComponent<BoxCollider>().enabled);
        Assert.Equal("3", Play.Find("Amount_AirStrike").GetComponent<UILabel>().text);
        Assert.False(Play.Shown("ShopMessage"));
    }

    [Fact]
    public void Notices_ShowOnceAndTheGameStartsPausedAfterThem()
    {
        var play = new Play();
        // On the first load the new-ability notice shows. After OK, timeScale is 1 half a second
        // later but near zero a second after that, with ButtonPlay present.
        play.Do("load Level_A02", "wait 0.5");
        Assert.True(Play.Shown("PanelNewAbility"));
        play.Do("click ButtonAbilityOk", "wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        play.Do("wait 1");
        Assert.True(Time.timeScale < 0.01f);
        Assert.NotNull(Play.Find("ButtonPlay"));
        // A second load shows no notice and keeps timeScale at 1.
        play.Do("load Level_A02", "wait 2");
        Assert.Null(Play.Find("PanelNewAbility"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Interstitial_WaitsItsMinimumInterval()
    {
        var play = new Play();
        // Three seconds in, the interstitial call logs no [Ad] line. Sixty seconds later, two
        // calls in a row log exactly one, so the interval also holds back the second call.
        play.Do("wait 3");
        MobileController.ShowInterstisial();
        Assert.False(Play.Logged("[Ad]"));
        play.Do("wait 60");
        MobileController.ShowInterstisial();
        MobileController.ShowInterstisial();
        Assert.Single(EngineHost.Log, l => l.StartsWith("[Ad]"));
    }

    [Fact]
    public void Camera_StaysInsideItsLimits()
    {
        var play = Play.Level("Level_A02");
        // Four rounds of long left and downward drags must pin the rig at the limit's xMax in x
        // and yMin in z, the Rect's y axis standing for world z. Long right drags must stop the
        // yaw at 90 degrees.
        for (int i = 0; i < 4; i++)
            play.Do("mouse-drag 1200 300 80 300", "mouse-drag 640 100 640 700");
        play.Do("wait 2");
        var rig = Play.One<CameraControl>();
        Assert.Equal(rig.limitArea.xMax, rig.transform.position.x, 3);
        Assert.Equal(rig.limitArea.yMin, rig.transform.position.z, 3);
        for (int i = 0; i < 4; i++)
            play.Do("mouse-drag 100 300 1200 300 right");
        play.Do("wait 2");
        Assert.Equal(90f, rig.transform.eulerAngles.y, 1);
    }
}
