/*
 * Keeps a serialized list of per-instance records (transform, names, layer, tag, asset path, user
 * data, bounds, active flag) on one object, and Awake calls Load.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class DynamicInstanceInfoRootData : MonoBehaviour {
	[System.Serializable]
	public class InstanceInfo {
		public Vector3 position = Vector3.zero;
		public Vector3 scale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;
		public string hierarchy = string.Empty;
		public string name = string.Empty;
		public string layer = string.Empty;
		public string tag = string.Empty;
		public string assetPath = string.Empty;
		public string userData = string.Empty;
		public Bounds bounds;
		public bool active = true;
		public int editorFlags;
	}

	public List<InstanceInfo> m_InstanceInfo;

	[SerializeField]
	[HideInInspector]
	bool valid;

	void Awake() {
		Load();
	}

	/// <summary>
	/// Replaces the list and sets the hidden, serialized valid flag.
	/// </summary>
	public void Save(List<InstanceInfo> info) {
		valid = true;
		// The caller's list is stored by reference, so changes the caller makes later show up
		// here.
		m_InstanceInfo = info;
	}

	public void Load() {
	}
}
