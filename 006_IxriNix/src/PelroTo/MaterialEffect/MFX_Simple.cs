/*
 * Simple state: once the owning FSM has no addons, it switches materials to the simple subtype.
 * When no group or active technique rules that out, it limits the switch to the detail caches and
 * reverts the rest. While addons are present it retries every 30 updates until the switch is done.
 */
using UnityEngine;

namespace PelroTo.MaterialEffect
{
    public class MFX_Simple : MaterialState
    {
        private const int CheckInterval = 30;
        int m_checkFrame;
        bool m_reverted;
        bool m_simple;
        public MFX_Simple()
            : base(MaterialFX.Simple)
        {

        }

        protected override bool OnEnable()
        {
            m_reverted = false;
            m_simple = false;
            m_checkFrame = 0;
            OnRefresh();
            return true;
        }

        public override void ReCommit()
        {
            m_reverted = false;
            m_simple = false;
            m_checkFrame = 0;
            OnRefresh();
        }

        /// <summary>
        /// A non-Normal shader group, or a non-None technique that switched at least one material,
        /// sends every cache to simple. Otherwise only caches in the active detail mask get simple,
        /// and Revert receives the complement of that mask; with mask 0 that is ~0.
        /// </summary>
        protected override void OnRefresh()
        {
            if (!m_reverted || !m_simple)
            {
                var materialsComp = GetParent();
                if (null != materialsComp && materialsComp.addonsCount == 0)
                {
                    if
                          (
                              (materialsComp.GetShaderGroup() != ShaderGroup.Normal && materialsComp.GetShaderGroup().HasValue) ||
                              (materialsComp.GetShaderTechnique() != ShaderTechnique.None && materialsComp.GetShaderTechnique().HasValue && materialsComp.GetActivedTechniqueCount() != 0)
                          )
                    {
                        materialsComp.ChangeShaderSubtype("simple");
                    }
                    else
                    {
                        int subMask = materialsComp.GetActivedDetailMask();
                        if (subMask != 0)
                        {
                            materialsComp.ChangeShaderSubtype("simple", subMask);
                        }
                        Revert(~subMask);
                        m_reverted = true;
                    }
                    // Stops further retries from OnUpdate.
                    m_simple = true;
                }
            }
        }

        protected override bool OnUpdate(float dt)
        {
            if (!m_simple)
            {
                // m_checkFrame starts at 0, so the first update checks at once; later checks wait
                // 30 updates.
                if (m_checkFrame <= 0)
                {
                    m_checkFrame = CheckInterval;
                    OnRefresh();
                }
                else
                    m_checkFrame--;
            }
            return true;
        }
    }
}
