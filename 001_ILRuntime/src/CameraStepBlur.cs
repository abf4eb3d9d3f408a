/*
 * Draws the camera's scene at a low, fixed rate into a reduced-size render texture, blurs it, and
 * shows that texture on screen every frame. A coroutine turns the main camera on at m_targetFps.
 * In OnPostRender the main camera blurs its texture in place and then turns itself off again. A
 * child camera with an empty culling mask still renders every frame. Its OnRenderImage, reached
 * through CameraRenderImageProxy, copies the stored texture to the screen with a tint. Materials
 * are built on first use in _Blur. OnDisable undoes all of this.
 */
using System;
using System.Collections;
using IxriNix.Gfx;
using UnityEngine;

[RequireComponent(typeof(Camera))]
class CameraStepBlur : MonoBehaviour
{
	[Range(1, 60)]
	public int m_targetFps = 5;

	[Range(0, 3)]
	public int m_quality = 3;

	public bool m_blur = true;

	[Range(0.1f, 3.0f)]
	public float m_blurSize = 1;

	[Range(0, 10)]
	public int m_blurRepeat = 2;

	public Color m_tintColor = Color.white;

	float m_texelSizeX = 1.0f;
	float m_texelSizeY = 1.0f;
	public const string Shader_Blur = "Ares/Common/gaussian_blur_2d";
	public const string Shader_Blit = "Ares/Common/blit";

	Camera m_camera;
	RenderTexture m_rt;
	Camera m_subCamera;
	CameraRenderImageProxy m_proxy;
	Material m_blurMat;
	Material m_blitMat;
	Coroutine m_co;
	WaitForSeconds m_waiter;
	float m_waiter_targetFps;

	/// <summary>
	/// Only creates materials while blurring is on. A missing blur shader sets m_blur to false for
	/// good. The blit material is made only inside this branch, so with m_blur off the final copy
	/// has no tint.
	/// </summary>
	void _CheckShader()
	{
		if (this.enabled)
		{
			if (m_blur)
			{
				if (m_blurMat == null)
				{
					Shader shader = SolriTra.ShaderCache.Find(Shader_Blur);
					if (shader != null && shader.isSupported)
					{
						m_blurMat = new Material(shader);
					}
					else
					{
						m_blur = false;

						LogFile.Instance.Log("Shader: {0} not found.", Shader_Blur);
					}
				}

				if (m_blitMat == null)
				{
					Shader shader = SolriTra.ShaderCache.Find(Shader_Blit);
					if (shader != null && shader.isSupported)
					{
						m_blitMat = new Material(shader);
					}
					else
					{
						LogFile.Instance.Log("Shader: {0} not found.", Shader_Blit);
					}
				}

			}
		}
		else
		{
			if (m_blurMat != null)
			{
				Common.UnityUtils.DestroyObject(m_blurMat);
				m_blurMat = null;
			}

			if (m_blitMat != null)
			{
				Common.UnityUtils.DestroyObject(m_blitMat);
				m_blitMat = null;
			}
		}
	}

    /// <summary>
    /// Shared by every instance and only filled for the length of one _Blur call.
    /// </summary>
    static RenderTexture[] __pingpong_buffer = new RenderTexture[2];

    void OnEnable()
	{
		m_camera = GetComponent<Camera>();
		if (m_camera != null)
		{
			// Each quality step halves the size. Example: 1920x1080 with quality 3 gives a height
			// of 135 and a width of 240.
			int height = m_camera.pixelHeight >> m_quality;
			int width = (int)((m_camera.pixelWidth / (float)m_camera.pixelHeight) * height);

			// Computed once here, so later changes to m_blurSize take effect only after a
			// re-enable.
			m_texelSizeX = m_blurSize / width;
			m_texelSizeY = m_blurSize / height;

			//目标 RT
			m_rt = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
			m_rt.Create();
			m_camera.targetTexture = m_rt;

			var go = new GameObject("[Camera]");
			go.tag = m_camera.gameObject.tag;
			go.layer = m_camera.gameObject.layer;
			go.transform.parent = this.transform;
			Common.UnityUtils.ResetTransform(go);

			//辅助Camera
			m_subCamera = go.AddComponent<Camera>();
			m_subCamera.depth = m_camera.depth;
			m_subCamera.clearFlags = m_camera.clearFlags;
			// Renders no objects; it exists so its OnRenderImage can show m_rt every frame.
			m_subCamera.cullingMask = 0; //nothing
			m_subCamera.fieldOfView = m_camera.fieldOfView;
			m_subCamera.nearClipPlane = m_camera.nearClipPlane;
			m_subCamera.farClipPlane = m_camera.farClipPlane;

			//Cmaera's OnRenderImage 事件代理
			m_proxy = go.AddComponent<CameraRenderImageProxy>();
			m_proxy.onRenderImage += _OnRenderImage;

			//初始化定时执行(默认帧率太高，对低端机体验不好)
			m_co = StartCoroutine(Render());
		}
	}

