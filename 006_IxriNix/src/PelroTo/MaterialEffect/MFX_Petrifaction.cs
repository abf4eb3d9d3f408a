/*
 * Petrification states on the dissolve subtype: MFX_Petrifaction raises the dissolve timeline from
 * 0 to 1 and MFX_PetrifactionOut lowers it from 1 to 0, each clamped and committed on every
 * update. OnRefresh restarts the ramp and the transition timer, while ReCommit sends the current
 * value again. The out state is built with MaterialFX.Normal as its second base argument, the in
 * state with None.
 */
using UnityEngine;

namespace PelroTo.MaterialEffect
{
    public class MFX_Petrifaction : MaterialTransitionState
    {
        const float __DISSOLVE_GRAYTIME = 1.0f;
        const float __DISSOLVE_DISSTIME = 1.0f;
        float m_timeline;
        public MFX_Petrifaction()
            : base(MaterialFX.Petrifaction, MaterialFX.None)
        {
        }

        protected override float GetTransitionTime()
        {
            return 1.0f;
        }

        protected override bool OnEnable()
        {
            fsm.ChangeShaderSubtype("dissolve");
            OnRefresh();
            return true;
        }
        void CommitPropsToShaders()
        {
            fsm.CommitPropsToShaders(ShaderFactory._DissolveTimeline, m_timeline);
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
            // Clamped at 1; for example, 0.7 plus a 0.5 s step gives 1.
            m_timeline = m_timeline > 1.0f ? 1.0f : m_timeline;
            CommitPropsToShaders();
            return true;
        }
        public override void ReCommit()
        {
            fsm.ChangeShaderSubtype("dissolve");
            CommitPropsToShaders();
        }
    }

    public class MFX_PetrifactionOut : MaterialTransitionState
    {
        /// <summary>
        /// Starts fully petrified; OnRefresh resets it to 1.
        /// </summary>
        float m_timeline = 1.0f;
        public MFX_PetrifactionOut()
            : base(MaterialFX.PetrifactionOut, MaterialFX.Normal)
        {
        }

        protected override float GetTransitionTime()
        {
            return 1.0f;
        }

        protected override bool OnEnable()
        {
            fsm.ChangeShaderSubtype("dissolve");
            OnRefresh();
            return true;
        }

        void CommitPropsToShaders()
        {
            fsm.CommitPropsToShaders(ShaderFactory._DissolveTimeline, m_timeline);
        }

        protected override void OnRefresh()
        {
            m_timeline = 1.0f;
            ResetTransitionTimer();
            CommitPropsToShaders();
        }

        protected override bool OnInit(System.Object param)
        {
            return base.OnInit(param);
        }

        protected override bool OnUpdate(float dt)
        {
            m_timeline -= dt;
            // Clamped at 0, so the committed value never goes negative.
            m_timeline = m_timeline < 0.0f ? 0.0f : m_timeline;
            CommitPropsToShaders();
            return true;
        }

        public override void ReCommit()
        {
            fsm.ChangeShaderSubtype("dissolve");
            CommitPropsToShaders();
        }
    }
}
