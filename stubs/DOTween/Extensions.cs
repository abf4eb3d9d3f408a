// Stand-in for DOTween (DG.Tweening): the shortcut extensions on engine objects (DOScale,
// DOLocalMoveX, DOSizeDelta), the chained settings (SetTarget, SetEase, SetDelay)
// and Play.
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            var t = DOTween.ApplyTo(new Vector3Plugin(), () => target.localPosition, x => target.localPosition = x, new Vector3(endValue, 0f, 0f), duration);
            t.plugOptions.axisConstraint = AxisConstraint.X;
            t.plugOptions.snapping = snapping;
            t.SetTarget(target);
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var t = DOTween.ApplyTo(new Vector3Plugin(), () => target.localScale, x => target.localScale = x, endValue, duration);
            t.SetTarget(target);
            return t;
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            var t = DOTween.ApplyTo(new Vector2Plugin(), () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration);
            t.plugOptions.snapping = snapping;
            t.SetTarget(target);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            // DOTween skips inactive tweens here; this stub does not.
            if (t != null) t.target = target;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // DOTween skips inactive tweens here; this stub does not.
            if (t != null) t.easeType = ease;
            return t;
        }

        // Waits `delay` seconds before the tween reads its start value and begins.
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.startupDone) t.delay = delay;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // New tweens play at once (autoplay); Play keeps a live tween playing.
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.isPlaying = true;
            return t;
        }
    }
}
