/*
 * Three terminal node states numbered from one, so a default zero matches none.
 */
namespace BehaviorTree
{
    public enum TerminalNodeStatus
    {
        Ready = 0x1,
        Running,
        Finish
    }
}
