/*
 * Plays the game's player-facing jobs end to end. Each test opens a session with Play.Level or
 * with new Play, which can take a scene name and a setup action that seeds PlayerPrefs before the
 * scene reads them. It sends text commands such as click, drag, tap, slide, load and wait through
 * Do. It then asserts on the scene, shown panels, labels, credits, saved preferences,
 * Time.timeScale and the host's log and exception count. Until takes a condition and a bound and
 * returns whether the condition came true, for events whose timing the game decides. Sounding, the
 * only helper, looks for a playing sound copy at a given volume.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>One test a job of the design, played through the host's scenes and device commands.</summary>
public class JobTests
{
    [Fact]
    public void Job01_LogoLeadsToMainMenu()
    {
        // A Play with no scene name starts in ProjectEntry, and three seconds of waiting must
        // carry it into MainMenu without a single exception counted by the host.
        var play = new Play();
        Assert.Equal("ProjectEntry", play.Scene);
        play.Do("wait 3");
        Assert.Equal("MainMenu", play.Scene);
        Assert.Equal(0, EngineHost.ExceptionCount);
    }

    [Fact]
    public void Job02_MainMenuButtons()
    {
        var play = new Play("MainMenu");
        // The settings panel is checked after half a second. Rate Us is judged only by a [Dialog]
        // line in the host log, written without any wait.
        play.Do("click ButtonSettings", "wait 0.5");
        Assert.True(Play.Shown("PanelSettings"));
        play.Do("click ButtonSettingsOK", "click ButtonRateUs");
        Assert.True(Play.Logged("[Dialog] Rate Us"));
        play.Do("click ButtonSurvival", "wait 2");
        Assert.Equal("Survival", play.Scene);
        // Each load MainMenu returns to the menu because the click before it left for another
        // scene. The exit button is judged by the host's Quit flag, not by a scene change.
        play.Do("load MainMenu", "click ButtonCampaign", "wait 2");
        Assert.Equal("Campaign", play.Scene);
        play.Do("load MainMenu", "click ButtonExit");
        Assert.True(play.Host.Quit);
    }

    [Fact]
    public void Job03_SettingsSlidersSaveTheVolumes()
    {
        var play = new Play("MainMenu");
        play.Do("click ButtonSettings", "slide SliderMusic 0.3", "slide SliderSound 0.6");
        // The third argument of Assert.Equal is a count of decimal places, so the saved volumes
        // are matched to three decimals.
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("Music_Volume"), 3);
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("Sound_Volume"), 3);
        // The music player's volume follows the music slider at 0.3, not the sound slider at 0.6.
        Assert.Equal(0.3f, Play.One<AudioManager>().audio.volume, 3);
    }

    [Fact]
    public void Job04_CampaignMap()
    {
        // The setup action runs before the map is built. A01 is left unset yet is expected as
        // enabled, and A04, also unset, as disabled.
        var play = new Play("Campaign", () =>
        {
            PlayerPrefs.SetInt("Level_A02_LevelStatus", (int)LevelStatus.Completed);
            PlayerPrefs.SetInt("Level_A03_LevelStatus", (int)LevelStatus.Enabled);
            PlayerPrefs.SetInt("Level_A05_LevelStatus", (int)LevelStatus.Enabled);
        });
        string map = play.Do("state");
        Assert.Contains("Level_A01=LevelEnabled, Level_A02=LevelCompleted, Level_A03=LevelEnabled, Level_A04=LevelDisabled", map);
        // Pressing Play on the disabled A04 slot must leave the game on the map a second later.
        play.Do("click Slot_Level_A04", "click ButtonPopupPlay", "wait 1");
        Assert.Equal("Campaign", play.Scene);
        // The banner's buy button is judged only by an [OpenURL] line in the host log.
        play.Do("click ButtonBannerBuy");
        Assert.True(Play.Logged("[OpenURL]"));
        play.Do("click Slot_Level_A03");
        // An enabled level offers Play. The unlock rule test shows a completed one offering
        // Replay.
        Assert.Equal("Play", Play.Find("PlayLabel").GetComponent<UILabel>().text);
        play.Do("click ButtonPopupPlay", "wait 3");
        Assert.Equal("Level_A03", play.Scene);
    }

    [Fact]
    public void Job05_LevelStartShowsNoticesWhilePaused()
    {
        var play = new Play();
        // Level_A01 opens with the tutorial offer while timeScale is near zero. The notices then
        // come in a fixed order: tutorial, new weapon, new ability. Only after the last one does
        // timeScale return to exactly 1.
        play.Do("load Level_A01", "wait 2");
        Assert.True(Play.Shown("PanelTutorialOffer"));
        Assert.True(Time.timeScale < 0.01f);
        play.Do("click ButtonTutorialCancel");
        Assert.Equal("Machine gun", Play.Find("WeaponName").GetComponent<UILabel>().text);
        play.Do("click ButtonWeaponOk");
        Assert.Equal("Air strike", Play.Find("AbilityName").GetComponent<UILabel>().text);
        play.Do("click ButtonAbilityOk");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Job06_WavesSpawnAndTheCreepBarMoves()
    {
        var play = Play.Level("Level_A02");
        Transform bar = Play.Find("CreepBar").transform;
        // The creep bar has one child per entry in the level's wave list. The first child's local
        // x growing over four seconds shows the bar moving as wave 1 begins.
        Assert.Equal(LevelWaves.get.waves.Count, bar.childCount);
        float before = bar.GetChild(0).localPosition.x;
        play.Do("wait 4");
        Assert.Equal(1, LevelRuntimeBalance.get.CurrentWave);
        Assert.NotEmpty(Play.Creeps);
        Assert.True(bar.GetChild(0).localPosition.x > before);

        // A second Play.Level replaces the first session. Level_A05 must field a flying creep
        // within the bound, and LevelRuntimeBalance's live count must equal the creeps found in
        // the scene.
        play = Play.Level("Level_A05");
        Assert.True(play.Until(() => Play.Creeps.Any(c => c.flying), 30));
        Assert.Equal(Play.Creeps.Length, LevelRuntimeBalance.get.CreepsAlive);
    }

    [Fact]
    public void Job07_CreepsStealCarryOutAndDropArgellium()
    {
        var play = Play.Level("Level_A01");
        // The first creep to reach 2 stolen units is the carrier. Half a second later both units
        // hang under it as children.
        Assert.True(play.Until(() => Play.Creeps.Any(c => c.stealedArgellium == 2), 30));
        CreepBase carrier = Play.Creeps.First(c => c.stealedArgellium == 2);
        play.Do("wait 0.5");
        Argellium[] carried = carrier.GetComponentsInChildren<Argellium>();
        Assert.Equal(2, carried.Length);
        // A hit of 100 kills the carrier. The two units must still exist afterwards, because they
        // are dropped rather than destroyed with it.
        carrier.Hit(100);
        play.Do("wait 0.5");
        Assert.All(carried, unit => Assert.True(unit != null));
        // The Argellium stock must then fall below 16, the full stock the mine rule test finds,
        // within the bound, so units carried off are lost.
        Assert.True(play.Until(() => Play.Argellium < 16, 40));
    }

    [Fact]
    public void Job08_DraggingAGunOntoAPlatformBuildsIt()
    {
        var play = Play.Level("Level_A02");
        // A machine gun costs 50 credits. It must be ready and of the machine-gun kind 1.5 seconds
        // after the drag.
        int credits = Play.Credits;
        play.Do("drag 0_MachineGun Platform_01", "wait 1.5");
        Assert.Equal(credits - 50, Play.Credits);
        Assert.True(Play.Platform("Platform_01").Gun.isReady);
        Assert.Equal(GunName.Machine_Gun, Play.Platform("Platform_01").Gun.GunName);
    }

    /// <summary>
    /// Level_A17 serves as the arena for gun checks. Credits are read right after the drag, when
    /// the build price has already been taken. The release rule test shows this with 140 − 50 − 50
    /// = 40 and no wait. Any later rise therefore comes from a kill bounty.
    /// </summary>
    [Theory]
    [InlineData("0_MachineGun")]
    [InlineData("1_FlameThrower")]
    [InlineData("2_BioGun")]
    [InlineData("3_Laser")]
    [InlineData("4_MissileTurret")]
    [InlineData("5_Blaster")]
    public void Job09_EachGunClassKillsForBounty(string button)
    {
        var play = Play.Level("Level_A17");
        play.Do("drag " + button + " Platform_01");
        int credits = Play.Credits;
        Assert.True(play.Until(() => Play.Credits > credits, 30));
        Assert.Equal(0, EngineHost.ExceptionCount);
    }

    [Fact]
    public void Job10_UpgradeAndSell()
    {
        // The upgrade costs 60 at the click. Two seconds later the platform holds a MachineGun_2
        // instance in place of the first gun.
        var play = Play.Level("Level_A02");
        play.Do("drag 0_MachineGun Platform_01", "wait 1", "tap Platform_01");
        Assert.True(Play.Shown("PanelUpgrade"));
        int credits = Play.Credits;
        play.Do("click ButtonUpgrade");
        Assert.Equal(credits - 60, Play.Credits);
        play.Do("wait 2");
        Assert.Equal("MachineGun_2(Clone)", Play.Platform("Platform_01").Gun.name);
        play.Do("tap Platform_01");
        credits = Play.Credits;
        // Selling the upgraded gun returns 42 credits and leaves the platform empty.
        play.Do("click ButtonSell", "wait 2");
        Assert.Equal(credits + 42, Play.Credits);
        Assert.True(Play.Platform("Platform_01").isEmpty);
    }

    [Fact]
    public void Job11_AbilityCastUsesAChargeAndCoolsDown()
    {
        // Casting Air strike by dragging it onto a platform spends Level_A02's one free charge, so
        // its label reads 0. The button's collider is off while ReloadSprite exists, and the
        // sprite is gone 10.5 seconds later.
        var play = Play.Level("Level_A02");
        play.Do("drag AirStrike Platform_05");
        Assert.NotNull(Play.Find("AirStrike(Clone)"));
        Assert.Equal("0", Play.Find("PanelAbilities").transform.Find("AbilityButtons/AirStrike/Label").GetComponent<UILabel>().text);
        Assert.NotNull(Play.Find("ReloadSprite"));
        Assert.False(Play.Find("AirStrike").GetComponent<BoxCollider>().enabled);
        play.Do("wait 10.5");
        Assert.Null(Play.Find("ReloadSprite"));
    }

    [Fact]
    public void Job12_ShopAnswersNotPaid()
    {
        // Without a paid purchase, ButtonBuy_3 only shows ShopMessage and leaves the bought
        // AirStrike count at 0. After OK the shop panel is gone and timeScale is 1.
        var play = Play.Level("Level_A02");
        play.Do("click ButtonShop", "wait 0.5");
        Assert.True(Play.Shown("PanelShop"));
        play.Do("click ButtonBuy_3");
        Assert.True(Play.Shown("ShopMessage"));
        Assert.Equal(0, AbilitiesManager.BoughtAbilities.AirStrike);
        play.Do("click ButtonShopOK", "wait 0.5");
        Assert.Null(Play.Find("PanelShop"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Job13_PauseSpeedAndSurrender()
    {
        // Pause brings timeScale near zero, and Play followed by fast speed gives exactly 2.
        var play = Play.Level("Level_A02");
        play.Do("click ButtonPause");
        Assert.True(Time.timeScale < 0.01f);
        play.Do("click ButtonPlay", "click ButtonFastSpeed");
        Assert.Equal(2f, Time.timeScale);
        // Surrender shows PanelCrycraven. Retry reloads the same level back at wave 0, and Leave
        // returns to the campaign map.
        play.Do("wait 3", "click ButtonSurrender", "wait 0.5");
        Assert.True(Play.Shown("PanelCrycraven"));
        play.Do("click ButtonRetry", "wait 3");
        Assert.Equal("Level_A02", play.Scene);
        Assert.Equal(0, LevelRuntimeBalance.get.CurrentWave);
        play.Do("click ButtonSurrender", "wait 0.5", "click ButtonLeave", "wait 3");
        Assert.Equal("Campaign", play.Scene);
    }

    [Fact]
    public void Job14_WinSavesProgressAndOpensTheNextLevel()
    {
        var play = new Play("Campaign");
        // Won past 64 s of play, where a clock summed in single precision stops while paused.
        play.Do("wait 25", "click Slot_Level_A01", "click ButtonPopupPlay", "wait 3",
            "click ButtonTutorialCancel", "click ButtonWeaponOk", "click ButtonAbilityOk",
            "drag 0_MachineGun Platform_01", "drag 0_MachineGun Platform_02");
        // The win panel must appear within the bound once two machine guns guard the level. The
        // win saves Level_A01 as completed, and after OK the map lists Level_A02 as enabled.
        Assert.True(play.Until(() => Play.Shown("PanelLevelWin"), 80));
        Assert.Equal((int)LevelStatus.Completed, PlayerPrefs.GetInt("Level_A01_LevelStatus"));
        play.Do("click ButtonOK", "wait 3");
        Assert.Contains("Level_A02=LevelEnabled", play.Do("state"));
    }

    [Fact]
    public void Job15_CameraPansRotatesAndLowers()
    {
        var play = Play.Level("Level_A02");
        var rig = Play.One<CameraControl>().transform;
        Vector3 position = rig.position;
        // A 200-pixel left drag with no right flag must pan the rig more than one unit toward +x.
        // A 10-pixel right-button drag settles at a yaw of 30 degrees within two seconds. A
        // diagonal right drag then turns the rig again and lowers MainCamera's local y.
        play.Do("mouse-drag 640 300 440 300");
        Assert.True(rig.position.x > position.x + 1f);
        play.Do("mouse-drag 640 300 650 300 right", "wait 2");
        Assert.Equal(30f, rig.eulerAngles.y, 1);
        Vector3 height = Play.Find("MainCamera").transform.localPosition;
        play.Do("mouse-drag 640 300 700 400 right", "wait 1");
        Assert.NotEqual(0f, rig.eulerAngles.y);
        Assert.True(Play.Find("MainCamera").transform.localPosition.y < height.y);
    }

    [Fact]
    public void Job16_Level01TutorialSteps()
    {
        // Accepting the tutorial and the two notices gives Step 1 with no abilities panel.
        // Building gives 2, and 3 comes on its own within the bound. Tapping the platform gives 4,
        // and upgrading leads to 6 with the panel back. Casting Air strike gives 7. Step 5 is
        // passed without being checked.
        var play = new Play();
        play.Do("load Level_A01", "wait 2", "click ButtonTutorialOk", "click ButtonWeaponOk", "click ButtonAbilityOk", "wait 0.1");
        var tutorial = Play.Find("Level_A01").GetComponent<Tutorial>();
        Assert.Equal(1, tutorial.Step);
        Assert.Null(Play.Find("PanelAbilities"));
        play.Do("drag 0_MachineGun Platform_01", "wait 1");
        Assert.Equal(2, tutorial.Step);
        Assert.True(play.Until(() => tutorial.Step == 3, 60));
        play.Do("tap Platform_01");
        Assert.Equal(4, tutorial.Step);
        play.Do("click ButtonUpgrade");
        Assert.True(play.Until(() => tutorial.Step == 6, 30));
        Assert.NotNull(Play.Find("PanelAbilities"));
        play.Do("drag AirStrike Platform_05");
        Assert.Equal(7, tutorial.Step);
    }

    [Fact]
    public void Job16_MissileTutorialOnLevel11()
    {
        // On Level_A11 the missile message shows and the machine-gun button carries a block child.
        // Dragging that gun builds nothing. Building a missile turret saves MissileTutorial as 1
        // and hides the message, and the block is gone one short wait later.
        var play = Play.Level("Level_A11");
        Assert.True(Play.Shown("PanelMessageMissile"));
        Assert.NotNull(Play.Find("0_MachineGun").transform.Find("block"));
        play.Do("drag 0_MachineGun Platform_01");
        Assert.True(Play.Platform("Platform_01").isEmpty);
        play.Do("drag 4_MissileTurret Platform_01", "wait 1.5");
        Assert.Equal(1, PlayerPrefs.GetInt("MissileTutorial"));
        Assert.False(Play.Shown("PanelMessageMissile"));
        play.Do("wait 0.1");
        Assert.Null(Play.Find("0_MachineGun").transform.Find("block"));
    }

    [Fact]
    public void Job17_MusicFollowsTheScenesAndVolumesStay()
    {
        // Volumes seeded before start must reach the menu music as 0.25 and the click sound as
        // 0.5.
        var play = new Play("ProjectEntry", () =>
        {
            PlayerPrefs.SetFloat("Music_Volume", 0.25f);
            PlayerPrefs.SetFloat("Sound_Volume", 0.5f);
        });
        play.Do("wait 3");
        AudioSource music = Play.One<AudioManager>().audio;
        Assert.Equal("MenuMusic", music.clip.name);
        Assert.Equal(0.25f, music.volume, 3);
        play.Do("click ButtonCampaign");
        Assert.True(Sounding("clicks", 0.5f));
        play.Do("wait 2", "click Slot_Level_A01", "click ButtonPopupPlay", "wait 3");
        Assert.Equal("LevelMusic", music.clip.name);
        play.Do("click ButtonTutorialCancel", "click ButtonWeaponOk", "click ButtonAbilityOk", "click ButtonPause", "click ButtonPlay");
        // After a pause and resume, VolumeManager's gameVolume is expected to be 50.
        Assert.Equal(50, VolumeManager.get.gameVolume);

        play.Do("drag 0_MachineGun Platform_01", "wait 1.5");
        // A creep with a million hit points in front of the gun keeps the machine-gun loop
        // running. Each sound-slider change must then be heard on mg_loop within three seconds,
        // and pausing must bring that loop to volume 0.
        Arena.Creep(play, false, Play.Platform("Platform_01").transform.position + new Vector3(0, 0, -2), 1e6f);
        play.Do("click ButtonSettings", "slide SliderSound 0.2", "click ButtonSettingsOK");
        Assert.True(play.Until(() => Sounding("mg_loop", 0.2f), 3));
        play.Do("click ButtonSettings", "slide SliderSound 0.7", "click ButtonSettingsOK");
        Assert.True(play.Until(() => Sounding("mg_loop", 0.7f), 3));
        play.Do("click ButtonPause");
        Assert.True(Sounding("mg_loop", 0f));
    }

    /// <summary>
    /// Matches only instantiated copies, by the group name plus Unity's (Clone) suffix. A copy
    /// counts if it is playing at the given volume within 0.001.
    /// </summary>
    static bool Sounding(string group, float volume)
    {
        return Object.FindObjectsOfType<AudioObject>().Any(s => s.name == group + "(Clone)" && s.IsPlaying && Mathf.Abs(s.audio.volume - volume) < 0.001f);
    }

    [Fact]
    public void Job18_EffectsPlayAndClearThemselves()
    {
        // The first creep killed must leave CreepDeath debris with rigidbodies, at least one
        // moving toward negative x or z, and a CreepRemains object.
        var play = Play.Level("Level_A02");
        Assert.True(play.Until(() => Play.Creeps.Length > 0, 10));
        Play.Creeps[0].Hit(100);
        play.Do("wait 0.1");
        GameObject debris = Play.Find("CreepDeath(Clone)");
        Assert.NotNull(debris.GetComponentInChildren<Rigidbody>());
        Assert.Contains(debris.GetComponentsInChildren<Rigidbody>(), part => part.velocity.x < 0f || part.velocity.z < 0f);
        Assert.NotNull(Play.Find("CreepRemains(Clone)"));
        play.Do("drag AirStrike Platform_05");
        // The Air strike cast must start an explosion sound variation within two seconds. Three
        // seconds on, the debris must be gone.
        Assert.True(play.Until(() => Object.FindObjectsOfType<SoundGroupVariation>().Any(v => v.name == "explosion(Clone)"), 2));
        play.Do("wait 3");
        Assert.True(debris == null);
        // ArrowBase's local scale must change within 0.2 seconds, showing the arrow is animated.
        Transform arrow = Play.Find("ArrowBase").transform;
        Vector3 scale = arrow.localScale;
        play.Do("wait 0.2");
        Assert.NotEqual(scale, arrow.localScale);
    }
}
