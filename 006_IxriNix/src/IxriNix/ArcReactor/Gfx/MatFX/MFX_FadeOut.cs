/*
 * Mirror of the fade-in with a 2-second FadeTime: alpha starts at 1 and each OnUpdate lowers it
 * linearly toward 0 as frame deltas accumulate. OnEnable switches to the "FadeOut" shader state
 * and calls OnRefresh. OnRefresh restores alpha to 1, zeroes the timeline and resets the
 * transition timer before committing.
 */
using UnityEngine;
using IxriNix.Gfx.MatFX;

namespace IxriNix.ArcReactor.Gfx.MatFX
{
    public class MFX_FadeOut : MaterialTransitionState
    {
        const float FadeTime = 2f;

        float m_timeline;
        /// <summary>
        /// Starts at 1, so a Commit issued before any refresh writes a fully opaque alpha.
        /// </summary>
        float m_alpha = 1f;

        public MFX_FadeOut()
            : base(
                StateId.MatFX_FadeOut,
                StateId.MatFX_Normal)
        {
        }

        protected override bool OnInit(object param)
        {
            return (base.OnInit(param));
        }

        protected override bool OnEnable()
        {
            fsm.ChangeShaderState("FadeOut");
            OnRefresh();
            return (true);
        }

        public override void Commit()
        {
            fsm.ChangeShaderState("FadeOut");
            fsm.CommitPropsToShaders(ShaderFactory._Color,
                new Color(0, 0, 0, m_alpha), ColorFieldMask.A, ColorModifyType.Modulate);
        }

        protected override void OnRefresh()
        {
            m_alpha = 1f;
            m_timeline = 0f;
            ResetTransitionTimer();
            fsm.CommitPropsToShaders(ShaderFactory._Color,
                new Color(0, 0, 0, m_alpha), ColorFieldMask.A, ColorModifyType.Modulate);
        }

        protected override bool OnUpdate(float dt)
        {
            m_timeline += dt;
            // The timeline is divided by 2 seconds, so after 0.5 s the alpha is 0.75, and from 2 s
            // on it stays 0.
            m_alpha = Mathf.Lerp(1, 0, Mathf.Clamp01(m_timeline / FadeTime));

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
