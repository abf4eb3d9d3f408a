/*
 * Lets a material state machine stack color tints on an object. Each effect kind has a row in a
 * static table, and Create builds an addon from that row. Callers drive an addon through Start,
 * repeated Update calls and End, and the public methods wrap the virtual hooks in try/catch so a
 * failing effect only logs. The first effect to start and the last to end reset the shader color
 * to white. Each subclass writes its own RGB multiplier to that color, either every frame or when
 * asked to refresh.
 */
using System;
using UnityEngine;
using Common;
using SolriTra;
using IxriNix.Gfx.MatFX;

namespace IxriNix.ArcReactor.Gfx.MatFX
{
    #region ColorModAddon, CMA_Blink, CMA_Flickering, CMA_Poisoned, CMA_Frozen

    public class ColorModAddon : IComparable<ColorModAddon>
    {
        /// <summary>
        /// Static description of one effect kind: CompareTo orders addons by priority, and Create
        /// calls ctor to build an addon bound to a given state machine.
        /// </summary>
        public struct EffectDetail
        {
            public ColorFX type;
            public bool unique;
            public ColorModifyType modType;
            public int priority;

            public Func<BaseMaterialFSM, ColorModAddon> ctor;
        }

        /// <summary>
        /// GetDetail and CompareTo index this array by (int)ColorFX, so each row must sit at the
        /// position of its type's enum value. A new effect needs its row added in matching order.
        /// </summary>
        static readonly EffectDetail[] _EffectDetails = new EffectDetail[]{
            new EffectDetail()
            {
                type = ColorFX.Blink,
                unique = false,
                modType = ColorModifyType.Modulate,
                priority = 0,
                ctor = fsm => new CMA_Blink(fsm)
            },
            new EffectDetail()
            {
                type = ColorFX.Flickering,
                unique = true,
                modType = ColorModifyType.Modulate,
                priority = 0,
                ctor = fsm => new CMA_Flickering(fsm)
            },
            new EffectDetail()
            {
                type = ColorFX.Poisoned,
                unique = true,
                modType = ColorModifyType.Modulate,
                priority = 1,
                ctor = fsm => new CMA_Poisoned(fsm)
            },
            new EffectDetail()
            {
                type = ColorFX.Frozen,
                unique = true,
                modType = ColorModifyType.Modulate,
                priority = 1,
                ctor = fsm => new CMA_Frozen(fsm)
            },
        };

        /// <summary>
        /// Starts at 1 and GenId post-increments it, so the first id handed out is 1. An addon that
        /// has never been started still reports id 0.
        /// </summary>
        static int _IdGen = 1;

        protected BaseMaterialFSM m_fsm;
        protected int m_instId;
        protected ColorFX m_type;

        public ColorModAddon(BaseMaterialFSM fsm, ColorFX type)
        {
            m_fsm = fsm;
            m_type = type;
        }

        #region Public interfaces

        public static int GenId()
        {
            return _IdGen++;
        }

        public int id { get { return m_instId; } }
        public ColorFX type { get { return m_type; } }
        public BaseMaterialFSM fsm { get { return m_fsm; } }

        public static EffectDetail[] effectDetails { get { return _EffectDetails; } }

