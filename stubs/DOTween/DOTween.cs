// Stand-in for DOTween (DG.Tweening): tweens stepped once a frame by the engine loop through
// DOTween.Tick. Start values are read on a tween's first step; the default ease is OutQuad.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only two eases exist in this stub; DOTween's Ease has many more, such as InOutSine and
    /// OutBack.
    /// </summary>
    public enum Ease { Linear, OutQuad }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal Ease ease = Ease.OutQuad;
        internal bool killed;
        readonly Object target;
        readonly float duration;
        readonly Func<Action<float>> begin;   // reads the start values, returns the setter for eased progress
        Action<float> apply;
        float elapsed;
        bool playing = true;

        internal Tween(Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            DOTween.Add(this);
        }

        public bool IsPlaying() => playing && !killed;
        public void Pause() => playing = false;
        /// <summary>
        /// Kill only flags the tween, which is dropped on the next Tick without running onComplete;
        /// this stub has no complete flag as in DOTween's Kill(bool complete).
        /// </summary>
        public void Kill() => killed = true;

        internal void Step(float deltaTime)
        {
            if (target == null) { killed = true; return; }
            if (!playing) return;
            bool done;
            try
            {
                if (apply == null) apply = begin();
                elapsed += deltaTime;
                done = elapsed >= duration;
                float t = done ? 1f : elapsed / duration;
                apply(ease == Ease.Linear ? t : t * (2f - t));
            }
            catch (Exception e) { killed = true; Debug.LogException(e); return; }
            if (!done) return;
            killed = true;
            try { onComplete?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public sealed class Tweener : Tween
    {
        internal Tweener(Object target, float duration, Func<Action<float>> begin) : base(target, duration, begin) { }
    }

    public static class DOTween
    {
        static readonly List<Tween> live = new List<Tween>();
        static readonly List<Tween> pending = new List<Tween>();   // created since the last Tick began

        internal static void Add(Tween t) => pending.Add(t);

        internal static void Tick(float deltaTime)
        {
            live.AddRange(pending);
            pending.Clear();
            foreach (Tween t in live.ToArray())
                if (!t.killed) t.Step(deltaTime);
            live.RemoveAll(t => t.killed);
        }

        public static void Clear()
        {
            foreach (Tween t in live) t.killed = true;
            foreach (Tween t in pending) t.killed = true;
            live.Clear();
            pending.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
    }

    public static class ShortcutExtensions
    {
        // Progress e reaches exactly 1 only on the final step, which lands on the end value.
        internal static float Lerp(float a, float b, float e) => e >= 1f ? b : a + (b - a) * e;
        static Vector3 Lerp(Vector3 a, Vector3 b, float e) => e >= 1f ? b : a + (b - a) * e;

        static float ShortestAngle(float d)
        {
            d %= 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float from = target.volume;
                return e => target.volume = Lerp(from, endValue, e);
            });

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return e => target.position = Lerp(from, endValue, e);
            });

        // Each axis turns the short way round (at most 180 degrees).
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                Vector3 from = target.eulerAngles;
                Vector3 change = new Vector3(ShortestAngle(endValue.x - from.x), ShortestAngle(endValue.y - from.y),
                    ShortestAngle(endValue.z - from.z));
                return e => target.eulerAngles = e >= 1f ? endValue : from + change * e;
            });

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return e => target.localScale = Lerp(from, endValue, e);
            });
    }

    public static class DOTweenModuleUI
    {
        // Fades the alpha only; the color's other channels are read live each step.
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float from = target.color.a;
                return e =>
                {
                    Color c = target.color;
                    c.a = ShortcutExtensions.Lerp(from, endValue, e);
                    target.color = c;
                };
            });

        // Typewriter: the text grows from "" to endValue. Rich-text tags are typed like any other
        // characters; the game types plain text only.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true) =>
            new Tweener(target, duration, () =>
            {
                string full = endValue ?? "";
                return e => target.text = full.Substring(0, e >= 1f ? full.Length : (int)Math.Round(full.Length * e));
            });
    }
}
