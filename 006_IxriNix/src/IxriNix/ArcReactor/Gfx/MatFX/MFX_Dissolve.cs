/*
 * Drives a dissolve effect. OnEnable switches the shader state to "Dissolving" and calls
 * OnRefresh, which zeroes the timeline and resets the transition timer. Each OnUpdate then adds
 * the frame delta and pushes both the timeline and an alpha derived from it to the shaders. The
 * base class receives the state's own id and MatFX_Normal, and GetTransitionTime reports 5
 * seconds.
 */
using UnityEngine;
using IxriNix.Gfx.MatFX;

namespace IxriNix.ArcReactor.Gfx.MatFX
{
    /// <summary>
    /// 消散
    /// </summary>
    public class MFX_Dissolve : MaterialTransitionState
    {
        const float __DISSOLVE_GRAYTIME = 1f;
        const float __DISSOLVE_DISSTIME = 1f;

        float m_timeline;

        public MFX_Dissolve()
            : base(StateId.MatFX_Dissolve, StateId.MatFX_Normal)
        {
        }

        protected override float GetTransitionTime()
        {
            return (5f);
        }

        protected override bool OnEnable()
        {
            fsm.ChangeShaderState("Dissolving");
            OnRefresh();
            return (true);
        }

        /// <summary>
        /// Alpha stays 1 for the first second and then falls linearly to 0 over the next second.
        /// For example, timeline 1.5 gives t 0.5 and alpha 0.5, and anything past 2 clamps to 0.
        /// </summary>
        private static float GetDissolveAlpha(float timeline)
        {
            if (timeline <= 1f)
            {
                return 1f;
            }
            float t = (timeline - 1f) / 1f;

            return (1f - Mathf.Clamp01(t));
        }

        private void CommitPropsToShaders()
        {
            fsm.CommitPropsToShaders(ShaderFactory._DissolveTimeline, m_timeline);
            // The mask selects only the alpha channel, so only alpha is touched here.
            fsm.CommitPropsToShaders(ShaderFactory._Color,
               new Color(0, 0, 0, GetDissolveAlpha(m_timeline)),
               ColorFieldMask.A, ColorModifyType.Modulate);
        }

        protected override void OnRefresh()
        {
            m_timeline = 0;
            ResetTransitionTimer();
            CommitPropsToShaders();
        }

        protected override bool OnInit(object param)
        {
            return (base.OnInit(param));
        }

        protected override bool OnUpdate(float dt)
        {
            m_timeline += dt;
            CommitPropsToShaders();
            return (true);
        }

        /// <summary>
        /// Re-applies the shader state and current values without resetting the timeline, unlike
        /// OnEnable.
        /// </summary>
        public override void Commit()
        {
            fsm.ChangeShaderState("Dissolving");
            CommitPropsToShaders();
        }
    }
}
