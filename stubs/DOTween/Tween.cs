// Stand-in for DOTween's tweens, sequences and settings (DOTween is not to be had here).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// DOTween also has the Flash, InFlash, OutFlash and InOutFlash eases, which are absent here.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    /// <summary>
    /// DOTween also has LoopType.Incremental, which is absent here.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    // A tween runs from the runner's next Update: it takes its start value then, advances by
    // Time.deltaTime each frame, and on reaching its end fires OnComplete and is killed. A tween whose
    // target object is destroyed is killed without completing (DOTween's safe mode).
    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative;
        internal bool started;
        internal bool complete;
        internal bool killed;
        internal Sequence owner;
        internal float position;
        internal TweenCallback onComplete;
        internal object target;

        internal Tween()
        {
            DOTween.Runner.Add(this);
        }

        public float Duration(bool includeLoops = true)
        {
            if (!includeLoops) return duration;
            return loops < 0 ? float.PositiveInfinity : duration * loops;
        }

        public bool IsPlaying()
        {
            return !killed && !complete;
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && !this.complete && loops >= 0) Finish();
            killed = true;
        }

        internal bool TargetDestroyed
        {
            get { var o = target as UnityEngine.Object; return target != null && o == null; }
        }

        internal void Advance(float dt)
        {
            if (killed || complete) return;
            position += dt;
            if (loops >= 0 && position >= Duration()) Finish();
            else Goto(position);
        }

        private void Finish()
        {
            position = Duration();
            Goto(position);
            complete = true;
            if (onComplete != null) onComplete();
            killed = true;
        }

        // Applies the state at a time on the whole timeline (loops included).
        internal void Goto(float time)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            if (duration <= 0)
            {
                Apply(1f);
                return;
            }
            int loop = (int)(time / duration);
            float local = time - loop * duration;
            if (loops >= 0 && loop >= loops)
            {
                loop = loops - 1;
                local = duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = duration - local;
            Apply(local / duration);
        }

        internal abstract void Startup();
        internal abstract void Apply(float t);

        internal static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.Linear) return t;
            if (ease == Ease.Unset) ease = Ease.OutQuad;
            int i = (int)ease - (int)Ease.InSine;
            int kind = i % 3, family = i / 3;
            if (family == 0)
            {
                if (kind == 0) return 1 - MathF.Cos(t * MathF.PI / 2);
                if (kind == 1) return MathF.Sin(t * MathF.PI / 2);
                return (1 - MathF.Cos(t * MathF.PI)) / 2;
            }
            // Quad..Quint by their power; the other families fall back to the quadratic form.
            float p = family <= 4 ? family + 1 : 2;
            if (kind == 0) return MathF.Pow(t, p);
            if (kind == 1) return 1 - MathF.Pow(1 - t, p);
            return t < 0.5f ? MathF.Pow(2 * t, p) / 2 : 1 - MathF.Pow(2 - 2 * t, p) / 2;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<T, T, T> add;
        private readonly T endValue;
        private T from, to;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
        }

        internal override void Startup()
        {
            from = getter();
            to = isRelative ? add(from, endValue) : endValue;
        }

        internal override void Apply(float t)
        {
            setter(t >= 1f ? to : lerp(from, to, Evaluate(ease, t)));
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        private float lastAppendAt;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            lastAppendAt = duration;
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastAppendAt, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            t.owner = this;
            items.Add(new KeyValuePair<float, Tween>(atPosition, t));
            duration = Mathf.Max(duration, atPosition + t.Duration());
            return this;
        }

        internal override void Startup()
        {
        }

        // Each nested tween is placed at its own time; one not reached yet is left alone.
        internal override void Apply(float t)
        {
            float time = Evaluate(ease, t) * duration;
            foreach (var item in items)
            {
                float local = time - item.Key;
                if (local < 0 && !item.Value.started) continue;
                item.Value.Goto(Mathf.Clamp(local, 0, item.Value.Duration()));
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.isRelative = true;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
