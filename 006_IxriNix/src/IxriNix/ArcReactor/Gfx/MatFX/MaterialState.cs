/*
 * Base states for the material machine. On entry, MaterialState binds to its owning
 * BaseMaterialFSM and to the command sent with the transition, and it frees a pooled command on
 * exit. MaterialTransitionState counts down a timer and then asks the machine to move to its
 * destination state. A state's check returns its own id to stay, or another id to request a
 * transition.
 */
using IxriNix.Base;
using IxriNix.Gfx.MatFX;
using PelroTo;
using Common;

namespace IxriNix.ArcReactor.Gfx.MatFX
{
    public class MaterialState : Common.FSMState<uint>
    {
        public BaseMaterialFSM fsm { get { return m_fsm; } }

        protected CtrCmd m_cmd;
        protected BaseMaterialFSM m_fsm;
    
        public MaterialState(uint id):base(id)
        {
        }
        public MaterialState(StateId id)
            : base((uint)id)
        {
        }
        public virtual void Commit() { }
        
        protected override bool OnEnter() 
        {
            // Enter parameter and parent are captured on every entry; before the first entry both
            // are null.
            m_cmd = base.GetParent().GetEnterParam() as CtrCmd;
            m_fsm = base.GetParent() as BaseMaterialFSM;
            return OnEnable(); 
        }
        protected override void OnExit() 
        {
            OnDisable();
            // Only commands taken from the shared pool are returned to it; m_cmd is cleared either
            // way.
            if ( null != m_cmd && m_cmd.isPooled)
            {
                SimplePool<CtrCmd>.sharedInstance.Free(ref m_cmd);
            }
            m_cmd = null;
        }
        protected override uint CheckTransImp(float _dt) { return (uint)OnCheckTransition(_dt); }

        protected virtual bool OnEnable() { return true; }
        protected virtual void OnDisable() { }
        protected virtual void OnRefresh() { }
        protected internal virtual void OnRefresh(CtrCmd param)
        {
            this.m_cmd = param;
            this.OnRefresh();
        }
        protected override bool OnInit(object param) { return true; }
        /// <summary>
        /// Returning the state's own id means no transition is requested.
        /// </summary>
        protected virtual StateId OnCheckTransition(float dt) { return (StateId)m_id; }
        public virtual bool IsTransAble(uint dest) { return true; }
        public override string ToString()
        {
            return ((StateId)GetId()).ToString();
        }
        /// <summary>
        /// Returns the machine set on the last entry, or null if the state was never entered.
        /// </summary>
        public BaseMaterialFSM GetParent()
        {
            return this.m_fsm;
        }
        public int Revert(int subMask = -1)
        {
            var fsm = GetParent();
            // Returns 0 when the state has no machine yet.
            return null != fsm ? fsm.Revert(subMask) : 0;
        }
    }
    public class MaterialTransitionState : MaterialState
    {
        private StateId m_destState;
        private float m_transTime;
        public MaterialTransitionState(StateId id, StateId dest)
            : base(id)
        {
            m_destState = dest;
        }
        public void SetDestState(StateId destId)
        {
            m_destState = destId;
        }

        /// <summary>
        /// Default 0 makes the first check move to the destination at once.
        /// </summary>
        protected virtual float GetTransitionTime()
        {
            return 0;
        }
        protected override bool OnEnter() 
        {
            if (base.OnEnter())
            {
                m_transTime = GetTransitionTime();
                return true;
            }
            return false;
        }
        protected override void OnExit() 
        {
            base.OnExit();
        }
        public void ResetTransitionTimer()
        {
            m_transTime = GetTransitionTime();
        }
        /// <summary>
        /// Zeroes the timer; unless the machine is already inside an update, it pumps Update(0) at
        /// least once and keeps going until no goal state is pending.
        /// </summary>
        public virtual  void FinishTransition()
        {
            m_transTime = 0;
            var fsm = GetParent();
            if (!fsm.IsUpdating())
            {
                do
                {
                    fsm.Update(0);
                }
                while (fsm.GetGoalState() != null);
            }
        }
        /// <summary>
        /// Example: a time of 0.5 with steps of 0.2 stays through three checks (0.3, 0.1, -0.1) and
        /// returns the destination on the fourth; a destination of None never leaves.
        /// </summary>
        protected override uint CheckTransImp(float _dt) 
        {
            if ( m_transTime <= 0 && m_destState != StateId.None)
            {
                return (uint)m_destState;
            }
            else
            {
                m_transTime -= _dt;
                return this.m_id;
            }
        }
    }
}
