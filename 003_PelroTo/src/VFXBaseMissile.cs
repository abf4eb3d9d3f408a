/*
 * Moves the effect toward a fixed point or a followed transform at m_speed units per second and
 * faces it along its travel direction. Once it arrives at the target or would pass it, it calls
 * Finish, which snaps it onto the target.
 */
using IxriNix.Base;
using UnityEngine;

public class VFXBaseMissile : VFXffect 
{
	private const float EpsilonDistance = 0.001f;
	
	// 速度
	public float m_speed = 20.0f;
	protected Transform m_target = null;
	protected Vector3 m_targetPosition = Vector3.zero;

	static VFXBaseMissile()
	{
		RegisterCachedMonoBehaviourType(typeof(VFXBaseMissile));
	}

	// 设置目标坐标
	public bool SetTargetPosition(Vector3 target)
	{
		// Refused while following a transform; SetTargetObject(null) stops following but keeps the
		// last target position.
		if (m_target == null)
		{
			m_targetPosition = target;
			UpdateDirection();
			return true;
		}

		LogFile.Instance.LogError("Can't set target position, because its target is already set to a moving object!");
		return false;
	}

	protected override void OnRelease()
	{
		m_target = null;
		m_targetPosition = Vector3.zero;
	}

	// 设置目标
	public bool SetTargetObject(Transform target)
	{
		m_target = target;
		if (m_target != null)
		{
			m_targetPosition = m_target.position;
		}
		UpdateDirection();
		return true;
	}

	public override bool Finish()
	{
		var ret = base.Finish();
		m_transform.position = m_targetPosition;
		return ret;
	}

	public override void Tick(float deltaTime)
	{
		// 用目标更新坐标
		if (m_target != null)
		{
			m_targetPosition = m_target.position;
		}

		Vector3 delta = m_targetPosition - m_transform.position;
		// The squared distance is compared directly with EpsilonDistance, so arrival means being
		// within about 0.0316 units.
		float distanceSqr = delta.sqrMagnitude;

		// 太近了，清零坐标
		if (distanceSqr < EpsilonDistance)
		{
			Finish();
			return;
		}

		// 归一化距离  (1.0f / delta.magnitude 不会转成开方运算)
		float recipDistance = 1.0f / (float)System.Math.Sqrt((double)distanceSqr);
		delta *= recipDistance;

		// 更新坐标
		Vector3 newPos = m_transform.position + delta * m_speed * deltaTime;

		// Cache lastPos
		Vector3 lastPos = m_transform.position;

		UpdateDirection(delta);

		// 检测是否超过目标点
		float t = Vector3.Dot(newPos - m_targetPosition, lastPos - m_targetPosition);
		// A positive dot means the old and new positions lie on the same side of the target.
		// Otherwise the step reaches or passes it, as when a target 1 unit away meets speed 20 and
		// a 0.1 s step covers 2 units.
		if (t > 0)
		{
			m_transform.position = newPos;
		}
		else
		{
			Finish();
		}
	}

	void UpdateDirection(Vector3 dir)
	{
		m_transform.rotation = Quaternion.LookRotation(dir);
	}

	void UpdateDirection()
	{
		m_transform.rotation = Quaternion.LookRotation(m_targetPosition - m_transform.position);
	}
}
