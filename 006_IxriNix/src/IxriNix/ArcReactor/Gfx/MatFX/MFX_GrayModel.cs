/*
 * Holds the dissolve timeline at a fixed 1 inside the "Dissolving" shader state: refresh and
 * commit only push that value, and OnUpdate changes nothing. The base class gets MatFX_Simple
 * alongside the state's own id, and GetTransitionTime reports 1 second.
 */
using IxriNix.Gfx.MatFX;

namespace IxriNix.ArcReactor.Gfx.MatFX
{
    /// <summary>
    /// 灰白模式
    /// </summary>
    public class MFX_GrayModel : MaterialTransitionState
    {
        const float __DISSOLVE_GRAYTIME = 1f;
        const float __DISSOLVE_DISSTIME = 1f;

        /// <summary>
        /// Nothing assigns this after construction, so every commit sends 1 to _DissolveTimeline.
        /// </summary>
        float m_timeline = 1f;

        public MFX_GrayModel()
            : base(StateId.MatFX_GrayModel, StateId.MatFX_Simple)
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
            ResetTransitionTimer();
            CommitPropsToShaders();
        }

        protected override bool OnInit(object param)
        {
            return (base.OnInit(param));
        }

        /// <summary>
        /// No per-frame work is done; the fixed timeline value pushed on refresh and commit is all
        /// this state shows.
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
