/*
 * Implements a small behavior-tree runtime: a per-frame debug text buffer, composable boolean
 * preconditions, and composite and leaf node types linked by parent and child references. A node
 * is checked with Evaluate, which runs its own precondition and then its DoEvaluate. It is run
 * with Tick, which passes control down the selected path to terminal nodes. Transition stops a
 * node's running child when control moves away from it. PrioritySelector.DoTick reads the child
 * index that its DoEvaluate recorded, so Evaluate has to run before Tick on a selector. Selector
 * indices, the sequence cursor and the parallel status list all persist between ticks.
 */
using System.Text;
using System.Collections.Generic;

namespace System.Runtime.CompilerServices {
    /// <summary>
    /// Declaring these three attributes under their full System.Runtime.CompilerServices names lets
    /// the C# compiler fill caller member, file and line optional parameters even when the
    /// referenced framework does not supply the types.
    /// </summary>
    [AttributeUsage (AttributeTargets.Parameter, Inherited = false)]
    internal sealed class CallerMemberNameAttribute : Attribute
    {
        public CallerMemberNameAttribute() {}    
    }

    [AttributeUsage (AttributeTargets.Parameter, Inherited = false)]
    internal sealed class CallerFilePathAttribute : Attribute
    {
        public CallerFilePathAttribute() {}    
    }

    [AttributeUsage (AttributeTargets.Parameter, Inherited = false)]
    internal sealed class CallerLineNumberAttribute : Attribute
    {
        public CallerLineNumberAttribute() {}    
    }
}
namespace BehaviorTree
{
    /// <summary>
    /// 行为树的日志系统，
    /// 请在每一帧结束的地方调用<see cref="BTDebugger.BeginSample"/>,
    /// 需要在每一帧开始的的输出Log的地方调用<see cref="BTDebugger.EndSample"/>
    /// 将获取的字符串或将字符串保存到外存，或用作UI显示
    /// </summary>   
    public static class BTDebugger
    {
        /// <summary>
        /// 是否启动日志收集
        /// </summary>
        public static bool enabled = false;
        /// <summary>
        /// Shared by every tree in the process; the node classes append to it only while enabled is
        /// true.
        /// </summary>
        public static StringBuilder frameRecord = new StringBuilder();

        public static void BeginSample()
        {
            // Setting Length to 0 empties the builder but keeps its allocated capacity, so each
            // frame reuses the same buffer.
            frameRecord.Length = 0;
        }

        public static string EndSample()
        {
            // When disabled, the buffer is neither read nor cleared here, and the empty string is
            // returned.
            if(enabled)
            {
                string ret = frameRecord.ToString();
                frameRecord.Length = 0;
                return ret;
            }
            return string.Empty;
        }
    }
}

namespace BehaviorTree
{
    /// <summary>
    /// 条件基类
    /// </summary>
    public abstract class Precondition
    {
        /// <summary>
        /// Node.Evaluate passes its input through unchanged as context.
        /// </summary>
        public abstract bool Evaluate(object context);
    }
    /// <summary>
    /// 常数TRUE条件
    /// </summary>
    public class PreconditionTRUE : Precondition
    {
        public override bool Evaluate(object context)
        {
            return true;
        }
    }
    /// <summary>
    /// 常数FALSE条件
    /// </summary>
    public class PreconditionFALSE : Precondition
    {
        public override bool Evaluate(object context)
        {
            return false;
        }
    }
    /// <summary>
    /// 表达式非，单目运算（NOT）
    /// </summary>
    public class PreconditionNOT : Precondition
    {
        Precondition m_lhs;

        public PreconditionNOT(Precondition lhs)
        {
            m_lhs = lhs;
        }

        public override bool Evaluate(object context)
        {
            // The wrapped condition must be non-null, since it is called unconditionally.
            return !m_lhs.Evaluate(context);
        }
    }

    /// <summary>
    /// 表达式与，双目运算（AND）
    /// </summary>
    public class PreconditionAND : Precondition
    {
        Precondition m_lhs;
        Precondition m_rhs;

        private PreconditionAND(Precondition lhs, Precondition rhs)
        {
            m_lhs = lhs;
            m_rhs = rhs;
        }

