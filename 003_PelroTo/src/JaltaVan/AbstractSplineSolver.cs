using System.Collections.Generic;
using UnityEngine;

namespace JaltaVan
{
	/// <summary>Computes positions along a Spline through its nodes, time 0..1.</summary>
	[System.Serializable]
	public abstract class AbstractSplineSolver
	{
		public List<SplineKeyframe> Nodes = new List<SplineKeyframe>();

		public abstract void Close();

		public abstract void Display(Color splineColor);

		public abstract Vector3 GetPosition(float time);
	}

	/// <summary>Straight segments between the nodes, each node equally spaced in time.</summary>
	[System.Serializable]
	public class StraightLineSplineSolver : AbstractSplineSolver
	{
		public override void Close()
		{
		}

		public override void Display(Color splineColor)
		{
			using (new GizmosChangeColor(splineColor))
			{
				for (int i = 1; i < Nodes.Count; ++i)
					Gizmos.DrawLine(Nodes[i - 1].Position, Nodes[i].Position);
			}
		}

		public override Vector3 GetPosition(float time)
		{
			if (Nodes.Count == 1)
				return Nodes[0].Position;
			float t = Mathf.Clamp01(time) * (Nodes.Count - 1);
			int i = Mathf.Min((int)t, Nodes.Count - 2);
			return Vector3.Lerp(Nodes[i].Position, Nodes[i + 1].Position, t - i);
		}
	}
}
