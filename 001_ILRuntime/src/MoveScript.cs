/*
 * Moves this object with W, A, S and D relative to the main camera's horizontal view direction, at
 * m_moveSpeed units per second.
 */
using UnityEngine;
public class MoveScript : MonoBehaviour
{
	public float m_moveSpeed = 5f;
	private Camera mainCamera;
	void Awake()
	{
		mainCamera = Camera.main;
	}
	void Update()
	{
		Vector3 targetpos = this.gameObject.transform.localPosition;
		Vector3 camerpos = mainCamera.transform.localPosition;
		// Levels the camera position so the direction has no vertical part.
		camerpos.y = targetpos.y;

		if (Input.GetKey(KeyCode.W))
		{
			// Translate without a space argument applies the vector along this object's own axes.
			transform.Translate((targetpos - camerpos).normalized * Time.deltaTime * m_moveSpeed);
		}
		if (Input.GetKey(KeyCode.S))
		{
			transform.Translate((camerpos - targetpos).normalized * Time.deltaTime * m_moveSpeed);
		}
		if (Input.GetKey(KeyCode.A))
		{
			Vector3 direction = (targetpos - camerpos).normalized;
			// Turning -90 degrees about Y gives the left side: a forward of (0,0,1) becomes
			// (-1,0,0).
			direction = Quaternion.Euler(0, -90, 0) * direction;
			transform.Translate(direction * Time.deltaTime * m_moveSpeed);
		}
		if (Input.GetKey(KeyCode.D))
		{
			Vector3 direction = (targetpos - camerpos).normalized;
			direction = Quaternion.Euler(0, 90, 0) * direction;
			transform.Translate(direction * Time.deltaTime * m_moveSpeed);
		}
	}
}
