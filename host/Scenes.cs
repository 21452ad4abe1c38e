// The scenes, built as code in build order: ProjectEntry (the logo and the objects kept across
// loads), MainMenu, Campaign, and one level layout used by Level_A01 ... Level_A17 and Survival,
// each with its own LevelBase data.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Host.Build;

namespace Host
{
    static class Scenes
    {
        /// <summary>
        /// Adds a builder for each scene by name. Fixed scenes come first, then one scene per entry
        /// in prefabs.Levels, named by that level's SceneName. Each builder is a parameterless
        /// lambda, so Campaign and Level get their arguments through the closure.
        /// </summary>
        public static void Register(Prefabs prefabs)
        {
            SceneManager.AddScene("ProjectEntry", ProjectEntry);
            SceneManager.AddScene("MainMenu", MainMenu);
            SceneManager.AddScene("Campaign", () => Campaign(prefabs));
            foreach (LevelBase level in prefabs.Levels)
            {
                // Each lambda captures its own copy of the loop item, so every level scene is
                // built with its own LevelBase, not the last one in the list.
                LevelBase current = level;
                SceneManager.AddScene(level.SceneName.ToString(), () => Level(prefabs, current));
            }
        }

        /// <summary>ScreenChanger, AudioManager and MobileController, kept across loads; a scene
        /// played on its own gets them too.</summary>
        static void Persistent()
        {
            // Every scene builder calls this. Once a ScreenChanger object is found in the scene,
            // it returns early, so the kept objects are never duplicated when a scene loads. The
            // lookup is by name, so the name given to Add below has to stay the same as this
            // string.
            if (GameObject.Find("ScreenChanger") != null)
                return;
            var changer = Add<ScreenChanger>("ScreenChanger");
            changer.FaderSprite = Panel("FaderSprite", changer.transform);
            changer.LoadingScreen = Panel("LoadingScreen", changer.transform).gameObject;
            Label("Text", changer.LoadingScreen.transform, "Loading...");
            // The spinner turns to -360 degrees on Z in 1 second and loops, which makes one full
            // turn per second.
            var spinner = Add<TweenZRotatation>("Spinner", changer.LoadingScreen.transform);
            spinner.to = new Vector3(0f, 0f, -360f);
            spinner.duration = 1f;
            spinner.Loop = true;
            // The two default fadings share 0.3 and 0.3 and differ only in their third value, 0
            // here and 1 for trans-scene fading.
            changer.DefaultSceneFading = new ScreenChanger.FadingData(0.3f, 0.3f, 0f);
            changer.DefaultTransSceneFading = new ScreenChanger.FadingData(0.3f, 0.3f, 1f);

            var audio = Add<AudioManager>("AudioManager");
            audio.MenuMusic = Clip("MenuMusic", 90f);
            audio.LevelMusic = Clip("LevelMusic", 120f);

            var mobile = Add<MobileController>("MobileController");
            mobile.InterstitialId = "interstitial-unit";
            mobile.RateUrl = "market://details?id=game";
            // The field name gives this as a 60-second minimum between interstitials.
            mobile.MinTimeBetweenInterstitial = 60f;
        }

        /// <summary>
        /// This is the first scene in build order. It creates the kept objects and then the logo
        /// entry that moves on to MainMenu. The three logo times add up to 0.5 + 1 + 0.5 = 2
        /// seconds.
        /// </summary>
        static void ProjectEntry()
        {
            Persistent();
            var entry = Add<ProjectEntry>("ProjectEntry");
            entry.MainMenuScene = SceneName.MainMenu;
            entry.FadeInLogoTime = 0.5f;
            entry.ShowLogoTime = 1f;
            entry.FadeOutLogoTime = 0.5f;
            Label("Logo", Panel("PanelLogo", null).transform, "Logo");
        }

        /// <summary>
        /// Public so other builders can reuse it. MainMenu places one inside its root.
        /// </summary>
        public static SettingsPanel SettingsPanel(string name, Transform parent)
        {
            var settings = Panel(name, parent).gameObject.AddComponent<SettingsPanel>();
            Label("Title", settings.transform, "Settings");
            settings.OKButton = Button("ButtonSettingsOK", settings.transform);
            settings.CancelButton = Button("ButtonSettingsCancel", settings.transform);
            // The slider handler is passed by name as a string, together with the settings object.
            // Renaming that handler therefore needs this string changed too, and the compiler will
            // not flag it.
            settings.MusicSlider = Slider("SliderMusic", settings.transform, settings.gameObject, "OnMusicSliderChange");
            settings.SoundSlider = Slider("SliderSound", settings.transform, settings.gameObject, "OnSoundSliderChange");
            return settings;
        }

