/*
 * Tracks one game state's lifecycle step and the action reserved for it, each as a stack whose top
 * entry is the current value. The bottom entry of each stack is never popped. Once the top state
 * reaches Finishing or later, the cue refuses any new state other than Exited and refuses new
 * reserved actions. Reserved actions are stored as uint, with flag bits in the high 16 bits and
 * the action code in the low 16.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Common.GameManager
{
    public class StateCue
    {
        public const uint UserDataSize      = 256;
        /// <summary>
        /// Marks the high half of a reserved-action word. GetReservedAction keeps only the low
        /// half, so 0x80000005 reads as action 5 with RecursiveFlag set.
        /// </summary>
        public const uint FlagMask          = 0xffff0000;//1111 1111 1111 1111 0000 0000 0000 0000
        public const uint RecursiveFlag     = 0x80000000;
        public const uint StopRecursiveFlag = 0x40000000;
        

        private IGameState m_state;
        private bool m_isDynamicState = false;
        private bool m_stopRecursive  = false;

        private object m_stateEnterArg;

        // Previous state.
        private IGameState m_prevGameState;
        // Next state.
        private IGameState m_nextGameState;

        LinkedList<uint> m_reservedActionStack = new LinkedList<uint>();

        LinkedList<StateType> m_stateStack = new LinkedList<StateType>();

        /// <summary>
        /// The StopRecursive bit is moved into m_stopRecursive and stripped off. The remaining
        /// value then replaces the initial Enter entry on the action stack.
        /// </summary>
        public StateCue(IGameState state, object arg, ReservedAction inReserved, bool isDynamicState)
        {
            m_stateStack.AddLast(StateType.New);
            m_reservedActionStack.AddLast((uint)ReservedAction.Enter);
            m_state = state;
            m_stateEnterArg = arg;
            SetState(StateType.New);
            m_isDynamicState = isDynamicState;
            m_stopRecursive = ((inReserved & ReservedAction.StopRecursive)!=0);
            inReserved &= ~ReservedAction.StopRecursive;
            // set reservedAction
            SetReservedAction(inReserved );
        }


        // Current state on the stack.
        public IGameState state { get { return m_state; } }

        public bool isDynamicState { get { return m_isDynamicState; } }

        // Argument to pass to next Enter() call (relevant to stack bottom).
        public object stateEnterArg { get { return m_stateEnterArg; } }
        
        // Update argument (previous state).
        public IGameState prevState { get { return m_prevGameState; } }
        
        // Update argument (next state).
        public IGameState nextState { get { return m_nextGameState; } }

        public void SetPrevState(IGameState state) {
            m_prevGameState = state;
        }

        public void SetNextState(IGameState state) {
            m_nextGameState = state;
        }

        public StateType GetState() {
            
            return  m_stateStack.Last.Value ; 
        }

        public bool SetReservedAction(ReservedAction state) { 
            // A top state at or above Finishing blocks any change to the reserved action.
            if( GetState() >= StateType.Finishing) return false;
            m_reservedActionStack.Last.Value = (uint) state ; 
            return true;
        }

        public bool PushReservedAction(ReservedAction state) { 
            if( GetState() >= StateType.Finishing) return false;
            m_reservedActionStack.AddLast((uint)state);
            return true;

        }

        /// <summary>
        /// Once Finishing or later, only Exited may be set.
        /// </summary>
        public bool SetState(StateType state) { 
            
            if(GetState() >= StateType.Finishing &&  state != StateType.Exited ) return false;
            m_stateStack.Last.Value = state;
            return true;
            
        }

        public bool PushState(StateType state) { 
        
            if(GetState() >= StateType.Finishing &&  state != StateType.Exited ) return false;
            m_stateStack.AddLast(state);
            return true;
        }

        /// <summary>
        /// The bottom entry stays. A top state of Finishing or later is returned without being
        /// removed, so repeated pops keep returning it.
        /// </summary>
        public StateType PopState() { 
            StateType state = m_stateStack.Last.Value; 
            if(m_stateStack.Count >1 && state < StateType.Finishing) {
                m_stateStack.RemoveLast(); 
            }
            return state;
        }

        /// <summary>
        /// Tests bit 31 of the top action word.
        /// </summary>
        public bool IsActionRecursive() { return (m_reservedActionStack.Last.Value & StateCue.RecursiveFlag) != 0; }

        public bool IsStopActionRecursive() { return m_stopRecursive ; }

        public ReservedAction GetReservedAction() { return (ReservedAction)(m_reservedActionStack.Last.Value & 0xffff); }

        /// <summary>
        /// Returns the raw word including its flag bits, unlike GetReservedAction.
        /// </summary>
        public ReservedAction _GetReservedAction_Internal() { return (ReservedAction)(m_reservedActionStack.Last.Value); }

        public ReservedAction PopReservedAction() {
            uint ret = m_reservedActionStack.Last.Value & 0xffff;
            if (m_reservedActionStack.Count > 1)
            {
                m_reservedActionStack.RemoveLast(); 
            }
            return (ReservedAction)ret;
        }
    }
}
