/*
 * Keeps this object pinned to a target camera. Each late update copies the target's rotation and
 * position, then shifts the object by m_offset along its own right, up and forward axes. When no
 * target is set, Update first takes a camera among the children. With auto search on, it then
 * takes the first camera sharing this object's tag whose hierarchy path passes the exclude and
 * search wildcards. With m_followScale set, the local scale becomes the target's world scale
 * divided by the parent's, so the world scale matches.
 */
using UnityEngine;
using Common;

[ExecuteInEditMode]
public class CameraSpaceNode : MonoBehaviour {
	public Vector3 m_offset = new Vector3(0f, 0f, 0f);
	public Transform m_target;
	public bool m_followScale;
	public bool m_autoSearch;
	public string m_searchPattern;
	public string m_excludePattern;
	private Transform m_transform;

	void Awake() {
		m_transform = transform;
	}

	void Update() {
		if (m_target == null) {
			var cam = GetComponentInChildren<Camera>();
			if (cam != null) {
				m_target = cam.transform;
			}
		}

		// Runs only when the child lookup above found nothing.
		if (m_autoSearch && m_target == null && Camera.allCamerasCount > 0) {
			var allCameras = Camera.allCameras;
			var tag = this.tag;
			for (int i = 0; i < allCameras.Length; ++i) {
				var camera = allCameras[i];
				if (camera.CompareTag(tag)) {
					// name is filled only when the exclude test runs, and the search test reuses
					// it, so the path is built at most once per camera.
					string name = null;
					if (!string.IsNullOrEmpty(m_excludePattern)) {
						name = UnityUtils.GetHierarchyPath(camera.transform);
						// The exclude pattern and the search pattern are both tested against the
						// hierarchy path.
						if (StringUtils.MatchWildcard(name, m_excludePattern)) {
							continue;
						}
					}
					if (!string.IsNullOrEmpty(m_searchPattern)) {
						if (!StringUtils.MatchWildcard(name ?? UnityUtils.GetHierarchyPath(camera.transform), m_searchPattern)) {
							continue;
						}
					}
					m_target = camera.transform;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Places the object at once on enable instead of leaving it at a stale pose until the next
	/// late update.
	/// </summary>
	void OnEnable() {
		LateUpdate();
	}

	/// <summary>
	/// Each axis scale is the length of one matrix column, so a column of (2, 0, 0, 0) gives 2.
	/// </summary>
	static Vector3 _ExtractScale(Matrix4x4 matrix) {
		Vector3 ret;
		ret.x = new Vector4(matrix.m00, matrix.m10, matrix.m20, matrix.m30).magnitude;
		ret.y = new Vector4(matrix.m01, matrix.m11, matrix.m21, matrix.m31).magnitude;
		ret.z = new Vector4(matrix.m02, matrix.m12, matrix.m22, matrix.m32).magnitude;
		return ret;
	}

	void LateUpdate() {
		if (m_target != null) {
			if (m_followScale) {
				var lScale = _ExtractScale(m_target.localToWorldMatrix);
				var pScale = Vector3.one;
				var parent = m_transform.parent;
				if (parent != null) {
					pScale = _ExtractScale(parent.localToWorldMatrix);
				}
				m_transform.localScale = new Vector3(lScale.x / pScale.x, lScale.y / pScale.y, lScale.z / pScale.z);
			}
			m_transform.rotation = m_target.rotation;
			m_transform.position = m_target.position;

			var worldPos = m_transform.position;
			var moveRight = m_transform.right * m_offset.x;
			var moveUp = m_transform.up * m_offset.y;
			var moveForward = m_transform.forward * m_offset.z;
			worldPos += moveRight;
			worldPos += moveUp;
			worldPos += moveForward;
			m_transform.position = worldPos;
		}
	}
}
