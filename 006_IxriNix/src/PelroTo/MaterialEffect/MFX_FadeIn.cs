/*
 * Fade-in transition state: it selects the blend subtype and raises tint alpha from 0 to 1 over
 * FadeTime (1 second), committing only the alpha channel. It is built with MaterialFX.Simple as
 * its second base argument.
 */
using UnityEngine;

namespace PelroTo.MaterialEffect
{
    public class MFX_FadeIn : MaterialTransitionState
    {
        private const float FadeTime = 1.0f;
        float m_alpha;
        float m_timeline;
        public MFX_FadeIn()
            : base(MaterialFX.FadeIn, MaterialFX.Simple)
        {
        }

        protected override bool OnInit(System.Object param)
        {
            return base.OnInit(param);
        }
        protected override bool OnEnable()
        {
            fsm.ChangeShaderSubtype("blend");
            OnRefresh();
            return true;
        }

        /// <summary>
        /// Restores the subtype and the current alpha without restarting the fade.
        /// </summary>
        public override void ReCommit()
        {
            fsm.ChangeShaderSubtype("blend");
            fsm.CommitPropsToShaders(ShaderFactory._TintColor, new Color(0, 0, 0, m_alpha), ColorFieldMask.A);
        }

        protected override void OnRefresh()
        {
            m_alpha = 0;
            m_timeline = 0;
            ResetTransitionTimer();
            fsm.CommitPropsToShaders(ShaderFactory._TintColor, new Color(0, 0, 0, m_alpha), ColorFieldMask.A);
        }
        protected override bool OnUpdate(float dt)
        {
            m_timeline += dt;
            // For example, after 0.25 s alpha is 0.25, and from 1 s on it stays 1.
            m_alpha = Mathf.Lerp(0, 1, Mathf.Clamp01(m_timeline / FadeTime));
            fsm.CommitPropsToShaders(ShaderFactory._TintColor, new Color(0, 0, 0, m_alpha), ColorFieldMask.A);
            return true;
        }

        protected override float GetTransitionTime()
        {
            return FadeTime;
        }
    }
}
