/*
 * Quadratic Bézier over Nodes[0..2], which are the start, control and end points. GetPosition
 * evaluates the curve, Display draws its control polygon in red, and quadBezierLength gives the
 * arc length in closed form.
 */
using UnityEngine;

namespace JaltaVan
{
	#region QuadraticSplineSolver
	[System.Serializable]
	public class QuadraticSplineSolver : AbstractSplineSolver
	{
		#region AbstractSplineSolver
		public override void Close ()
		{
			// Do nothing, nothing to do, you cant close a curve;
		}
		
		public override void Display(Color splineColor)
		{
			using(new GizmosChangeColor(Color.red))
			{
				Gizmos.DrawLine(Nodes[0].Position, Nodes[1].Position);
				Gizmos.DrawLine(Nodes[1].Position, Nodes[2].Position);
			}
		}
		
		public override Vector3 GetPosition(float time)
		{
			// Bernstein form: time 0 gives Nodes[0], 1 gives Nodes[2], and 0.5 gives 0.25·P0 +
			// 0.5·P1 + 0.25·P2.
			float iT = 1f-time;
			return 	iT*iT*Nodes[0].Position +
					2f*iT*time*Nodes[1].Position +
					time*time*Nodes[2].Position;
		}
		#endregion
		
		#region Maths
		/// <summary>
		/// Closed-form integral of the speed sqrt(a·t² + b·t + c) over t from 0 to 1, where f and c
		/// are the squared speeds at t=1 and t=0.
		/// </summary>
		protected float quadBezierLength(Vector3 startPoint, Vector3 controlPoint, Vector3 endPoint) {
			Vector3[] subValue = new Vector3[2];
			subValue[0] = controlPoint - startPoint;
			subValue[1] = startPoint - 2f * controlPoint + endPoint;
			
			// A zero second difference means constant speed, so (0,0,0),(1,0,0),(2,0,0) takes the
			// else branch and returns 2.
			if (subValue[1] != Vector3.zero) {
				float a = 4f * Vector3.Dot(subValue[1], subValue[1]);
				float b = 8f * Vector3.Dot(subValue[0], subValue[1]);
				float c = 4f * Vector3.Dot(subValue[0], subValue[0]);
				
				float d = 4f * c * a - b * b;
				float e = 2f * a + b;
				float f = a + b + c;

				float g = 0.25f / a;
				float h = d / (8f * Mathf.Pow(a, 1.5f));

				return g * (e * Mathf.Sqrt(f) - b * Mathf.Sqrt(c)) +
					h * (Mathf.Log(2f * Mathf.Sqrt(a * f) + e) - Mathf.Log(2f * Mathf.Sqrt(a * c) + b));
			} else {
				// simple straight line
				return 2.0f*subValue[0].magnitude;
			}
		}
		#endregion
	}
	#endregion
}
