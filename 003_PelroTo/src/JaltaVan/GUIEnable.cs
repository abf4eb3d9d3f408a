/*
 * Sets GUI.enabled for the span of a using block and restores the earlier state on Dispose.
 */
using UnityEngine;

namespace JaltaVan
{
	/// <summary>
	/// GUI enable.
	/// </summary>
	public class GUIEnable : System.IDisposable
	{
		[SerializeField]
		bool PreviousState {get;set;}

		public GUIEnable(bool newState)
		{
			PreviousState = GUI.enabled;
			GUI.enabled = newState;
		}

		public void Dispose()
		{
			GUI.enabled = PreviousState;
		}
	}
}
