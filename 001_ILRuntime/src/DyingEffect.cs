/*
 * Draws a full-screen overlay after the camera renders, with its _Alpha shaped by a configured
 * curve over time. OnEnable starts the effect. Update moves the value along the curve, repeating
 * the curve until duration runs out, and then disables the component. The config values are read
 * once and cached in statics, with -1 or null meaning not yet read. id goes up on each restart or
 * duration change.
 */
using UnityEngine;
using SolriTra;

[ExecuteInEditMode]
public class DyingEffect : MonoBehaviour
{
	uint m_id;

	Material m_material;

	float m_effectTime = -1;
	float m_duration = -1;
	float m_value;

	Texture2D m_texture2d;

	static string TexturePath = "Default/Texture/dying";

	/// <summary>
	/// Zero means the property ID has not been looked up yet.
	/// </summary>
	static int PropId_Alpha = 0;

	static AnimationCurve _EffectCurve = null;
	static AnimationCurve EffectCurve
	{
		get
		{
            if (_EffectCurve == null)
            {
                _EffectCurve = Common.UConfig.sharedInstance.GetValue("DyingEffect_Curve", GlobalDefine.curve01);
            }

            return _EffectCurve;
		}
	}

	static float _EffectTime = -1f;
	static float EffectTime
	{
		get
		{
			if (_EffectTime < 0)
			{
                _EffectTime = Common.UConfig.sharedInstance.GetValue("DyingEffect_Time", 1.0f);
            }

			return _EffectTime;
		}
	}

	static float _EffectPower = -1;
	static float EffectPower
	{
		get
		{
			if (_EffectPower < 0)
			{
                _EffectPower = Common.UConfig.sharedInstance.GetValue("DyingEffect_Power", 1.0f);
            }

			return _EffectPower;
		}
	}

	//--------------------------------------------------------
	public float duration
	{
		set
		{
			m_duration = value;

			UpdateId();
		}
		get
		{
			return m_duration;
		}
	}

	public float defaultDuration { get { return EffectTime; } }

	public uint id { get { return m_id; } }


	void OnDestroy()
	{
	}


	void UpdateId()
	{
		++m_id;
	}

	//--------------------------------------------------------

	float EffectCurveTime
	{
		get
		{
			AnimationCurve curve = EffectCurve;

			// Uses the time of the last key so the whole curve is covered; an empty curve falls
			// back to 1.
			if (curve.length > 0)
			{
				return curve.keys[curve.length - 1].time;
			}

			return 1;
		}
	}

	void CheckResources()
	{
		if (PropId_Alpha == 0)
		{
			PropId_Alpha = Shader.PropertyToID("_Alpha");
		}

		if (m_material == null)
		{
			Shader shader = ShaderCache.Find("Ares/PostProcess/DyingMask");
			if (shader != null)
			{
				m_material = new Material(shader);
				if (m_material == null)
				{
					this.enabled = false;
					return;
				}

				if (m_texture2d == null)
				{
					// If the texture is missing, the component turns off, and the black fallback
					// is never assigned to the material.
					m_texture2d = AssetLoader.Load<Texture2D>(TexturePath);
					if (m_texture2d == null)
					{
						this.enabled = false;
						m_texture2d = Texture2D.blackTexture;
						return;
					}

					m_material.SetTexture("_MainTex", m_texture2d);
				}
			}
			else
			{
				this.enabled = false;
			}
		}
	}

	/// <summary>
	/// Setting duration to 0 makes the next Update disable the component.
	/// </summary>
	public void Stop()
	{
		m_duration = 0;
	}

	void Effect()
	{
		m_effectTime = EffectTime;  //边角面积变化
		m_duration = EffectTime;

		m_value = EffectCurve.Evaluate(0);
		UpdateId();
	}

	void OnEnable()
	{
		Effect();
	}

	void Update()
	{
		if (m_duration > 0)
		{
			m_duration -= Time.deltaTime;

			if (m_effectTime > 0)
			{
				m_effectTime -= Time.deltaTime;
				// Example: EffectTime 1 and 0.25 s in gives m_effectTime 0.75 and value01 0.25.
				// With a last key at 2, the curve is sampled at 0.5.
				float value01 = Mathf.Clamp((EffectTime - m_effectTime), 0, EffectTime) / EffectTime;
				m_value = EffectCurve.Evaluate(value01 * EffectCurveTime) * EffectPower;
			}
			// Restarts the curve cycle, so a duration longer than EffectTime repeats the curve.
			if (m_effectTime <= 0)
			{
				m_effectTime = EffectTime;
			}
		}
		if (m_duration <= 0)
		{
			this.enabled = false;
		}
	}

	void OnPostRender()
	{
		CheckResources();

		if (m_material != null)
		{
			m_material.SetFloat(PropId_Alpha, m_value);

			GL.PushMatrix();
			// Ortho space is 0..1 on both axes, so the quad fills the viewport with UVs 0..1.
			GL.LoadOrtho();

			m_material.SetPass(0);

			GL.Begin(GL.QUADS);

			GL.TexCoord(new Vector3(0, 0, 0));
			GL.Vertex3(0, 0, 0);
			GL.TexCoord(new Vector3(1, 0, 0));
			GL.Vertex3(1, 0, 0);
			GL.TexCoord(new Vector3(1, 1, 0));
			GL.Vertex3(1, 1, 0);
			GL.TexCoord(new Vector3(0, 1, 0));
			GL.Vertex3(0, 1, 0);

			GL.End();

			GL.PopMatrix();
		}
	}
}
