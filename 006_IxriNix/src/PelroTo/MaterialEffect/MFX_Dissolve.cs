/*
 * Dissolve transition state: it switches materials to the dissolve subtype and advances a timeline
 * on each update. That timeline is committed both as the dissolve timeline and, through
 * GetDissolveAlpha, as tint alpha. It is built with MaterialFX.Simple as its second base argument
 * and reports a 5-second transition time.
 */
using UnityEngine;

namespace PelroTo.MaterialEffect
{
    public class MFX_Dissolve : MaterialTransitionState
    {
        const float __DISSOLVE_GRAYTIME = 1.0f;
        const float __DISSOLVE_DISSTIME = 1.0f;
        float m_timeline;
        
        public MFX_Dissolve()
            : base(MaterialFX.Dissolve, MaterialFX.Simple)
        {
        }

        protected override float GetTransitionTime()
        {
            return 5.0f;
        }

        protected override bool OnEnable() 
        {
            fsm.ChangeShaderSubtype("dissolve");
            OnRefresh();
            return true;
        }

        /// <summary>
        /// Alpha stays 1 for the first second, then falls linearly to 0 at 2; for example, timeline
        /// 1.5 gives 0.5 and timeline 3 gives 0.
        /// </summary>
        static float GetDissolveAlpha(float timeline)
        {
            if (timeline <= 1.0f)
                return 1.0f;

            var val = (timeline - 1.0f) / 1.0f;
            return 1.0f - Mathf.Clamp01(val);
        }

        void CommitPropsToShaders()
        {
            fsm.CommitPropsToShaders(ShaderFactory._DissolveTimeline, m_timeline);
            // ColorFieldMask.A limits the write to alpha, leaving the tint RGB unchanged.
            fsm.CommitPropsToShaders(ShaderFactory._TintColor, new Color(0, 0, 0, GetDissolveAlpha(m_timeline)), ColorFieldMask.A);
        }

        protected override void OnRefresh()
        {
            m_timeline = 0.0f;
            ResetTransitionTimer();
            CommitPropsToShaders();
        }

        protected override bool OnInit(System.Object param)
        {
            return base.OnInit(param);
        }

        protected override bool OnUpdate(float dt)
        {
            m_timeline += dt;
            CommitPropsToShaders();

            return true;
        }

        /// <summary>
        /// Reselects the subtype and commits the current timeline without restarting it, unlike
        /// OnRefresh.
        /// </summary>
        public override void ReCommit()
        {
            fsm.ChangeShaderSubtype("dissolve");
            CommitPropsToShaders();
        }
    }
}
