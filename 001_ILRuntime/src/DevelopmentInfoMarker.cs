/*
 * Draws the SoftID.id value as a label near the bottom-left corner of the screen on every GUI
 * pass: a black copy one pixel down and right, then white text over it, giving a shadow.
 */
using UnityEngine;
using SolriTra.Framework;
using SolriTra;

// 仅限调试期间使用
public class DevelopmentInfoMarker : MonoBehaviour
{
    public static readonly string Name = typeof(DevelopmentInfoMarker).Name;
	static System.Action<Rect>[] _contents = null;

	void Awake()
	{
		this.name = Name;
		var softId = string.Format("ID:{0}", SoftID.id);
		_contents = new System.Action<Rect>[]
			{ 
				(rt) => {
					GUI.color = Color.black;
					var shadowRt = rt;
					shadowRt.x += 1; shadowRt.y += 1; 
					GUI.Label(shadowRt, softId);
					GUI.color = Color.white;
					GUI.Label(rt, softId);
				}
			};
	}

	void OnGUI()
	{
		if (_contents != null)
		{
			var rt = new Rect(4, Screen.height - 20, 240, 20);
			var oldColor = GUI.color;
		
			// If any drawer throws, the component disables itself and stops drawing; the finally
			// block restores the GUI colour the drawers changed.
			try
			{
				for (var i = 0; i < _contents.Length; ++i)
				{
					_contents[i](rt);
					rt.y += rt.height;
				}
			}
			catch
			{ this.enabled = false; }
			finally
			{ GUI.color = oldColor; }	
		}	
	}
}
