/*
 * Applies an accumulation motion blur to a chosen camera by subscribing to the onRenderImage event
 * of a CameraRenderImageProxy on that camera, rather than rendering from this component's own
 * image hook. Update resolves the target each frame in this order: an explicit m_target, then a
 * Camera on this object, then, when auto-search is on, the first camera with this object's tag
 * that passes the exclude and search wildcards. A change of target drops the old subscription.
 * Each rendered frame blends the source into a persistent accumulation texture through the cached
 * shader's material, then copies that texture out. OneShot adds the component to a camera and
 * fades the amount to zero before destroying it.
 */
using UnityEngine;

namespace IxriNix.Gfx
{
	/// <summary>
	/// Motion Blur 特效
	/// 参考自<a href="http://wiki.unity3d.com/index.php/MotionBlurFX">Motion Blur FX</a>，
	/// 针对特定相机进行了调整.
	/// </summary>
	[ExecuteInEditMode]
	[AddComponentMenu("Image Effects/Camera/MotionBlur")]
	public class MotionBlur : PostEffectsBase
	{
		//
		// Public
		//

		/// <summary>
		/// 模糊最小值 <seealso cref="m_blurAmount"/>.
		/// </summary>
		public const float Min_BlurAmount = 0f;

		/// <summary>
		/// 模糊最大值 <seealso cref="m_blurAmount"/>.
		/// </summary>
		public const float Max_BlurAmount = 0.9f;

		/// <summary>
		/// 默认的模糊值.
		/// </summary>
		public const float Default_BlurAmount = 0.8f;

		/// <summary>
		/// 模糊量，值在 [0, 1] 之间, 越小模糊越轻微,
		/// 值越高模糊出现的“拖尾”效果越明显
		/// </summary>
		[Range(Min_BlurAmount, Max_BlurAmount), Tooltip("模糊值")]
		public float m_blurAmount = Default_BlurAmount;

		/// <summary>
		/// 是否开启额外模糊. 如果开启额外模糊，在进行后续模糊
		/// 前将首先对前一刻的渲染结果使用一个小分辨率进行模糊
		/// </summary>
		public bool m_extraBlur = false;

		/// <summary>
		/// 指定场景相机的Transform，OnRenderImage钩子将
		/// 从其上的相机组件中获取
		/// </summary>
		public Transform m_target;

		/// <summary>
		/// 自动搜索场景中对应的被实施特效的相机的名字匹配模式
		/// </summary>
		public string m_cameraSearchPattern;

		/// <summary>
		/// 自动搜索中需要排除的名字匹配模式
		/// </summary>
		public string m_cameraExcludePattern;

		/// <summary>
		/// 是否随机自动搜索场景相机
		/// </summary>
		public bool m_autoSearchCamera;

		//
		// 以下临时变量
		//

		private Transform m_lastTarget;
		/// <summary>
		/// Proxy whose onRenderImage this component is subscribed to; every unsubscribe also sets
		/// this back to null, so TryGetProxy will look it up again.
		/// </summary>
		private CameraRenderImageProxy m_proxy;

		private Shader m_shader;

		private Material m_material;
		/// <summary>
		/// Render target that carries the blended history from frame to frame; it matches the
		/// source size and is rebuilt when that size changes.
		/// </summary>
		private RenderTexture m_accumTexture;

		//
		// 以下为内部实现
		//

		// 在禁用时调用(以下两个函数的作用在Inspector上可直接设置开关)
		void OnDisable()
		{
			// 将模糊值归零以禁用特效
			m_blurAmount = 0f;
			// Recording the target here stops the next Update from seeing a target change.
			// TryGetProxy returns the held proxy, or looks one up on the target's camera, and the
			// handler is removed from whichever proxy it returns.
			m_lastTarget = m_target;

			var justAttached = false;
			m_proxy = TryGetProxy(out justAttached);
			if (m_proxy != null)
			{
				m_proxy.onRenderImage -= _OnRenderImage;
				m_proxy = null;
			}
		}

		// 在启用时调用(特性开关)
		void OnEnable()
		{
			// 开启特效
			m_blurAmount = Default_BlurAmount;
			m_lastTarget = m_target;

			// Same lookup as OnDisable; if no target or camera exists yet, Update attaches the
			// handler later once one is resolved.
			var justAttached = false;
			m_proxy = TryGetProxy(out justAttached);
			if (m_proxy != null)
			{
				m_proxy.onRenderImage += _OnRenderImage;
			}
		}

		/// <summary>
		/// Destroys the material and accumulation texture at once and nulls both fields, so
		/// CheckResources and DoRenderImage recreate them on next use.
		/// </summary>
		private void Release()
		{
			// 移除渲染材质
			if (m_material != null)
			{
				DestroyImmediate(m_material);
				m_material = null;
			}

			// 移除预备渲染图
			if (m_accumTexture != null)
			{
				DestroyImmediate(m_accumTexture);
				m_accumTexture = null;
			}
		}

