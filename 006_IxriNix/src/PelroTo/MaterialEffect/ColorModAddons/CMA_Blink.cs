/*
 * Plays a one-shot tint pulse: over TotalTime seconds the tint RGB follows the configured curve
 * scaled by Power. When the time runs out, OnUpdate returns false, and OnEnd resets the tint to
 * white. Curve, duration and power come from config on first use and are kept in static fields
 * shared by every instance.
 */
using UnityEngine;

namespace PelroTo.MaterialEffect.ColorModAddons
{
    /**瞬时闪烁
    */
    class CMA_Blink : ColorModAddon
    {
        private float m_time;

        private static AnimationCurve _Curve = null;
        private static AnimationCurve Curve
        {
            get
            {
                if (_Curve == null)
                {
                    // Loaded on first access and kept for all later instances.
                    _Curve = Common.UConfig.sharedInstance.GetValue("Monster_Blink_Curve", SolriTra.GlobalDefine.curve01);
                }
                return _Curve;
            }
        }

        private static float _CurveTime = 0f;
        private static float _Time = 0f;
        private static float _Power = 0f;
        private static float TotalTime
        {
            get
            {
                // A value of zero or less counts as not loaded, so such a configured value is
                // fetched again on each access.
                if (_Time <= 0f)
                {
                    _Time = Common.UConfig.sharedInstance.GetValue("Monster_Blink_Time", 1.0f);
                }
                return _Time;
            }
        }

        private static float Power
        {
            get
            {
                if (_Power <= 0f)
                {
                    _Power = Common.UConfig.sharedInstance.GetValue("Monster_Blink_Power", 1.0f);
                }
                return _Power;
            }
        }

        private static float CurveTime
        {
            get
            {
                if (_CurveTime <= 0f)
                {
                    var curve = Curve;
                    // The last key's time is the curve's span, so normalized progress can be
                    // stretched over the whole curve; an empty curve falls back to 1.
                    _CurveTime = curve.length > 0 ? curve.keys[curve.length - 1].time : 1f;
                }
                return _CurveTime;
            }
        }

        public CMA_Blink(BaseMaterialFSM fsm) : base(fsm, ColorModAddonType.Blink) { }
        protected override void OnStart()
        {
            m_time = TotalTime;
        }
        protected override void OnEnd()
        {
            fsm.CommitPropsToShaders(ShaderFactory._TintColor, Color.white, ColorFieldMask.RGB, ColorModifyType.Replace);
        }
        protected override bool OnUpdate(float dt)
        {
            if (m_time >= 0)
            {
                // Progress runs from 0 at start to 1 at the end: with TotalTime 1, m_time 0.25 and
                // CurveTime 2, t is 0.75 and the curve is sampled at 1.5.
                var t = (Mathf.Clamp(TotalTime - m_time, 0f, TotalTime)) / TotalTime;
                var c = Curve.Evaluate(t * CurveTime) * Power;
                fsm.CommitPropsToShaders(ShaderFactory._TintColor, Color.white * c, ColorFieldMask.RGB, ColorModifyType.Replace);
                m_time -= dt;
                if (m_time <= 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
