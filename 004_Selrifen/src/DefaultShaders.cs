/*
 * Holds a list of shaders and names a fixed prefab path as a constant.
 */
using UnityEngine;

public class DefaultShaders : MonoBehaviour {
	public const string Path = "Assets/Editor/Config/DefaultShaders.prefab";
	public Shader[] m_alwaysIncludedShaders;
}
