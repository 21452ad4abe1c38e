using System;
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
        play.Do("load " + scene, "wait 2");
        foreach (string button in new[] { "ButtonTutorialCancel", "ButtonWeaponOk", "ButtonAbilityOk" })
            if (GameObject.Find(button) != null)
                play.Do("click " + button);
        play.Do("wait 1.2");
        if (Time.timeScale < 0.01f)
            play.Do("click ButtonPlay");
        return play;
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
