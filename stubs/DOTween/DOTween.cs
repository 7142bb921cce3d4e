// Stand-in for DOTween (DG.Tweening), which no registry serves: a colour tween on a UI Image,
// played as a coroutine of that image under the Unity stand-in's time.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutCubic,
    }

    public class Tweener
    {
        readonly Image target;
        readonly Color from, to;
        readonly float duration;
        readonly Coroutine coroutine;
        /// <summary>
        /// Left unset, the ease stays Linear here; DOTween's own default ease is OutQuad.
        /// </summary>
        Ease ease;
        Action onComplete;

        internal Tweener(Image target, Color to, float duration)
        {
            this.target = target;
            from = target.color;
            this.to = to;
            this.duration = duration;
            coroutine = target.StartCoroutine(Play());
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>
        /// Kill(true) here only sets the end colour; DOTween's completing kill also fires
        /// OnComplete.
        /// </summary>
        public void Kill(bool complete = false)
        {
            target.StopCoroutine(coroutine);
            if (complete)
            {
                target.color = to;
            }
        }

        IEnumerator Play()
        {
            float start = Time.time;
            float t;
            do
            {
                yield return null;
                t = Math.Min(1, (Time.time - start) / duration);
                float e = ease == Ease.OutCubic ? 1 - (1 - t) * (1 - t) * (1 - t) : t;
                target.color = new Color(from.r + (to.r - from.r) * e, from.g + (to.g - from.g) * e, from.b + (to.b - from.b) * e, from.a + (to.a - from.a) * e);
            }
            while (t < 1);
            onComplete?.Invoke();
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration) => new Tweener(target, endValue, duration);
    }
}
