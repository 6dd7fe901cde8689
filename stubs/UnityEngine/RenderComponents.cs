// Stand-in for UnityEngine: renderer, animator, particle, audio and canvas components as plain data (nothing is drawn or heard).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_enabled = true;
        private Material m_sharedMaterial;
        // The renderer that made m_sharedMaterial its own copy; a clone shares the field and so copies again.
        [NonSerialized] private WeakReference<Renderer> m_materialOwner;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return m_sharedMaterial; }
            set
            {
                m_sharedMaterial = value;
                m_materialOwner = null;
            }
        }

        // As in Unity, reading material gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (m_materialOwner == null || !m_materialOwner.TryGetTarget(out Renderer owner) || owner != this)
                {
                    m_sharedMaterial = m_sharedMaterial != null ? new Material(m_sharedMaterial) : new Material();
                    m_materialOwner = new WeakReference<Renderer>(this);
                }
                return m_sharedMaterial;
            }
            set
            {
                m_sharedMaterial = value;
                m_materialOwner = new WeakReference<Renderer>(this);
            }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        private Sprite m_sprite;
        private Color m_color = Color.white;

        public Sprite sprite
        {
            get { return m_sprite; }
            set { m_sprite = value; }
        }

        public Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        // World-space box around the sprite's corners.
        public override Bounds bounds
        {
            get
            {
                if (m_sprite == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = m_sprite.bounds;
                Vector3 min = local.min;
                Vector3 max = local.max;
                Bounds world = new Bounds(transform.TransformPoint(min), Vector3.zero);
                world.Encapsulate(transform.TransformPoint(new Vector3(max.x, min.y, 0f)));
                world.Encapsulate(transform.TransformPoint(new Vector3(min.x, max.y, 0f)));
                world.Encapsulate(transform.TransformPoint(max));
                return world;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public struct AnimatorStateInfo
    {
        private string m_name;

        internal AnimatorStateInfo(string name)
        {
            m_name = name;
        }

        public bool IsName(string name)
        {
            return m_name == name;
        }
    }

    // Records parameters and the states asked for; there are no clips or transitions.
    public class Animator : Behaviour
    {
        // Runtime state: a clone starts afresh, as in Unity.
        [NonSerialized] private Dictionary<string, float> m_floats = new Dictionary<string, float>();
        [NonSerialized] private Dictionary<string, int> m_ints = new Dictionary<string, int>();
        [NonSerialized] private Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        [NonSerialized] private string m_state = "";

        // Every trigger set and every state played, in order (for tests).
        [NonSerialized] internal List<string> m_triggerLog = new List<string>();
        [NonSerialized] internal List<string> m_stateLog = new List<string>();

        public float speed { get; set; } = 1f;

        public void SetTrigger(string name)
        {
            m_bools[name] = true;
            m_triggerLog.Add(name);
        }

        public void ResetTrigger(string name)
        {
            m_bools[name] = false;
        }

        public void SetBool(string name, bool value)
        {
            m_bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return m_bools.TryGetValue(name, out bool b) && b;
        }

        public void SetInteger(string name, int value)
        {
            m_ints[name] = value;
        }

        public int GetInteger(string name)
        {
            return m_ints.TryGetValue(name, out int i) ? i : 0;
        }

        public void SetFloat(string name, float value)
        {
            m_floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return m_floats.TryGetValue(name, out float f) ? f : 0f;
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_state = stateName;
            m_stateLog.Add(stateName);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            Play(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_state);
        }
    }

    public class ParticleSystem : Component
    {
        private bool m_playing;
        private MinMaxGradient m_startColor = new MinMaxGradient(Color.white);

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        // Like Unity's, a view onto the system: setting a member through a copy changes the system.
        public struct MainModule
        {
            private ParticleSystem m_system;

            internal MainModule(ParticleSystem system)
            {
                m_system = system;
            }

            public MinMaxGradient startColor
            {
                get { return m_system.m_startColor; }
                set { m_system.m_startColor = value; }
            }
        }

        public MainModule main { get { return new MainModule(this); } }

        public bool isPlaying { get { return m_playing; } }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_playing = true;
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_playing = false;
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }

    // Playing is timed in unscaled time by the clip's length; a looping source plays until stopped.
    public class AudioSource : Behaviour
    {
        [NonSerialized] private double m_endTime;
        [NonSerialized] private bool m_playing;

        // Every clip started by Play or PlayOneShot, in order (for tests).
        [NonSerialized] internal List<AudioClip> m_playLog = new List<AudioClip>();

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get { return m_playing && (loop || Time.unscaledTime < m_endTime); }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            m_playing = true;
            m_endTime = Time.unscaledTime + clip.length;
            m_playLog.Add(clip);
        }

        public void Stop()
        {
            m_playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null)
            {
                m_playLog.Add(clip);
            }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace,
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
    }
}
