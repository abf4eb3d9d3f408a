/*
 * Simulates a water-ripple height field and uses it to distort what a camera shows. Three 64x64
 * render textures take turns: each FixedUpdate reads the two newest states and overwrites the
 * third, Update stamps drop shapes into the newest one, and OnRenderImage samples one of them to
 * offset the camera image or m_sourceTexture. StartWave, run from OnEnable, sets a run time of
 * fade-in plus the given time plus fade-out. Update turns the time left into power and size scales
 * and disables the component when the time runs out. Awake must create the textures before Reset,
 * called from StartWave, clears them.
 */
using UnityEngine;
using SolriTra;

namespace IxriNix.Gfx
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(Camera))]
	public class RippleGen : MonoBehaviour
	{
		const int TargetTextureSize = 64;
		/// <summary>
		/// Passed to the compute and render shaders as one texel step, 1/64 = 0.015625.
		/// </summary>
		const float TargetTexelSize = 1.0f / TargetTextureSize;
		const float FadeInTime = 0.5f;      // 淡入时间
		const float FadeOutTime = 1.0f;    // 淡出时间

		public Vector2 m_waveSize = new Vector2(64, 64); // 波的大小

		public Texture2D m_dropTexture = null; // 凸起或者倾陷形状

		public Texture2D m_sourceTexture = null; // 源图，在使用它包装一个水面效果的时候，你应该自己提供一个

		/// <summary>
		/// Drop size in simulation texels for each Type, as drop texture pixels times scale; a
		/// 16-pixel drop at 1.1 spans 17.6 texels.
		/// </summary>
		public Vector2 m_dropInTextureScale = new Vector2(1.1f, 1.1f);
		public Vector2 m_dropOutTextureScale = new Vector2(3.0f, 3.0f);
		/// <summary>
		/// Each drop waits a random time between x and y seconds; equal values give a fixed
		/// 0.1-second gap.
		/// </summary>
		public Vector2 DropTimeRange = new Vector2(0.1f, 0.1f);

		public float m_wavePower = 2; // 波的力度

		public float m_impuseWaveTime = 1; // 波持续的时间

		public float m_waveAttenuate = 0.96f; // 波的衰减值

		public int m_maxDrop = 5; // 波纹的最大数量

		public Type m_type = Type.In; // 类型


		/// <summary>
		/// Indexed by m_waveIndex modulo 3, so the three textures rotate roles.
		/// </summary>
		RenderTexture[] m_renderTextures = null;


		Shader m_renderShader = null;
		Material m_renderMaterial = null;

		Shader m_computeShader = null;
		Material m_computeMaterial = null;

		Shader m_copyShader = null;
		Material m_copyMaterial = null;

		Shader m_addWaveShader = null;
		Material m_addWaveMaterial = null;

		// 自带数据
		private Camera m_camera = null;
		/// <summary>
		/// Grows by 2 each fixed step; after a step, m_waveIndex % 3 is the texture just written.
		/// </summary>
		private int m_waveIndex = 0; // 波的枚举
		private float m_curWaveDelay = 0; // 触发间隔
		private float m_curWavePowerScale = 1.0f; // 波的缩放值，用于控制淡入淡出
		private float m_curWaveSizeScale = 1.0f; // 波的缩放值
		/// <summary>
		/// Counts down in _Update; -1 marks a finished run and makes the next Update disable the
		/// component.
		/// </summary>
		private float m_waveTime = 1; // 运行时
		private float m_waveTotalTime = 2; // 总的运行时间
		private int m_curDropNum = 0; // 已经产生涟漪的个数

		public enum Type
		{
			In,
			Out,
		}
			/// <summary>
			/// Finds each shader once and builds a material only if the shader is supported, so on
			/// failure the material stays null, which CenterWave, _FixedUpdate and _OnRenderImage
			/// test before use.
			/// </summary>
			private void CheckResource()
			{
				if (m_renderShader == null)
				{
					m_renderShader = ShaderCache.Find("Ares/Ripple/RippleRender");
				}
				if (m_renderMaterial == null && m_renderShader != null && m_renderShader.isSupported)
				{
					m_renderMaterial = new Material(m_renderShader);
				}

				if (m_computeShader == null)
				{
					m_computeShader = ShaderCache.Find("Ares/Ripple/RippleComputer");
				}
				if (m_computeMaterial == null && m_computeShader != null && m_computeShader.isSupported)
				{
					m_computeMaterial = new Material(m_computeShader);
				}

				if (m_copyShader == null)
				{
					m_copyShader = ShaderCache.Find("Ares/Ripple/CopyTexture");
				}
				if (m_copyMaterial == null && m_copyShader != null && m_copyShader.isSupported)
				{
					m_copyMaterial = new Material(m_copyShader);
				}

				if (m_addWaveShader == null)
				{
					m_addWaveShader = ShaderCache.Find("Ares/Ripple/AddWave");
				}
				if (m_addWaveMaterial == null && m_addWaveShader != null && m_addWaveShader.isSupported)
				{
					m_addWaveMaterial = new Material(m_addWaveShader);
				}

				if (m_dropTexture == null)
				{
					m_dropTexture = AssetLoader.Load<Texture2D>("Default/Texture/drop");
				}
			}
			public void Preload()
			{
				CheckResource();

				if (m_renderTextures == null)
				{
					// Point filtering lets the simulation read exact texels, and clamping stops
					// waves from wrapping across edges.
					m_renderTextures = new RenderTexture[3];
					for (int i = 0; i < 3; ++i)
					{
						m_renderTextures[i] = new RenderTexture(TargetTextureSize, TargetTextureSize, 0, RenderTextureFormat.ARGB32);
						m_renderTextures[i].filterMode = FilterMode.Point;
						m_renderTextures[i].wrapMode = TextureWrapMode.Clamp;
						m_renderTextures[i].Create();
					}
				}
			}
			public void Awake()
			{
				Preload();
			}
		public void OnDestroy()
		{
			_OnDestroy();
		}
		/// <summary>
		/// Destroys the materials and textures built in CheckResource and Preload and unloads the
		/// drop texture.
		/// </summary>
		void _OnDestroy()
		{
			if (m_renderMaterial != null)
			{
				DestroyImmediate(m_renderMaterial);
				m_renderMaterial = null;
			}
			if (m_computeMaterial != null)
			{
				DestroyImmediate(m_computeMaterial);
			}
			if (m_copyMaterial != null)
			{
				DestroyImmediate(m_copyMaterial);
				m_copyMaterial = null;
			}
			if (m_addWaveMaterial != null)
			{
				DestroyImmediate(m_addWaveMaterial);
				m_addWaveMaterial = null;
			}
			if (m_renderTextures != null)
			{
				for (int i = 0; i < 3; ++i)
				{
					DestroyImmediate(m_renderTextures[i]);
				}
			}
			if (m_dropTexture != null)
			{
				Resources.UnloadAsset(m_dropTexture);
				m_dropTexture = null;
			}
			m_renderTextures = null;

		}
		public void Start()
		{
			m_camera = Common.UnityUtils.RequireComponent<Camera>(gameObject);
		}
		public void OnEnable()
		{
			// Enabling the component starts a run with the inspector duration.
			StartWave(m_impuseWaveTime);
		}
		public void OnDisable()
		{
		
		}
		public void StartWave(float time = 0.0f)
		{
			if (enabled == false)
			{
				enabled = true;
			}
			// With time 1, the total is 0.5 + 1 + 1 = 2.5 seconds.
			m_waveTotalTime = FadeInTime + time + FadeOutTime;
			m_waveTime = m_waveTotalTime;
			m_curWavePowerScale = 1;
			m_curWaveSizeScale = 1;
			m_curWaveDelay = 0;
			m_curDropNum = 0;
			Reset();
		}
			/// <summary>
			/// Stamps a drop at a random spot that keeps the whole drop inside the 64x64 texture,
			/// with no drop-count limit.
			/// </summary>
			private void Rain()
			{
				if (m_curWaveDelay <= 0)
				{
					m_curWaveDelay = Random.Range(DropTimeRange.x, DropTimeRange.y);
					if (m_dropTexture != null)
					{
						// Drawn into the newest state so the next simulation step spreads it.
						int rt_old = m_waveIndex % 3;
						m_addWaveMaterial.SetTexture("_MainTex", m_dropTexture);
						m_addWaveMaterial.SetFloat("_Power", m_wavePower * m_curWavePowerScale);
						Graphics.SetRenderTarget(m_renderTextures[rt_old]);
						if (m_renderTextures[rt_old] != null)
						{
							m_renderTextures[rt_old].MarkRestoreExpected();
						}

						// 绘制
						float w = 0;
						float h = 0;
						if (m_type == Type.In)
						{
							w = m_dropTexture.width * m_dropInTextureScale.x;
							h = m_dropTexture.height * m_dropInTextureScale.y;
						}
						else
						{
							w = m_dropTexture.width * m_dropOutTextureScale.x;
							h = m_dropTexture.height * m_dropOutTextureScale.y;
						}
						float cur_x = Random.Range(0, TargetTextureSize - w);
						float cur_y = Random.Range(0, TargetTextureSize - h);
						Rect dstRect = new Rect(cur_x, cur_y, w, h);
						Rect uvRect = new Rect(0, 0, TargetTextureSize, TargetTextureSize);
						GraphicsUtils.RenderQuad(m_addWaveMaterial, dstRect, uvRect);
					}
				}
			}
			private void CenterWave()
			{
				if (m_addWaveMaterial == null)
				{
					return;
				}

				// 支持最大波纹数量
				if (m_maxDrop > 0 && m_curDropNum < m_maxDrop || m_maxDrop <= 0)
				{
					// m_curWaveDelay is lowered in _Update; each drop sets a new random wait.
					if (m_curWaveDelay <= 0)
					{
						m_curWaveDelay = Random.Range(DropTimeRange.x, DropTimeRange.y);
						if (m_dropTexture != null)
						{
							int rt_old = m_waveIndex % 3;
							m_curDropNum++;
							m_addWaveMaterial.SetTexture("_MainTex", m_dropTexture);
							m_addWaveMaterial.SetFloat("_Power", m_wavePower* m_curWavePowerScale);
							Graphics.SetRenderTarget(m_renderTextures[rt_old]);
							if (m_renderTextures[rt_old] != null)
							{
								m_renderTextures[rt_old].MarkRestoreExpected();
							}

							// 绘制
							float w = 0;
							float h = 0;
							if (m_type == Type.In)
							{
								w = m_dropTexture.width * m_dropInTextureScale.x;
								h = m_dropTexture.height * m_dropInTextureScale.y;
								// The AddWave shader gets a different _A/_B pair for In and Out
								// drops.
								m_addWaveMaterial.SetFloat("_A", 1);
								m_addWaveMaterial.SetFloat("_B", 0);
							}
							else
							{
								w = m_dropTexture.width * m_dropOutTextureScale.x;
								h = m_dropTexture.height * m_dropOutTextureScale.y;
								m_addWaveMaterial.SetFloat("_A", -1);
								m_addWaveMaterial.SetFloat("_B", 1);
							}

							// Centers the drop; a 17.6-texel drop starts at (64 - 17.6) / 2 =
							// 23.2.
							float cur_x = (TargetTextureSize - w) * 0.5f;
							float cur_y = (TargetTextureSize - h) * 0.5f;
							Rect dstRect = new Rect(cur_x, cur_y, w, h);
							Rect uvRect = new Rect(0, 0, TargetTextureSize, TargetTextureSize);
							GraphicsUtils.RenderQuad(m_addWaveMaterial, dstRect, uvRect);
						}
					}
				}
			}
		public void Update()
		{
			_Update();
		}
		void _Update()
		{
			// With a 2.5-second total, the fade-in runs while time is at least 2.0 (at 2.3, f = 1
			// - 0.3/0.5 = 0.4), the fade-out while time is at most 1.0 (at 0.5, f = 0.5), and the
			// scale is 1 in between.
			if (m_waveTime >= 0)
			{
				if (m_waveTime <= FadeOutTime)
				{
					float f = m_waveTime / FadeOutTime;
					m_curWavePowerScale = f;
					m_curWaveSizeScale = f;
				}
				else
				{
					float v = m_waveTotalTime - FadeInTime;
					if (m_waveTime >= v)
					{
						float f = (1 - (m_waveTime - v) / FadeInTime);
						m_curWavePowerScale = f;
						m_curWaveSizeScale = f;
					}
					else
					{
						m_curWavePowerScale = 1;
						m_curWaveSizeScale = 1;
					}
				}

				// When deltaTime is zero, a 0.015-second step still lets drops fire, though
				// m_waveTime below does not advance.
				if (Time.deltaTime > 0)
				{
					m_curWaveDelay -= Time.deltaTime;
				}
				else
				{
					m_curWaveDelay -= 0.015f;
				}

				CenterWave();

				// Time clamps to 0 for one frame, which still runs CenterWave at zero scale, then
				// goes to -1; the next Update disables the component, which stops the fixed steps
				// and the image effect.
				if (m_waveTime > 0)
				{
					m_waveTime -= Time.deltaTime;
					if (m_waveTime < 0)
					{
						m_waveTime = 0;
						return;
					}
				}
				else
				{
					m_waveTime = -1;
					return;
				}
			}
			else
			{
				enabled = false;
			}
		}

		/// <summary>
		/// Unity also calls a MonoBehaviour method named Reset when the component is reset in the
		/// editor.
		/// </summary>
		void Reset()
		{
			m_waveIndex = 0;
			m_curWavePowerScale = 1;
			m_curWaveSizeScale = 1;
			// Reset base textures and waves
			
			Graphics.SetRenderTarget(m_renderTextures[0]);
			GL.Clear(false, true, Color.black);

			Graphics.SetRenderTarget(m_renderTextures[1]);
			GL.Clear(false, true, Color.black);

			// Sets the render target back to null after clearing.
			Graphics.SetRenderTarget(null);
		}
			public void FixedUpdate()
			{
				_FixedUpdate();
			}
			/// <summary>
			/// One simulation step: from is the newest state, to is the one before it, and the
			/// result goes to the third texture; at index 2, from is 2, to is 0 and the result goes
			/// to 1.
			/// </summary>
			void _FixedUpdate()
			{
				if (m_computeMaterial == null)
				{
					return;
				}
				int rt_from = m_waveIndex % 3;
				int rt_to = (m_waveIndex + 1) % 3;
				int rt_ret = (m_waveIndex + 2) % 3;
				m_waveIndex += 2;

				// Set back to point filtering because _OnRenderImage switches a texture to
				// bilinear.
				m_renderTextures[rt_from].filterMode = FilterMode.Point;
				m_renderTextures[rt_to].filterMode = FilterMode.Point;
				m_computeMaterial.SetTexture("_From", m_renderTextures[rt_from]);
				m_computeMaterial.SetTexture("_To", m_renderTextures[rt_to]);
				m_computeMaterial.SetFloat("_TexelSize", TargetTexelSize);
				m_computeMaterial.SetFloat("_Attenuate", m_waveAttenuate);

				Graphics.SetRenderTarget(m_renderTextures[rt_ret]);

				if (m_renderTextures[rt_ret])
				{
					m_renderTextures[rt_ret].MarkRestoreExpected();
				}

				GraphicsUtils.RenderQuad(m_computeMaterial);
			}
			public void OnRenderImage(RenderTexture src, RenderTexture dest)
			{
				_OnRenderImage(src, dest);
			}
			/// <summary>
			/// Without the render material the image passes through unchanged; m_sourceTexture, if
			/// set, takes the place of the camera image.
			/// </summary>
			void _OnRenderImage(RenderTexture src, RenderTexture dest)
			{
				if (m_renderMaterial == null)
				{
					Graphics.Blit(src, dest);
					return;
				}

				Texture src_tex = null;
				if (src != null)
				{
					src_tex = src;
				}
				if (m_sourceTexture != null)
				{
					src_tex = m_sourceTexture;
				}

				Vector2 imageTexelSize = Vector2.one;
				if (src_tex != null)
				{
					m_renderMaterial.SetTexture("_MainTex", src_tex);
					// For a 1920x1080 source this is (1/1920, 1/1080).
					imageTexelSize = new Vector2(1.0f / src_tex.width, 1.0f / src_tex.height);
				}

				// Samples the texture the next fixed step will overwrite; at index 2 that is
				// texture 1.
				int rt_ret = (m_waveIndex + 2) % 3;
				m_renderTextures[rt_ret].filterMode = FilterMode.Bilinear;
				m_renderMaterial.SetTexture("_Wave", m_renderTextures[rt_ret]);
				m_renderMaterial.SetFloat("_WaveTexelSize", TargetTexelSize);
				// Distortion size fades with the run; 64 at scale 0.4 gives 25.6.
				m_renderMaterial.SetVector("_WaveSize", m_waveSize * m_curWaveSizeScale);
				m_renderMaterial.SetVector("_ImageTexelSize", imageTexelSize);

				Graphics.SetRenderTarget(dest);
				if (dest != null)
				{
					dest.MarkRestoreExpected();
				}
				GraphicsUtils.RenderQuad(m_renderMaterial);
			}
	}
}
