/*
 * Opens a vertical GUILayout group when built and ends it on Dispose, keeping the pair together
 * inside a using block.
 */
using UnityEngine;

namespace JaltaVan
{
	/// <summary>
	/// GUI begin vertical.
	/// </summary>
	public class GUIBeginVertical : System.IDisposable
	{
		public GUIBeginVertical()
		{
			GUILayout.BeginVertical ();
		}

		public GUIBeginVertical(params GUILayoutOption[] layoutOptions)
		{
			GUILayout.BeginVertical (layoutOptions);
		}
		
		public void Dispose()
		{
			GUILayout.EndVertical ();
		}
	}
}
