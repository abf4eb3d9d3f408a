// Stand-in for DOTween (DG.Tweening): the DOTween entry point, Ease, TweenCallback, the Tween and
// Tweener bases and the manager that a hidden driver component ticks every engine frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
    }

    [Flags]
    public enum AxisConstraint
    {
        None = 0,
        X = 2,
        Y = 4,
        Z = 8,
        W = 16,
    }

    public static class DOTween
    {
        // Ease given to new tweens that never call SetEase.
        public static Ease defaultEaseType = Ease.OutQuad;

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return ApplyTo(new FloatPlugin(), getter, setter, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return ApplyTo(new ColorPlugin(), getter, setter, endValue, duration);
        }

        internal static TweenerCore<T1, T2, TPlugOptions> ApplyTo<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin,
            DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration) where TPlugOptions : struct
        {
            var t = new TweenerCore<T1, T2, TPlugOptions>(plugin, getter, setter, endValue, duration);
            TweenManager.Add(t);
            return t;
        }
    }

    public abstract class Tween
    {
        public object target;
        public TweenCallback onComplete;

        internal Ease easeType = DOTween.defaultEaseType;
        internal float duration;
        internal float delay;
        internal float elapsedDelay;
        internal float position;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool active = true;
        internal bool startupDone;

        // reads the start value (once, when the delay is over)
        internal abstract void Startup();
        // sets the value for the eased progress 0..1 (may overshoot with Back/Elastic)
        internal abstract void Apply(float easedProgress);

        // Advances by dt seconds; returns false once the tween is over and must be dropped.
        internal bool Step(float dt)
        {
            if (!active) return false;
            if (!isPlaying) return true;
            // a tween whose target object was destroyed dies with it
            if (target is UnityEngine.Object uo && uo == null) { active = false; return false; }

            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return true;
                dt = elapsedDelay - delay;
            }
            try
            {
                if (!startupDone)
                {
                    startupDone = true;
                    Startup();
                }
                position += dt;
                if (position >= duration) { position = duration; isComplete = true; }
                Apply(duration > 0f ? EaseManager.Evaluate(easeType, position, duration) : 1f);
            }
            catch (Exception e)
            {
                // like the library's safe mode: a getter/setter that fails (its target gone) kills the tween
                Debug.LogWarning("DOTween: a tween was killed because its getter/setter threw: " + e.Message);
                active = false;
                return false;
            }
            if (isComplete)
            {
                active = false;
                if (onComplete != null)
                {
                    try { onComplete(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                return false;
            }
            return true;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    // All live tweens, in creation order; ticked once a frame by the driver component.
    internal static class TweenManager
    {
        static readonly List<Tween> s_tweens = new List<Tween>();
        static readonly List<Tween> s_added = new List<Tween>();
        static bool s_updating;
        static DOTweenComponent s_driver;

        internal static void Add(Tween t)
        {
            EnsureDriver();
            if (s_updating) s_added.Add(t);
            else s_tweens.Add(t);
        }

        static void EnsureDriver()
        {
            if (s_driver != null) return;
            // a driver that existed and was destroyed took the engine state with it: drop its tweens
            if (!ReferenceEquals(s_driver, null)) s_tweens.Clear();
            var go = new GameObject("[DOTween]");
            go.hideFlags = HideFlags.HideAndDontSave;
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_driver = go.AddComponent<DOTweenComponent>();
        }

        internal static void Update(float deltaTime)
        {
            s_updating = true;
            try
            {
                for (int i = 0; i < s_tweens.Count; i++)
                {
                    if (!s_tweens[i].Step(deltaTime)) s_tweens[i] = null;
                }
            }
            finally
            {
                s_tweens.RemoveAll(t => t == null);
                s_tweens.AddRange(s_added);
                s_added.Clear();
                s_updating = false;
            }
        }
    }

    // The hidden object that ticks the tweens once a frame.
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            TweenManager.Update(Time.deltaTime);
        }
    }
}
