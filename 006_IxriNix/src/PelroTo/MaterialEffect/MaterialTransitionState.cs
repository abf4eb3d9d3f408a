/*
 * Holds the machine here for a timed interval, then moves it to a destination MaterialFX; a
 * destination of 0 keeps it here indefinitely. The timer is set on entry from GetTransitionTime,
 * which subclasses override; the base value of 0 makes the first check leave at once.
 */
using Common;

namespace PelroTo.MaterialEffect
{
    public class MaterialTransitionState : MaterialState
    {
        MaterialFX m_destState;
        float m_transTime;

        public MaterialTransitionState(MaterialFX id, MaterialFX dest) : base(id)
        {
            m_destState = dest;
        }

        public void SetDestState(MaterialFX destId)
        {
            m_destState = destId;
        }

        protected virtual float GetTransitionTime()
        {
            return 0.0f;
        }

        protected override bool OnEnter()
        {
            var r = base.OnEnter();
            if (r)
            {
                m_transTime = GetTransitionTime();
            }
            return r;
        }

        protected override void OnExit()
        {
            base.OnExit();
        }

        public void ResetTransitionTimer() { m_transTime = GetTransitionTime(); }
        public virtual void FinishTransition()
        {
            m_transTime = 0;
            BaseMaterialFSM sm = GetParent();
            // If the machine is not already mid-update, it is stepped with zero time until no goal
            // state is pending, so this transition and any chained ones finish right away.
            if (!sm.IsUpdating())
            {
                do
                {
                    sm.Update(0.0f);
                } while (sm.GetGoalState() != null);
            }
        }
        protected override uint CheckTransImp(float _dt)
        {
            // The timer is tested before the decrement, so a 0.5 s timer with 0.2 s steps leaves
            // on the fourth check (0.5, 0.3, 0.1, then -0.1).
            if (m_transTime <= 0 && m_destState != 0)
            {
                return (uint)m_destState;
            }
            m_transTime -= _dt;
            return m_id; 
        }
    }
}
