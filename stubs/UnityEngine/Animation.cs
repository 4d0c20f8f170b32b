// Stand-in for Unity's legacy Animation/AnimationState and the Animator: they keep clip states and parameters and compute nothing (engine not rebuilt here)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class TrackedReference { }

    // A clip's state: the values the code sets are kept; a clip asked for by any name exists and lasts 1 s.
    public sealed class AnimationState : TrackedReference
    {
        internal bool playing;
        internal double start, end;

        internal AnimationState(string name) { this.name = name; }
        public string name { get; set; }
        public float length { get; internal set; } = 1f;
        public float speed { get; set; } = 1f;
        public float normalizedTime { get; set; }
        public float time { get => normalizedTime * length; set => normalizedTime = length > 0 ? value / length : 0f; }
        public float weight { get; set; } = 1f;
        public bool enabled { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }

        bool Endless => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || speed == 0f;
        internal bool IsPlaying => playing && (Endless || Runtime.time < end - 1e-6);

        // Plays from the current normalized time to the end (or the start, when the speed is negative).
        internal void Begin(double at)
        {
            float left = speed > 0 ? 1f - Mathf.Clamp01(normalizedTime) : Mathf.Clamp01(normalizedTime);
            playing = true;
            enabled = true;
            start = at;
            end = speed == 0f ? double.MaxValue : at + left * length / Math.Abs(speed);
        }
        internal AnimationState Copy() => (AnimationState)MemberwiseClone();
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState(name);
                return s;
            }
        }
        public bool isPlaying => states.Values.Any(s => s.IsPlaying);
        public bool IsPlaying(string name) => states.TryGetValue(name, out var s) && s.IsPlaying;

        string DefaultName => states.Count > 0 ? states.Keys.First() : "Default";
        public bool Play() => Play(DefaultName);
        public bool Play(string animation)
        {
            var s = this[animation];
            foreach (var other in states.Values)
                if (other != s && other.layer == s.layer) other.playing = false;
            s.Begin(Runtime.time);
            return true;
        }
        // Starts when what plays now has ended.
        public AnimationState PlayQueued(string animation)
        {
            var s = this[animation];
            double at = Runtime.time;
            foreach (var other in states.Values)
                if (other != s && other.IsPlaying && other.end < double.MaxValue) at = Math.Max(at, other.end);
            s.Begin(at);
            return s;
        }
        public void Stop()
        {
            foreach (var s in states.Values) { s.playing = false; s.normalizedTime = 0f; }
        }
        public void Stop(string name)
        {
            if (states.TryGetValue(name, out var s)) { s.playing = false; s.normalizedTime = 0f; }
        }
        // Nothing to evaluate: the states already hold what the code set.
        public void Sample() { }
        public IEnumerator GetEnumerator() => states.Values.ToList().GetEnumerator();

        internal override void CopiedFrom(Component original)
        {
            states = ((Animation)original).states.ToDictionary(kv => kv.Key, kv => kv.Value.Copy());
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        // A trigger stays set (no state machine consumes it here); GetBool reads it back.
        public void SetTrigger(string name) => parameters[name] = true;
        internal object Parameter(string name) => parameters.TryGetValue(name, out var v) ? v : null;

        internal override void CopiedFrom(Component original)
        {
            parameters = new Dictionary<string, object>(((Animator)original).parameters);
        }
    }
}
