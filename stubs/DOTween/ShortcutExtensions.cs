// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions for Transform and Material,
// ShortcutExtensions46 for the UI types): each makes a tween on that object (its target) that moves the
// named value to the end value over the duration (smoothly, without snapping).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut hands DOTween.Add a new tween on the given object, with a getter and a setter
    /// for the named value; F and V3 cover float and Vector3 values, and the other shortcuts build
    /// Color, Vector2 or angle tweens inline.
    /// </summary>
    public static class ShortcutExtensions
    {
        static Tweener F(object target, DOGetter<float> g, DOSetter<float> s, float end, float duration)
        {
            return DOTween.Add(new TweenerCore<float>(target, g, s, end, duration, Lerp.F));
        }

        static Tweener V3(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float duration)
        {
            return DOTween.Add(new TweenerCore<Vector3>(target, g, s, end, duration, Lerp.V3));
        }

        // Material
        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Color>(target, () => target.color, v => target.color = v, endValue, duration, Lerp.C));
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return F(target, () => target.color.a, v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration);
        }

        // Transform: position
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return F(target, () => target.position.x, v => { var p = target.position; p.x = v; target.position = p; }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return F(target, () => target.position.y, v => { var p = target.position; p.y = v; target.position = p; }, endValue, duration);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
        {
            return F(target, () => target.position.z, v => { var p = target.position; p.z = v; target.position = p; }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            // The snapping argument is ignored here and in the Y and Z variants, so values are
            // never rounded; in DOTween, true snaps the value to whole numbers.
            return F(target, () => target.localPosition.x, v => { var p = target.localPosition; p.x = v; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.localPosition.y, v => { var p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.localPosition.z, v => { var p = target.localPosition; p.z = v; target.localPosition = p; }, endValue, duration);
        }

        // Transform: rotation (euler angles, the short way round)
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode argument is ignored here and in DOLocalRotate, which always use the same
            // angle interpolation; in DOTween, the mode picks the rotation path (for example,
            // FastBeyond360 can turn past a full circle).
            return DOTween.Add(new TweenerCore<Vector3>(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, Lerp.Angles));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Add(new TweenerCore<Vector3>(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, Lerp.Angles));
        }

        // Transform: scale
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return V3(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return F(target, () => target.localScale.x, v => { var s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return F(target, () => target.localScale.y, v => { var s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration);
        }
    }

    public static class ShortcutExtensions46
    {
        static Tweener Fade(Graphic target, float endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<float>(target, () => target.color.a,
                v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration, Lerp.F));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Color>(target, () => target.color, v => target.color = v, endValue, duration, Lerp.C));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration) { return Fade(target, endValue, duration); }

        public static Tweener DOFade(this Text target, float endValue, float duration) { return Fade(target, endValue, duration); }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Vector2>(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, Lerp.V2));
        }
    }
}