		protected override void OnFinish()
		{
			Release();
			base.OnFinish();
		}

		/// <summary>
		/// firstAttached is true whenever a target exists and no proxy was held, even when neither
		/// the target nor its children (inactive ones included) have a Camera and m_proxy stays
		/// null. A proxy that is already held is returned unchanged, and the target is not examined
		/// again.
		/// </summary>
		private CameraRenderImageProxy TryGetProxy(out bool firstAttached)
		{
			if (m_target != null && m_proxy == null)
			{
				firstAttached = true;
				var cameraComponent = m_target.GetComponentInChildren<Camera>(true);
				if(cameraComponent != null)
				{
					m_proxy = Common.UnityUtils.RequireComponent<CameraRenderImageProxy>(cameraComponent.gameObject);
				}
			}
			else
			{
				firstAttached = false;
			}
			return m_proxy;
		}

		// 检查条件是否满足
		private bool CheckResources()
		{
			// 检查是否支持
			if (!CheckSupport(/*needDepth =*/false))
			{
				// Without support, resources are released and DoRenderImage passes the source
				// straight to the destination.
				Release();
				return false;
			}

			// 从自定义缓存中获取shader
			if(m_shader == null)
			{
				// Looked up by name only once and kept; the shader and the current material then
				// go to the base class's CheckShaderAndCreateMaterial on every call.
				m_shader = SolriTra.ShaderCache.Find("Ares/PostProcess/MotionBlur");
			}
			// 创建用于渲染的withhold材质
			m_material = CheckShaderAndCreateMaterial(m_shader, m_material);

			// 报告禁用
			if (!m_isSupported)
			{
				ReportAutoDisable();
			}
			return m_isSupported;
		}

		// Update is called once per frame
        void Update()
        {
			// 动态更新
	        if (m_lastTarget != m_target)
	        {
				// The old proxy belongs to the previous camera, so it is unsubscribed here; the
				// block at the end can then attach to the new target in this same frame.
				if(m_proxy != null)
				{
					m_proxy.onRenderImage -= _OnRenderImage;
					m_proxy = null;
				}

				m_proxy = null;
				m_lastTarget = m_target;
	        }

			// 如果没有指定目标渲染相机，则尝试使用组件挂载物作为目标
			if (m_target == null)
			{
				// Used only when nothing is assigned. Once m_target is set, the camera search
				// below is skipped.
				var selfCamera = GetComponent<Camera>();
				if (selfCamera != null && m_target == null)
				{
					m_target = selfCamera.transform;
				}
			}

		    // 相机切换支持(仅当未设置挂载点时)
			if (m_autoSearchCamera && m_target == null && Camera.allCamerasCount > 0)
			{
				var cameras = Camera.allCameras;
				var tag = this.tag;
				// Only cameras with the same tag as this GameObject are candidates. An exclude
				// match skips a camera, an empty search pattern accepts the first camera that
				// remains, and the earliest match in Camera.allCameras order wins.
				for (var i = 0; i < cameras.Length; ++i )
				{
					var camera = cameras[i];
					if(!camera.CompareTag(tag))
					{
						continue;
					}

					if (!string.IsNullOrEmpty(m_cameraExcludePattern) &&
					    Common.StringUtils.MatchWildcard(camera.name, m_cameraExcludePattern))
					{
						continue;
					}

					if (string.IsNullOrEmpty(m_cameraSearchPattern) ||
					    (!string.IsNullOrEmpty(m_cameraSearchPattern) && Common.StringUtils.MatchWildcard(camera.name, m_cameraSearchPattern)))
					{
						m_target = camera.transform;
						break;
					}
				} // end iterating cameras
			} // end camera auto-search

		    if (m_target != null)
		    {
			    if (m_proxy == null)
			    {
				    // Subscribes only when TryGetProxy has just looked up a proxy, so a proxy that
				    // is already held is never subscribed twice.
				    var justAttached = false;
					TryGetProxy(out justAttached);

				    if (justAttached && m_proxy != null)
				    {
					    m_proxy.onRenderImage += _OnRenderImage;
						return;
				    }
			    }
		    }
		    else if (m_proxy != null)
		    {
				// With no target at all, any held proxy is detached so the old camera stops
				// invoking the handler.
				m_proxy.onRenderImage -= _OnRenderImage;
				m_proxy = null;
		    }
        }

