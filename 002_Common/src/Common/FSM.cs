using System.Collections.Generic;
using System;

namespace Common
{
    public class FSM<ID> : FSMState<ID>
        where ID : struct
    {
        private const int DefaultCapacity = 4;

        public delegate int IDComparerImp(ID left, ID right);
        public delegate int IDGetHashCode(ID id);

        /// <summary>
        /// Adapts the static comparer and hasher delegates to IEqualityComparer so IDs can key
        /// dictionaries with the same rules as the state list.
        /// </summary>
        public class IDComparerObj : IEqualityComparer<ID>
        {
            static IDComparerObj _instance;
            public static IDComparerObj sharedInstance { 
                get { return (_instance != null) ? _instance : (_instance = new IDComparerObj()); }
            }
            public bool Equals(ID x, ID y)
            {
                return FSM<ID>.IDComparer(x, y) == 0;
            }
            public int GetHashCode(ID obj)
            {
                return FSM<ID>.IDHashCode(obj);
            }
        }

        /// <summary>
        /// Replaceable for the whole ID type; the default logs a warning on every call, so hot
        /// paths should assign a faster comparer.
        /// </summary>
        static public IDComparerImp IDComparer = (left, right) => {
            LogFile.Instance.LogWarning("Default ID comparer used! it's slow.");
            return Comparer<ID>.Default.Compare(left, right);
        };

        static public IDGetHashCode IDHashCode = (id) =>
        {
            LogFile.Instance.LogWarning("Default ID hasher used! it's slow.");
            return id.GetHashCode();
        };


        protected FSMState<ID> m_lastState = null;
        protected FSMState<ID> m_currentState = null;
        protected FSMState<ID> m_defaultState = null;
        protected FSMState<ID> m_goalState = null;
        protected bool m_updating = false;
        protected object m_goalStateParam = null;
        protected List<FSMState<ID>> m_states = null;
        protected bool m_statesSorted = false;
        protected object m_userData = null;

        public FSM(ID _id, int capacity = 0) : base(_id)
        {
            // Zero or negative capacity falls back to DefaultCapacity.
            if (capacity <= 0)
                capacity = DefaultCapacity;
            m_states = new List<FSMState<ID>>(capacity);
        }
        public void Dispose()
        {
            _Destroy();
        }
        static public int CompareID(ID left, ID right)
        {
            return IDComparer(left, right);
        }
        void SetDefaultState(FSMState<ID> _state)
        {
            m_defaultState = _state;
        }
        public FSMState<ID> GetDefaultState()
        {
            return m_defaultState;
        }
        public FSMState<ID> GetCurrentState()
        {
            return m_currentState;
        }
        public FSMState<ID> GetGoalState()
        {
            return m_goalState;
        }
        public FSMState<ID> GetLastState()
        {
            return m_lastState;
        }

        public object GetUserData()
        {
            return m_userData;
        }
        public void SetUserData(object obj)
        {
            m_userData = obj;
        }
        public bool IsUpdating()
        {
            return m_updating;
        }
        void EnsureSorted(bool force = false)
        {
            //This will re-sort the list if we're forcing a resort or if we haven't sorted yet.
            if (!m_statesSorted || force)
            {
                // Sorting uses IDComparer, so replacing the comparer after states are added can
                // leave the list out of order for LowerBound.
                m_states.Sort((l, r) => {
                    return IDComparer(l.GetId(), r.GetId());
                });
                m_statesSorted = true;
            }
        }
        /// <summary>
        /// Binary search over the sorted list for the first index whose id is not less than key.
        /// With ids 1,3,5 and key 4 it returns 2; with key 9 it returns Count. The result is only
        /// meaningful while m_states is sorted.
        /// </summary>
        int LowerBound(ID key)
        {
            int b = 0;
            int d = m_states.Count;
            // Balance of step
            while (d > 0)
            {
                int d2 = d >> 1;
                int m = b + d2;
                //compare
                if (IDComparer(m_states[m].GetId(), key) < 0)
                {
                    b = m + 1;
                    d -= d2 + 1;
                }
                else
                {
                    d = d2;
                }
            }
            return b;
        }
        public bool AddState(FSMState<ID> state)
        {
            var idx = LowerBound(state.GetId());
            // Duplicate ids are rejected: the state at the insertion point already has this id.
            if (idx != m_states.Count && IDComparer(m_states[idx].GetId(), state.GetId()) == 0)
            {
                return false;
            }
            //Insert right before the next greatest index so we don't have to re-sort.
            m_states.Insert(idx, state);
            state.BindParent(this);
            return true;
        }
        public bool AddStates(IList<FSMState<ID>> states)
        {
            if (states != null)
            {
                int cnt = states.Count;
                if (cnt > 0)
                {
                    int added = 0;
                    for(int i = 0; i < cnt; ++i)
                    {
                        if (states[i] != null)
                        {
                            // Bulk add appends without checking for duplicates and re-sorts once
                            // at the end, so equal ids can coexist after this call, unlike
                            // AddState.
                            m_states.Add(states[i]);
                            states[i].BindParent(this);
                            ++added;
                        }
                    }
                    if(added > 0)
                        EnsureSorted(true);
                    // True whenever the list was non-empty, even if every entry was null and
                    // nothing was added.
                    return true;
                }
            }
            return false;
        }
        public bool SetDefaultStateId(ID _id)
        {
            //do we have a state with this ID already?
            var idx = LowerBound(_id);
            if (idx != m_states.Count && IDComparer(m_states[idx].GetId(), _id) == 0)
            {
                m_defaultState = m_states[idx];
                return true;
            }

            //We didn't have the state yet.
            return false;
        }
        public object GetEnterParam()
        {
            return m_goalStateParam;
        }
        /// <summary>
        /// The last and default states are kept, so the next Update re-enters the default state
        /// without an Exit call on the old current state.
        /// </summary>
        public void Reset()
        {
            m_currentState = null;
            m_goalState = null;
            m_goalStateParam = null;
        }
        public bool Update(float _dt)
        {
            try
            {
                m_updating = true;
                // The override hook can veto the whole tick; the finally block still clears
                // m_updating.
                if (!OnUpdate(_dt))
                {
                    return false;
                }
                //Check to see if we have states.
                if (m_states == null || m_states.Count == 0)
                    return false;

                //Check to see if we're waiting for a transition.
                //If we are then perform that transition.
                if (m_goalState != null)
                {
                    //There is a current state. Ask it to exit.
                    if (m_currentState != null)
                    {
                        m_currentState.Exit();
                    }
                    //The current state is now our last state.
                    m_lastState = m_currentState;
                    //The goal state is now our current state.
                    m_currentState = m_goalState;
                    //We no longer have a goal state.
                    m_goalState = null;
                    //We're now in our new state so perform our entering.
                    var enterType = m_currentState.Enter();
                    // The enter parameter is cleared only after Enter, so the entering state can
                    // read it through GetEnterParam.
                    m_goalStateParam = null;
                    // Enter returning false skips this tick's Update of the new state, but
                    // CheckTrans below still runs.
                    if (enterType)
                    {
                        //Update our current state.
                        m_currentState.Update(_dt);
                    }
                }
                //If we don't have a transition, if we have a current state update that.
                else if (m_currentState != null)
                {
                    m_currentState.Update(_dt);
                }
                //Otherwise if we don't have a current state or a transition, use the default state as our current state and begin.
                else
                {
                    //The default state becomes the current state.
                    m_currentState = m_defaultState;

                    //transition to entering.
                    var enterType = m_currentState.Enter();
                    m_goalStateParam = null;

                    if (enterType)
                    {
                        //Update our state.
                        m_currentState.Update(_dt);
                    }
                }

                //We're in the middle of states so we check for transitions.
                var transId = m_currentState.CheckTrans(_dt);
                // CheckTrans returning the current state's own id means stay; any other id queues
                // a transition that runs on the next Update, passing m_goalStateParam, which is
                // already null at this point.
                if (CompareID(transId, m_currentState.GetId()) != 0)
                {
                    TransTo(transId, m_goalStateParam);
                }
                return true;
            }
            finally
            {
                // Cleared in finally so IsUpdating is false after an exception. A nested Update
                // from TransTo also clears it before the outer tick ends.
                m_updating = false;
            }
        }
        public bool TransTo(ID goalId, object arg = null)
        {
            // A transition that is already pending is flushed first with a zero-time Update, so
            // its Exit and Enter run before the new goal replaces it. This re-enters Update when
            // called from a state during a tick.
            if (m_goalState != null)
            {
                Update(0.0f);
            }
            var idx = LowerBound(goalId);
            if (idx != m_states.Count && IDComparer(m_states[idx].GetId(), goalId) == 0)
            {
                m_goalState = m_states[idx];
                m_goalStateParam = arg;
                return true;
            }
            else
            {
                return false;
            }
        }
        public void FinishTransition()
        {
            // Each zero-time Update consumes one pending goal, but the new state's CheckTrans may
            // queue another, so this loops until the chain settles.
            while (m_goalState != null)
            {
                Update(0.0f);
            }
        }

        protected override bool OnInit(object param)
        {
            //Since only the FSM can add and remove states we can sort it now.
            EnsureSorted(false);

            for (int i = 0, cnt = m_states.Count; i < cnt; ++i) {
                var state = m_states[i];
                // Re-binds every state, including those added before this point, so each Init sees
                // this FSM as parent.
                state.BindParent(this);
                if(!state.Init(param))
                    return false;
            }

            // The state with the lowest id becomes the default when none was chosen.
            if (m_defaultState == null && m_states.Count > 0) {
                m_defaultState = m_states[0];
            }
            return true;
        }

        protected override void OnDestroy()
        {
            if (m_states != null)
            {
                for (int i = 0, cnt = m_states.Count; i < cnt; ++i)
                {
                    m_states[i].Destroy();
                }
                // m_states becomes null here, and _Destroy later skips the state list when it is
                // null.
                m_states = null;
            }
        }
        protected void _Destroy()
        { 
            if (m_states != null && m_states.Count > 0)
            {
                for (int i = 0; i < m_states.Count; ++i)
                {
                    m_states[i].Destroy();
                }
                m_states.Clear();
            }
            m_userData = null;
            m_states = null;
            m_lastState = null;
            m_currentState = null;
            m_defaultState = null;
            m_goalState = null;
            m_goalStateParam = null;
        }
    }
}
