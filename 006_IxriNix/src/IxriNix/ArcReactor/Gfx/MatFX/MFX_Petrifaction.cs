/*
 * Ramps the dissolve timeline from 0 up to 1 inside the "Dissolving" shader state. Each OnUpdate
 * adds the frame delta, clamps the result at 1 and commits it. StateId.None is passed as the
 * second id to the base class, and GetTransitionTime reports 1 second.
 */
using IxriNix.Gfx.MatFX;

namespace IxriNix.ArcReactor.Gfx.MatFX
{
    public class MFX_Petrifaction : MaterialTransitionState
    {
        const float __DISSOLVE_GRAYTIME = 1f;
        const float __DISSOLVE_DISSTIME = 1f;

        float m_timeline;

        public MFX_Petrifaction()
            : base(StateId.MatFX_Petrifaction, StateId.None)
        {
        }

        protected override float GetTransitionTime()
        {
            return (1f);
        }

        protected override bool OnEnable()
        {
            fsm.ChangeShaderState("Dissolving");
            OnRefresh();
            return (true);
        }

        private void CommitPropsToShaders()
        {
            fsm.CommitPropsToShaders(ShaderFactory._DissolveTimeline, m_timeline);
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
            // The cap holds the final value once about one second of updates has passed; for
            // example, 0.8 plus a 0.3 delta gives 1.
            m_timeline = m_timeline > 1f ? 1f : m_timeline;
            CommitPropsToShaders();
            return (true);
        }

        /// <summary>
        /// Keeps the current timeline rather than restarting the ramp.
        /// </summary>
        public override void Commit()
        {
            fsm.ChangeShaderState("Dissolving");
            CommitPropsToShaders();
        }
    }
}
