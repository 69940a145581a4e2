// Stand-in for DOTween (DG.Tweening): float and Vector4 tweens through a getter and a setter,
// advanced each frame on scaled time with DOTween's default OutQuad ease, onComplete, IsComplete,
// Kill and Sequence.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public class Tween
    {
        public TweenCallback onComplete;
        internal Action<float> _apply;
        internal float _duration;
        float _elapsed;
        bool _complete;

        public bool IsComplete() => _complete;

        public void Kill() => DOTween._tweens.Remove(this);

        internal void Step(float deltaTime)
        {
            _elapsed += deltaTime;
            float s = _duration > 0 ? Math.Min(1, _elapsed / _duration) : 1;
            _apply?.Invoke(1 - (1 - s) * (1 - s));
            if (s >= 1)
            {
                _complete = true;
                DOTween._tweens.Remove(this);
                onComplete?.Invoke();
            }
        }
    }

    public sealed class Sequence : Tween
    {
    }

    public static class DOTween
    {
        internal static readonly List<Tween> _tweens = new List<Tween>();

        public static Tween To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = getter();
            return Add(new Tween { _apply = t => setter(start + (endValue - start) * t), _duration = duration });
        }

        public static Tween To(DOGetter<Vector4> getter, DOSetter<Vector4> setter, Vector4 endValue, float duration)
        {
            Vector4 start = getter();
            return Add(new Tween { _apply = t => setter(start + (endValue - start) * t), _duration = duration });
        }

        public static Sequence Sequence() => (Sequence)Add(new Sequence());

        static Tween Add(Tween tween)
        {
            _tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in _tweens.ToArray())
            {
                if (_tweens.Contains(tween))
                {
                    tween.Step(deltaTime);
                }
            }
        }

        internal static void Reset() => _tweens.Clear();
    }
}
