/*
 * Swaps GUI.contentColor for the given color and restores the value saved at construction when
 * disposed, so a using block scopes the change.
 */
using UnityEngine;

namespace JaltaVan
{
	/// <summary>
	/// GUI change content color.
	/// </summary>
	public class GUIChangeContentColor : System.IDisposable
	{
		[SerializeField]
		private Color PreviousColor {get;set;}
		
		public GUIChangeContentColor(Color newColor)
		{
			PreviousColor = GUI.contentColor;
			GUI.contentColor = newColor;
		}
		
		public void Dispose()
		{
			GUI.contentColor = PreviousColor;
		}
	}
}
