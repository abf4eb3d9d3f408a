namespace SimpleAI.Planning
{
	/// <summary>One search node of the planner, for the world node Index.</summary>
	public class Node
	{
		public int Index;
		public Node Parent;
		public float G;
		public float F;
		public bool Closed;

		public void Reset(int index)
		{
			Index = index;
			Parent = null;
			G = 0f;
			F = 0f;
			Closed = false;
		}
	}
}
