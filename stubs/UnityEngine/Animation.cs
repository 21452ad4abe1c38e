// Stand-in for Unity's legacy Animation, AudioSource, AudioClip, ParticleEmitter and ParticleSystem:
// clips and sounds have a length and play out in frame time; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        public string name;
        public float time;
        public float speed = 1f;
        public float length;
        public WrapMode wrapMode;
        internal bool playing;
    }

    public class Animation : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public void AddClip(AnimationClip clip, string newName)
        {
            clip.name = newName;
            clips.Add(clip);
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (states.TryGetValue(name, out s))
                    return s;
                foreach (AnimationClip clip in clips)
                {
                    if (clip.name == name)
                    {
                        s = new AnimationState { name = name, length = clip.length, wrapMode = clip.wrapMode };
                        states[name] = s;
                        return s;
                    }
                }
                return null;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states.Values)
                    if (s.playing)
                        return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s;
            return states.TryGetValue(name, out s) && s.playing;
        }

        /// <summary>
        /// Plays the first clip added. Unity's Play() with no name plays the default clip set as
        /// Animation.clip.
        /// </summary>
        public bool Play()
        {
            return clips.Count > 0 && Play(clips[0].name);
        }

        public bool Play(string name)
        {
            return Play(name, PlayMode.StopSameLayer);
        }

        public bool Play(string name, PlayMode mode)
        {
            AnimationState s = this[name];
            if (s == null)
            {
                Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
                return false;
            }
            // Every other state stops, whatever the mode. Unity stops only the states on the same
            // layer unless the mode is StopAll.
            foreach (AnimationState other in states.Values)
                if (other != s)
                    other.playing = false;
            s.playing = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in states.Values)
            {
                s.playing = false;
                s.time = 0f;
            }
        }

        internal override void Tick(float deltaTime)
        {
            if (!enabled)
                return;
            foreach (AnimationState s in states.Values)
            {
                if (!s.playing)
                    continue;
                s.time += deltaTime * s.speed;
                if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong)
                {
                    if (s.length > 0f)
                        s.time = Mathf.Repeat(s.time, s.length);
                }
                else if (s.time >= s.length || s.time <= 0f && s.speed < 0f)
                {
                    // Every wrap mode but Loop and PingPong ends here and is rewound. Unity keeps
                    // a ClampForever state playing on its last frame.
                    s.playing = false;
                    s.time = 0f;
                }
            }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        [SerializeField]
        float m_Volume = 1f;
        public bool loop;
        public float time;
        internal bool playing;

        public bool isPlaying { get { return playing; } }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public void Play()
        {
            playing = clip != null;
            time = 0f;
        }

        public void Stop()
        {
            playing = false;
            time = 0f;
        }

        internal override void Tick(float deltaTime)
        {
            if (!playing)
                return;
            time += deltaTime;
            if (time >= clip.length)
            {
                if (loop)
                    time = 0f;
                else
                    Stop();
            }
        }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public bool enabled = true;
        public int emitted;

        public void Emit() { emitted++; }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
    }
}
