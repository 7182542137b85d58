// Stand-in for the DOTween library (DG.Tweening), which no registry here serves: DOMove moves a
// transform on the engine's frame loop, and OnComplete runs on arrival.
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        readonly Transform target;
        readonly Vector3 start, end;
        readonly float duration;
        float elapsed;
        TweenCallback onComplete;

        internal Tweener(Transform target, Vector3 end, float duration)
        {
            this.target = target;
            start = target.position;
            this.end = end;
            this.duration = duration;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>Returns true once the tween is over.</summary>
        internal bool Step(float deltaTime)
        {
            if (target == null)
            {
                return true;
            }
            elapsed += deltaTime;
            bool done = elapsed >= duration - 1e-4f;
            target.position = done ? end : start + (end - start) * (elapsed / duration);
            if (done)
            {
                onComplete?.Invoke();
            }
            return done;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Tweener tween = new Tweener(target, endValue, duration);
            Engine.tweens.Add(tween);
            return tween;
        }
    }
}
