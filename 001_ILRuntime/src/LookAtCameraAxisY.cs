/*
 * Each physics step, turns this object toward the main camera about the vertical axis only.
 */
using UnityEngine;

public class LookAtCameraAxisY : MonoBehaviour
{
	void Start()
	{

	}

	void FixedUpdate()
	{
		if (Camera.main != null)
		{
			Vector3 me = transform.position;
			Vector3 cam = Camera.main.transform.position;
			cam.y = me.y;
			transform.LookAt(cam);
		}
	}
}
