/*
 * Same shape as the gray model state, but the timeline field is never assigned and keeps its
 * default 0. Each refresh or commit therefore sends 0 to _DissolveTimeline while the shader state
 * is "Dissolving". The transition time is __DISSOLVE_GRAYTIME (1 second), and the second id passed
 * to the base class is MatFX_Simple.
 */
using IxriNix.Gfx.MatFX;

namespace IxriNix.ArcReactor.Gfx.MatFX
{
    /// <summary>
    /// 灰白消散
    /// </summary>
    public class MFX_GrayModelOut : MaterialTransitionState
    {
        const float __DISSOLVE_GRAYTIME = 1f;
        const float __DISSOLVE_DISSTIME = 1f;

        float m_timeline;

        public MFX_GrayModelOut()
            : base(StateId.MatFX_GrayModelOut, StateId.MatFX_Simple)
        {
        }

        protected override float GetTransitionTime()
        {
            return (__DISSOLVE_GRAYTIME);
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
            ResetTransitionTimer();
            CommitPropsToShaders();
        }

        protected override bool OnInit(object param)
        {
            return (base.OnInit(param));
        }

        /// <summary>
        /// Returns true without touching the timeline, so the committed value stays 0 for the whole
        /// state.
        /// </summary>
        protected override bool OnUpdate(float dt)
        {
            return (true);
        }

        public override void Commit()
        {
            fsm.ChangeShaderState("Dissolving");
            CommitPropsToShaders();
        }
    }
}