        public override bool Evaluate(object context)
        {
            // The && operator short-circuits, so the right operand is not evaluated when the left
            // one is false; this matters if a condition has side effects.
            return m_lhs.Evaluate(context) && m_rhs.Evaluate(context);
        }
    }
    /// <summary>
    /// 表达式或，双目运算（OR）
    /// </summary>
    public class PreconditionOR : Precondition
    {
        Precondition m_lhs;
        Precondition m_rhs;

        private PreconditionOR(Precondition lhs, Precondition rhs)
        {
            m_lhs = lhs;
            m_rhs = rhs;
        }

        public override bool Evaluate(object context)
        {
            // The || operator short-circuits, so the right operand is skipped when the left one is
            // already true.
            return m_lhs.Evaluate(context) || m_rhs.Evaluate(context);
        }
    }

    /// <summary>
    ///表达式异或，双目运算（XOR）
    /// </summary>
    public class PreconditionXOR : Precondition
    {
        Precondition m_lhs;
        Precondition m_rhs;

        private PreconditionXOR(Precondition lhs, Precondition rhs)
        {
            m_lhs = lhs;
            m_rhs = rhs;
        }

        public override bool Evaluate(object context)
        {
            // XOR needs both results, so both operands are always evaluated.
            return m_lhs.Evaluate(context) ^ m_rhs.Evaluate(context);
        }
    }

    /// <summary>
    /// 根据委托进行条件判定
    /// </summary>
    public class TPrecondition : Precondition
    {
        System.Func<object, bool> m_evaluator;
        public TPrecondition(System.Func<object, bool> func)
        {
            m_evaluator = func;
        }
        public override bool Evaluate(object context)
        {
            // A null delegate counts as true, so TPrecondition(null) behaves like
            // PreconditionTRUE.
            return (null == m_evaluator) || m_evaluator(context);
        }
    }

    /// <summary>
    /// 行为树结点基类
    /// 职责：行为树的结构管理，条件求值
    /// </summary>
    public class Node
    {
        public List<Node> m_children;    // 孩子结点列表 可为null
        public Node m_parent;            // 父结点
        /// <summary>
        /// Written only through SetActiveNode, which copies the same value into every ancestor.
        /// </summary>
        public Node m_activeNode = null; // 最后一次激活的结点
        public Node m_lastActiveNode = null; // 上次激活的结点
        public Precondition m_precondition;

        /// <summary>
        /// Replaces any existing precondition and returns this, so calls can be chained after
        /// construction.
        /// </summary>
        public Node SetPrecondition(Precondition p)
        {
            if (m_precondition != p)
            {
                m_precondition = null;

                m_precondition = p;
            }
            return this;
        }
        private string m_name = string.Empty;
        public Node parent 
        { 
            get { return m_parent; }
            set { m_parent = value; }
        }
        public string name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        /// <summary>
        /// 更新激活节点
        /// </summary>
        /// <param name="n"></param>
        public void SetActiveNode(Node n)
        {
            // The recursion walks up the parent chain. For a leaf C under B under the root A,
            // C.SetActiveNode(C) stores C in all three nodes, and each node's previous value moves
            // to m_lastActiveNode.
            m_lastActiveNode = m_activeNode;
            m_activeNode = n;
            if (m_parent != null)
                m_parent.SetActiveNode(n);
        }
        /// <summary>
        /// 构建器
        /// </summary>
        /// <param name="pred"></param>
        /// <param name="name"></param>
        /// <param name="children"></param>
        public Node(Precondition pred = null, string name = null, params Node[] children)
        {
            m_name = (name == null)?string.Empty:name;
            m_parent = parent;
            m_precondition = pred;
            // With no children passed, params yields an empty array, so m_children stays null
            // until the first AddChild.
            if (children != null)
            {
                for (int i = 0; i< children.Length; ++i)
                {
                    AddChild(children[i]);
                }
            }
        }

        /// <summary>
        /// The child list is created lazily. The child's parent is overwritten without removing it
        /// from an earlier parent, and adding the same node twice lists it twice.
        /// </summary>
        public Node AddChild(Node n)
        {
            if (null == m_children)
                m_children = new List<Node>();

            m_children.Add(n);
            n.parent = this;

            return this;
        }

