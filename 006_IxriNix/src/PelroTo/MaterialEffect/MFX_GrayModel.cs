/*
 * Two states that select the dissolve subtype and hold the dissolve timeline at a fixed value:
 * MFX_GrayModel commits 1.0 and MFX_GrayModelOut commits 0. Both report a 1-second transition time
 * and leave the value unchanged on update, so OnRefresh and ReCommit only send it again.
 */
using UnityEngine;

namespace PelroTo.MaterialEffect
{
    public class MFX_GrayModel : MaterialTransitionState
    {
        const float __DISSOLVE_GRAYTIME = 1.0f;
        const float __DISSOLVE_DISSTIME = 1.0f;
        /// <summary>
        /// Never changed after construction, so every commit sends 1.0.
        /// </summary>
        float m_timeline = 1.0f;
        public MFX_GrayModel()
            : base(MaterialFX.GrayModel, MaterialFX.None)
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
            ResetTransitionTimer();
            CommitPropsToShaders();
        }

        protected override bool OnInit(System.Object param)
        {
            return base.OnInit(param);
        }

        /// <summary>
        /// Nothing changes over time; the committed value is static.
        /// </summary>
        protected override bool OnUpdate(float dt)
        {
            return true;
        }
        public override void ReCommit()
        {
            fsm.ChangeShaderSubtype("dissolve");
            CommitPropsToShaders();
        }
    }

    public class MFX_GrayModelOut : MaterialTransitionState
    {
        const float __DISSOLVE_GRAYTIME = 1.0f;
        const float __DISSOLVE_DISSTIME = 1.0f;
        /// <summary>
        /// Left at its default 0 and never assigned.
        /// </summary>
        float m_timeline;
        public MFX_GrayModelOut()
            : base(MaterialFX.GrayModelOut, MaterialFX.None)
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
            ResetTransitionTimer();
            CommitPropsToShaders();
        }

        protected override bool OnInit(System.Object param)
        {
            return base.OnInit(param);
        }

        protected override bool OnUpdate(float dt)
        {
            return true;
        }
        public override void ReCommit()
        {
            fsm.ChangeShaderSubtype("dissolve");
            CommitPropsToShaders();
        }
    }
}
