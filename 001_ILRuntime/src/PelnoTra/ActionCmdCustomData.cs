/*
 * Reads the register slots of a running action command into typed snapshot objects for MoveTo and
 * MoveNavTo commands. It also adds extension methods that convert command ids between their int
 * fields and the ActionCmdId enum.
 */
using System.Collections.Generic;
using UnityEngine;
using PelroTo;

namespace PelnoTra
{
    //为了持久化，必须对数据重排序
    public class ActionCmdContext_MoveTo
    {
        public Vector2 lastPosition = new Vector2();            // run使用
        public int blockFrameCount = 0;                         // run使用
    }

    //为了持久化，必须对数据重排序
    public class ActionCmdContext_MoveNavTo
    {
        public List<Vector2> targetList = null;                 // 路线
        public int curTargetIndex = -1;                         // run使用
        public Vector2 startPosition = new Vector2();
        public Vector2 lastPosition = new Vector2();            // run使用
        public int blockFrameCount = 0;                         // run使用
    }

    public static class ActionCmdEx
    {
        /// <summary>
        /// The enum is stored as its int value, so SetId and GetId round-trip through a cast. An
        /// int with no matching member comes back as an unnamed ActionCmdId value.
        /// </summary>
        public static void SetId(this ActionCmd cmd, ActionCmdId id) { cmd.m_id = (int)id; }
        public static ActionCmdId GetId(this ActionCmd cmd) { return (ActionCmdId)cmd.m_id; }
        public static void SetId(this CtrCmd cmd, ActionCmdId id) { cmd.id = (int)id; }
        public static ActionCmdId GetId(this CtrCmd cmd) { return (ActionCmdId)cmd.id; }

        /// <summary>
        /// Returns null unless the command is MoveTo. Slots are read by fixed index: 0 holds the
        /// last position and 1 the blocked frame count. This order must match the order in which
        /// the running command stores them.
        /// </summary>
        public static ActionCmdContext_MoveTo GetDetail_MoveTo(ActionCmdInstance ci)
        {
            if (ci.m_cmd.GetId() == ActionCmdId.MoveTo)
            {
                ActionCmdContext_MoveTo result = new ActionCmdContext_MoveTo();
                ci.TryGetRegs(0, out result.lastPosition);
                ci.TryGetRegs(1, out result.blockFrameCount);
                return result;
            }
            return null;
        }
        /// <summary>
        /// Same approach for MoveNavTo, which uses four slots: 0 the target index, 1 the start, 2
        /// the last position, 3 the blocked frames. The route comes from the command's user data
        /// and is null if that data is not a List&lt;Vector2&gt;.
        /// </summary>
        public static ActionCmdContext_MoveNavTo GetDetail_MoveNavTo(ActionCmdInstance ci)
        {
            if (ci.m_cmd.GetId() == ActionCmdId.MoveNavTo)
            {
                ActionCmdContext_MoveNavTo result = new ActionCmdContext_MoveNavTo();
                result.targetList = ci.m_cmd.GetUserData() as List<Vector2>;
                ci.TryGetRegs(0, out result.curTargetIndex);
                ci.TryGetRegs(1, out result.startPosition);
                ci.TryGetRegs(2, out result.lastPosition);
                ci.TryGetRegs(3, out result.blockFrameCount);
                return result;
            }
            return null;
        }
    }
} // PelnoTra
