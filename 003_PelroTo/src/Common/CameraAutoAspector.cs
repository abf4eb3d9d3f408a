/*
 * Each frame, in edit mode too, sets the attached camera's aspect to screen width over height.
 */
using UnityEngine;

namespace Common
{
	[ExecuteInEditMode]
	public class CameraAutoAspector : MonoBehaviour
	{
		public void Awake()
		{
			m_camera = GetComponent<Camera>();
		}

		public void Update()
		{
			if(m_camera != null)
			{
				m_camera.aspect = (float)Screen.width/Screen.height;
			}
		}

		private Camera m_camera;
	}
}
