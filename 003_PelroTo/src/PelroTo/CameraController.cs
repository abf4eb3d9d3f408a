/*
 * Drives a follow camera that orbits a target transform. Awake finds or creates a child hierarchy:
 * Offset, with Orbiter, Prediction and CameraHome beneath it; ExtraOffset, with ExtraOrbiter; and
 * CameraNode, which holds the Camera. Most other methods therefore need Awake to have run. Each
 * LateUpdate eases Offset toward the target plus a height offset, eases yaw, pitch and distance
 * toward values set by the SetDest methods, poses the Orbiter, and copies CameraHome's world pose
 * onto CameraNode. In 3D mode it also shortens the distance when a ray toward the camera hits
 * terrain or camera colliders. Settings come from a ConfigFile section or from a CameraConfig.
 */
using UnityEngine;
using System;
using Common;
using Common.Graphics;
using RangeAttribute = UnityEngine.RangeAttribute;

namespace PelroTo
{
	[ExecuteInEditMode]
	public class CameraController : MonoBehaviour 
	{
		public const float KDefaultSmoothMoveTime = 0.05f;


		public const float KDefaultSmoothRotateTime = 0.1f;


		public const float KDefaultSmoothTargetYTime =  0.1f;
	
		/// <summary>
		/// Pitch smoothing time used while a collision is pulling the camera in, and the minimum
		/// smoothing for a pitch drop that SetDestPitch has limited.
		/// </summary>
		public const float KRaycastHitPitchTime = 0.020f;
	
		/// <summary>
		/// Lowers the end point of each collision ray below the camera position.
		/// </summary>
		public const float KRaycastEndPosYError = 0.400f;
	
		/// <summary>
		/// Largest pitch decrease SetDestPitch allows in one call when the predicted pose would hit
		/// terrain.
		/// </summary>
		public const float KRaycastHitMaxReducePitch = 0.23f;
		/// <summary>
		/// Awake looks up child objects by these names; renaming them means existing children are
		/// no longer found and new ones are created.
		/// </summary>
		private const string OrbiterName = "Orbiter";

		private const string OffsetName = "Offset";

		private const string CameraNodeName = "CameraNode";

		private const string CameraHomeName = "CameraHome";

		private const string CameraName = "Camera";		

		private const string PredictionName = "Prediction";

		private const string ExtraOffsetName = "ExtraOffset";

		private const string ExtraOrbiterName = "ExtraOrbiter";

		public Transform m_target;
	
		private bool m_isOrbitStraight;
	
		private bool m_is3DCamera;

		private bool m_iso2dMode;


		[Range(0, 360f)]
		public float m_yaw = 0f;

		
		[Range(0, 80f)]
		public float m_pitchOffset = 0f;

		public Action<float>	OnOrbitDistance;

        [Range(4, 50f)]
        public float m_orbitDistance = 10f;

		/// <summary>
		/// Distance the camera actually eases toward. SetRealOrbitDistance caps it at the maximum,
		/// and in 3D mode the collision check can pull it below m_orbitDistance.
		/// </summary>
		private float	m_realOrbitDistance = 10f;

		/// <summary>
		/// Static, so one value is shared by every instance; both InitialFromConfig and SetConfig
		/// overwrite it.
		/// </summary>
		private static float _kDefaultTargetOffsetY = 1f;

		public static float KDefaultTargetOffsetY{
			get
			{
				return _kDefaultTargetOffsetY;
			}
		}

		[Range(0.5f, 10f)]
        public float m_minOrbitDistance = 4f;
		
		[Range(2f, 20f)]
        public float m_midOrbitDistance = 8f;
		
		[Range(25f, 50f)]
        public float m_maxOrbitDistance = 50f;

		[Range(0, 80f)]
        public float m_pitch =  45f;
		
		[Range(0, 30f)]
        public float m_minPitch = 16f;

		[Range(60f, 80f)]
        public float m_maxPitch = 70f;
		
		[Range(-5f, 5f)]
        public float m_targetOffsetY = KDefaultTargetOffsetY;

		[Range(0, 1f)]
        public float m_smoothMoveTime = KDefaultSmoothMoveTime;

		[Range(0, 1f)]
        public float m_smoothRotateYawTime = KDefaultSmoothRotateTime;

