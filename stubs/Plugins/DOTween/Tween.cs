// Replacement for DOTween: tweens move their values over their duration in the frame loop (linear easing).
using System;
using System.Collections.Generic;
using PluginsSupport;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();

        internal object target;
        internal float duration, delay, position;
        internal bool autoKill = true, isPlaying = true, isBackwards, started, active = true;
        internal TweenCallback onComplete;
        internal Action startup;       // captures start values when the tween first moves
        internal Action<float> apply;  // sets the value for a progress 0..1

        internal Tween(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            PluginHost.Ensure();
            if (running.Count == 0) PluginHost.Tick += UpdateAll;
            running.Add(this);
        }

        static void UpdateAll()
        {
            float dt = Time.deltaTime;
            foreach (var t in running.ToArray())
            {
                try { t.Step(dt); }
                catch (Exception e) { Debug.LogException(e); t.Kill(); }
            }
        }

        bool TargetGone
        {
            get
            {
                var o = target as UnityEngine.Object;
                return target is UnityEngine.Object && o == null;
            }
        }

        void Step(float dt)
        {
            if (!active || !isPlaying) return;
            if (TargetGone) { Kill(); return; }
            if (!isBackwards && delay > 0 && position <= 0)
            {
                float d = Math.Min(delay, dt);
                delay -= d;
                dt -= d;
                if (delay > 0) return;
            }
            Goto(duration <= 0 ? (isBackwards ? -1 : 1) : position + (isBackwards ? -dt : dt));
            if (!isBackwards && position >= duration)
            {
                isPlaying = false;
                if (onComplete != null) onComplete();
                if (autoKill) Kill();
            }
            else if (isBackwards && position <= 0) isPlaying = false;
        }

        internal void Goto(float pos)
        {
            if (!started)
            {
                started = true;
                if (startup != null) startup();
            }
            position = Mathf.Clamp(pos, 0, duration);
            // Progress is passed to apply unchanged, so every tween here moves linearly. DOTween
            // eases with OutQuad unless told otherwise. A zero duration jumps straight to 1, or to
            // 0 when played backwards.
            apply(duration <= 0 ? (pos > 0 ? 1 : 0) : position / duration);
        }

        internal void Kill()
        {
            active = false;
            running.Remove(this);
            if (running.Count == 0) PluginHost.Tick -= UpdateAll;
        }

        internal void Play(bool? backwards)
        {
            if (!active) return;
            if (backwards.HasValue) isBackwards = backwards.Value;
            isPlaying = true;
        }

        internal void Rewind()
        {
            if (!active) return;
            isPlaying = false;
            isBackwards = false;
            if (started) Goto(0);
        }

        internal static int ForTarget(object target, Action<Tween> action)
        {
            int n = 0;
            foreach (var t in running.ToArray())
                if (t.target == target) { action(t); n++; }
            return n;
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Action startup, Action<float> apply)
            : base(target, duration, startup, apply) { }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null) t.isPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null) t.Play(null);
            return t;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete)
            {
                t.Goto(float.MaxValue);
                if (t.onComplete != null) t.onComplete();
            }
            t.Kill();
        }
    }

    public static class ShortcutExtensions
    {
        /// Moves by the given amount, adding only its own change each frame so that several such tweens add up.
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            float done = 0;
            // The snapping argument of both moves here is ignored, so values are never rounded.
            // DOTween rounds them to whole numbers when snapping is true.
            return new Tweener(target, duration, null, p =>
            {
                target.position += byValue * (p - done);
                done = p;
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = target.localPosition.x, p =>
            {
                var v = target.localPosition;
                v.x = from + (endValue - from) * p;
                target.localPosition = v;
            });
        }

        /// Plays forward every tween whose target is this component; returns how many.
        public static int DOPlayForward(this Component target)
        {
            return Tween.ForTarget(target, t => t.Play(false));
        }
    }
}
