/*
 * Fades alpha from 0 to 1 over FadeTime (1 second). OnEnable switches the shader state to "FadeIn"
 * and calls OnRefresh, which zeroes alpha and the timeline and resets the transition timer. Each
 * OnUpdate then adds the frame delta, recomputes alpha and commits only the colour's alpha
 * channel.
 */
using UnityEngine;
using IxriNix.Gfx.MatFX;

namespace IxriNix.ArcReactor.Gfx.MatFX
{
    public class MFX_FadeIn : MaterialTransitionState
    {
        const float FadeTime = 1f;

        float m_alpha;
        float m_timeline;

        public MFX_FadeIn()
            : base(StateId.MatFX_FadeIn, StateId.MatFX_Normal)
        {
        }

        protected override bool OnInit(object param)
        {
            return (base.OnInit(param));
        }

        protected override bool OnEnable()
        {
            fsm.ChangeShaderState("FadeIn");
            OnRefresh();
            return (true);
        }

        /// <summary>
        /// Re-applies the shader state and the last computed alpha without restarting the fade.
        /// </summary>
        public override void Commit()
        {
            fsm.ChangeShaderState("FadeIn");
            fsm.CommitPropsToShaders(ShaderFactory._Color,
                new Color(0, 0, 0, m_alpha), ColorFieldMask.A, ColorModifyType.Modulate);
        }

        protected override void OnRefresh()
        {
            m_alpha = 0f;
            m_timeline = 0f;
            ResetTransitionTimer();
            fsm.CommitPropsToShaders(ShaderFactory._Color,
                new Color(0, 0, 0, m_alpha), ColorFieldMask.A, ColorModifyType.Modulate);
        }

        protected override bool OnUpdate(float dt)
        {
            m_timeline += dt;
            // Clamp01 holds alpha at 1 once the timeline passes FadeTime; for example, after 0.25
            // s the alpha is 0.25.
            m_alpha = Mathf.Lerp(0, 1, Mathf.Clamp01(m_timeline / FadeTime));

            fsm.CommitPropsToShaders(ShaderFactory._Color,
                new Color(0, 0, 0, m_alpha), ColorFieldMask.A, ColorModifyType.Modulate);

            return (true);
        }

        protected override float GetTransitionTime()
        {
            return FadeTime;
        }
    }
}