		[Range(0, 1f)]
        public float m_smoothRotatePitchTime = KDefaultSmoothRotateTime;

		[Range(0, 1f)]
        public float m_smoothTargetYTime = KDefaultSmoothTargetYTime;

        private Vector3 m_minBound = Vector3.zero;
        
		private Vector3 m_maxBound = Vector3.zero;

        private float   m_curSmoothMoveTime = KDefaultSmoothMoveTime;

		private float	m_curSmoothRotateYawTime = KDefaultSmoothRotateTime;

		private float	m_curSmoothRotatePitchTime = KDefaultSmoothRotateTime;

		private float	m_curSmoothTargetYTime = KDefaultSmoothTargetYTime;
		
		private float	m_curYaw;

		private float	m_curPitch;

		/// <summary>
		/// Pitch actually applied to the Orbiter; m_curPitch only feeds into it through
		/// GetCameraOrbitValue in straight mode.
		/// </summary>
		private float   m_curPitchOffset;

		private float	m_curOrbitDistance;
		
		private float	m_curTargetY;
		
		private Transform m_orbiter;

		private Transform m_offset;

		private Transform m_cameraHome;

		private Transform m_cameraNode;
		
		private Transform m_prediction;

		private Transform m_extraOffset; 

		private Transform m_extraOrbiter;

		private Camera m_camera;

		/// <summary>
		/// Created in Awake and updated only outside 3D mode.
		/// </summary>
		private RayCheckModel m_raycheckModel;

		private CameraManager m_cameraManager;

		/// <summary>
		/// Gap kept between a collision point and the camera; SetTargetOffsetY sets it to half the
		/// height offset, capped at 0.5.
		/// </summary>
		private float KRaycastHitDistanceError = 0.500f;

		private float CurOrbitDistance{
			get{
				return m_curOrbitDistance;
			}

			set{
				if(m_curOrbitDistance != value){
					m_curOrbitDistance = value;
					// Listeners hear every change. Example: min 4, max 50, distance 27 gives
					// Lerp(15, 50, 23/54) = about 29.9.
					if (OnOrbitDistance != null)
					OnOrbitDistance.Invoke(Mathf.Lerp(15, 50f, (m_curOrbitDistance - m_minOrbitDistance) / (m_maxOrbitDistance + m_minOrbitDistance)));
				}
			}
		}

        public Camera newCamera {
            get {
                return m_camera;
            }

            set {
                if(value != m_camera) {
                    m_camera = value;
                }
            }
        }

        /// <summary>
        /// Creates a manager on first read, so the getter never returns null.
        /// </summary>
        public CameraManager CameraManagerInstance{
            get {
                if(m_cameraManager == null) {
                    m_cameraManager = new CameraManager();
                }
                return m_cameraManager;
            }
            set {
                if(value != m_cameraManager) {
                    m_cameraManager = value;
                }
            }
        }

        public bool is3DCamera {
            get {
                return m_is3DCamera;
            }
        }

        public Transform extraOffset {
            get {
                return m_extraOffset;
            }
        }

        public Transform OffetTransform {
            get {
                return m_offset;
            }
        }

