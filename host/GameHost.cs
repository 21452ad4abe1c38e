// Unity's part for the game: registers the scenes, builds the prefab assets and sound groups,
// starts the first scene and turns typed device commands into the player's clicks and drags.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public class GameHost
    {
        internal readonly Prefabs Prefabs;
        GameObject pressed;

        /// <summary>A fresh player: no objects, PlayerPrefs in memory until UseFile is called.</summary>
        public GameHost(bool echo = true)
        {
            EngineHost.Reset();
            EngineHost.EchoLog = echo;
            Touching(null, Vector2.zero);
            Prefabs = new Prefabs();
            Scenes.Register(Prefabs);
        }

        /// <summary>Loads the first scene, as starting the player does.</summary>
        public void Start(string scene = "ProjectEntry")
        {
            SceneManager.LoadScene(scene);
            EngineHost.Frame();
            EngineHost.Frame();
        }

        /// <summary>Runs one device command and returns what it printed.</summary>
        public string Run(string line)
        {
            var sb = new StringBuilder();
            try
            {
                Execute(line.Trim(), sb);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                sb.AppendLine("bad command: " + line);
            }
            return sb.ToString();
        }

        public bool Quit { get { return EngineHost.QuitRequested; } }

        void Execute(string line, StringBuilder sb)
        {
            if (line.Length == 0 || line.StartsWith("#"))
                return;
            string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            switch (a[0])
            {
                case "load":
                    Load(a[1]);
                    break;
                case "wait":
                    EngineHost.Run(Number(a[1]));
                    break;
                case "click":
                    if (Press(a[1], sb))
                    {
                        EngineHost.Frame();
                        Release(a[1], sb);
                    }
                    break;
                case "press":
                    Press(a[1], sb);
                    break;
                case "release":
                    Release(a[1], sb);
                    break;
                case "drag":
                    Drag(a[1], a[2], sb);
                    break;
                case "slide":
                    Slide(a[1], Number(a[2]), sb);
                    break;
                case "tap":
                    Tap(a[1], sb);
                    break;
                case "mouse-drag":
                    MouseDrag(new Vector2(Number(a[1]), Number(a[2])), new Vector2(Number(a[3]), Number(a[4])), a.Length > 5 && a[5] == "right");
                    break;
                case "state":
                    sb.Append(State());
                    break;
                case "quit":
                    EngineHost.Quit();
                    break;
                default:
                    sb.AppendLine("unknown command: " + a[0]);
                    break;
            }
        }

        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>What pressing Play on a scene in the editor does: that scene alone, nothing kept.</summary>
        void Load(string scene)
        {
            foreach (GameObject go in EngineHost.objects.ToArray())
                if (go.IsLive && go.transform.parent == null)
                    EngineHost.DestroyNow(go);
            Time.timeScale = 1f;
            SceneManager.LoadScene(scene);
            EngineHost.Frame();
            EngineHost.Frame();
        }

        /// <summary>As NGUI's raycast would: the topmost active child with an enabled collider, else the object.</summary>
        static GameObject TouchTarget(GameObject go)
        {
            for (int i = go.transform.childCount - 1; i >= 0; i--)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (!child.activeSelf)
                    continue;
                GameObject hit = TouchTarget(child);
                if (hit != null)
                    return hit;
            }
            Collider c = go.GetComponent<Collider>();
            return c != null && c.enabled ? go : null;
        }

        GameObject Interface(string name, StringBuilder sb)
        {
            GameObject go = GameObject.Find(name);
            if (go == null)
            {
                sb.AppendLine("no active object named " + name);
                return null;
            }
            GameObject target = TouchTarget(go);
            if (target == null)
                sb.AppendLine(name + " takes no touch");
            return target;
        }

        static void Touching(GameObject target, Vector2 position)
        {
            UICamera.hoveredObject = target;
            UICamera.touchCount = target != null ? 1 : 0;
            UICamera.lastTouchPosition = position;
            UICamera.currentTouch = target != null ? new UICamera.MouseOrTouch { pos = position, current = target, pressed = target } : null;
        }

        static readonly Vector2 ButtonPoint = new Vector2(640f, 40f);

        bool Press(string name, StringBuilder sb)
        {
            GameObject target = Interface(name, sb);
            if (target == null)
                return false;
            pressed = target;
            Touching(target, ButtonPoint);
            target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            EngineHost.Frame();
            // The left button goes down for a frame where the interface's camera sees the object; the
            // interface already holds the touch, so the world takes no tap.
            GameObject ngui = GameObject.Find("NGUICamera");
            if (ngui != null)
            {
                Vector3 point = ngui.GetComponent<Camera>().WorldToScreenPoint(target.transform.position);
                EngineHost.SetMouse(point, true, false);
                EngineHost.Frame();
                EngineHost.SetMouse(point, false, false);
            }
            return true;
        }

        /// <summary>Lifts the finger over NAME: the pressed object is released, and clicked if NAME is where it was pressed.</summary>
        void Release(string name, StringBuilder sb)
        {
            if (pressed == null)
            {
                sb.AppendLine("nothing is pressed");
                return;
            }
            GameObject target = pressed;
            pressed = null;
            GameObject over = GameObject.Find(name);
            target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            if (target && over != null && TouchTarget(over) == target)
                target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            Touching(null, UICamera.lastTouchPosition);
            EngineHost.Frame();
        }

        static bool OnScreen(string name, StringBuilder sb, out Vector3 point)
        {
            point = Vector3.zero;
            GameObject go = GameObject.Find(name);
            Camera cam = Camera.main;
            if (go == null || cam == null)
            {
                sb.AppendLine(go == null ? "no active object named " + name : "no camera");
                return false;
            }
            point = cam.WorldToScreenPoint(go.transform.position);
            if (point.z <= 0f || point.x < 0f || point.y < 0f || point.x > Screen.width || point.y > Screen.height)
            {
                sb.AppendLine(name + " is off screen");
                return false;
            }
            return true;
        }

        /// <summary>A finger on the button, moved out of it to where the dragged thing shows over the
        /// target (the scripts show it 150 pixels above the finger), then lifted.</summary>
        void Drag(string name, string targetName, StringBuilder sb)
        {
            Vector3 point;
            if (!OnScreen(targetName, sb, out point))
                return;
            if (!Press(name, sb))
                return;
            GameObject target = pressed;
            Vector2 finger = new Vector2(point.x, point.y - 150f);
            Vector2 last = ButtonPoint;
            for (int i = 1; i <= 16; i++)
            {
                Vector2 pos = i <= 8 ? ButtonPoint + (finger - ButtonPoint) * (i / 8f) : finger;
                Touching(target, pos);
                if (i == 1)
                    target.SendMessage("OnPressedOut", null, SendMessageOptions.DontRequireReceiver);
                target.SendMessage("OnDrag", pos - last, SendMessageOptions.DontRequireReceiver);
                last = pos;
                EngineHost.Frame();
            }
            pressed = null;
            target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            Touching(null, finger);
            EngineHost.Frame();
        }

        void Slide(string name, float value, StringBuilder sb)
        {
            GameObject go = GameObject.Find(name);
            UISlider slider = go != null ? go.GetComponent<UISlider>() : null;
            if (slider == null)
            {
                sb.AppendLine("no active slider named " + name);
                return;
            }
            slider.value = value;
            EngineHost.Frame();
        }

        void Tap(string name, StringBuilder sb)
        {
            Vector3 point;
            if (!OnScreen(name, sb, out point))
                return;
            EngineHost.SetMouse(point, false, false);
            EngineHost.Frame();
            EngineHost.SetMouse(point, true, false);
            EngineHost.Frame();
            EngineHost.SetMouse(point, false, false);
            EngineHost.Frame();
            EngineHost.Frame();
        }

        void MouseDrag(Vector2 from, Vector2 to, bool right)
        {
            EngineHost.SetMouse(from, false, false);
            EngineHost.Frame();
            EngineHost.SetMouse(from, !right, right);
            EngineHost.Frame();
            for (int i = 1; i <= 10; i++)
            {
                EngineHost.SetMouse(from + (to - from) * (i / 10f), !right, right);
                EngineHost.Frame();
            }
            EngineHost.SetMouse(to, false, false);
            EngineHost.Frame();
            EngineHost.Frame();
        }

        /// <summary>The scene, time, resources, wave, creeps, platforms, map, music, the panels shown with their labels and the sounds playing.</summary>
        public string State()
        {
            var sb = new StringBuilder();
            sb.AppendFormat(CultureInfo.InvariantCulture, "scene: {0} | time: {1:F1} | timeScale: {2}\n", Application.loadedLevelName, Time.time, Time.timeScale);
            var balance = UnityEngine.Object.FindObjectOfType<LevelRuntimeBalance>();
            var resources = UnityEngine.Object.FindObjectOfType<ResourceManager>();
            if (balance != null && resources != null)
            {
                Resource credits = resources.GetResource(ResourceType.Credits);
                Resource argellium = resources.GetResource(ResourceType.Argellium);
                GameObject waves = GameObject.Find("Waves");
                sb.AppendFormat("credits: {0} | argellium: {1}/{2} | wave: {3}/{4} | creeps: {5}\n", credits.CurrentAmount, argellium.CurrentAmount,
                    argellium.MaxAmount, balance.CurrentWave, LevelWaves.get.waves.Count, waves != null ? waves.transform.childCount : 0);
                var platforms = new List<string>();
                foreach (PlatformGround platform in UnityEngine.Object.FindObjectsOfType<PlatformGround>())
                    platforms.Add(platform.name + "=" + (platform.isEmpty ? "-" : platform.Gun.name + (platform.Gun.isReady ? "" : "(closed)")));
                sb.AppendLine("platforms: " + string.Join(", ", platforms));
                CameraControl rig = UnityEngine.Object.FindObjectOfType<CameraControl>();
                if (rig != null)
                    sb.AppendFormat(CultureInfo.InvariantCulture, "camera: pivot {0} | yaw {1:F1} | height {2:F1}\n", rig.transform.position,
                        rig.transform.eulerAngles.y, rig.CameraTransform.localPosition.y);
            }
            var map = UnityEngine.Object.FindObjectOfType<CampaignMenu>();
            if (map != null)
            {
                var slots = new List<string>();
                foreach (Transform slot in map.LevelButtonsRoot)
                    slots.Add(slot.name.Replace("Slot_", "") + "=" + (slot.childCount > 0 ? slot.GetChild(0).name.Replace("(Clone)", "") : "-"));
                sb.AppendLine("map: " + string.Join(", ", slots));
            }
            var music = UnityEngine.Object.FindObjectOfType<AudioManager>();
            if (music != null && music.audio.clip != null)
                sb.AppendFormat(CultureInfo.InvariantCulture, "music: {0} {1} | volumes: music {2}, sound {3}\n", music.audio.clip.name,
                    music.audio.isPlaying ? "playing" : "stopped", music.MusicVolume, music.SoundVolume);
            var panels = new List<string>();
            foreach (UIPanel panel in UnityEngine.Object.FindObjectsOfType<UIPanel>())
            {
                if (panel.alpha <= 0.01f)
                    continue;
                var labels = panel.GetComponentsInChildren<UILabel>()
                    .Where(l => l.GetComponentInParentPanel() == panel && !string.IsNullOrEmpty(l.text)).Select(l => l.text);
                panels.Add(panel.name + " [" + string.Join("; ", labels) + "]");
            }
            sb.AppendLine("panels: " + string.Join(", ", panels));
            var sounds = new List<string>();
            foreach (AudioObject sound in UnityEngine.Object.FindObjectsOfType<AudioObject>())
                if (sound.IsPlaying)
                    sounds.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1:0.##}", sound.name.Replace("(Clone)", ""), sound.audio.volume));
            sb.AppendLine("sounds: " + string.Join(", ", sounds));
            return sb.ToString();
        }
    }

    static class PanelExtensions
    {
        public static UIPanel GetComponentInParentPanel(this Component c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                UIPanel panel = t.GetComponent<UIPanel>();
                if (panel != null)
                    return panel;
            }
            return null;
        }
    }
}
