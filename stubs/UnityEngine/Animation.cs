// Stand-in for Unity: an Animator that plays named clips in normalized time and fires their events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public float floatParameter;
        public int intParameter;
        public string stringParameter;
    }

    public class AnimationClip
    {
        public string name;
        public float length;
        public List<AnimationEvent> events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent e) => events.Add(e);
    }

    public class Animator : Behaviour
    {
        private const double Epsilon = 1e-9;

        private readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        private double time;          // normalized time of the current state
        private bool freshPlay;       // the next advance includes events at its start time
        private int playCount;        // bumped by every Play, to notice a Play made by an event

        public float speed { get; set; } = 1f;

        // Host side: the current state and its normalized time.
        public string stateName { get; private set; }
        public float normalizedTime => (float)time;

        // Host side: registers a clip; the first one becomes the default state at time 0.
        public void AddClip(AnimationClip clip)
        {
            clips[clip.name] = clip;
            if (stateName == null)
            {
                stateName = clip.name;
                time = 0;
                freshPlay = true;
            }
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            this.stateName = stateName;
            time = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime;
            freshPlay = true;
            playCount++;
        }

        public void SetTrigger(string name) => Play(name, 0, 0f);

        // No blend trees: the parameter has nothing to drive.
        public void SetFloat(string name, float value) { }

        // Once a frame, from the player loop.
        internal void Advance()
        {
            if (speed == 0f || stateName == null || !clips.TryGetValue(stateName, out AnimationClip clip)) return;
            if (time >= 1) return;
            double prev = time;
            time = clip.length <= 0f ? 1 : Math.Min(1, time + PlayerLoop.FrameTime * (double)speed / clip.length);
            if (time > 1 - Epsilon) time = 1;
            bool includeStart = freshPlay;
            freshPlay = false;

            var due = clip.events.Where(e =>
            {
                double at = clip.length <= 0f ? 0 : e.time / (double)clip.length;
                bool afterStart = includeStart ? at >= prev - Epsilon : at > prev + Epsilon;
                return afterStart && at <= time + Epsilon;
            }).OrderBy(e => e.time).ToList();

            int plays = playCount;
            foreach (AnimationEvent e in due)
            {
                if (IsDestroyed) return;
                Messages.Send(gameObject, e.functionName, type => ArgumentFor(e, type), true);
                // An event that plays a new state drops the rest of this frame's events.
                if (playCount != plays) return;
            }
        }

        private static object ArgumentFor(AnimationEvent e, Type type)
        {
            if (type == typeof(int)) return e.intParameter;
            if (type == typeof(float)) return e.floatParameter;
            if (type == typeof(string)) return e.stringParameter;
            if (type == typeof(AnimationEvent)) return e;
            return null;
        }
    }
}
