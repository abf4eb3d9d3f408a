/*
 * Loops the same curve-driven tint pulse as the one-shot blink. Each time the countdown reaches
 * zero it restarts at TotalTime, and OnUpdate always returns true, so the effect runs until
 * something else ends it, at which point OnEnd restores a white tint. It reads the same config
 * keys as the blink but keeps its own static caches.
 */
using UnityEngine;

namespace PelroTo.MaterialEffect.ColorModAddons
{
    /**循环闪烁
    */
    class CMA_Flickering : ColorModAddon
    {
        private float m_time;


        private static AnimationCurve _Curve = null;
        private static AnimationCurve Curve
        {
            get
            {
                if (_Curve == null)
                {
                    // Cached in this class's statics, separate from the blink's cache even though
                    // the key is the same.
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
                // A value of zero or less counts as unloaded, so such a configured value is looked
                // up again on every access.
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
                    // An empty curve falls back to a span of 1.
                    _CurveTime = curve.length > 0 ? curve.keys[curve.length - 1].time : 1f;
                }
                return _CurveTime;
            }
        }


        public CMA_Flickering(BaseMaterialFSM fsm) : base(fsm, ColorModAddonType.Flickering) { }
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
                // With TotalTime 2 and m_time 0.5, t is 0.75, which is then scaled to the curve's
                // own time span.
                var t = (Mathf.Clamp(TotalTime - m_time, 0f, TotalTime)) / TotalTime;
                var c = Curve.Evaluate(t * CurveTime) * Power;
                fsm.CommitPropsToShaders(ShaderFactory._TintColor, Color.white * c, ColorFieldMask.RGB, ColorModifyType.Replace);

                m_time -= dt;
                if (m_time <= 0f)
                {
                    // Restarting here instead of returning false makes the pulse repeat; any
                    // overshoot past zero is dropped.
                    m_time = TotalTime;
                }
            }
            return true;
        }
    }
}
