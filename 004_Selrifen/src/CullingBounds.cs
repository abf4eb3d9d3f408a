/*
 * Stores one bounds box, and an object can carry only one of these components.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class CullingBounds : MonoBehaviour {
	public Bounds m_bounds;

	void Awake() {
	}

	void OnDestroy() {
	}
}