        /// <summary>
        /// 非虚函数，判定节点条件
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public bool Evaluate(object input)
        {
            // The precondition is checked first, and DoEvaluate runs only if it passes. A
            // PrioritySelector whose own precondition fails therefore keeps its previous
            // m_curSelectedIndex.
            return ((m_precondition == null || m_precondition.Evaluate(input))
                    && DoEvaluate(input));
        }

        public void Transition(object input)
        {
            DoTransition(input);
        }

        /// <summary>
        /// 非虚函数，执行节点逻辑
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <returns></returns>
        public RunningStatus Tick(object input, object output)
        {
            return DoTick(input, output);
        }
        /// <summary>
        /// 虚函数，派生结点的条件判定
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual bool DoEvaluate(object input)
        {
            return true;
        }
        /// <summary>
        /// 放弃执行权时被调用（用于中断子结点的执行）
        /// </summary>
        /// <param name="input"></param>
        public virtual void DoTransition(object input)
        {
            return;
        }

        /// <summary>
        /// 虚函数，派生结点的节点执行体
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <returns></returns>
        public virtual RunningStatus DoTick(object input, object output)
        {
            return RunningStatus.Finish;
        }

        /// <summary>
        /// 判定当前下标是否越界
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool CheckIndex(int index)
        {
            // Returns false for the -1 "none" sentinel used by the composites, and whenever there
            // is no child list.
            return (null != m_children && index >= 0 && index < m_children.Count);
        }
    }

    /// <summary>
    /// 优先级选择器
    /// 从前向后，依次判定子结点，并选取第一个条件满足结点
    /// </summary>
    public class PrioritySelector : Node
    {
        /// <summary>
        /// Rewritten by every DoEvaluate. m_lastSelectedIndex is the child that actually runs
        /// across ticks.
        /// </summary>
        public int m_curSelectedIndex = -1;     // 当前选择的子结点
        public int m_lastSelectedIndex = -1;    // 曾经选择的子结点

        public PrioritySelector(Precondition pred = null, string name = null, params Node[] children) : base(pred, name, children) { }

        public override bool DoEvaluate(object input)
        {
            // Reset first, so an evaluation where no child passes leaves no selection.
            m_curSelectedIndex = -1;
            
            if (null != m_children)
            {
                for (int i = 0;  i < m_children.Count; ++i)
                {
                    // The first passing child wins, and later children are not evaluated. With
                    // children [A false, B true, C true], the index becomes 1 and C is never
                    // checked.
                    if (m_children[i].Evaluate(input))
                    {
                        m_curSelectedIndex = i;

                        if (BTDebugger.enabled) 
                        {
                            var incurNode = (m_children[m_curSelectedIndex]);
                            BTDebugger.frameRecord.AppendFormat("PrioritySelector[{0}] select {1}\n", name, incurNode.name);
                        }

                        return true;
                    }
                }
            }

            return false;
        }
        
        public override void DoTransition(object input)
        {
            // Stops the child that is running, if any, and forgets it, so the next tick starts
            // from a fresh selection.
            if (CheckIndex(m_lastSelectedIndex))
            {
                m_children[m_lastSelectedIndex].Transition(input);
            }
            m_lastSelectedIndex = -1;

            return;
        }

        public override RunningStatus DoTick(object input, object output)
        {
            RunningStatus status = RunningStatus.Finish;

            if (CheckIndex(m_curSelectedIndex))
            {
                // When the selection changes, the old child is stopped before the new one runs.
                // For example, with last=0 and cur=1, child 0 gets Transition, last becomes 1, and
                // child 1 is ticked.
                if (m_lastSelectedIndex != m_curSelectedIndex)
                {
                    if (CheckIndex(m_lastSelectedIndex))
                        m_children[m_lastSelectedIndex].Transition(input);
                    m_lastSelectedIndex = m_curSelectedIndex;
                }
            }
            // The tick goes to m_lastSelectedIndex. If this evaluation selected nothing but a
            // child is still recorded as running, that child is ticked again.
            if (CheckIndex(m_lastSelectedIndex))
            {
                status = m_children[m_lastSelectedIndex].Tick(input, output);
                // Any status other than Executing clears the record. The child has already ended,
                // so no Transition is sent to it later.
                if (status != RunningStatus.Executing)
                {
                    m_lastSelectedIndex = -1;
                }
            }

            return status;
        }
    }

