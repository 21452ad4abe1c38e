using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh game on the host, driven by its device commands as a player drives it.</summary>
class Play
{
    public readonly GameHost Host = new GameHost(false);

    /// <summary>Starts the player in the scene, with the saved prefs that prepare writes.</summary>
    public Play(string scene = "ProjectEntry", Action prepare = null)
    {
        if (prepare != null)
            prepare();
        Host.Start(scene);
    }

    /// <summary>A level started on its own with its starting notices answered.</summary>
    public static Play Level(string scene)
    {
        var play = new Play();
        play.Do("load " + scene);
        play.AnswerNotices();
        return play;
    }

    /// <summary>Answers the starting notices, then starts the game if they left it paused.</summary>
    public void AnswerNotices()
    {
        Play play = this;
        play.Do("wait 2");
        foreach (string button in new[] { "ButtonTutorialCancel", "ButtonWeaponOk", "ButtonAbilityOk" })
            if (GameObject.Find(button) != null)
                play.Do("click " + button);
        play.Do("wait 1.2");
        if (Time.timeScale < 0.01f)
            play.Do("click ButtonPlay");
    }

    public string Do(params string[] commands)
    {
        return string.Concat(commands.Select(c => Host.Run(c)));
    }

    public string Scene { get { return Application.loadedLevelName; } }

    public static GameObject Find(string name) { return GameObject.Find(name); }

    public static T One<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    public static int Credits { get { return One<ResourceManager>().GetResource(ResourceType.Credits).CurrentAmount; } }

    public static int Argellium { get { return One<ResourceManager>().GetResource(ResourceType.Argellium).CurrentAmount; } }

    public static PlatformGround Platform(string name) { return Find(name).GetComponent<PlatformGround>(); }

    public static bool Shown(string panel)
    {
        GameObject go = Find(panel);
        return go != null && go.GetComponent<UIPanel>().alpha > 0.01f;
    }

    public static bool Logged(string text) { return EngineHost.Log.Any(l => l.Contains(text)); }

    /// <summary>Runs until the condition holds, at most the given seconds of real time.</summary>
    public bool Until(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds; t += EngineHost.FrameStep)
        {
            if (condition())
                return true;
            EngineHost.Frame();
        }
        return condition();
    }

    public static CreepBase[] Creeps { get { return UnityEngine.Object.FindObjectsOfType<CreepBase>(); } }
}

/// <summary>Level set-ups for the rule tests: no more waves, and creeps put where a test needs them.</summary>
static class Arena
{
    public static void StopWaves()
    {
        LevelWaves.get.StopAllCoroutines();
        foreach (CreepBase creep in Play.Creeps)
            UnityEngine.Object.Destroy(creep.gameObject);
        EngineHost.Frame();
    }

    /// <summary>A creep standing still where it is put.</summary>
    public static CreepBase Creep(Play play, bool flying, Vector3 at, float hp = 100f)
    {
        CreepBase prefab = flying ? play.Host.Prefabs.Fly : play.Host.Prefabs.Chinch;
        var creep = (CreepBase)UnityEngine.Object.Instantiate(prefab, at, Quaternion.identity);
        creep.creepMotion.enabled = false;
        creep.hp = hp;
        return creep;
    }

    public static CreepBase[] Targets(GunBase gun)
    {
        return (CreepBase[])typeof(GunTrigger).GetField("ActiveTarget", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(gun);
    }
}

/// <summary>Records the world input messages that reach its object.</summary>
class Heard : MonoBehaviour
{
    public readonly List<string> Said = new List<string>();

    void OnHover(bool over) { Said.Add("OnHover " + over); }

    void OnWorldPress(bool pressed) { Said.Add("OnWorldPress " + pressed); }
}
