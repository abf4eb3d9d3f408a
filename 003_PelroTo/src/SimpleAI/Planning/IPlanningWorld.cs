namespace SimpleAI.Planning
{
	/// <summary>
	/// A graph the A* planner searches: nodes are 0..GetNumNodes()-1, GetNeighbors fills up to
	/// GetMaxNeighborNumber() indices (negative entries are no neighbour) and returns how many.
	/// </summary>
	public interface IPlanningWorld
	{
		int GetNumNodes();
		int GetMaxNeighborNumber();
		int GetNeighbors(int index, ref int[] neighbors);
		float GetGCost(int startIndex, int goalIndex);
		float GetHCost(int startIndex, int goalIndex);
		bool IsNodeBlocked(int index);
	}
}
