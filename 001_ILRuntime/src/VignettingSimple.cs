/*
 * Camera post effect that blits each frame through a vignetting shader looked up by name, with a
 * sample texture bound to _Sample and m_factor sent as _Factor. Resources load once, together with
 * the material, and are released in OnDestroy. Without the shader, the image passes through
 * unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class VignettingSimple : MonoBehaviour
{
	public float m_factor = 1f;

	Shader m_shader;
	Material m_mat;
	Texture2D m_sample;
	int m_factorPropId;

	void OnDestroy()
	{
		if (m_sample)
			Resources.UnloadAsset(m_sample);
		m_sample = null;

		//shader and material
		if (m_mat != null)
			DestroyImmediate(m_mat);

		m_mat = null;
	}

	bool CheckResources()
	{
		if (m_shader == null)
			m_shader = SolriTra.ShaderCache.Find("Ares/PostProcess/VignettingSimple");

		if (m_mat == null && m_shader != null) {

			m_mat = new Material(m_shader);
			m_sample = Resources.Load("Default/Texture/vignetting") as Texture2D;

			if (m_sample != null && m_mat.HasProperty("_Sample")) {
				m_mat.SetTexture("_Sample", m_sample);
			}

			m_factorPropId = Shader.PropertyToID("_Factor");
		}

		return m_mat != null;
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if (!CheckResources()) {
			Graphics.Blit(source, destination);
			return;
		}

		// m_factorPropId is filled when the material is built; while it is still 0, the set is
		// skipped.
		if (m_factorPropId != 0) {
			m_mat.SetFloat(m_factorPropId, m_factor);
		}

		Graphics.Blit(source, destination, m_mat);
	}

}