    /// <summary>
    /// 无优先级选择器
    /// 优选上次选中结点，上次结点条件不满足开始遍历
    /// </summary>
    public class NonePrioritySelector : PrioritySelector
    {
        private NonePrioritySelector(Precondition pred = null, string name = null, params Node[] children) : base(pred, name, children) { }
        
        public override bool DoEvaluate(object input)
        {
            // Keeps the current child while its own condition still holds. Otherwise
            // base.DoEvaluate resets the index and scans every child in priority order.
            if (CheckIndex(m_curSelectedIndex) && m_children[m_curSelectedIndex].Evaluate(input))
                return true;

            return base.DoEvaluate(input);
        }
    }

    /// <summary>
    /// 顺序执行器
    /// 从前向后，依次执行子结点，在子结点的执行出现终止状态时，进行顺序后移
    /// 在子结点的执行出现Error时，整个顺序器返回Error
    /// </summary>
    public class Sequence : Node
    {
        /// <summary>
        /// -1 means the sequence has not started or has just ended. Otherwise it indexes the child
        /// to tick next.
        /// </summary>
        private int m_currentNodeIndex;

        public Sequence(Precondition pred = null, string name = null, params Node[] children) : base(pred, name, children)
        {
            m_currentNodeIndex = -1;
        }

        public override bool DoEvaluate(object input)
        {
            // Only the child at the cursor, or the first child before the sequence starts, is
            // evaluated. Each later child's condition is checked when the cursor reaches it on a
            // following tick.
            int indexToEvaluate = (m_currentNodeIndex != -1) ? m_currentNodeIndex : 0;
            if (CheckIndex(indexToEvaluate) && m_children[indexToEvaluate].Evaluate(input))
            {
                return true;
            }

            return false;
        }

        public override void DoTransition(object input)
        {
            if(CheckIndex(m_currentNodeIndex))
            {
                m_children[m_currentNodeIndex].Transition(input);
            }
            m_currentNodeIndex = -1;
            return;
        }
        /// <summary>
        /// 执行当前结点指针处的子结点，结果状态进行判定
        /// 执行完成，顺序后移
        /// 执行错误，顺序器返回Error
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <returns></returns>
        public override RunningStatus DoTick(object input, object output)
        {
            RunningStatus status = RunningStatus.Finish;

            if(m_currentNodeIndex == -1)
            {
                m_currentNodeIndex = 0;
            }

            if(null != m_children)
            {
                // Children are ticked directly, without calling their Evaluate.
                status = m_children[m_currentNodeIndex].Tick(input, output);

                // For three children: child 0 returns Finish, the cursor moves to 1 and Executing
                // is returned. When child 2 returns Finish, the cursor reaches 3, which equals
                // Count, so it resets to -1 and Finish passes up.
                if(RunningStatus.Finish == status)
                {
                    ++m_currentNodeIndex;
                    
                    if (m_currentNodeIndex == m_children.Count)
                    {
                        // 返回Finish
                        m_currentNodeIndex = -1;
                    }
                    else
                    {
                        // 表示自己仍需继续执行
                        status = RunningStatus.Executing;
                    }
                }
            }

            // Any negative status from a child ends the sequence and rewinds the cursor, so the
            // next run starts again at the first child. Executing leaves the cursor where it is.
            if(status < 0)
                m_currentNodeIndex = -1;

            return status;
        }
    }

    /// <summary>
    /// 结点执行器状态机
    /// </summary>
    public enum TerminalNodeStatus
    {
        Ready,      // 0，准备执行
        Running,    // 1，执行
        Finish,     // 2，终止
    }

    /// <summary>
    /// 终结点
    /// </summary>
    public class NodeTerminal : Node
    {
        /// <summary>
        /// Holds the Enter/Execute/Exit phase between ticks. m_needExit is true only between
        /// DoEnter and the matching DoExit, so each entry gets at most one exit.
        /// </summary>
        protected TerminalNodeStatus m_status = TerminalNodeStatus.Ready;
        private bool m_needExit = false;

