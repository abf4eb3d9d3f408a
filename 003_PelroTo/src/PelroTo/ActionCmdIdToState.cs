/*
 * Maps each action command id to the entity state that running it should put the entity in. A
 * lookup table is filled once by the static constructor and read through Get. Get indexes the
 * table by the enum's integer value and creates an entry on first touch, so ids the constructor
 * never sets still resolve, to EntityState's default value.
 */
using Common;
using SolriTra;
using UnityEngine;

using ValueType = System.Int32;
using IndexType = System.Int32;
using IndexType2 = System.String;

namespace PelroTo {
    internal static class ActionCmdIdToState {
        private class ActionDesc {
            ActionCmdId id;
            public EntityState targetState;

            public ActionDesc(ActionCmdId _id) {
                id = _id;
            }
        }

        //! action状态表
        static ActionDesc[] m_table;

        static ActionCmdIdToState() {
            // The table has one slot per enum value below Max; an id at or above Max, or a
            // negative one, throws IndexOutOfRangeException in Get.
            m_table = new ActionDesc[(int)ActionCmdId.Max];

            // Commands that leave the entity at rest (undefined, no action, idle, move stop) all
            // map to _Begin.
            Get(ActionCmdId.UnDefine).targetState = EntityState._Begin;
            Get(ActionCmdId.NoAction).targetState = EntityState._Begin;
            Get(ActionCmdId.Idle).targetState = EntityState._Begin;

            Get(ActionCmdId.MoveStop).targetState = EntityState._Begin;
            Get(ActionCmdId.Move).targetState = EntityState.Move;
            Get(ActionCmdId.MoveNavTo).targetState = EntityState.Move;
            Get(ActionCmdId.MoveTo).targetState = EntityState.Move;

            // ChangeDirection maps to Undefined rather than to a state of its own.
            Get(ActionCmdId.ChangeDirection).targetState = EntityState.Undefined;

            Get(ActionCmdId.Wait).targetState = EntityState.Wait;
            Get(ActionCmdId.UseSkill).targetState = EntityState.UseSkill;
            Get(ActionCmdId.UseItem).targetState = EntityState.UseItem;
            Get(ActionCmdId.Collect).targetState = EntityState.Collect;
            Get(ActionCmdId.UseableObj).targetState = EntityState.UseableObj;
            Get(ActionCmdId.Prepare).targetState = EntityState.Prepare;
            Get(ActionCmdId.PlayAnim).targetState = EntityState.AnimPlay;
            Get(ActionCmdId.Dash).targetState = EntityState.Dash;
            Get(ActionCmdId.SimpleMove).targetState = EntityState.SimpleMove;
            Get(ActionCmdId.AnimPlayWithEffect).targetState = EntityState.AnimPlayWithEffect;
            Get(ActionCmdId.SimpleDead).targetState = EntityState.SimpleDead;
            Get(ActionCmdId.Jump).targetState = EntityState.Jump;
            Get(ActionCmdId.Transport).targetState = EntityState.Transport;
            Get(ActionCmdId.FaceTo).targetState = EntityState.FaceTo;
        }

        /// <summary>
        /// Creates the descriptor on first access, so the constructor's assignments and later
        /// lookups share one instance per id.
        /// </summary>
        private static ActionDesc Get(ActionCmdId id) {
            if (m_table[(int)id] == null) {
                m_table[(int)id] = new ActionDesc(id);
            }

            return m_table[(int)id];
        }

        public static EntityState GetTargetState(ActionCmdId id) {
            return Get(id).targetState;
        }
    }
}
