/*
 * Moves a camera smoothly to a viewpoint placed around a target, and later back again. StartLookAt
 * records the camera's current pose as the start and a helper orbiter's world pose as the goal.
 * Update then blends linearly between the two over the given time. ResetCamera swaps the ends so
 * the camera heads back to its saved local pose; when that run ends, Clear restores the pose
 * exactly and frees the component for the next StartLookAt.
 */
using UnityEngine;
using PelroTo;

public partial class CameraLookAt : MonoBehaviour
{	
	public bool StartLookAt(CameraController cc, Transform target, float height, float Targetdis, float targetPitch, float time)
	{
		// m_targetSign doubles as the busy flag, and Clear is what empties it.
		if(cc != null && cc.newCamera != null && m_targetSign == null)//清完相机之后才允许开始执行下一轮
		{
			m_camera = cc.newCamera.transform;
			m_targetSign = target.parent;
			
			Vector3 oldTargetPos = target.position;
			
			m_timeTotal = time;
			m_timeMark = 0f;
			m_reseting = false;
			
			oldTargetPos.y += height; //计算LookAt和添加额外偏移
			Transform lookAtTrans = cc.extraOffset;	
			Transform orbiterTrans = cc.extraOrbiter;
			lookAtTrans.position = oldTargetPos;			
			// Views the target from the side opposite its heading: a target yaw of 270 gives (180
			// + 270) % 360 = 90.
			float yaw = (180f + target.localEulerAngles.y) % 360f;
			orbiterTrans.localRotation = Quaternion.Euler(targetPitch, yaw, 0);
			// Backs the orbiter off by Targetdis units along the reverse of its own forward axis.
			orbiterTrans.localPosition = -1 * orbiterTrans.forward * Targetdis;
			
			//把本帧执行的LookAt坐标角度，作为终点，这样可以更平滑一些;
			m_toPosition = orbiterTrans.position;
			m_toAngles = orbiterTrans.eulerAngles;
			
			m_oriAngles = m_camera.eulerAngles;
			m_oriPosition = m_camera.position;
			m_oriLocalAngles = m_camera.localEulerAngles;
			m_oriLocalPosition = m_camera.localPosition;
			
			return true;
		}
		return false;
	}
	
	public bool ResetCamera(Transform target, float time, bool foreceNow = false)
	{
		if(foreceNow)
		{
			Clear();
			return true;
		}
		if(m_targetSign != null && target.parent == m_targetSign ) //只有相机位置与之前保存的匹配才可以
		{
			m_timeTotal = time;
			m_timeMark = 0f;
			
			Vector3 cachePositon = m_toPosition;
			Vector3 cacheAngles = m_toAngles;
			// The goal is the saved local pose added to the parent's current world position and
			// angles, while the previous goal becomes the new start.
			m_toAngles = m_oriLocalAngles + m_camera.parent.eulerAngles;
			m_toPosition = m_oriLocalPosition + m_camera.parent.position;
			 
			m_oriAngles = cacheAngles;
			m_oriPosition = cachePositon;
			
			m_reseting = true;			
			return true;
		}
		return false;
	}
	
	
	bool m_reseting;
	Vector3 m_oriPosition = Vector3.zero;
	Vector3 m_oriAngles = Vector3.zero;
	
	Vector3 m_oriLocalPosition = Vector3.zero;
	Vector3 m_oriLocalAngles = Vector3.zero;
	
	Vector3 m_toPosition = Vector3.zero;
	Vector3 m_toAngles = Vector3.zero;
	void Clear()
	{
		if(m_camera != null)
		{			
			m_camera.localPosition = m_oriLocalPosition;
			m_camera.localRotation = Quaternion.Euler(m_oriLocalAngles);
		}
		m_camera = null;
		m_targetSign = null;
		m_timeTotal = 0f;
		m_timeMark = 0f;
		m_reseting = false;
		
		m_oriPosition = Vector3.zero;
		m_oriAngles = Vector3.zero;
		
		m_toPosition = Vector3.zero;
		m_toAngles = Vector3.zero;
	}
	
	Transform m_camera;
	Transform m_targetSign;//用来保存target的父节点，只有父节点允许的时候才可以执行Reset; 
	
	float m_timeTotal;
	float m_timeMark;
	
	void Update()
	{
		if(m_camera != null && m_timeTotal > 0f)
		{
			m_timeMark += Time.smoothDeltaTime;
			
			// Fraction of the run elapsed, clamped to 0..1; for a time of 2 with 0.5 s elapsed,
			// coe is 0.25.
			float coe = Mathf.Clamp( m_timeMark / m_timeTotal, 0f, 1f );
			if( coe >= 0f )
			{
				m_camera.position = m_oriPosition + ( m_toPosition - m_oriPosition ) * coe;
				m_camera.rotation = Quaternion.Euler( m_oriAngles + ( m_toAngles - m_oriAngles ) * coe );
			}
			
			// Only the return run ends in Clear; a look-at run leaves the camera held at its goal.
			if(m_reseting)
			{
				if(m_timeMark >= m_timeTotal)
				{
					Clear();
				}
			}
			
		}
	}
}
