/*
 * Opens a horizontal GUILayout group when built and ends it on Dispose, so a using block keeps
 * Begin and End paired.
 */
using UnityEngine;

namespace JaltaVan
{
	/// <summary>
	/// GUI begin horizontal.
	/// </summary>
	public class GUIBeginHorizontal : System.IDisposable
	{
		public GUIBeginHorizontal()
		{
			GUILayout.BeginHorizontal ();
		}

		public GUIBeginHorizontal(params GUILayoutOption[] layoutOptions)
		{
			GUILayout.BeginHorizontal (layoutOptions);
		}
		
		public void Dispose()
		{
			GUILayout.EndHorizontal ();
		}
	}
}
