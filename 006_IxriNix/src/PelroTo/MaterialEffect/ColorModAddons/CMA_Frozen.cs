/*
 * Two status tints, frozen and poisoned, each commit a fixed color to the tint RGB with Modulate
 * while active and replace the tint with white when they end. Both commit on start and on refresh.
 * In OnUpdate they commit again whenever more than one addon is active or the addon count has
 * changed since the last update.
 */
using UnityEngine;

namespace PelroTo.MaterialEffect.ColorModAddons
{
    /**冻结
    */
    class CMA_Frozen : ColorModAddon
    {
        private static readonly Color _ModColor = new Color(0.5f, 0.7f, 1f);
        public CMA_Frozen(BaseMaterialFSM fsm) : base(fsm, ColorModAddonType.Frozen) { }
        /// <summary>
        /// Starts at -1 so the first update commits for any non-negative addon count.
        /// </summary>
        private int m_lastAddonsCount = -1;
        protected override void OnStart() 
        {
            OnReflush();        
        }
        protected override void OnEnd()
        {
            fsm.CommitPropsToShaders(ShaderFactory._TintColor, Color.white, ColorFieldMask.RGB, ColorModifyType.Replace);
            
        }
        protected override void OnReflush()
        {
            fsm.CommitPropsToShaders(ShaderFactory._TintColor, _ModColor, ColorFieldMask.RGB, ColorModifyType.Modulate);
        }

        protected override bool OnUpdate(float dt)
        {
            int c = fsm.addonsCount;
            // With a single addon, the commit happens only when the count changes, for example
            // from 2 to 1; with two or more addons it happens every update.
            if (c > 1 || m_lastAddonsCount != c)
            {
                fsm.CommitPropsToShaders(ShaderFactory._TintColor, _ModColor, ColorFieldMask.RGB, ColorModifyType.Modulate);                  
                m_lastAddonsCount = c;
            }
            return true;  
        }
    }

    /**中毒
    */
    class CMA_Poisoned : ColorModAddon
    {
        private static readonly Color _ModColor = new Color(0.6f, 1f, 0.16f);
        public CMA_Poisoned(BaseMaterialFSM fsm) : base(fsm, ColorModAddonType.Poisoned) { }

        /// <summary>
        /// Uses the same first-update sentinel as the frozen tint.
        /// </summary>
        private int m_lastAddonsCount = -1;
        protected override void OnStart()
        {
            OnReflush();
        }
        protected override void OnEnd()
        {
            fsm.CommitPropsToShaders(ShaderFactory._TintColor, Color.white, ColorFieldMask.RGB, ColorModifyType.Replace);
        }
        protected override void OnReflush()
        {
            fsm.CommitPropsToShaders(ShaderFactory._TintColor, _ModColor, ColorFieldMask.RGB, ColorModifyType.Modulate);
        }

        protected override bool OnUpdate(float dt)
        {
            int c = fsm.addonsCount;
            if (c > 1 || m_lastAddonsCount != c)
            {
                fsm.CommitPropsToShaders(ShaderFactory._TintColor, _ModColor, ColorFieldMask.RGB, ColorModifyType.Modulate);
                m_lastAddonsCount = c;
            }
            return true;
        }
    }
}