        public NodeTerminal(Precondition pred = null, string name = null, params Node[] children) : base(pred, name, children) { }

        /// <summary>
        /// 强制停止执行（为爸爸结点们停止本结点的执行）
        /// </summary>
        /// <param name="input"></param>
        public override void DoTransition(object input)
        {
            // A node that has already entered is exited with ERROR_Transition. A node still in
            // Ready gets no DoExit.
            if (m_needExit)
            {
                if (BTDebugger.enabled) 
                {
                    BTDebugger.frameRecord.AppendFormat("Node [{0}] DoExit {1}\n", name, RunningStatus.ERROR_Transition);
                }
                DoExit(input, RunningStatus.ERROR_Transition);
            }
            // Clears the active-node record on this node and on all of its ancestors.
            SetActiveNode(null);

            m_status = TerminalNodeStatus.Ready;
            m_needExit = false;
        }

        /// <summary>
        /// 三步走，Enter->Execute->Exit
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <returns></returns>
        public override RunningStatus DoTick(object input, object output)
        {
            RunningStatus status = RunningStatus.Finish;
             
            // The phases fall through within a single call. If DoExecute returns Finish on the
            // first tick, DoEnter, DoExecute and DoExit all run in that one Tick.
            if(m_status == TerminalNodeStatus.Ready)
            {
                if (BTDebugger.enabled) 
                {
                    BTDebugger.frameRecord.AppendFormat("Node [{0}] DoEnter\n", name);
                }

                DoEnter(input);
                m_needExit = true;

                m_status = TerminalNodeStatus.Running;

                // 堆结点做上标记
                SetActiveNode(this);
            }

            if(m_status == TerminalNodeStatus.Running)
            {
                if (BTDebugger.enabled) 
                {
                    BTDebugger.frameRecord.AppendFormat("Node [{0}] DoExecute\n", name);
                }

                status = DoExecute(input, output);

                // 堆结点做上标记
                SetActiveNode(this);

                // Finish or any negative status ends the node. Any other status keeps it Running
                // for the next tick.
                if (status == RunningStatus.Finish || status < 0)
                {
                    m_status = TerminalNodeStatus.Finish;
                }
            }

            if(m_status == TerminalNodeStatus.Finish)
            {
                if (m_needExit)
                {
                    if (BTDebugger.enabled) 
                    {
                        BTDebugger.frameRecord.AppendFormat("Node [{0}] DoExit {1}\n", name, status);
                    }
                    DoExit(input, status);
                }

                // Returning to Ready makes the next Tick call DoEnter again.
                m_status = TerminalNodeStatus.Ready;
                m_needExit = false;

                // 堆结点做上标记
                SetActiveNode(null);

                return status;
            }

            return status;
        }

        /// <summary>
        /// Default hooks: subclasses override these. The default DoExecute finishes on its first
        /// tick.
        /// </summary>
        public virtual void DoEnter(object input) {return ;}
        public virtual RunningStatus DoExecute(object input, object output) {
            return RunningStatus.Finish;
        }
        public virtual void DoExit(object input, RunningStatus exitId) {return ;}
    }

    /// <summary>
    /// 并行子结点的完成条件判定类型
    /// </summary>
    public enum ParallelFinishCondition
    {
        Or,         // 任一
        And,        // 全体
    }

    /// <summary>
    /// 并行结点
    /// </summary>
    public class NodeParallel : Node
    {
        private ParallelFinishCondition m_finishCondition = ParallelFinishCondition.Or;
        /// <summary>
        /// One entry per child, matched by index. Executing means the child still needs ticks in
        /// the current run.
        /// </summary>
        private List<RunningStatus> m_childNodeStatus = null;

        // 调节大小
        void ResizeStatus(int count)
        {
            // Truncates extra entries, or pads new ones with Executing, to keep the list aligned
            // with m_children. Both callers in this class pass a positive count.
            if(count > 0)
            {
                if(null == m_childNodeStatus)
                {
                    m_childNodeStatus = new List<RunningStatus>();
                }

                if(count < m_childNodeStatus.Count)
                {
                    m_childNodeStatus.RemoveRange(count, m_childNodeStatus.Count - count);
                }
                else if(count > m_childNodeStatus.Count)
                {
                    for (int i = m_childNodeStatus.Count; i < count; ++i )
                    {
                        m_childNodeStatus.Add(RunningStatus.Executing);
                    }
                }
            }
            else
            {
                m_children = null;
            }
        }

