namespace Common
{
    /// <summary>
    /// One state of an FSM&lt;ID&gt; (an FSM is itself a state, so machines nest). The public calls
    /// run the protected hooks that subclasses override.
    /// </summary>
    public class FSMState<ID>
        where ID : struct
    {
        protected ID m_id;
        protected FSM<ID> m_parent;

        public FSMState(ID _id)
        {
            m_id = _id;
        }

        public ID GetId()
        {
            return m_id;
        }

        public FSM<ID> GetParent()
        {
            return m_parent;
        }

        public void BindParent(FSM<ID> parent)
        {
            m_parent = parent;
        }

        public bool Init(object param)
        {
            return OnInit(param);
        }

        public void Destroy()
        {
            OnDestroy();
        }

        /// <summary>
        /// False skips this tick's Update of the state just entered.
        /// </summary>
        public bool Enter()
        {
            return OnEnter();
        }

        public void Exit()
        {
            OnExit();
        }

        public bool Update(float _dt)
        {
            return OnUpdate(_dt);
        }

        /// <summary>
        /// The id of the state to go to; the state's own id means stay.
        /// </summary>
        public ID CheckTrans(float _dt)
        {
            return CheckTransImp(_dt);
        }

        protected virtual bool OnInit(object param) { return true; }
        protected virtual void OnDestroy() { }
        protected virtual bool OnEnter() { return true; }
        protected virtual void OnExit() { }
        protected virtual bool OnUpdate(float _dt) { return true; }
        protected virtual ID CheckTransImp(float _dt) { return m_id; }
    }
}
