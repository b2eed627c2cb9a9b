// Stand-in for DOTween's entry class, its update component and the shortcut extensions (DOTween is not to be had here).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static DOTweenComponent runner;

        // The runner lives on a hidden DontDestroyOnLoad object, made on first use and again if destroyed.
        internal static DOTweenComponent Runner
        {
            get
            {
                if (runner == null)
                {
                    var go = new GameObject("[DOTween]");
                    go.hideFlags = HideFlags.HideAndDontSave;
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    runner = go.AddComponent<DOTweenComponent>();
                }
                return runner;
            }
        }

        /// <summary>
        /// All three arguments are ignored and only the runner is made, whereas DOTween.Init
        /// applies the given recycling, safe-mode and log settings.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            var unused = Runner;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color>(getter, setter, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static T On<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        private readonly List<Tween> tweens = new List<Tween>();

        internal void Add(Tween t)
        {
            tweens.Add(t);
        }

        // Tweens made during this pass (by an OnComplete, say) start on the next frame.
        private void Update()
        {
            float dt = Time.deltaTime;
            int count = tweens.Count;
            for (int i = 0; i < count; i++)
            {
                Tween t = tweens[i];
                if (t.owner != null || t.killed) continue;
                if (t.TargetDestroyed)
                {
                    t.killed = true;
                    continue;
                }
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    t.killed = true;
                    Debug.LogError(e.ToString());
                }
            }
            tweens.RemoveAll(t => t.owner != null || t.killed || t.complete);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored here, and in DOMoveX, DOMoveY and DOLocalMoveY as well,
        /// whereas DOTween rounds the tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.position, v => target.position = v, endValue, duration).On(target);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.position.x, v => { Vector3 p = target.position; p.x = v; target.position = p; }, endValue, duration).On(target);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.position.y, v => { Vector3 p = target.position; p.y = v; target.position = p; }, endValue, duration).On(target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration).On(target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration).On(target);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localScale.y, v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration).On(target);
        }

        // Euler angles are tweened straight from start to end (no shortest-path handling).
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.To(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration).On(target);
        }
    }

    public static class ShortcutExtensions43
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.To(() => target.color, v => target.color = v, endValue, duration).On(target);
        }
    }
}