        public Transform extraOrbiter {
            get {
                return m_extraOrbiter;
            }
        }
        public void Awake()
		{
			
			// Each node is looked up first and created only when missing, so children saved in the
			// scene keep their settings. Orbiter, Prediction and CameraHome sit under Offset so
			// they move with the eased pivot.
			m_offset = transform.Find(OffsetName);

			if(m_offset == null)
			{
				var goAttachment = new GameObject(OffsetName);

				m_offset = goAttachment.transform;

				m_offset.parent = transform;
			}

			// 新增的偏移点
			m_extraOffset = transform.Find(ExtraOffsetName);

			if(m_extraOffset == null)
			{
				var goAttachment = new GameObject(ExtraOffsetName);

				m_extraOffset = goAttachment.transform;

				m_extraOffset.parent = transform;
			}

			m_orbiter = m_offset.Find(OrbiterName);
			
			if(m_orbiter == null)
			{
				var goAttachment = new GameObject(OrbiterName);

				m_orbiter = goAttachment.transform;

				m_orbiter.parent = m_offset;
			}

			// 新增的偏移点
			m_extraOrbiter = m_extraOffset.Find(ExtraOrbiterName);

			if(m_extraOrbiter == null)
			{
				var goAttachment = new GameObject(ExtraOrbiterName);

				m_extraOrbiter = goAttachment.transform;

				m_extraOrbiter.parent = m_extraOffset;
			}

			m_prediction = m_offset.Find(PredictionName);
			
			if(m_prediction == null)
			{
				var goAttachment = new GameObject(PredictionName);

				m_prediction = goAttachment.transform;

				m_prediction.parent = m_offset;
			}

			m_cameraHome = m_orbiter.Find(CameraHomeName);
			
			if(m_cameraHome == null)
			{
				var goAttachment = new GameObject(CameraHomeName);

				m_cameraHome = goAttachment.transform;

				m_cameraHome.parent = m_orbiter;
			}

			m_cameraNode = transform.Find(CameraNodeName);
			
			if(m_cameraNode == null)
			{
				var goAttachment = new GameObject(CameraNodeName);

				m_cameraNode = goAttachment.transform;
				
				m_cameraNode.parent = transform;
			}

			// The camera is picked up only when a child named Camera exists under CameraNode;
			// otherwise m_camera keeps whatever value it already had.
			Transform cameraNode = m_cameraNode.Find(CameraName);

			if(cameraNode != null)
				m_camera = UnityUtils.RequireComponent<Camera>(cameraNode.gameObject);

			if(m_raycheckModel == null){
					m_raycheckModel  = new RayCheckModel(0);
				}
			
			// Does nothing unless m_target is already assigned.
			ResetCamera();
		}
		
		public void SetDepthOfFiledCallBack(Action depthOfFiledCallBack){
			m_depthOfFiledCallBack = depthOfFiledCallBack;
		}

		public void ResetDepthOfFiledCallBack(Action resetDepthOfFiledCallBack){
			m_resetDepthOfFiledCallBack = resetDepthOfFiledCallBack;
		}

		/// <summary>
		/// Requires Awake to have created the ray-check model.
		/// </summary>
		public void ResetRayCheckModel(){
			m_raycheckModel.RestAllRenderer();
			MateralInfo.ClearAll();
		}
		
		public void SetMinBound(Vector3 min)
		{
            m_minBound = min;
        }

        public void SetMaxBound(Vector3 max)
		{
            m_maxBound = max;
        }

		/// <summary>
		/// Smoothstep from v1 at r = 0 to v2 at r = 1, since the result equals v1 - (v1 - v2)(3r² -
		/// 2r³). Example: r 0.5, v1 16, v2 45 gives 16 + 29 × 0.5 = 30.5.
		/// </summary>
		static float EasyInOut(float r, float v1, float v2)
		{
			float d = (v1 - v2) * r * r;

			return 2 * r * d - 3 * d + v1;
		}
		/// <summary>
		/// Floors Time.smoothDeltaTime at 0.0001 so SmoothDamp never receives a zero or negative
		/// step; there is no upper bound.
		/// </summary>
		private static float GetDeltaFrameTime()
        {
            float dt = Time.smoothDeltaTime; ;

            dt = Mathf.Clamp(dt,0.0001f,dt);

            return dt;
        }
		

        /// <summary>
        /// Snaps every eased value straight to its target with no smoothing and restores the
        /// inspector smoothing times. In ISO 2D mode the distance set by SetISOMode is kept.
        /// </summary>
        public void ResetCamera()
		{
			if (m_target != null) {
				Vector3 offsetPos = m_target.position;
                offsetPos.y += m_targetOffsetY;
                m_offset.position = offsetPos;

                m_curYaw = m_yaw;
                m_curPitch = m_pitch;
				if (m_iso2dMode == false) {
					CurOrbitDistance = m_orbitDistance;
				}
                m_curTargetY = m_targetOffsetY;

				// Turns distance into a 0..1 ease factor by squaring and clamping. With min 4 and
				// mid 8, a distance of 6 gives 0.5 and then 0.25, and any distance of 8 or more
				// gives 1.
				float ratio = (CurOrbitDistance - m_minOrbitDistance) / (m_midOrbitDistance - m_minOrbitDistance);

                ratio = Mathf.Clamp01(ratio*ratio);

				// Orbit pitch is the manual offset plus a distance-eased pitch, so as the camera
				// closes in the view flattens toward the minimum pitch.
				m_curPitchOffset = m_pitchOffset + GetCameraOrbitValue(ratio);

				SetOrbitParams(m_curYaw, m_curPitchOffset);

				OutputToCamera(m_cameraHome, false);

                m_curSmoothRotateYawTime = m_smoothRotateYawTime;
                m_curSmoothRotatePitchTime = m_smoothRotatePitchTime;
				m_curSmoothMoveTime = m_smoothMoveTime;
                m_curSmoothTargetYTime = m_smoothTargetYTime;
			}
		}

