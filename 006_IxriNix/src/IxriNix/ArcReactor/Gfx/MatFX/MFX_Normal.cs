/*
 * Default material state. On enable or commit it clears the shader state to an empty name and
 * resets the colour to white on all channels. While active, it polls every CheckInterval seconds
 * whether the parent has no addons, and if so reports MatFX_Simple as the next state.
 */
using UnityEngine;
using IxriNix.Gfx.MatFX;

namespace IxriNix.ArcReactor.Gfx.MatFX
{
    public class MFX_Normal : MaterialState
    {
        const float CheckInterval = 5f;

        float m_checkTime;

        public MFX_Normal()
            : base(StateId.MatFX_Normal)
        {
        }

        #region MaterialState members

        protected override bool OnEnable()
        {
            m_checkTime = 0f;
            fsm.ChangeShaderState(string.Empty);

            fsm.CommitPropsToShaders(ShaderFactory._Color, Color.white, ColorFieldMask.All, ColorModifyType.Modulate);
            return (true);
        }

        public override void Commit()
        {
            m_checkTime = 0f;
            fsm.ChangeShaderState(string.Empty);
            // The white reset is skipped when GetTintColor returns null.
            if (fsm.GetTintColor() != null)
            {
                fsm.CommitPropsToShaders(ShaderFactory._Color, Color.white, ColorFieldMask.All, ColorModifyType.Modulate);
            }
        }

        protected override void OnRefresh()
        {
            m_checkTime = 0f;
            if (fsm.GetTintColor() != null)
            {
                fsm.CommitPropsToShaders(ShaderFactory._Color, Color.white, ColorFieldMask.All, ColorModifyType.Modulate);
            }
        }

        /// <summary>
        /// Time accumulates until it reaches 5 seconds; the next call checks the parent and either
        /// returns MatFX_Simple or restarts the count. With 1-second steps, the counter reaches 5
        /// on the fifth call and the check runs on the sixth.
        /// </summary>
        protected override StateId OnCheckTransition(float dt)
        {
            if (m_checkTime < CheckInterval)
            {
                m_checkTime += dt;
            }
            else
            {
                var parent = GetParent();
                if (parent != null && parent.addonsCount == 0)
                {
                    return (StateId.MatFX_Simple);
                }
                m_checkTime = 0;
            }
            // Converts m_id back to a StateId; returning the state's own id means no transition.
            return ((StateId)(int)m_id);
        }

        #endregion
    }
}
