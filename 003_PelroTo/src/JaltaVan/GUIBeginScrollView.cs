/*
 * Begins a GUILayout scroll view when built and ends it on Dispose, so a using block pairs the two
 * calls.
 */
using UnityEngine;

namespace JaltaVan
{
	/// <summary>
	/// GUI begin scroll view.
	/// </summary>
	public class GUIBeginScrollView : System.IDisposable
	{
		/// <summary>
		/// New position returned by BeginScrollView, to pass into the next frame's constructor.
		/// </summary>
		public Vector2 Scroll { get; set; }

		public GUIBeginScrollView(Vector2 scrollPosition)
		{
			Scroll = GUILayout.BeginScrollView(scrollPosition);
		}

		public GUIBeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollBar, GUIStyle verticalScrollBar)
		{
			Scroll = GUILayout.BeginScrollView(scrollPosition, horizontalScrollBar, verticalScrollBar);
		}
		
		public void Dispose()
		{
			GUILayout.EndScrollView ();
		}
	}
}