        static void MainMenu()
        {
            Persistent();
            // All menu parts are children of this root panel. The interface camera is added last,
            // on the same root.
            GameObject root = Panel("MainMenu", null).gameObject;
            var menu = root.AddComponent<MainMenu>();
            menu.CampaignButton = Button("ButtonCampaign", root.transform);
            menu.SurvivalButton = Button("ButtonSurvival", root.transform);
            menu.SettingsButton = Button("ButtonSettings", root.transform);
            menu.ExitButton = Button("ButtonExit", root.transform);
            menu.RateUsButton = Button("ButtonRateUs", root.transform);
            menu.SettingsPanel = SettingsPanel("PanelSettings", root.transform);
            menu.CampaignScene = SceneName.Campaign;
            menu.SurvivalScene = SceneName.Survival;
            InterfaceCamera(root);
        }

        static void Collector(Prefabs prefabs)
        {
            // The list constructor copies prefabs.Levels, so changes to the collector's list leave
            // the prefab list as it was. Both Campaign and every Level scene call this.
            Add<LevelCollector>("LevelCollector").levels = new List<LevelBase>(prefabs.Levels);
        }

        static void Campaign(Prefabs prefabs)
        {
            Persistent();
            Collector(prefabs);
            GameObject root = Panel("Campaign", null).gameObject;
            root.AddComponent<UIRoot>();
            var menu = root.AddComponent<CampaignMenu>();
            Transform t = root.transform;
            menu.LevelButtonsRoot = Obj("LevelButtons", t).transform;
            // Only Campaign-type levels get a slot, named after their scene, for example
            // Slot_Level_A01. Survival gets none.
            foreach (LevelBase level in prefabs.Levels)
                if (level.Type == LevelType.Campaign)
                    Obj("Slot_" + level.SceneName, menu.LevelButtonsRoot).AddComponent<ButtonContent>().SceneName = level.SceneName;
            menu.LevelEnabledPrefab = prefabs.LevelEnabled;
            menu.LevelDisabledPrefab = prefabs.LevelDisabled;
            menu.LevelCompletedPrefab = prefabs.LevelCompleted;
            menu.BannerEnabled = true;
            // The banner is keyed by the plain string "Level_A05", so it must match the text of
            // that SceneName value.
            menu.BannerSceneName = "Level_A05";
            menu.Banner = Panel("Banner", t);
            Label("Text", menu.Banner.transform, "Get the full version");
            menu.BannerBuyButton = Button("ButtonBannerBuy", menu.Banner.transform);
            menu.BannerCloseButton = Button("ButtonBannerClose", menu.Banner.transform);
            menu.FullVersionUri = "market://details?id=game.full";
            menu.ButtonBuyFull = Button("ButtonBuyFull", t);
            menu.AllEnableButton = Button("ButtonAllEnable", t);
            menu.AllDisableButton = Button("ButtonAllDisable", t);
            menu.CancelButton = Button("ButtonBack", t);
            menu.MainMenuScene = SceneName.MainMenu;
            // The popup is a plain object, not a component. It is filled in first and then handed
            // to the menu.
            var popup = new CampaignMenu.LevelPopupMenu();
            popup.Root = Panel("LevelPopup", t).gameObject;
            popup.PlayButton = Button("ButtonPopupPlay", popup.Root.transform);
            popup.PlayButtonLabel = Label("PlayLabel", popup.PlayButton.transform);
            popup.CloseButton = Button("ButtonPopupClose", popup.Root.transform);
            popup.LevelSprite = Sprite("LevelSprite", popup.Root.transform);
            popup.LevelTitle = Label("LevelTitle", popup.Root.transform);
            menu.levelPopupMenu = popup;
            InterfaceCamera(root);
        }

        /// <summary>
        /// Six platform spots, mirrored across x = 0: (-12, 5) and (12, 5), (-6, -1) and (6, -1),
        /// and (0, 3) and (0, -3) on the centre line.
        /// </summary>
        static readonly Vector3[] PlatformPositions =
        {
            new Vector3(-12f, 0f, 5f), new Vector3(-6f, 0f, -1f), new Vector3(6f, 0f, -1f),
            new Vector3(12f, 0f, 5f), new Vector3(0f, 0f, 3f), new Vector3(0f, 0f, -3f),
        };

