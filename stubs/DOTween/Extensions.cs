// Stand-in for DOTween's settings, control and shortcut extension methods (DG.Tweening).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t)
        {
            TweenRunner.all.Remove(t);
            t.owned = true;
            s.items.Add(t);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Does nothing and returns the tween, since tweens here run from creation and cannot be
        /// paused; DOTween's Play resumes a paused tween.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween => t;
        public static YieldInstruction WaitForCompletion(this Tween t) => new Core.TweenWait(t);
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static Tweener DOMove(this Transform t, Vector3 end, float duration) =>
            To(t, duration, () => t.position, v => t.position = v, end, V);
        /// <summary>
        /// snapping is ignored here, and also in DOLocalMoveX and DOAnchorPos/X below; in DOTween,
        /// true rounds each tweened value to a whole number.
        /// </summary>
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false) =>
            To(t, duration, () => t.localPosition, v => t.localPosition = v, end, V);
        public static Tweener DOLocalMoveX(this Transform t, float end, float duration, bool snapping = false) =>
            To(t, duration, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, end, F);
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration) =>
            To(t, duration, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, end, F);
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration) =>
            To(t, duration, () => t.localEulerAngles, v => t.localEulerAngles = v, end, R);
        public static Tweener DORotate(this Transform t, Vector3 end, float duration) =>
            To(t, duration, () => t.eulerAngles, v => t.eulerAngles = v, end, R);
        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            To(t, duration, () => t.localScale, v => t.localScale = v, end, V);
        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration, bool snapping = false) =>
            To<Vector3>(t, duration, () => t.anchoredPosition, v => t.anchoredPosition = v, end, V);
        public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration, bool snapping = false) =>
            To(t, duration, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), end, F);
        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration) =>
            To(t, duration, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), end, F);

        public static Tweener DOFade(this SpriteRenderer r, float end, float duration) =>
            To(r, duration, () => r.color.a, a => { var c = r.color; c.a = a; r.color = c; }, end, F);

        // The start value is read when the tween starts; the end value is set exactly.
        static Tweener To<T>(object target, float duration, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp)
        {
            T start = default;
            return new Tweener(target, duration, () => start = get(), e => set(e == 1 ? end : lerp(start, end, e)));
        }

        static float F(float a, float b, float e) => a + (b - a) * e;
        static Vector3 V(Vector3 a, Vector3 b, float e) => new Vector3(F(a.x, b.x, e), F(a.y, b.y, e), F(a.z, b.z, e));
        // Shortest way round per axis, as DOTween's default RotateMode.Fast.
        static float A(float a, float b, float e) => a + (b - a - 360f * MathF.Ceiling((b - a - 180f) / 360f)) * e;
        static Vector3 R(Vector3 a, Vector3 b, float e) => new Vector3(A(a.x, b.x, e), A(a.y, b.y, e), A(a.z, b.z, e));
    }
}