		// 进行实际的渲染
		void DoRenderImage(RenderTexture source, RenderTexture destination)
		{
			if (!CheckResources())
			{
				// On failure the frame is copied through unblurred, so the camera still shows an
				// image.
				Graphics.Blit(source, destination);
				return;
			}

			// 创建图像合成预备图像
			if (m_accumTexture == null || m_accumTexture.width != source.width || m_accumTexture.height != source.height)
			{
				// Rebuilt at the source size and seeded with the current frame, so the first blend
				// starts from this image and not from undefined texture contents.
				DestroyImmediate(m_accumTexture);
				m_accumTexture = new RenderTexture(source.width, source.height, /*depth =*/0)
				{
					hideFlags = HideFlags.HideAndDontSave
				};
				Graphics.Blit(source, m_accumTexture);
			}

			// 额外模糊
			if (m_extraBlur)
			{
				// Quarter-size temporary target, e.g. 1920x1080 gives 480x270; copying down and
				// back up softens the stored history before the blend.
				RenderTexture blurbuffer = RenderTexture.GetTemporary(source.width / 4, source.height / 4, 0);
				// MarkRestoreExpected tells Unity that reusing the texture's existing contents
				// without a clear is intended.
				m_accumTexture.MarkRestoreExpected();
				Graphics.Blit(m_accumTexture, blurbuffer);
				Graphics.Blit(blurbuffer, m_accumTexture);
				RenderTexture.ReleaseTemporary(blurbuffer);
			}

			// 进行模糊值裁剪
			m_blurAmount = Mathf.Clamp(m_blurAmount, Min_BlurAmount, Max_BlurAmount);

			// 设置运算材质参数
			m_material.SetTexture("_MainTex", m_accumTexture);
			// Clamping the amount to [0, 0.9] keeps this value in [0.1, 1]; the default 0.8 gives
			// 0.2, and an amount of 0 gives 1.
			m_material.SetFloat("_AccumOrig", 1f - m_blurAmount);	// 将给定的模糊程度转换为shader中的AccumOrig值

			// 执行两次Render Pass:
			// 		第一次，渲染当前帧的当前结果并将其储存到accumulation文理中
			// 		第二次，以accumulation文理作为材质中的主材质渲染，
			// 			    输出渲染到给定的目标材质中

			m_accumTexture.MarkRestoreExpected();
			// The material pass writes the new frame over the history in m_accumTexture, which
			// then holds the result for the copy to destination and for the next frame.
			Graphics.Blit(source, m_accumTexture, m_material);
			Graphics.Blit(m_accumTexture, destination);
		}

		// 重载后处理函数
		private void _OnRenderImage(CameraRenderImageProxy owner, RenderTexture source, RenderTexture destination)
		{
			// A call from a proxy other than the held one, or with no target, drops the
			// subscription and reruns Update to find the camera again. If that attaches a proxy,
			// this frame is still rendered into the given destination; otherwise nothing is
			// written.
			if (owner != m_proxy || m_target == null)
			{
				if (m_proxy != null)
				{
					m_proxy.onRenderImage -= _OnRenderImage;
					m_proxy = null;
				}
				// 强制更新
				Update();
				if (m_proxy == null)
				{
					return;
				}
			}

			// do real rending
			DoRenderImage(source, destination);
		}

		/// <summary>
		/// 创建一个一次性的渲染特效，给定渲染时间，在指定时间后销毁
		/// </summary>
		/// <param name="camera"></param>
		/// <param name="blurTime"></param>
		/// <param name="fadeOutTime"></param>
		public static void OneShot(Camera camera, float blurTime, float fadeOutTime = 1f)
		{
			if (camera != null)
			{
				var inst = Common.UnityUtils.RequireComponent<MotionBlur>(camera.gameObject);
				inst.m_blurAmount = MotionBlur.Default_BlurAmount;
				// Rate that brings the amount from its start to zero over fadeOutTime seconds,
				// e.g. 0.8 / 1 = 0.8 per second, or 1.6 per second with fadeOutTime 0.5.
				var fadeSpeed = inst.m_blurAmount/fadeOutTime;

				// On each LateUpdate tick the amount drops by deltaTime times the rate. Once the
				// amount is at or below zero, or the component is gone, the component is destroyed
				// and true is returned; otherwise false is returned. The -1 interval and the
				// blurTime lifetime are passed as labelled.
				SolriTra.DeferredActionQueue.PostTask<MotionBlur, float>((_mb, _fadeSpeed) =>
				{
					if (_mb != null && _mb.m_blurAmount > 0f)
					{
						_mb.m_blurAmount -= Time.deltaTime*_fadeSpeed;
					}
					else
					{
						DestroyImmediate(_mb);
						return true;
					}
					return false;
				}, inst, fadeSpeed, /*interval=*/-1f,/*lifetime=*/blurTime,/*timing=*/SolriTra.DeferredActionQueue.UpdateType.LateUpdate);
			}
		}
	}
}
