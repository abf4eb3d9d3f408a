namespace BehaviorTree
{
    /// <summary>
    /// This node will run all child nodes in order, unless one of them returns false. If any node features a false it will stop the loop and return false. If all nodes return true it will return true.
    /// </summary>
    public class Sequence : CompositeNode
    {
        public Sequence(Precondition precondition, string name, params Node[] nodes)
            : base(precondition, name, nodes) { }

        /// <summary>
        /// Runs one step per call. SUSPENDED means "call again", and CurrentIndex keeps the
        /// position between calls.
        /// </summary>
        protected override ReturnState Execute()
        {
            // Defaults to SUSPENDED so any path that leaves without setting Result still reports
            // that the sequence is unfinished.
            Result = ReturnState.SUSPENDED;

            // Rerun the status check on the current node to ensure we haven't invalidated a previous running node.
            if (Nodes[CurrentIndex].Status() == ReturnState.FAILURE)
            {
                // Records which child ended the sequence so callers can see where it failed.
                // CurrentIndex is not reset here.
                LastResultedIndex = CurrentIndex;
                this.Result = ReturnState.FAILURE;
                return this.Result;
            }

            // We work through the list checking each treenode return its result status.
            ReturnState r = ProcessNode();
            // A SUSPENDED child keeps CurrentIndex unchanged, so the same child is processed again
            // on the next call.
            if (r == ReturnState.FAILURE || r == ReturnState.SUSPENDED) // If the node is in a fail state or it is suspended we will return from the loop.
            {
                Result = r;
                return Result;
            }

            // With three nodes, success is reported only after the child at index 2 succeeds.
            // Every earlier success returns SUSPENDED.
            if(CurrentIndex == (Nodes.Length - 1)) // If we have reached the end of the list of nodes we go back to 0.
            {
                Result = ReturnState.SUCCESS;
                CurrentIndex = 0; // We have reset our state and are allowed to rerun all nodes again in our sequence.
                return Result;    // Should we get a failure later down the line we will start from the beginning of our sequence.
            }

            // We increment the node and continue to return suspended so we stay in after the first node is complete.
            CurrentIndex++;
            // Each call advances at most one child, even when the next child could finish at once.
            return ReturnState.SUSPENDED;
        }
    }
}