		/// <summary>
		/// 停止镜头旋转
		/// </summary>
		public void StopRoteCamera(){
			// Setting the target yaw to the current yaw ends yaw easing, and with it the pitch and
			// distance easing that LateUpdate ties to yaw.
			m_yaw = m_curYaw;
		}

		public void Update(){
			// Ray checks run only outside 3D mode and only when there is a target.
			if(m_is3DCamera == false && m_raycheckModel != null && m_target != null){
				m_raycheckModel.UpdateRay(m_cameraNode, m_target.position);
			}
		}

		private bool	m_depthOfFiledCbCalled = false;
		
		private bool	m_resetDepthOfFiledCbCalled = false;
		
		/// <summary>
		/// Distance threshold at which the depth-of-field callbacks switch.
		/// </summary>
		private const int m_depthOfFiledNum = 6;
		
		private Action m_depthOfFiledCallBack;

		private Action m_resetDepthOfFiledCallBack;
		
		public void LateUpdate()
		{
			_LateUpdate();
		}

        private void _LateUpdate()
        {
            if (m_target != null) {

                float dt = GetDeltaFrameTime();

                Vector3 curPos = m_offset.position;
                Vector3 destPos = m_target.position;
                 
                // Each velocity starts at zero on every frame and is thrown away afterward, so
                // each SmoothDamp call eases afresh with no momentum carried over.
                float smoothTargetYVel = 0;

                m_curTargetY = Mathf.SmoothDamp(m_curTargetY, m_targetOffsetY, ref smoothTargetYVel, m_curSmoothTargetYTime, float.MaxValue, dt);

                destPos.y += m_curTargetY;
                
                Vector3 smoothPosVel = Vector3.zero;

                Vector3 newPos = Vector3.SmoothDamp(curPos, destPos, ref smoothPosVel, m_curSmoothMoveTime, float.MaxValue, dt);

                m_offset.position = newPos;


				// Pitch and distance ease only while yaw is still turning. Once yaw has arrived
				// they snap to their targets, and the orbit pitch offset keeps its last value.
				if(m_iso2dMode == false)
				{
					if(Mathf.Abs(m_yaw - m_curYaw) > 0.00001f)
					{

		                float smoothRotateYawVel = 0;
		                m_curYaw = Mathf.SmoothDampAngle(m_curYaw, m_yaw, ref smoothRotateYawVel, m_curSmoothRotateYawTime, float.MaxValue, dt);
		
		                float smoothRotatePitchVel = 0;
		                m_curPitch = Mathf.SmoothDampAngle(m_curPitch, m_pitch, ref smoothRotatePitchVel, m_curSmoothRotatePitchTime, float.MaxValue, dt);
		
						float smoothOrbitDistanceVel = 0;
						CurOrbitDistance = Mathf.SmoothDamp(CurOrbitDistance, m_realOrbitDistance, ref smoothOrbitDistanceVel, m_curSmoothMoveTime, float.MaxValue, dt);
		
						float ratio = (CurOrbitDistance - m_minOrbitDistance) / (m_midOrbitDistance - m_minOrbitDistance);
		
						ratio = Mathf.Clamp01(ratio*ratio);
						float destPitch = m_pitchOffset + GetCameraOrbitValue(ratio);
		
		
		
		                float smoothRotatePitchOffsetVel = 0;
		                m_curPitchOffset = Mathf.SmoothDampAngle(m_curPitchOffset, destPitch, ref smoothRotatePitchOffsetVel, m_curSmoothRotatePitchTime, float.MaxValue, dt);
					}else{
						m_curYaw = m_yaw;
		                m_curPitch = m_pitch;
						CurOrbitDistance = m_realOrbitDistance;
					}
				}
				else{
					// In ISO 2D mode yaw and pitch snap, and the distance set by SetISOMode is
					// left alone.
					m_curYaw = m_yaw;
		            m_curPitch = m_pitch;
				}

				// Each callback fires once per crossing of the 6-unit threshold: coming closer
				// fires the depth-of-field callback, moving away fires the reset. The flags flip
				// only when the callback is assigned, and because both start false, the first 3D
				// frame farther than 6 fires the reset callback.
				if(is3DCamera){
					if(CurOrbitDistance <= m_depthOfFiledNum && !m_depthOfFiledCbCalled){
						if(m_depthOfFiledCallBack != null){
							m_depthOfFiledCallBack();
							m_depthOfFiledCbCalled = true;
							m_resetDepthOfFiledCbCalled = false;
						}	
					}
					else if(CurOrbitDistance > m_depthOfFiledNum){
						if(!m_resetDepthOfFiledCbCalled){
							if(m_resetDepthOfFiledCallBack != null){
								m_resetDepthOfFiledCallBack();
								m_depthOfFiledCbCalled = false;
								m_resetDepthOfFiledCbCalled = true;
							}
						}
					}

				}
				// The Orbiter is posed with the orbit pitch offset, not with m_curPitch.
				SetOrbitParams(m_curYaw, m_curPitchOffset);

				OutputToCamera(m_cameraHome, true);
				
				// Runs after the pose has been output, so a shortened distance only affects the
				// next frame's easing.
				CameraCollisionCheck();
			}
		}

