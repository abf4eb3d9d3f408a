/*
 * Runs the base A* start, then keeps the world as an IPathTerrain, which is null if the world is
 * not one.
 */
using UnityEngine;

namespace SimpleAI.Navigation
{
	public class PathPlanner : SimpleAI.Planning.AStarPlanner
	{
		private IPathTerrain m_pathTerrain;
		public IPathTerrain PathTerrain{ get{ return m_pathTerrain; } }
		public override void Start (SimpleAI.Planning.IPlanningWorld world)
		{
			base.Start (world);
			m_pathTerrain = world as IPathTerrain;
		}
	}
}
