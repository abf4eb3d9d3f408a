/*
 * Running states: Executing is zero, Finish is one, and a transition error is minus one.
 */
namespace BehaviorTree
{
    /// <summary>
    /// 运行状态
    /// </summary>
    public enum RunningStatus
    {
        Executing = 0x0,
        Finish = 0x1,
        ERROR_Transition = -1,
    }
}
