/*
 * Wraps GUILayout.BeginArea in an IDisposable, so a using block opens the area on construction and
 * closes it with EndArea on Dispose.
 */
using UnityEngine;

namespace JaltaVan
{
	/// <summary>
	/// GUI begin area.
	/// </summary>
	public class GUIBeginArea : System.IDisposable
	{
		public GUIBeginArea(Rect area)
		{
			GUILayout.BeginArea (area);
		}

		public GUIBeginArea(Rect area, string content)
		{
			GUILayout.BeginArea (area, content);
		}

		public GUIBeginArea(Rect area, string content, string style)
		{
			GUILayout.BeginArea (area, content, style);
		}
		
		public void Dispose()
		{
			GUILayout.EndArea ();
		}
	}
}