        public NodeParallel(Precondition pred = null, string name = null, params Node[] children) : base(pred, name, children) { }

        public override bool DoEvaluate(object input)
        {
            // Every child must evaluate true; the loop stops at the first failure.
            if (null != m_children)
            {
                for (int i = 0; i < m_children.Count; ++i)
                {
                    if (!m_children[i].Evaluate(input))
                        return false;
                }
            }

            return true;
        }

        public override void DoTransition(object input)
        {
            if (null != m_children && m_children.Count > 0)
            {
                // Every child is reset to Executing and transitioned, including children that had
                // already finished.
                ResizeStatus(m_children.Count);

                for (int i=0; i< m_childNodeStatus.Count; ++i)
                {
                    m_childNodeStatus[i] = RunningStatus.Executing;
                    m_children[i].Transition(input);
                }
            }
        }

        /// <summary>
        /// 有条件满足的子结点则结束，否则继续执行
        /// 行为树是事件驱动的，选择任一性能太差，需要持续判定，
        /// 一开始便同时执行子结点，无需判定过程
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <returns></returns>
        public override RunningStatus DoTick(object input, object output)
        {
            int finishedCounter = 0;

            if (null != m_children && m_children.Count > 0)
            {
                ResizeStatus(m_children.Count);

                for (int i = 0; i < m_children.Count; ++i )
                {
                    var child = m_children[i];
                    // Or mode: the first child whose status leaves Executing, whether Finish or
                    // negative, ends the whole node with Finish. Children after it are not ticked
                    // that round.
                    if(m_finishCondition == ParallelFinishCondition.Or)
                    {
                        if(m_childNodeStatus[i] == RunningStatus.Executing)
                            m_childNodeStatus[i] = child.Tick(input, output);

                        if(m_childNodeStatus[i] != RunningStatus.Executing)  // 或，所有子结点的其子结点都停止转移
                        {
                            // The statuses are cleared so that the next run ticks every child
                            // again.
                            for (int j=0; j< m_childNodeStatus.Count; ++j)
                            {
                                m_childNodeStatus[j] = RunningStatus.Executing;
                            }
                            return RunningStatus.Finish;
                        }
                    }
                    else if(m_finishCondition == ParallelFinishCondition.And)
                    {
                        // And mode: a finished child keeps its stored status and is skipped on
                        // later ticks. The counter includes children that finished on earlier
                        // ticks.
                        if (m_childNodeStatus[i] == RunningStatus.Executing)
                            m_childNodeStatus[i] = child.Tick(input, output);

                        if (m_childNodeStatus[i] != RunningStatus.Executing)  // 且，所有子结点停止转移
                        {
                            finishedCounter++;
                        }
                    }
                }
                // For three children: after tick 1 the statuses are [Finish, Executing,
                // Executing], the count is 1 and Executing is returned. Once all three are
                // non-Executing, the statuses reset and Finish is returned. Negative child
                // statuses also count as finished.
                if (finishedCounter == m_children.Count)
                {
                    // note: 由于该节点不是终结点，此时无法调用自身的OnExit完成自身的状态切换
                    //       需要感知上次结束后的状态
                    for (int i = 0; i < m_children.Count; ++i)
                    {
                        m_childNodeStatus[i] = RunningStatus.Executing;
                    }
                    return RunningStatus.Finish;
                }
                return RunningStatus.Executing;
            }

            // With no children the node finishes immediately.
            return RunningStatus.Finish;    // child is null
        }

        /// <summary>
        /// 设置执行器并行结束条件
        /// </summary>
        /// <param name="cond"></param>
        /// <returns></returns>
        public NodeParallel SetFinishCondition(ParallelFinishCondition cond)
        {
            // Returns this so that the call can be chained on construction.
            m_finishCondition = cond;
            return this;
        }
    }
}
