using UnityEngine;

namespace SimpleAI.Navigation
{
	/// <summary>
	/// A planning world laid on the ground: node indices map to positions and back, with heights.
	/// </summary>
	public interface IPathTerrain : SimpleAI.Planning.IPlanningWorld
	{
		bool HasHeightMap();
		Vector3 GetPathNodePos(int index);
		int GetPathNodeIndex(Vector3 pos);
		float GetTerrainHeight(ref Vector3 position);
		Vector3 GetValidPathFloorPos(Vector3 position);
	}
}
