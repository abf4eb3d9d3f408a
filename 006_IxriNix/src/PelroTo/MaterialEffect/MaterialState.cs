/*
 * Forms one material-effect state in a uint-keyed state machine whose ids are MaterialFX values.
 * On entering, it reads the machine's enter parameter as a CtrCmd and caches the machine as a
 * BaseMaterialFSM, then calls OnEnable. On exiting, it calls OnDisable and returns a pooled
 * command to its pool. Subclasses override the On* hooks and OnCheckTransition, whose default
 * keeps the machine in this state.
 */
using Common;

namespace PelroTo.MaterialEffect
{
    public class MaterialState : FSMState<uint>
    {
        protected CtrCmd m_cmd;
        protected BaseMaterialFSM m_fsm;

        public BaseMaterialFSM fsm
        {
            get { return m_fsm; }
        }

        public MaterialState(uint id) : base(id)
        {
        }

        public MaterialState(MaterialFX id) : base((uint)id)
        {
        }

        public virtual void ReCommit()
        {
        }

        protected override bool OnEnter()
        {
            // A parameter that is not a CtrCmd leaves m_cmd null; the parent is cached here
            // because GetParent below returns only this cached value.
            m_cmd = base.GetParent().GetEnterParam() as CtrCmd;
            m_fsm = base.GetParent() as BaseMaterialFSM;
            return OnEnable();
        }

        protected override void OnExit()
        {
            OnDisable();
            // Only pooled commands go back to the pool; m_cmd is cleared either way, so the state
            // holds no command after exit.
            if(m_cmd != null && m_cmd.isPooled)
                SimplePool<CtrCmd>.sharedInstance.Free(ref m_cmd);
            m_cmd = null;
        }

        protected override uint CheckTransImp(float _dt)
        {
            return (uint)OnCheckTransition(_dt);
        }

        protected virtual bool OnEnable()
        {
            return true;
        }
        protected virtual void OnDisable()
        {
        }

        protected virtual void OnRefresh()
        {
        }
        protected internal virtual void OnRefresh(CtrCmd param)
        {
            // Swaps in the new command and reruns OnRefresh without leaving and re-entering the
            // state.
            m_cmd = param;
            OnRefresh();
        }
        protected override bool OnInit(object param)
        {
            return true;
        }
        protected virtual MaterialFX OnCheckTransition(float dt)
        {
            return (MaterialFX)m_id;
        }
        public virtual bool IsTransAble(uint dest)
        {
            return true;
        }
        public override string ToString()
        {
            return ((MaterialFX)GetId()).ToString();
        }

        /// <summary>
        /// Returns null until OnEnter has run, since it reads only the cached m_fsm.
        /// </summary>
        public new BaseMaterialFSM GetParent()
        {
            return m_fsm;
        }

        public int Revert(int subMask = -1)
        {
            // With no parent yet, nothing is reverted and 0 is returned.
            BaseMaterialFSM parent = GetParent();
            if (parent != null)
            {
                return parent.Revert(subMask);
            }
            return 0;
        }
    }
}
