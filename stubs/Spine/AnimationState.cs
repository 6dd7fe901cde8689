// Stand-in for Spine runtime: AnimationState, TrackEntry and Animation, timed without skeleton data.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        // Lowercase as the callers read it (in spine-csharp it is internal, with Name public).
        public readonly string name;

        public Animation(string name)
        {
            this.name = name;
        }

        // With no skeleton data every animation lasts one nominal second.
        public float Duration
        {
            get { return 1f; }
        }
    }

    public class TrackEntry
    {
        public event AnimationState.TrackEntryDelegate Complete;

        public Animation Animation { get; private set; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }

        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }

        // Moves the track on; true when it reaches the end of a loop (a non-looping track only once).
        internal bool Advance(float delta)
        {
            float end = Animation.Duration;
            float before = TrackTime;
            TrackTime += delta;
            if (Loop)
            {
                return (int)(TrackTime / end) > (int)(before / end);
            }
            return before < end && TrackTime >= end;
        }

        internal void OnComplete()
        {
            if (Complete != null)
            {
                Complete(this);
            }
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Complete;

        public float TimeScale { get; set; } = 1f;

        private readonly List<TrackEntry> m_Tracks = new List<TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (m_Tracks.Count <= trackIndex)
            {
                m_Tracks.Add(null);
            }
            TrackEntry entry = new TrackEntry(new Animation(animationName), loop);
            m_Tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < m_Tracks.Count ? m_Tracks[trackIndex] : null;
        }

        public void ClearTracks()
        {
            m_Tracks.Clear();
        }

        public void Update(float delta)
        {
            delta *= TimeScale;
            List<TrackEntry> completed = new List<TrackEntry>();
            foreach (TrackEntry entry in m_Tracks)
            {
                if (entry != null && entry.Advance(delta))
                {
                    completed.Add(entry);
                }
            }
            // Raised after the update, so handlers may clear or set tracks.
            foreach (TrackEntry entry in completed)
            {
                entry.OnComplete();
                if (Complete != null)
                {
                    Complete(entry);
                }
            }
        }
    }
}
