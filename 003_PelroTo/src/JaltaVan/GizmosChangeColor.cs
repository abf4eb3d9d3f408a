/*
 * Saves Gizmos.color, applies a new one and restores the saved color on Dispose, so drawing inside
 * a using block is tinted.
 */
using UnityEngine;

namespace JaltaVan
{
	/// <summary>
	/// Gizmos change color.
	/// </summary>
	public class GizmosChangeColor : System.IDisposable
	{
		[SerializeField]
		private Color PreviousColor {get;set;}
		
		public GizmosChangeColor(Color newColor)
		{
			PreviousColor = Gizmos.color;
			Gizmos.color = newColor;
		}
		
		public void Dispose()
		{
			Gizmos.color = PreviousColor;
		}
	}
}
