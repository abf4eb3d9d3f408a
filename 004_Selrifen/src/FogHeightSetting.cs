/*
 * Holds fog placement values: a vertical offset, a horizontal offset defaulting to 0.02, and a
 * default position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FogHeightSetting : MonoBehaviour {
	/// <summary>
	/// The ranges limit only inspector editing, and the property setters accept any value.
	/// </summary>
	[SerializeField, Range(0.0f, 15.0f)]
	float m_fogOffsetY;
	public float fogOffsetY { get { return m_fogOffsetY; } set { m_fogOffsetY = value; } }

	[SerializeField, Range(0.0f, 0.05f)]
	float m_fogOffsetXZ = 0.02f;
	public float fogOffsetXZ { get { return m_fogOffsetXZ; } set { m_fogOffsetXZ = value; } }

	[SerializeField]
	Vector3 m_defaultFogPos = Vector3.zero;
	public Vector3 defaultFogPos { get { return m_defaultFogPos; } set { m_defaultFogPos = value; } }
}