    void _Blur(RenderTexture source)
	{
		if (m_blur && source != null)
		{
			_CheckShader();
			if (m_blurMat == null)
			{
				return;
			}

			int width = source.width;
			int height = source.height;

			m_blurMat.SetVector(SolriTra.ShaderCache.PropId_TexelSize, new Vector4(m_texelSizeX, m_texelSizeY));

			RenderTexture inRT = source;
			RenderTexture outRT = RenderTexture.GetTemporary(width, height, 0, source.format);
			if (outRT != null)
			{
				int in_idx = 0;
				int out_idx = 1;
				__pingpong_buffer[0] = inRT;
				__pingpong_buffer[1] = outRT;

				try
				{
					// Each repeat does a horizontal pass and then a vertical pass, so the indices
					// return to 0. The result lands back in source. Example with 2 repeats:
					// source→temp→source→temp→source.
					for (int idx = 0; idx < m_blurRepeat; idx++)
					{
						m_blurMat.DisableKeyword("USE_VBLUR");
						Graphics.Blit(__pingpong_buffer[in_idx], __pingpong_buffer[out_idx], m_blurMat);
						in_idx = (in_idx + 1) & 1;
						out_idx = (out_idx + 1) & 1;

						m_blurMat.EnableKeyword("USE_VBLUR");
						Graphics.Blit(__pingpong_buffer[in_idx], __pingpong_buffer[out_idx], m_blurMat);
						in_idx = (in_idx + 1) & 1;
						out_idx = (out_idx + 1) & 1;
					}
				}
				finally
				{
					RenderTexture.ReleaseTemporary(outRT);
					__pingpong_buffer[0] = null;
					__pingpong_buffer[1] = null;
				}
			}
		}
	}

	void _OnRenderImage(CameraRenderImageProxy owner, RenderTexture source, RenderTexture destination)
	{
		if (owner == m_proxy)
		{
			if (m_blitMat != null)
			{
				m_blitMat.SetColor(SolriTra.ShaderCache.PropId_TintColor, m_tintColor);
				// Shows the last blurred frame even on frames when the main camera is off.
				Graphics.Blit(m_rt, destination, m_blitMat);
			}
			else
			{
				Graphics.Blit(m_rt, destination);
			}
		}
	}

	void OnDisable()
	{
		if (m_blitMat != null)
		{
			Destroy(m_blitMat);
			m_blitMat = null;
		}

		if (m_blurMat != null)
		{
			Destroy(m_blurMat);
			m_blurMat = null;
		}

		if (m_camera != null)
		{
			// Puts the main camera back to on-screen, always-on rendering.
			m_camera.targetTexture = null;
			m_camera.enabled = true;
		}
		if (m_rt != null)
		{
			Destroy(m_rt);
			m_rt = null;
		}
		if (m_subCamera != null)
		{
			DestroyImmediate(m_subCamera.gameObject);
			m_subCamera = null;
		}

		if (m_co != null)
		{
			StopCoroutine(m_co);
			m_co = null;
		}
	}

	IEnumerator Render()
	{
		for (; ; )
		{
			if (m_camera != null)
			{
				m_camera.enabled = true;
			}
			// The waiter is cached and rebuilt only when m_targetFps changes. Example: 5 gives a
			// 0.2 s wait.
			if (m_waiter == null || m_waiter_targetFps != m_targetFps)
			{
				m_waiter = new WaitForSeconds(1.0f / m_targetFps);
				m_waiter_targetFps = m_targetFps;
			}

			yield return m_waiter;
		}
	}

	void OnPostRender()
	{
		if (m_camera != null)
		{
			_Blur(m_rt);
			// Turning off after each render makes the coroutine the only thing that triggers the
			// next scene render.
			m_camera.enabled = false;
		}
	}

}
