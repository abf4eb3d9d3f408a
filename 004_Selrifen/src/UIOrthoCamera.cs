using UnityEngine;

/// <summary>
/// Orthographic camera should be independent from the scale of the game. Resolution change should NOT affect them.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Orthographic Camera")]
public class UIOrthoCamera : NGUIMonoBehaviour
{
	Camera mCam;
	Transform mTrans;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		mTrans = transform;
		mCam.orthographic = true;
	}

	void Update ()
	{
		// Camera rect is normalized, so scaling by Screen.height gives the viewport's pixel
		// height.
		float b = mCam.rect.yMin * Screen.height;
		float t = mCam.rect.yMax * Screen.height;
		// Half the pixel height makes one world unit one pixel, adjusted by the camera's world
		// scale.
		float orthoSize = ((t - b) * 0.5f) * mTrans.lossyScale.y;

		// Compared approximately so float noise does not reassign the size every frame.
		if (!Mathf.Approximately(mCam.orthographicSize, orthoSize))
		{
			mCam.orthographicSize = orthoSize;
		}
	}
}
