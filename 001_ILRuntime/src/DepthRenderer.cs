/*
 * Renders the camera once for each entry in the list each frame, including in the editor, using
 * replacement shaders. The first pass clears to black, and later passes clear only depth, so all
 * passes stack into one image. The camera's clear flags, background and target are saved first and
 * put back in a finally block. With m_debug on, the passes go into a 256x256 texture that OnGUI
 * draws at the top-left.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class DepthRenderer : MonoBehaviour
{
	//写入：
	//模拟旧(Overide.cs)逻辑

	[System.Serializable]
	public struct ReplacementShaderInfo
	{
		public Shader shader;
		public LayerMask mask;
		public string tag;
	}
	public List<ReplacementShaderInfo> m_replacementInfo = new List<ReplacementShaderInfo>();

	const int RTSize = 256;

	public bool m_debug = false;

	Camera m_camera;
	RenderTexture m_rt;

	void Start()
	{
		m_camera = Common.UnityUtils.RequireComponent<Camera>(this.gameObject);

		// Defaults are added only to an empty list. Because the struct is copied on Add, the
		// second entry keeps the first one's mask and tag and differs only in its shader.
		if (m_replacementInfo.Count == 0)
		{
			ReplacementShaderInfo info = new ReplacementShaderInfo();
			info.mask = m_camera.cullingMask;
			info.shader = SolriTra.ShaderCache.Find("Ares/Common/write_opaque_depth_r8");
			info.tag = "RenderType";
			m_replacementInfo.Add(info);

			info.shader = SolriTra.ShaderCache.Find("Ares/Common/write_alphacutout_depth_r8");
			m_replacementInfo.Add(info);
		}
	}

	void OnEnable()
	{
		if (m_camera == null)
		{
			m_camera = Common.UnityUtils.RequireComponent<Camera>(this.gameObject);
		}
	}

	void OnDisable()
	{
		if (m_rt != null)
		{
			DestroyImmediate(m_rt);
			m_rt = null;
		}
	}

	void Update()
	{
		_Check();

		CameraClearFlags clearFlags = m_camera.clearFlags;
		Color bgColor = m_camera.backgroundColor;
		RenderTexture target = m_camera.targetTexture;
		try
		{
			m_camera.clearFlags = CameraClearFlags.Color;
			m_camera.backgroundColor = Color.black;

			// When not debugging, the passes go to whatever target the camera already has.
			if (m_rt != null)
			{
				m_camera.targetTexture = m_rt;
			}

			for (int i = 0; i < m_replacementInfo.Count; ++i)
			{
				ReplacementShaderInfo info = m_replacementInfo[i];
				m_camera.RenderWithShader(info.shader, info.tag);
				m_camera.clearFlags = CameraClearFlags.Depth;
			}
		}
		finally
		{
			m_camera.backgroundColor = bgColor;
			m_camera.clearFlags = clearFlags;
			m_camera.targetTexture = target;
		}
	}

	/// <summary>
	/// Creates or destroys the debug texture to match m_debug and returns that flag.
	/// </summary>
	bool _Check()
	{
		if (m_debug)
		{
			if (m_rt == null)
			{
				m_rt = new RenderTexture(RTSize, RTSize, 32, RenderTextureFormat.ARGB32);
			}
		}
		else
		{
			if (m_rt != null)
			{
				DestroyImmediate(m_rt);
				m_rt = null;
			}
		}

		return m_debug;
	}

	void OnGUI()
	{
		if (_Check())
		{
			GUI.DrawTexture(new Rect(0, 0, RTSize, RTSize), m_rt);
		}
	}

}
