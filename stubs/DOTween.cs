/*
 * Stand-in for the DOTween animation library (DG.Tweening): timed, linear tweens of position, scale,
 * alpha and scroll position that advance with the engine's scaled time, with delays, kills and
 * completion callbacks. A hidden DOTweenComponent steps them every frame, as the library does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        public TweenCallback onComplete;
        internal Component _target;
        internal float _duration;
        internal float _delay;
        private float _elapsed;
        private Func<Action<float>> _begin;
        private Action<float> _apply;

        /// <summary>begin runs when the delay is over; it reads the start value and returns the setter for a 0 to 1 progress.</summary>
        internal Tween(Component target, float duration, Func<Action<float>> begin)
        {
            _target = target;
            _duration = duration;
            _begin = begin;
            DOTween.Add(this);
        }

        public void Kill()
        {
            // DOTween's Kill can also complete the tween first; this stub takes no such flag.
            DOTween._tweens.Remove(this);
        }

        /// <summary>Returns true once the tween has finished.</summary>
        internal bool Step(float deltaTime)
        {
            if (_delay > 0)
            {
                _delay -= deltaTime;
                return false;
            }
            _apply ??= _begin();
            _elapsed += deltaTime;
            // Progress is applied linearly here, whereas DOTween eases tweens with OutQuad by
            // default unless an ease is set.
            _apply(_duration > 0 ? Math.Min(_elapsed / _duration, 1) : 1);
            return _elapsed >= _duration;
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(Component target, float duration, Func<Action<float>> begin) : base(target, duration, begin)
        {
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _component;

        internal static void Add(Tween tween)
        {
            if (!_component)
            {
                _component = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            _tweens.Add(tween);
        }

        internal static void Step(float deltaTime)
        {
            foreach (var tween in _tweens.ToList())
            {
                // A tween killed by an earlier callback in this step no longer runs.
                if (_tweens.Contains(tween) && tween.Step(deltaTime))
                {
                    _tweens.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Step(Time.deltaTime);
        }

        /// <summary>An unloaded scene takes its tweens with it.</summary>
        private void OnDestroy()
        {
            DOTween._tweens.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween._delay = delay;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        private static Tweener Move(Transform target, float duration, Func<Vector3, Vector3> end)
        {
            return new Tweener(target, duration, () =>
            {
                var from = target.localPosition;
                var to = end(from);
                return t => target.localPosition = from + (to - from) * t;
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Move(target, duration, from => endValue);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Move(target, duration, from => new Vector3(endValue, from.y, from.z));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Move(target, duration, from => new Vector3(from.x, endValue, from.z));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var from = target.localScale;
                return t => target.localScale = from + (Vector3.one * endValue - from) * t;
            });
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var from = target.color.a;
                return t => target.color.a = Mathf.Lerp(from, endValue, t);
            });
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var from = target.verticalNormalizedPosition;
                return t => target.verticalNormalizedPosition = Mathf.Lerp(from, endValue, t);
            });
        }

        /// <summary>Kills every tween of this target without completing it.</summary>
        public static int DOKill(this Component target)
        {
            // DOTween's DOKill can complete the tweens before killing them; this stub has no
            // complete argument and only removes them.
            return DOTween._tweens.RemoveAll(tween => tween._target == target);
        }
    }
}
