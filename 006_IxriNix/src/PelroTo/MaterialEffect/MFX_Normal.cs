/*
 * Normal state: it selects the normal subtype and, every 5 seconds of accumulated time, asks to
 * move to Simple when the owning FSM has no addons running.
 */
using UnityEngine;

namespace PelroTo.MaterialEffect
{
    public class MFX_Normal : MaterialState
    {
        private const float CheckInterval = 5.0f;
        float m_checkTime;
        public MFX_Normal()
            : base(MaterialFX.Normal)
        {

        }

        protected override bool OnEnable()
        {
            m_checkTime = 0.0f;
            fsm.ChangeShaderSubtype("normal");
            return true;
        }
        public override void ReCommit()
        {
            m_checkTime = 0.0f;
            fsm.ChangeShaderSubtype("normal");
        }
        protected override void OnRefresh()
        {
            m_checkTime = 0.0f;
        }
        /// <summary>
        /// Returns its own id to stay. Time accumulates until it reaches 5 and the check runs on
        /// the next call; when addons are present the counter restarts.
        /// </summary>
        protected override MaterialFX OnCheckTransition(float dt)
        {
            if (m_checkTime < CheckInterval)
                m_checkTime += dt;
            else
            {
                var materialsComp = GetParent();
                if (null != materialsComp && materialsComp.addonsCount == 0)
                    return MaterialFX.Simple;
                m_checkTime = 0.0f;
            }
            return (MaterialFX)m_id;
        }
    }
}
