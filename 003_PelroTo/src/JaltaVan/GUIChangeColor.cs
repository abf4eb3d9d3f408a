/*
 * Saves GUI.color, sets a new tint, and puts the saved color back on Dispose, so nested uses
 * unwind in reverse order.
 */
using UnityEngine;

namespace JaltaVan
{
	/// <summary>
	/// GUI change color.
	/// </summary>
	public class GUIChangeColor : System.IDisposable
	{
		[SerializeField]
		private Color PreviousColor {get;set;}

		public GUIChangeColor(Color newColor)
		{
			PreviousColor = GUI.color;
			GUI.color = newColor;
		}

		public void Dispose()
		{
			GUI.color = PreviousColor;
		}
	}
}
