using System.Collections.Generic;
using UnityEngine;

namespace JaltaVan
{
	/// <summary>
	/// A path through keyframes: three nodes make a quadratic Bezier, any other count straight
	/// segments.
	/// </summary>
	[System.Serializable]
	public class Spline
	{
		public Color SplineColor = Color.white;

		private AbstractSplineSolver m_solver;

		public SplineType SplineType
		{
			get { return m_solver is QuadraticSplineSolver ? SplineType.QuadraticBezier : SplineType.StraightLine; }
		}

		public List<SplineKeyframe> Nodes
		{
			get { return m_solver != null ? m_solver.Nodes : new List<SplineKeyframe>(); }
		}

		public void BuildFromKeyframes(List<SplineKeyframe> keyframes)
		{
			m_solver = keyframes.Count == 3 ? (AbstractSplineSolver)new QuadraticSplineSolver() : new StraightLineSplineSolver();
			m_solver.Nodes = new List<SplineKeyframe>(keyframes);
		}

		public Vector3 GetPositionOnPath(float time)
		{
			return (m_solver != null && m_solver.Nodes.Count > 0) ? m_solver.GetPosition(time) : Vector3.zero;
		}
	}
}
