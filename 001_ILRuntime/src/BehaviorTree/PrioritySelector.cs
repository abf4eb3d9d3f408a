namespace BehaviorTree
{
    /// <summary>
    /// It will search each node in order, giving the highest priority to the leftmost node. (Default selector behavior)
    /// </summary>
    public class PrioritySelector : Selector
    {
        /// <summary>
        /// The selector's search order comes from the base Selector; this type only forwards its
        /// constructor arguments.
        /// </summary>
        public PrioritySelector(Precondition precondition, string name, params Node[] nodes)
            : base(precondition, name, nodes) { }
    }
}
