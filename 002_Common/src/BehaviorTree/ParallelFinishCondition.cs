/*
 * Declares two finish conditions, Or and And; zero has no name.
 */
namespace BehaviorTree
{
    public enum ParallelFinishCondition
    {
        Or = 1,
        And = 2
    }
}
