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

    // Records parameters and the states asked for; there are no clips or transitions.
    public class Animator : Behaviour
    {
        [NonSerialized] private Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

        // Every trigger set and every state played, in order (for tests).
        [NonSerialized] internal List<string> m_triggerLog = new List<string>();
        [NonSerialized] internal List<string> m_stateLog = new List<string>();

        public float speed { get; set; } = 1f;

        public void SetTrigger(string name)
        {
            m_bools[name] = true;
            m_triggerLog.Add(name);
        }

        public bool GetBool(string name)
        {
            return m_bools.TryGetValue(name, out bool b) && b;
        }

        public void Play(string stateName)
        {
            m_stateLog.Add(stateName);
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

        // As in Unity, this system and those below it.
        public void Play()
        {
            SetPlaying(true);
        }

        public void Stop()
        {
            SetPlaying(false);
        }

        private void SetPlaying(bool playing)
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.m_playing = playing;
            }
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
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }
}
