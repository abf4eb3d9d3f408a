/*
 * Every frame, in the editor too, sets the attached camera's aspect to screen width over height.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraAspectAutoFixer : MonoBehaviour {
	private Camera m_camera;

	public void Awake() {
		m_camera = GetComponent<Camera>();
	}

	public void Update() {
		if (m_camera != null)
			m_camera.aspect = (Screen.width * 1.0f) / Screen.height;
	}
}