        /// <summary>
        /// One layout shared by every level scene. Only the LevelEntry name, its Guid and the
        /// balance data differ from level to level. The creep collector holds only Chinch and Fly.
        /// </summary>
        static void Level(Prefabs prefabs, LevelBase level)
        {
            Persistent();
            var entry = Add<LevelEntry>(level.SceneName.ToString());
            entry.LevelGuid = level.Guid;
            entry.UILevelPrefab = prefabs.UILevel;

            Collector(prefabs);
            Add<GunCollector>("GunCollector").guns = new List<GunBase>(prefabs.Guns);
            Add<AbilityCollector>("AbilityCollector").abilities = new List<AbilitiesBase>(prefabs.Abilities);
            Add<CreepCollector>("CreepCollector").creeps = new List<CreepBase> { prefabs.Chinch, prefabs.Fly };
            Add<GunSpriteManager>("GunSpriteManager");
            Add<AdminRangeCooler>("Coolers");

            // Ground creeps go from x = -22 through the resource at the origin to x = 22. The air
            // points sit 3 to 4 units up, at z = -8 and z = 0.
            Transform spawn = Obj("Spawn_01", null, new Vector3(-22f, 0f, 6f)).transform;
            Transform resource = Obj("Resource_01", null, Vector3.zero).transform;
            Transform goal = Obj("Goal_01", null, new Vector3(22f, 0f, 6f)).transform;
            Transform spawnAir = Obj("SpawnAir_01", null, new Vector3(-22f, 4f, -8f)).transform;
            Transform resourceAir = Obj("ResourceAir_01", null, new Vector3(0f, 3f, 0f)).transform;
            Transform goalAir = Obj("GoalAir_01", null, new Vector3(22f, 4f, -8f)).transform;

            var mine = Add<ArgelliumMine>("ArgelliumMine_01");
            mine.MineName = ArgelliumMineName.ArgelliumMine_01;
            mine.ResourceTarget = resource;
            mine.ArgelliumPrefab = prefabs.Argellium;

            var path = Add<LevelPath>("LevelPath");
            // Two air curves, in to the air resource and out to the air goal. Their control points
            // mirror each other at x = -10 and x = 10, both 7 units up.
            path.AddCachedAirPath(Curve("AirRoute_In", spawnAir, resourceAir, new Vector3(-10f, 7f, -10f)));
            path.AddCachedAirPath(Curve("AirRoute_Out", resourceAir, goalAir, new Vector3(10f, 7f, -10f)));

            var waves = Add<LevelWaves>("Waves");
            waves.waves = level.BalanceInfo.CreepWaves;
            // A ground or air spawn target is added only when the level's balance lists at least
            // one target of that kind. A level with no air targets gets no air route in its waves.
            // Both kinds share the one mine.
            if (level.BalanceInfo.GroundTargets.Count > 0)
                waves.spawnTargets.Add(new SpawnTarget { spawn = spawn, resource = resource, goal = goal, argelliumMine = mine });
            if (level.BalanceInfo.AirTargets.Count > 0)
                waves.spawnAirTargets.Add(new SpawnTarget { spawn = spawnAir, resource = resourceAir, goal = goalAir, argelliumMine = mine });

            // The fixed "0" prefix gives Platform_01 through Platform_06. It keeps names two
            // digits long only while there are at most nine positions.
            for (int i = 0; i < PlatformPositions.Length; i++)
                Platform("Platform_0" + (i + 1), PlatformPositions[i]);

            GameObject rig = Obj("CameraRig");
            var control = rig.AddComponent<CameraControl>();
            rig.AddComponent<InputContext>();
            GameObject cam = Obj("MainCamera", rig.transform, new Vector3(0f, 20f, -14f));
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            // LookAt runs after the camera is placed, so it aims at the rig's position. Clicks the
            // WorldInputManager does not handle fall through to the rig.
            cam.transform.LookAt(rig.transform);
            cam.AddComponent<WorldInputManager>().fallThrough = rig;
            control.CameraTransform = cam.transform;
            // The bottom position, at (0, 9, -6), is lower and nearer than the camera's start at
            // (0, 20, -14).
            control.BottomCameraPosition = Obj("BottomCameraPosition", rig.transform, new Vector3(0f, 9f, -6f)).transform;

            GameObject arrows = Obj("ArrowHolder");
            // Each of the three arrow objects gets its own ArrowPulsation.
            foreach (string arrow in new[] { "ArrowBase", "ArrowRoad", "ArrowTurret2" })
                Obj(arrow, arrows.transform).AddComponent<ArrowPulsation>();
        }

        static CurvePath Curve(string name, Transform begin, Transform end, Vector3 control)
        {
            // The curve's own transform becomes its control point. Moving the CurvePath object
            // therefore moves the bend of the route.
            var curve = Add<CurvePath>(name, null, control);
            curve.begin = begin;
            curve.end = end;
            curve.control = curve.transform;
            return curve;
        }

        static void Platform(string name, Vector3 position)
        {
            // Each platform has a 2 by 1 by 2 box collider and four empty children with fixed
            // names. Only the animation child gets the 0.5-second "opening" clip. PlatformGround
            // is added after all the children exist.
            GameObject go = Obj(name, null, position);
            go.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 2f);
            Obj("_UnfixedTransform", go.transform);
            Obj("_OpenFixedTransform", go.transform);
            Obj("_OpenTowerTransform", go.transform);
            Anim(Obj("_AnimationTransform", go.transform), "opening", 0.5f);
            go.AddComponent<PlatformGround>();
        }
    }
}