        /// <summary>
        /// Takes a fresh id on every call, so restarting the same addon changes its id. When
        /// theFirst is true, the color is reset to white before OnStart runs; exceptions from
        /// either step are logged and swallowed.
        /// </summary>
        public void Start(bool theFirst)
        {
            m_instId = GenId();
            try
            {
                if (theFirst)
                    fsm.CommitPropsToShaders(ShaderFactory._Color, Color.white, ColorFieldMask.RGB, ColorModifyType.Modulate);
                OnStart();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        /// <summary>
        /// OnEnd runs before the white reset, so when theLast is true the last write leaves the
        /// color white. If OnEnd throws, the reset is skipped and the exception is only logged.
        /// </summary>
        public void End(bool theLast)
        {
            try
            {
                OnEnd();
                if (theLast)
                    fsm.CommitPropsToShaders(ShaderFactory._Color, Color.white, ColorFieldMask.RGB, ColorModifyType.Modulate);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Returns the subclass result: CMA_Blink returns false once its single pass ends, and the
        /// other addons return true. If the hook throws, the exception is logged and true is
        /// returned, the same value a still-running effect gives.
        /// </summary>
        public bool Update(float dt)
        {
            try
            {
                return OnUpdate(dt);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return true;
        }

        /// <summary>
        /// In this file only CMA_Poisoned and CMA_Frozen override the hook; both re-commit their
        /// fixed tint.
        /// </summary>
        public void Reflush()
        {
            try
            {
                OnReflush();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Orders by table priority. Blink and Flickering have 0 and Poisoned and Frozen have 1, so
        /// comparing a Poisoned addon with a Blink one gives 1 - 0 = 1 and Poisoned sorts after.
        /// Addons of equal priority compare as 0.
        /// </summary>
        public int CompareTo(ColorModAddon other)
        {
            return _EffectDetails[(int)type].priority - _EffectDetails[(int)other.type].priority;
        }

        #endregion

        #region Virtual members

        protected virtual void OnStart() { }
        protected virtual void OnEnd() { }
        protected virtual bool OnUpdate(float dt) { return true; }
        protected virtual void OnReflush() { }

        #endregion

        #region Class static members

        public static EffectDetail GetDetail(ColorFX type)
        {
            return _EffectDetails[(int)type];
        }

        /// <summary>
        /// Looks up the row for type and calls its factory. The new addon has id 0 until Start is
        /// called.
        /// </summary>
        public static ColorModAddon Create(ColorFX type, BaseMaterialFSM fsm)
        {
            return GetDetail(type).ctor(fsm);
        }

        #endregion
    }

    /// <summary>
    /// Repeating pulse that runs the same curve animation as CMA_Blink. Its timer wraps back to the
    /// full length instead of finishing, so it keeps running until End.
    /// </summary>
    class CMA_Flickering : ColorModAddon
    {
        /// <summary>
        /// These static caches are separate from CMA_Blink's but read the same configuration keys,
        /// so both effects pulse with the same curve, length and strength.
        /// </summary>
        static AnimationCurve _Curve;
        static float _CurveTime;
        static float _Time;
        static float _Power;
        float m_time;

        public CMA_Flickering(BaseMaterialFSM fsm)
            : base(fsm, ColorFX.Flickering)
        { }

        #region Private/Protected members

        static AnimationCurve Curve
        {
            get
            {
                // Loaded once from configuration, with GlobalDefine.curve01 as the fallback.
                if (_Curve == null)
                    _Curve = UConfig.sharedInstance.GetValue("Monster_Blink_Curve", GlobalDefine.curve01);
                return _Curve;
            }
        }
        static float TotalTime
        {
            get
            {
                // A cached value of zero or less counts as not loaded, so a configured value that
                // is not positive is fetched again on every access.
                if (_Time <= 0f)
                    _Time = UConfig.sharedInstance.GetValue("Monster_Blink_Time", 1f);
                return _Time;
            }
        }
        static float Power
        {
            get
            {
                if (_Power <= 0f)
                    _Power = UConfig.sharedInstance.GetValue("Monster_Blink_Power", 1f);
                return _Power;
            }
        }
        static float CurveTime
        {
            get
            {
                if (_CurveTime <= 0f)
                {
                    var curve = Curve;
                    // The curve's span is the time of its last key, and a curve with no keys uses
                    // 1. A result of zero or less is recomputed on each access.
                    _CurveTime = curve.length > 0 ? curve.keys[curve.length - 1].time : 1f;
                }

                return _CurveTime;
            }
        }

        protected override void OnStart()
        {
            // The timer counts down from the full length, so elapsed time is TotalTime - m_time.
            m_time = TotalTime;
        }

        protected override void OnEnd()
        {
            fsm.CommitPropsToShaders(ShaderFactory._Color, Color.white, ColorFieldMask.RGB, ColorModifyType.Modulate);
        }

        protected override bool OnUpdate(float dt)
        {
            if (m_time >= 0f)
            {
                // Elapsed fraction of the cycle, clamped to 0..1. With TotalTime 1 and m_time
                // 0.25, p is 0.75; if the curve ends at key time 2, it is sampled at 1.5 and the
                // result is multiplied by Power.
                float p = Mathf.Clamp(TotalTime - m_time, 0f, TotalTime) / TotalTime;
                float v = Curve.Evaluate(p * CurveTime) * Power;

                fsm.CommitPropsToShaders(ShaderFactory._Color, Color.white * v, ColorFieldMask.RGB, ColorModifyType.Modulate);

                m_time -= dt;

                // Wrapping to TotalTime instead of stopping makes the next frame restart at p = 0,
                // so the pulse repeats and Update keeps returning true.
                if (m_time <= 0f)
                    m_time = TotalTime;
            }

            return true;
        }

        #endregion
    }

    /// <summary>
    /// Single pulse that plays the curve once over TotalTime and then stops.
    /// </summary>
    class CMA_Blink : ColorModAddon
    {
        static AnimationCurve _Curve;
        static float _CurveTime;
        static float _Time;
        static float _Power;
        float m_time;

        public CMA_Blink(BaseMaterialFSM fsm)
            : base(fsm, ColorFX.Blink)
        { }

        #region Private/Protected members

        static AnimationCurve Curve
        {
            get
            {
                if (_Curve == null)
                    _Curve = UConfig.sharedInstance.GetValue("Monster_Blink_Curve", GlobalDefine.curve01);
                return _Curve;
            }
        }
        static float TotalTime
        {
            get
            {
                if (_Time <= 0f)
                    _Time = UConfig.sharedInstance.GetValue("Monster_Blink_Time", 1f);
                return _Time;
            }
        }
        static float Power
        {
            get
            {
                if (_Power <= 0f)
                    _Power = UConfig.sharedInstance.GetValue("Monster_Blink_Power", 1f);
                return _Power;
            }
        }
        static float CurveTime
        {
            get
            {
                if (_CurveTime <= 0f)
                {
                    var curve = Curve;
                    _CurveTime = curve.length > 0 ? curve.keys[curve.length - 1].time : 1f;
                }

                return _CurveTime;
            }
        }

        protected override void OnStart()
        {
            m_time = TotalTime;
        }

        protected override void OnEnd()
        {
            fsm.CommitPropsToShaders(ShaderFactory._Color, Color.white, ColorFieldMask.RGB, ColorModifyType.Modulate);
        }

        protected override bool OnUpdate(float dt)
        {
            if (m_time >= 0f)
            {
                float p = Mathf.Clamp(TotalTime - m_time, 0f, TotalTime) / TotalTime;
                float v = Curve.Evaluate(p * CurveTime) * Power;

                fsm.CommitPropsToShaders(ShaderFactory._Color, Color.white * v, ColorFieldMask.RGB, ColorModifyType.Modulate);

                m_time -= dt;

                // Returning false here is the only way any addon in this file reports completion
                // from Update.
                if (m_time <= 0f)
                    return false;
            }

            return true;
        }

        #endregion
    }

    /// <summary>
    /// Applies a fixed yellow-green RGB multiplier for as long as it is active.
    /// </summary>
    class CMA_Poisoned : ColorModAddon
    {
        static readonly Color _ModColor = new Color(0.6f, 1f, 0.16f);
        /// <summary>
        /// Starts at -1, so unless addonsCount is -1, the first Update sees a changed count and
        /// commits the tint.
        /// </summary>
        int m_lastAddonsCount = -1;

        public CMA_Poisoned(BaseMaterialFSM fsm)
            : base(fsm, ColorFX.Poisoned)
        { }

        #region Private/Protected members

        protected override void OnStart()
        {
            // Start commits the tint at once through the same path Reflush uses, after the base
            // class's optional white reset.
            OnReflush();
        }

        protected override void OnEnd()
        {
            fsm.CommitPropsToShaders(ShaderFactory._Color, Color.white, ColorFieldMask.RGB, ColorModifyType.Modulate);
        }

        protected override void OnReflush()
        {
            fsm.CommitPropsToShaders(ShaderFactory._Color, _ModColor, ColorFieldMask.RGB, ColorModifyType.Modulate);
        }

        protected override bool OnUpdate(float dt)
        {
            int addonsCount = fsm.addonsCount;
            // Re-commits when another addon is active, since other addons write the same color
            // property; also when the count changed since the last commit, or when a tint color is
            // set. A lone addon with no tint writes once, then skips while the count stays 1.
            if (addonsCount > 1 || m_lastAddonsCount != addonsCount || fsm.GetTintColor() != null)
            {
                fsm.CommitPropsToShaders(ShaderFactory._Color, _ModColor, ColorFieldMask.RGB, ColorModifyType.Modulate);
                m_lastAddonsCount = addonsCount;
            }

            return true;
        }

        #endregion
    }

    /// <summary>
    /// Same logic as CMA_Poisoned, but with a pale blue multiplier of (0.5, 0.7, 1.0).
    /// </summary>
    class CMA_Frozen : ColorModAddon
    {
        static readonly Color _ModColor = new Color(0.50f, 0.70f, 1.00f);
        int m_lastAddonsCount = -1;

        public CMA_Frozen(BaseMaterialFSM fsm)
            : base(fsm, ColorFX.Frozen)
        { }

        #region Private/Protected members

        protected override void OnStart()
        {
            OnReflush();
        }

        protected override void OnEnd()
        {
            fsm.CommitPropsToShaders(ShaderFactory._Color, Color.white, ColorFieldMask.RGB, ColorModifyType.Modulate);
        }

        protected override void OnReflush()
        {
            fsm.CommitPropsToShaders(ShaderFactory._Color, _ModColor, ColorFieldMask.RGB, ColorModifyType.Modulate);
        }

        protected override bool OnUpdate(float dt)
        {
            int addonsCount = fsm.addonsCount;
            if (addonsCount > 1 || m_lastAddonsCount != addonsCount || fsm.GetTintColor() != null)
            {
                fsm.CommitPropsToShaders(ShaderFactory._Color, _ModColor, ColorFieldMask.RGB, ColorModifyType.Modulate);
                m_lastAddonsCount = addonsCount;
            }

            return true;
        }

        #endregion
    }

    #endregion
}
