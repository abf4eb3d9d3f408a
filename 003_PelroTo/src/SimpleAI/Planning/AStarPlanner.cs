using System;
using System.Collections.Generic;

namespace SimpleAI.Planning
{
	/// <summary>
	/// Incremental A* over an IPlanningWorld. A plan is started with StartANewPlan and advanced by
	/// Update(n) (n node expansions per call) until HasPlanCompleted. The search draws its nodes
	/// from a budget fixed by Awake (a smaller one for a pre-search); when the budget runs out the
	/// plan fails and GetAvailableSearchNodeCount() is 0, while a failure with nodes left means the
	/// goal is unreachable. Solution lists the nodes from the goal (first) back to the start (last).
	/// </summary>
	public class AStarPlanner
	{
		public delegate void AssertDelegate(bool condition, string message);

		public static AssertDelegate delegateAssert;
		/// <summary>Called with each node index the search expands (debug drawing).</summary>
		public static Action<int> debugAddPoint;

		enum PlanStatus { Idle, Planning, Succeeded, Failed }

		IPlanningWorld m_world;
		int m_maxNumberOfNodes;
		int m_preSearchNodes;
		int m_nodeBudget;
		Node[] m_nodePool;
		int m_usedNodes;
		readonly Dictionary<int, Node> m_nodesByIndex = new Dictionary<int, Node>();
		readonly PriorityQueue<Node, float> m_openList = new PriorityQueue<Node, float>();
		readonly List<Node> m_solution = new List<Node>();
		int[] m_neighbors;
		int m_goalIndex;
		PlanStatus m_status = PlanStatus.Idle;

		public List<Node> Solution { get { return m_solution; } }

		public IPlanningWorld World { get { return m_world; } }

		public void Awake(int maxNumberOfNodes)
		{
			Awake(maxNumberOfNodes, maxNumberOfNodes);
		}

		public void Awake(int maxNumberOfNodes, int preSearchNodes)
		{
			m_maxNumberOfNodes = Math.Max(1, maxNumberOfNodes);
			m_preSearchNodes = Math.Max(1, Math.Min(preSearchNodes, m_maxNumberOfNodes));
			m_nodePool = new Node[m_maxNumberOfNodes];
			for (int i = 0; i < m_nodePool.Length; ++i)
			{
				m_nodePool[i] = new Node();
			}
		}

		public virtual void Start(IPlanningWorld world)
		{
			m_world = world;
			m_neighbors = new int[Math.Max(1, world.GetMaxNeighborNumber())];
			m_status = PlanStatus.Idle;
		}

		public void StartANewPlan(int startIndex, int goalIndex, bool preSearch = false)
		{
			m_nodesByIndex.Clear();
			m_openList.Clear();
			m_solution.Clear();
			m_usedNodes = 0;
			m_nodeBudget = preSearch ? m_preSearchNodes : m_maxNumberOfNodes;
			m_goalIndex = goalIndex;

			int numNodes = m_world.GetNumNodes();
			if (startIndex < 0 || startIndex >= numNodes || goalIndex < 0 || goalIndex >= numNodes
				|| m_world.IsNodeBlocked(startIndex) || m_world.IsNodeBlocked(goalIndex))
			{
				m_status = PlanStatus.Failed;
				return;
			}

			Node start = AllocNode(startIndex);
			start.F = m_world.GetHCost(startIndex, goalIndex);
			m_openList.Enqueue(start, start.F);
			m_status = PlanStatus.Planning;
		}

		/// <summary>Expands up to numIterations nodes; returns how many were expanded.</summary>
		public int Update(int numIterations)
		{
			int count = 0;
			while (m_status == PlanStatus.Planning && count < numIterations)
			{
				Node current;
				if (!TryPopOpen(out current))
				{
					m_status = PlanStatus.Failed;
					break;
				}
				++count;
				current.Closed = true;
				if (debugAddPoint != null)
				{
					debugAddPoint(current.Index);
				}
				if (current.Index == m_goalIndex)
				{
					for (Node n = current; n != null; n = n.Parent)
					{
						m_solution.Add(n);
					}
					m_status = PlanStatus.Succeeded;
					break;
				}

				int numNeighbors = m_world.GetNeighbors(current.Index, ref m_neighbors);
				for (int i = 0; i < numNeighbors; ++i)
				{
					int neighbor = m_neighbors[i];
					if (neighbor < 0 || m_world.IsNodeBlocked(neighbor))
					{
						continue;
					}
					float g = current.G + m_world.GetGCost(current.Index, neighbor);
					Node node;
					if (m_nodesByIndex.TryGetValue(neighbor, out node))
					{
						if (node.Closed || g >= node.G)
						{
							continue;
						}
					}
					else
					{
						node = AllocNode(neighbor);
						if (node == null)
						{
							// out of search nodes
							m_status = PlanStatus.Failed;
							return count;
						}
					}
					node.Parent = current;
					node.G = g;
					node.F = g + m_world.GetHCost(neighbor, m_goalIndex);
					m_openList.Enqueue(node, node.F);
				}
			}
			return count;
		}

		bool TryPopOpen(out Node node)
		{
			float priority;
			while (m_openList.TryDequeue(out node, out priority))
			{
				// an entry left behind by a cheaper route to the same node
				if (!node.Closed && priority == node.F)
				{
					return true;
				}
			}
			node = null;
			return false;
		}

		Node AllocNode(int index)
		{
			if (m_usedNodes >= m_nodeBudget)
			{
				return null;
			}
			Node node = m_nodePool[m_usedNodes++];
			node.Reset(index);
			m_nodesByIndex.Add(index, node);
			return node;
		}

		public bool HasPlanCompleted()
		{
			return m_status != PlanStatus.Planning;
		}

		public bool HasPlanSucceeded()
		{
			return m_status == PlanStatus.Succeeded;
		}

		public bool HasPlanFailed()
		{
			return m_status == PlanStatus.Failed;
		}

		public int GetAvailableSearchNodeCount()
		{
			return m_nodeBudget - m_usedNodes;
		}
	}
}
