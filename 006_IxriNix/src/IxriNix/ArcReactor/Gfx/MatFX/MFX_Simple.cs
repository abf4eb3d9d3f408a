/*
 * Tries to render with the plain material once nothing else is active. OnEnable and Commit clear
 * the flags and the frame counter, then run OnRefresh, which inspects the parent. If the parent
 * has no addons and no tint, group, main, addon, technique or light effect in use, OnRefresh calls
 * Revert with the complement of the active addon mask and marks the state reverted. With zero
 * addons but something still active, it only clears the shader state. OnUpdate retries OnRefresh
 * on a frame countdown until a refresh has seen zero addons.
 */
using UnityEngine;
using IxriNix.Gfx.MatFX;

namespace IxriNix.ArcReactor.Gfx.MatFX
{   
    /// <summary>
    /// 直接使用原有材质+原始着色器渲染物体
    /// </summary>
    public class MFX_Simple : MaterialState
    {
        const int CheckInterval = 30;

        int m_checkFrame;
        /// <summary>
        /// Set once Revert has run; together with m_simple it lets later refreshes skip all work.
        /// </summary>
        bool m_reverted;
        bool m_simple;

        public MFX_Simple()
            : base(StateId.MatFX_Simple)
        {
        }

        protected override bool OnEnable()
        {
            m_reverted = false;
            m_simple = false;
            m_checkFrame = 0;
            OnRefresh();
            return (true);
        }

        public override void Commit()
        {
            m_reverted = false;
            m_simple = false;
            m_checkFrame = 0;
            OnRefresh();
        }

        protected override void OnRefresh()
        {
            // Runs unless both flags are set, so after a non-reverting pass (m_simple true,
            // m_reverted false) a direct OnRefresh call still re-checks the parent.
            if (!m_reverted || !m_simple)
            {
                // A null parent or a nonzero addon count leaves m_simple false, which keeps
                // OnUpdate polling.
                var fsm = GetParent();
                if (fsm != null && fsm.addonsCount == 0)
                {
                    // Each effect category counts as idle when its value is None, has no value, or
                    // has zero active entries; the tint must be null and the group None or without
                    // a value.
                    if (fsm.GetTintColor() == null &&
                        (fsm.GetGroup() == Group.None || !fsm.GetGroup().HasValue) &&
                        (fsm.GetMainFX() == MainFX.None || !fsm.GetMainFX().HasValue || fsm.GetActivedMainFXCount() == 0) &&
                        (fsm.GetAddonFX() == AddonFX.None || !fsm.GetAddonFX().HasValue || fsm.GetActivedAddonFXCount() == 0) &&
                        (fsm.GetTechnique() == Technique.None || !fsm.GetTechnique().HasValue || fsm.GetActivedTechniqueCount() == 0) &&
                        (fsm.GetLightFX() == LightFX.None || !fsm.GetLightFX().HasValue || fsm.GetActivedLightFXCount() == 0))
                    {
                        // Active addon bits go to ChangeShaderState with the empty name before
                        // Revert gets the inverted mask. Mask 0b0100 gives Revert(~0b0100), while
                        // mask 0 skips ChangeShaderState and calls Revert(-1).
                        int mask = fsm.GetActivedAddonFXMask();
                        if (mask != 0)
                        {
                            fsm.ChangeShaderState(string.Empty, mask);
                        }
                        Revert(~mask);
                        m_reverted = true;
                    }
                    else
                    {
                        fsm.ChangeShaderState(string.Empty);
                    }
                    m_simple = true;
                }
            }
        }

        protected override bool OnUpdate(float dt)
        {
            // Polling stops once m_simple is set. Before that, the first update refreshes at once
            // (the counter starts at 0), and then every 31st update does, since the counter counts
            // down from 30 to 0 between refreshes.
            if (!m_simple)
            {
                if (m_checkFrame <= 0)
                {
                    m_checkFrame = MFX_Simple.CheckInterval;
                    OnRefresh();
                }
                else
                {
                    m_checkFrame--;
                }
            }
            return (true);
        }
    }
}
