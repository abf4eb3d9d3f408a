/*
 * Reverse of the petrifaction ramp. OnRefresh sets the dissolve timeline to 1, and each OnUpdate
 * subtracts the frame delta, floors the result at 0 and commits it while the shader state is
 * "Dissolving". The second id given to the base class is MatFX_Normal, with a 1-second transition
 * time.
 */
using UnityEngine;
using IxriNix.Gfx.MatFX;

namespace IxriNix.ArcReactor.Gfx.MatFX
{
    public class MFX_PetrifactionOut : MaterialTransitionState
    {
        /// <summary>
        /// Initialised to 1, so a Commit issued before OnEnable matches the start of the ramp.
        /// </summary>
        float m_timeline = 1.0f;

        public MFX_PetrifactionOut()
            : base(StateId.MatFX_PetrifactionOut, StateId.MatFX_Normal)
        {
        }

        protected override float GetTransitionTime()
        {
            return (1.0f);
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
            m_timeline = 1;
            ResetTransitionTimer();
            CommitPropsToShaders();
        }

        protected override bool OnInit(object param)
        {
            return (base.OnInit(param));
        }

        protected override bool OnUpdate(float dt)
        {
            m_timeline -= dt;
            // The floor keeps the value within 0..1; for example, 0.1 minus a 0.25 delta gives 0.
            m_timeline = m_timeline < 0f ? 0f : m_timeline;
            CommitPropsToShaders();
            return (true);
        }

        public override void Commit()
        {
            fsm.ChangeShaderState("Dissolving");
            CommitPropsToShaders();
        }
    }
}
