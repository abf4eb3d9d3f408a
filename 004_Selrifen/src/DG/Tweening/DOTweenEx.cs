/*
 * Adds DOTween tween factories for NGUI-style panels, widgets, sprites and labels and for
 * Transforms. Each one is built on DOTween.To: a getter lambda reads the current value when the
 * tween starts, and a setter lambda writes each interpolated value back. Every tween is tagged
 * with SetTarget so DOTween can find, chain or kill it through its target object.
 */
using UnityEngine;
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public  static class DOTweenEx
    {
        #region UIPanle
        public static Tweener DOFade(this UIPanel target, float endValue, float duration)
        {
            return DOTween.To(() => { return target.alpha; }, x => target.alpha = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOPanelSize(this UIPanel target, float endValue, float duration)
        {
            // Only the clip width (z) is tweened. The setter also forces the clip offset to 0,0
            // and keeps the current height (w).
            return DOTween.To(()=> { return target.baseClipRegion.z; }, z => 
                {
                    // Widths below 1 are clamped to 1, so a tween towards 0 stops shrinking the
                    // panel at width 1.
                    float tempZ = z < 1f ? 1f : z;
                    target.baseClipRegion = new Vector4(0f, 0f, tempZ, target.baseClipRegion.w);
                }, 
                endValue, duration).SetTarget(target);
        }
        #endregion


        #region UIWidget

        public static Tweener DOFade(this UIWidget target, float endValue, float duration)
        {
            return DOTween.To(()=> { return target.alpha; }, x => target.alpha = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOColor(this UIWidget target, Color endValue, float duration)
        {
            return DOTween.To(() => { return target.color; }, x => target.color = x, endValue, duration).SetTarget(target);
        }
        #endregion


        #region UISprtie
        public static Tweener DOFillAmount(this UISprite target, float endValue, float duration)
        {
            return DOTween.To(() => { return target.fillAmount; }, x => 
            {
                // The setter keeps only the fractional part of x, and whole values map to a full
                // fill. For example, x = 1.25 gives 0.25, while x = 2.0 gives temp 0 and so
                // fillAmount 1.
                int y = (int)x;
                float temp = x - y;
                target.fillAmount = temp == (int)temp ? 1 : temp;
            }
            , endValue, duration).SetTarget(target);
        }
        #endregion


        #region UILabel
        public static Tweener DOTexNum(this UILabel target, int endValue, float duration)
        {
            return DOTween.To(()=> 
            {
                // The label must hold a plain integer when the tween starts, because int.Parse
                // reads it as the start value.
                return int.Parse(target.text);
            }, x =>
            {
                // Interpolated floats are truncated, so the label counts through whole numbers
                // only.
                target.text = ((int)x).ToString();
            }
             , (float)endValue, duration).SetTarget(target);
        }

        public static Tweener DOTexNumTow(this UILabel target, int endValue, int maxvalue, float duration)
        {
            return DOTween.To(()=> 
            {
                string str = target.text;
                // The text is expected in the form value/max. Only the part before the first slash
                // is read as the start value, so 3/10 starts at 3.
                int index = str.IndexOf("/");
                int value = int.Parse(str.Substring(0, index));
                return value;
            }, x => 
            {
                // maxvalue replaces whatever maximum the label showed before.
                target.text = ((int)x).ToString() + "/" + maxvalue;
            }
            , (float)endValue, duration).SetTarget(target);
        }
        #endregion



        #region Transform
        public static Tweener DOWait(this  Transform target, float duration)
        {
            // Tweens from 0 to 0 and writes nothing, so the tween only spends the duration.
            // Tagging the Transform lets it be chained or killed like the other tweens.
            return DOTween.To(() => { return 0f; }, x => { }, 0f, duration).SetTarget(target);
        }


        public static Tweener DORotateZ(this  Transform target, float endValue , float duration)
        {
            // Starts from localEulerAngles.z, which Unity reports in the range 0 to 360, and
            // tweens that number directly. From 350 to 10 it runs back through 180 rather than
            // forward 20 degrees. The setter also resets the local X and Y rotation to 0.
            return DOTween.To(()=> { return target.localEulerAngles.z;  }, 
                        z => {  target.localRotation = Quaternion.Euler(0f, 0f, z); }, endValue , duration).SetTarget(target);
        }

        #endregion
    }
}
