/*
 * Ties the listed objects to this component's enabled state. Enabling turns every one on,
 * disabling turns every one off, and destroying sets each back to its recorded activeSelf. With
 * showBounds set, gizmos draw each object's renderer bounds and, in red, this component's own box.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GameObjectNodeRef : MonoBehaviour {
	[System.Serializable]
	public struct Item {
		public GameObject gameObject;
		public bool activeSelf;
	}
	public Bounds bounds;
	public bool showBounds;
	public List<Item> gameObjects;

	/// <summary>
	/// Unity runs OnDisable before OnDestroy, so the objects are first switched off and then set
	/// back to their stored states.
	/// </summary>
	void OnDestroy() {
		if (gameObjects != null) {
			for (int i = 0; i < gameObjects.Count; ++i) {
				gameObjects[i].gameObject.SetActive(gameObjects[i].activeSelf);
			}
		}
	}

	void OnEnable() {
		if (gameObjects != null) {
			for (int i = 0; i < gameObjects.Count; ++i) {
				gameObjects[i].gameObject.SetActive(true);
			}
		}
	}

	void OnDisable() {
		if (gameObjects != null) {
			for (int i = 0; i < gameObjects.Count; ++i) {
				gameObjects[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Each listed object needs a Renderer, because its bounds are read without a check.
	/// </summary>
	public void OnDrawGizmos() {
		if (showBounds) {
			if (gameObjects != null) {
				for (int i = 0; i < gameObjects.Count; ++i) {
					Renderer renderer = gameObjects[i].gameObject.GetComponent<Renderer>();
					Gizmos.DrawWireCube(renderer.bounds.center, renderer.bounds.size);
				}
			}
			// The own box is skipped when all of its extents are zero.
			if (bounds.extents.sqrMagnitude > 0) {
				Gizmos.color = Color.red;
				Gizmos.DrawWireCube(bounds.center, bounds.size);
			}
		}
	}
}
