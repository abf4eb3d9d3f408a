// Stand-in for DOTween (DG.Tweening.Plugins and .Plugins.Options): how each value type is
// interpolated, and the per-type options.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
        public bool snapping;
    }

    public struct ColorOptions
    {
        public bool alphaOnly;
    }

    public struct VectorOptions
    {
        public AxisConstraint axisConstraint;
        public bool snapping;
    }
}

namespace DG.Tweening.Plugins
{
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        public abstract T2 ConvertToStartValue(T1 value);
        public abstract T2 GetChangeValue(TPlugOptions options, T2 startValue, T2 endValue);
        // the value to set for the eased progress; getter gives the current value for the axes left alone
        public abstract T1 Evaluate(TPlugOptions options, DOGetter<T1> getter, T2 startValue, T2 changeValue, float easedProgress);
    }

    public class FloatPlugin : ABSTweenPlugin<float, float, FloatOptions>
    {
        public override float ConvertToStartValue(float value) { return value; }
        public override float GetChangeValue(FloatOptions options, float startValue, float endValue) { return endValue - startValue; }
        public override float Evaluate(FloatOptions options, DOGetter<float> getter, float startValue, float changeValue, float easedProgress)
        {
            float v = startValue + changeValue * easedProgress;
            return options.snapping ? (float)System.Math.Round(v) : v;
        }
    }

    public class ColorPlugin : ABSTweenPlugin<Color, Color, ColorOptions>
    {
        public override Color ConvertToStartValue(Color value) { return value; }
        public override Color GetChangeValue(ColorOptions options, Color startValue, Color endValue)
        {
            return new Color(endValue.r - startValue.r, endValue.g - startValue.g, endValue.b - startValue.b, endValue.a - startValue.a);
        }
        public override Color Evaluate(ColorOptions options, DOGetter<Color> getter, Color startValue, Color changeValue, float easedProgress)
        {
            float a = startValue.a + changeValue.a * easedProgress;
            if (options.alphaOnly)
            {
                Color c = getter();
                c.a = a;
                return c;
            }
            return new Color(startValue.r + changeValue.r * easedProgress, startValue.g + changeValue.g * easedProgress,
                startValue.b + changeValue.b * easedProgress, a);
        }
    }

    public class Vector2Plugin : ABSTweenPlugin<Vector2, Vector2, VectorOptions>
    {
        public override Vector2 ConvertToStartValue(Vector2 value) { return value; }
        public override Vector2 GetChangeValue(VectorOptions options, Vector2 startValue, Vector2 endValue) { return endValue - startValue; }
        public override Vector2 Evaluate(VectorOptions options, DOGetter<Vector2> getter, Vector2 startValue, Vector2 changeValue, float easedProgress)
        {
            Vector2 v = startValue + changeValue * easedProgress;
            if (options.axisConstraint != AxisConstraint.None)
            {
                Vector2 cur = getter();
                if ((options.axisConstraint & AxisConstraint.X) != 0) cur.x = v.x;
                if ((options.axisConstraint & AxisConstraint.Y) != 0) cur.y = v.y;
                v = cur;
            }
            if (options.snapping) { v.x = (float)System.Math.Round(v.x); v.y = (float)System.Math.Round(v.y); }
            return v;
        }
    }

    public class Vector3Plugin : ABSTweenPlugin<Vector3, Vector3, VectorOptions>
    {
        public override Vector3 ConvertToStartValue(Vector3 value) { return value; }
        public override Vector3 GetChangeValue(VectorOptions options, Vector3 startValue, Vector3 endValue) { return endValue - startValue; }
        public override Vector3 Evaluate(VectorOptions options, DOGetter<Vector3> getter, Vector3 startValue, Vector3 changeValue, float easedProgress)
        {
            Vector3 v = startValue + changeValue * easedProgress;
            if (options.axisConstraint != AxisConstraint.None)
            {
                Vector3 cur = getter();
                if ((options.axisConstraint & AxisConstraint.X) != 0) cur.x = v.x;
                if ((options.axisConstraint & AxisConstraint.Y) != 0) cur.y = v.y;
                if ((options.axisConstraint & AxisConstraint.Z) != 0) cur.z = v.z;
                v = cur;
            }
            if (options.snapping)
            {
                v.x = (float)System.Math.Round(v.x); v.y = (float)System.Math.Round(v.y); v.z = (float)System.Math.Round(v.z);
            }
            return v;
        }
    }
}
