// Stand-in for Unity's rendering, audio and animation components and assets: they keep their
// state (sprite, clip, played state, ...) and nothing is drawn or heard.
using System;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Sprite()
        {
        }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip()
        {
        }

        // Seconds, set from the sound file by Resources.Load.
        public float length { get; internal set; }
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    // Plays silently: isPlaying stays true for the clip's length (scaled by pitch) in real time,
    // or until Stop() for a looping source.
    public sealed class AudioSource : Behaviour
    {
        private float m_Pitch = 1;
        // A copy made by Instantiate does not copy the playing.
        [NonSerialized] private bool playing;
        [NonSerialized] private double played;      // seconds of the clip played by markTime
        [NonSerialized] private double markTime;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1;

        public float pitch
        {
            get { return m_Pitch; }
            set
            {
                Advance();
                m_Pitch = value;
            }
        }

        public bool loop { get; set; }

        public float spatialBlend { get; set; }

        public bool isPlaying
        {
            get
            {
                Advance();
                return playing;
            }
        }

        // A null clip, or a disabled source, does not play.
        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = clip != null;
            played = 0;
            markTime = Time.realtimeSinceStartup;
        }

        public void Stop()
        {
            playing = false;
        }

        void Advance()
        {
            double now = Time.realtimeSinceStartup;
            if (playing)
            {
                played += (now - markTime) * Math.Abs(m_Pitch);
                if (!loop && (clip == null || played >= clip.length))
                {
                    playing = false;
                }
            }
            markTime = now;
        }

        // A source that is disabled or deactivated stops, as in Unity.
        void OnDisable()
        {
            playing = false;
        }
    }

    // The last played state stands for the animation; clips and their events are not run.
    public class Animator : Behaviour
    {
        [NonSerialized] private string state = string.Empty;

        public float speed { get; set; } = 1;

        public void Play(string stateName)
        {
            state = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        // The state's name, or its path on the base layer ("Base Layer.Walk").
        public bool IsName(string name)
        {
            return state != null && state.Length > 0 && (name == state || name == "Base Layer." + state);
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public sealed class Camera : Behaviour
    {
        // The first enabled camera on an active scene object tagged "MainCamera"; null if none.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.SceneObjects)
                {
                    if (go.activeInHierarchy && go.tag == "MainCamera")
                    {
                        Camera cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled)
                        {
                            return cam;
                        }
                    }
                }
                return null;
            }
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }

        public bool overrideSorting { get; set; }

        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1;

        // Kept in 0..1, as in Unity.
        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp(value, 0, 1); }
        }
    }
}