		/// <summary>
		/// Enforces only the maximum, not the minimum; a negative smoothTime restores the inspector
		/// move time.
		/// </summary>
		private void SetRealOrbitDistance(float distance, float smoothTime = -1f)
		{
			m_realOrbitDistance = Mathf.Min(distance, m_maxOrbitDistance);

			if (smoothTime >= 0.0f) {
				m_curSmoothMoveTime = smoothTime;
			}
			else {
				m_curSmoothMoveTime = m_smoothMoveTime;
			}
		}

		private void CameraCollisionCheck()
		{
			// The ray starts at the eased pivot and ends just below the camera. On a hit, the
			// target distance becomes the hit distance minus the gap, floored at 0, with a 0.01
			// ease time. For example, a hit at 7 with a gap of 0.5 gives 6.5.
			if (m_is3DCamera) {
				Vector3 startPos = m_offset.position;
				Vector3 endPos = newCamera.transform.position;
			endPos.y = endPos.y - KRaycastEndPosYError;
				Vector3 direction = MathLib.GetDirection(ref startPos, ref endPos);
				float distance = MathLib.GetDistance(ref startPos, ref endPos);
				Vector3 hitPos = CameraRaycast(startPos, endPos, direction, distance);

				if (hitPos != Vector3.zero) {
					float realDistance = MathLib.GetDistance(ref startPos, ref hitPos) - KRaycastHitDistanceError;

					if (realDistance < 0) {
						realDistance = 0;
					}
					SetRealOrbitDistance(realDistance, 0.010f);

					m_curSmoothRotatePitchTime = KRaycastHitPitchTime;
				}
				else {
					// With no hit and the distance already shortened, a second ray at the full
					// desired length in the same direction decides whether the camera can move
					// back out: all the way, or to just short of a new hit.
					if (m_realOrbitDistance != m_orbitDistance) {
						endPos = startPos + direction * m_orbitDistance;
						endPos.y = endPos.y - KRaycastEndPosYError;

						distance = MathLib.GetDistance(ref startPos, ref endPos);

						hitPos = CameraRaycast(startPos, endPos, direction, m_orbitDistance);
						if (hitPos != Vector3.zero) {
							float realDistance = MathLib.GetDistance(ref startPos, ref hitPos) - KRaycastHitDistanceError;

							if (realDistance < 0) {
								realDistance = 0;
							}
							SetRealOrbitDistance(realDistance, 0.010f);
						}
						else {
							SetRealOrbitDistance(m_orbitDistance, 0.010f);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the zero vector when nothing is hit; the ray tests the terrain-path and
		/// camera-collider layers.
		/// </summary>
		private Vector3 CameraRaycast(Vector3 startPos, Vector3 endPos, Vector3 direction, float distance)
		{

			Vector3 hitPos = Vector3.zero;

			RaycastHit hitInfo = new RaycastHit();

			if (Physics.Raycast(startPos, direction, out hitInfo, distance, LayerUtils.TerrainPath_Mask | LayerUtils.CameraCollider_Mask)) {
				hitPos = hitInfo.point;
			}

			return hitPos;
		}

		/// <summary>
		/// Places Prediction where the Orbiter would sit for the given angles and distance, then
		/// casts a terrain-only ray toward it; always returns false outside 3D mode.
		/// </summary>
		private bool PredictionCollision(float yaw, float pitch, float orbitDistance)
		{
			if (m_is3DCamera) {
				m_prediction.localRotation = Quaternion.Euler(pitch, yaw, 0);

				m_prediction.localPosition = -m_prediction.forward * orbitDistance;

				Vector3 startPos = m_offset.position;
				Vector3 endPos = m_prediction.position;
				endPos.y = endPos.y - KRaycastEndPosYError;
				Vector3 direction = MathLib.GetDirection(ref startPos, ref endPos);
				float distance = MathLib.GetDistance(ref startPos, ref endPos);

				RaycastHit hitInfo = new RaycastHit();

				if (Physics.Raycast(startPos, direction, out hitInfo, distance, LayerUtils.TerrainPath_Mask)) {
					return true;

				}
			}

			return false;
		}

		public void SetDestYaw(float yaw, float smoothTime = -1f)
		{
            m_yaw = yaw;

            // C# % keeps the sign of the dividend, so both angles stay within (-360, 360). When
            // their signs differ the current yaw is shifted by 360 to match: target 350 with
            // current -20 gives 340, and target -10 with current 20 gives -340. A target of 0
            // shifts nothing.
            m_yaw %= 360;
            m_curYaw %= 360;

            if (m_yaw > 0 && m_curYaw < 0)
            {
                m_curYaw = 360 + m_curYaw;
            }
            else if (m_yaw < 0 && m_curYaw > 0)
            {
                m_curYaw = -(360 - m_curYaw);
            }


			if (smoothTime >= 0.0f) {
				m_curSmoothRotateYawTime = smoothTime;
			}
			else {
				m_curSmoothRotateYawTime = m_smoothRotateYawTime;
			}
		}

		public void SetDestPitch(float pitch, float smoothTime = -1f)
		{
			float deltaPitch = pitch - m_pitch;
		
			// A drop of more than 0.23 degrees is tested against terrain at the clamped target
			// pitch. On a predicted hit the drop is limited to 0.23 for this call, so 45 to 30
			// becomes 44.77, and the smoothing time becomes at least 0.02, turning the default -1
			// into 0.02.
			if (deltaPitch < 0 && Mathf.Abs(deltaPitch) > KRaycastHitMaxReducePitch) {

				if (PredictionCollision(m_yaw, Mathf.Clamp(pitch, m_minPitch, m_maxPitch), m_orbitDistance)) {
					pitch = m_pitch - KRaycastHitMaxReducePitch;
					smoothTime = Mathf.Max(smoothTime, KRaycastHitPitchTime);
				}
			}

            // Final pitch is clamped to the min/max pitch range.
            m_pitch = Mathf.Clamp(pitch, m_minPitch, m_maxPitch);
			if (smoothTime >= 0.0f) {
				m_curSmoothRotatePitchTime = smoothTime;
			}
			else {
				m_curSmoothRotatePitchTime = m_smoothRotatePitchTime;
			}
		}

		public void SetDestDistance(float distance, float smoothTime = -1f)
		{
			m_orbitDistance = Mathf.Clamp(distance, m_minOrbitDistance, m_maxOrbitDistance);

			if (smoothTime >= 0.0f) {
				m_curSmoothMoveTime = smoothTime;
			}
			else {
				m_curSmoothMoveTime = m_smoothMoveTime;
			}
			// Outside 3D mode the eased distance follows the raw request, capped only at the
			// maximum; in 3D mode the collision check sets it instead.
			if (m_is3DCamera == false) {
				SetRealOrbitDistance(distance, smoothTime);
			}
		}

		public void SetTargetOffsetY(float offsetY, float smoothTime = -1f)
		{
			// Floors the height offset at 0.6, then makes the collision gap half of it, capped at
			// 0.5. An offset of 0.8 gives 0.4, 2 gives 0.5, and a request of 0.2 becomes 0.6 and
			// gives 0.3.
			m_targetOffsetY = Mathf.Max(0.6f, offsetY);

			float raycastHit = m_targetOffsetY * 0.5f;

			if(raycastHit >= 0.5f){
				KRaycastHitDistanceError =  0.5f;
			}
			else{
				KRaycastHitDistanceError = raycastHit;
			} 

			if (smoothTime >= 0.0f) {
                m_curSmoothTargetYTime = smoothTime;
            }
            else
            {
                m_curSmoothTargetYTime = m_smoothTargetYTime;
            }
		}
	
		private void SyncDistance()
		{

		}
		
		private void SetCameraOrbitType(bool isStraight)
		{
			m_isOrbitStraight = isStraight;
		}

		/// <summary>
		/// 3D mode also switches to straight orbit, in which GetCameraOrbitValue returns the
		/// current pitch instead of the distance-eased value.
		/// </summary>
		public void Set3DCamera(bool is3DCamera){
			m_is3DCamera = is3DCamera;
			SetCameraOrbitType(m_is3DCamera);
		}
		
		/// <summary>
		/// Enabling forces non-3D mode and sets the distance immediately; disabling restores the
		/// real orbit distance.
		/// </summary>
		public void SetISOMode(bool enable, float distance)
		{
			if (enable)
			{
				m_is3DCamera = false;
				m_iso2dMode = true;
				CurOrbitDistance = distance;
			}
			else
			{
				m_iso2dMode = false;
				CurOrbitDistance = m_realOrbitDistance;
			}
		}

		
		/// <summary>
		/// Swaps min and max if they are given in reverse order and clamps mid between them.
		/// </summary>
		public void SetOrbitDistanceParams(float min, float mid, float max)
		{
			float minValue = Mathf.Min(min, max);
			float maxValue = Mathf.Max(min, max);

            m_minOrbitDistance = minValue;
			Debug.LogError ("m_minOrbitDistance = " + m_minOrbitDistance);
            m_maxOrbitDistance = maxValue;

            m_midOrbitDistance = Mathf.Clamp(mid, minValue, maxValue);
		}

        /// <summary>
        /// The Orbiter is rotated, then placed CurOrbitDistance back along its forward axis so it
        /// faces the pivot.
        /// </summary>
        private void SetOrbitParams(float yaw, float pitch)
        {
            m_orbiter.localRotation = Quaternion.Euler(pitch, yaw, 0);

            m_orbiter.localPosition = -m_orbiter.forward * CurOrbitDistance;
        }

        /// <summary>
        /// CameraNode sits directly under the root, outside Offset, so the pose is copied in world
        /// space.
        /// </summary>
        private void OutputToCamera(Transform to, bool smooth = true)
        {
            m_cameraNode.position = to.position;
            m_cameraNode.rotation = to.rotation;

        }
		/// <summary>
		/// Without straight orbit this eases from the minimum pitch when closest to m_pitch at mid
		/// distance and beyond.
		/// </summary>
		private float GetCameraOrbitValue(float r)
		{
			if(m_isOrbitStraight == false) {
				return EasyInOut(r, m_minPitch, m_pitch);
			}

			return m_curPitch;
		}

		/// <summary>
		/// Clamps x and z into the box spanned by the two bounds, whichever corner order they are
		/// given in; y is never changed. Skipped when either bound is zero or the bounds are within
		/// one unit of each other.
		/// </summary>
		private Vector3 RestrictPosition(Vector3 pos)
		{
			Vector3 finalPos = pos;

			if(m_minBound != Vector3.zero && m_maxBound != Vector3.zero) {
				Vector3 deltaValue = m_minBound - m_maxBound;

				if(deltaValue.sqrMagnitude > 1.0f) {
					Vector3 min = m_minBound;

					Vector3 max = m_maxBound;

					Vector3 minv = new Vector3(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Min(min.z, max.z));

					Vector3 maxv = new Vector3(Mathf.Max(min.x, max.x), Mathf.Max(min.y, max.y), Mathf.Max(min.z, max.z));

					int result = 0;

					if(finalPos.x < minv.x) {
						finalPos.x = minv.x;

						result |= 1;
					} 

					if(finalPos.z < minv.z) {
						finalPos.z = minv.z;

						result |= 2;
					} 

					if(finalPos.x > maxv.x) {
						finalPos.x = maxv.x;

						result |= 4;
					}

					if(finalPos.z > maxv.z) {
						finalPos.z = maxv.z;

						result |= 8;
					}

					if(result != 0) {
						finalPos.y = pos.y;
					}
				}

			}

			return finalPos;
		}

        /// <summary>
        /// Reads the DefaultCamera section and returns false when cf is null or any read throws;
        /// PopPath in finally keeps the path stack balanced either way.
        /// </summary>
        public bool InitialFromConfig(ConfigFile cf, float pitch, float yaw, float distance)
        {
            bool result = false;

            if (cf == null) {
                LogFile.Instance.LogError("Global config has not been loaded yet.");
                return result;
            }
            try {
                cf.PushPath("Root.Camera.DefaultCamera");
                // This first clamp uses the bounds in effect before the config's min and max are
                // read; a later call re-clamps against the loaded bounds.
                SetDestDistance(cf.GetFloat("followDistance", false), 0.0f);
                m_minOrbitDistance = cf.GetFloat("followMinDistance", false);
                m_maxOrbitDistance = cf.GetFloat("followMaxDistance", false);
				m_targetOffsetY = cf.GetFloat("targetOffsetY", false);
				_kDefaultTargetOffsetY = m_targetOffsetY;
                // A pitch or yaw of 0 means the config value is used, and for pitch that config
                // value sets the current pitch directly rather than the target.
                if (pitch == 0f) {
                    m_curPitch = cf.GetFloat("curPitch", false);
                }
                else {
                    SetDestPitch(pitch, 0.0f);
                }
				if(yaw == 0f){
                	SetDestYaw(cf.GetFloat("yaw", false), 0.0f);
				}
				else{
					SetDestYaw(yaw, 0.0f);
				}
				// A positive distance argument overrides the config distance.
				if(distance > 0f){
					SetDestDistance(distance,0f);
				}
                SetDestDistance(Mathf.Abs(m_orbitDistance), 0.0f);
                m_minOrbitDistance = Mathf.Min(m_minOrbitDistance, m_maxOrbitDistance);
                m_maxOrbitDistance = Mathf.Max(m_minOrbitDistance, m_maxOrbitDistance);

                if(m_camera != null) {
                    m_camera.fieldOfView = cf.GetFloat("fov", false);
                }
				m_minPitch = cf.GetFloat("followMinPitch", false);
				m_maxPitch = cf.GetFloat("followMaxPitch", false);
                result = true;
            }
            catch (Exception e) {
                Debug.LogException(e);
            }
            finally {
                cf.PopPath();
            }

            return result;
        }
		/// <summary>
		/// float.MaxValue marks a field as unset. The paired limits apply only when both values are
		/// set, and they are sorted first.
		/// </summary>
		public void SetConfig(CameraConfig config){
			if(config.minOrbitDistance != float.MaxValue && config.maxOrbitDistance != float.MaxValue){
				m_minOrbitDistance = Mathf.Min(config.minOrbitDistance, config.maxOrbitDistance);
				m_maxOrbitDistance = Mathf.Max(config.minOrbitDistance, config.maxOrbitDistance);
			}
			if(config.minPitch != float.MaxValue && config.maxPitch != float.MaxValue){
				m_minPitch = Mathf.Min(config.minPitch, config.maxPitch);
				m_maxPitch = Mathf.Max(config.minPitch, config.maxPitch);
			}
			// The shared default keeps the raw value, even though SetTargetOffsetY floors the
			// applied value at 0.6.
			if(config.offsetY != float.MaxValue){
				SetTargetOffsetY(config.offsetY);
				_kDefaultTargetOffsetY = config.offsetY;
			}

			// Falls back to the first Camera found among the children.
			if(m_camera == null){
				m_camera = GetComponentInChildren<Camera>();
			}
			if(config.fov != float.MaxValue){
				m_camera.fieldOfView = config.fov;
			}
			if(config.distance != float.MaxValue){
				SetDestDistance(config.distance, 0f);
			}
			if(config.pitch != float.MaxValue){
				SetDestPitch(config.pitch, 0f);
			}

			if(config.yaw != float.MaxValue){
				SetDestYaw(config.yaw, 0f);
			}
		}

	}

}
