// Stand-in for DOTween (DG.Tweening, .Core, .Plugins.Options): tweens advance with the simulated
// frames and end on their final value; OnComplete runs once; Kill and DOKill(false) stop a tween
// without its OnComplete; a tween whose target was destroyed dies quietly. Easing is linear.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InBack, OutBack, InOutBack, InCubic, OutCubic, OutElastic }
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object mTarget;
        internal float mDuration, mDelay, mElapsed;
        internal int mLoops = 1, mLoopsDone;
        internal LoopType mLoopType;
        internal bool mKilled, mStarted;
        internal Action mOnComplete, mOnStart;

        /// <summary>
        /// Play does nothing in this stub and tweens here run from creation, while DOTween's Play
        /// resumes a paused tween.
        /// </summary>
        public void Play() { }
        public void Kill(bool complete = false)
        {
            if (mKilled) return;
            mKilled = true;
            if (complete) { Apply(1); mOnComplete?.Invoke(); }
        }

        internal virtual void Begin() { }
        internal abstract void Apply(float t);

        /// <summary>Moves the tween on by dt; true while it lives.</summary>
        internal bool Advance(float dt)
        {
            if (mKilled) return false;
            if (mTarget is UnityEngine.Object o && !o) { mKilled = true; return false; }
            mElapsed += dt;
            if (mElapsed < mDelay) return true;
            if (!mStarted)
            {
                mStarted = true;
                Begin();
                DOTween.Safe(mOnStart);
                if (mKilled) return false;
            }
            float local = mElapsed - mDelay;
            while (true)
            {
                if (mDuration > 0 && local < mDuration)
                {
                    float t = local / mDuration;
                    Apply(mLoopType == LoopType.Yoyo && mLoopsDone % 2 == 1 ? 1 - t : t);
                    return true;
                }
                Apply(mLoopType == LoopType.Yoyo && mLoopsDone % 2 == 1 ? 0 : 1);
                mLoopsDone++;
                if (mLoops >= 0 && mLoopsDone >= mLoops)
                {
                    mKilled = true;
                    DOTween.Safe(mOnComplete);
                    return false;
                }
                if (mDuration <= 0) return true;
                local -= mDuration;
                mElapsed -= mDuration;
                if (mLoopType == LoopType.Restart) Apply(0);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Action mBegin;
        internal Action<float> mApply;
        internal override void Begin() => mBegin?.Invoke();
        internal override void Apply(float t) => mApply?.Invoke(t);
    }

    public class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> mItems = new List<(float, Tween)>();

        public Sequence Append(Tween t)
        {
            DOTween.sTweens.Remove(t);
            mItems.Add((mDuration, t));
            mDuration += t.mDelay + t.mDuration * Math.Max(t.mLoops, 1);
            return this;
        }

        public Sequence AppendInterval(float interval) { mDuration += interval; return this; }

        internal override void Begin()
        {
            foreach (var item in mItems) { item.tween.mElapsed = 0; item.tween.mLoopsDone = 0; item.tween.mStarted = false; item.tween.mKilled = false; }
        }

        internal override void Apply(float t)
        {
            if (t == 0) { Begin(); return; }
            float now = t * mDuration;
            foreach (var (start, tween) in mItems)
            {
                if (now < start || tween.mKilled) continue;
                tween.Advance(now - start - tween.mElapsed);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> sTweens = new List<Tween>();

        public static Sequence Sequence() => Add(new Sequence());

        public static int Kill(object target, bool complete = false)
        {
            var hit = sTweens.Where(t => Equals(t.mTarget, target) && !t.mKilled).ToList();
            foreach (var t in hit) t.Kill(complete);
            return hit.Count;
        }

        public static void KillAll() { sTweens.Clear(); }

        internal static T Add<T>(T tween) where T : Tween
        {
            sTweens.Add(tween);
            return tween;
        }

        internal static void Safe(Action action)
        {
            try { action?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Called by the engine once a frame.</summary>
        public static void Tick(float dt)
        {
            foreach (var t in sTweens.ToList())
                if (!t.Advance(dt)) sTweens.Remove(t);
        }

        internal static TweenerCore<T1, T2, TOptions> To<T1, T2, TOptions>(object target, Func<T2> getter, Action<T2> setter, T2 end, float duration, Func<T2, T2, float, T2> lerp)
            where TOptions : struct
        {
            var tween = new TweenerCore<T1, T2, TOptions> { mTarget = target, mDuration = duration };
            T2 start = default;
            tween.mBegin = () => start = getter();
            tween.mApply = t => setter(lerp(start, end, t));
            return Add(tween);
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease is ignored, so every tween here moves linearly, unlike DOTween, which shapes
        /// progress by the chosen curve such as InBack.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.mDelay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.mLoops = loops;
            t.mLoopType = loopType;
            return t;
        }
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.mOnComplete = action; return t; }
        public static T OnStart<T>(this T t, Action action) where T : Tween { t.mOnStart = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Vector3 V(Vector3 a, Vector3 b, float t) => Vector3.LerpUnclamped(a, b, t);
        static float F(float a, float b, float t) => a + (b - a) * t;

        public static Tweener DOScale(this Transform tr, Vector3 end, float duration) =>
            DOTween.To<Vector3, Vector3, VectorOptions>(tr, () => tr.localScale, v => tr.localScale = v, end, duration, V);
        public static Tweener DOScale(this Transform tr, float end, float duration) => tr.DOScale(Vector3.one * end, duration);

        public static Tweener DOMove(this Transform tr, Vector3 end, float duration) =>
            DOTween.To<Vector3, Vector3, VectorOptions>(tr, () => tr.position, v => tr.position = v, end, duration, V);
        public static Tweener DOLocalMove(this Transform tr, Vector3 end, float duration) =>
            DOTween.To<Vector3, Vector3, VectorOptions>(tr, () => tr.localPosition, v => tr.localPosition = v, end, duration, V);
        public static Tweener DOLocalMoveX(this Transform tr, float end, float duration) =>
            DOTween.To<Vector3, float, VectorOptions>(tr, () => tr.localPosition.x, x => tr.localPosition = new Vector3(x, tr.localPosition.y, tr.localPosition.z), end, duration, F);
        public static Tweener DOLocalMoveY(this Transform tr, float end, float duration) =>
            DOTween.To<Vector3, float, VectorOptions>(tr, () => tr.localPosition.y, y => tr.localPosition = new Vector3(tr.localPosition.x, y, tr.localPosition.z), end, duration, F);

        /// <summary>
        /// This stub lerps the Euler angles numerically, so 350 to 10 degrees turns back through
        /// 180. DOTween's default rotate mode takes the shortest way instead.
        /// </summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform tr, Vector3 end, float duration) =>
            DOTween.To<Quaternion, Vector3, QuaternionOptions>(tr, () => tr.eulerAngles, v => tr.eulerAngles = v, end, duration, V);
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform tr, Vector3 end, float duration) =>
            DOTween.To<Quaternion, Vector3, QuaternionOptions>(tr, () => tr.localEulerAngles, v => tr.localEulerAngles = v, end, duration, V);

        /// <summary>Shakes the scale around its value and puts it back at the end.</summary>
        public static Tweener DOShakeScale(this Transform tr, float duration, float strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            // This stub shakes the scale uniformly on a fixed sine wave and ignores randomness,
            // unlike DOTween, which shakes along random directions.
            var tween = DOTween.To<Vector3, Vector3, VectorOptions>(tr, () => tr.localScale, v => tr.localScale = v, Vector3.one, duration,
                (a, b, t) => t >= 1 ? a : a * (1 + strength * (float)Math.Sin(t * Math.PI * 2 * Math.Max(vibrato, 1)) * (fadeOut ? 1 - t : 1)));
            return tween;
        }

        public static Tweener DOFade(this Graphic g, float end, float duration) =>
            DOTween.To<Color, float, FloatOptions>(g, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), end, duration, F);
        public static Tweener DOColor(this Graphic g, Color end, float duration) =>
            DOTween.To<Color, Color, ColorOptions>(g, () => g.color, c => g.color = c, end, duration, Color.LerpUnclamped);
        public static Tweener DOFontSize(this TextMeshProUGUI text, float end, float duration) =>
            DOTween.To<float, float, FloatOptions>(text, () => text.fontSize, s => text.fontSize = s, end, duration, F);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct { }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions { }
    public struct FloatOptions { }
    public struct ColorOptions { }
    public struct QuaternionOptions { }
}
