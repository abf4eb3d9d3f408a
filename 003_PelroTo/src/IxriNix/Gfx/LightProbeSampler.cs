/*
 * Samples light probes above the object each frame and writes the result as a "_SHLight" vector
 * into the materials of child renderers whose shader has that property. Start collects those
 * renderers through RebindRenders and caches the transform. Update samples the probes, scales the
 * sample by the intensity, shifts each channel by the colour offset and clamps it. OnDisable
 * writes DefaultColor back into the materials. RebindRenders must be called again when children
 * change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxriNix.Gfx
{
	[ExecuteInEditMode]
	public class LightProbeSampler : MonoBehaviour
	{
		static Vector4 DefaultColor = new Vector4( 0.64f, 0.486f, 0.167f, 1f );

		const string ShaderPropertyName = "_SHLight";

		Vector4 m_output = Vector4.one;

		List<Renderer> m_renders;

		[SerializeField]
		public Color m_colorOffset = Color.gray;

		[SerializeField]
		[Range( -10f, 10f )]
		public float m_intensity = 1f;

		[SerializeField]
		public float m_heightOffset = 2f;

		Transform m_transform;

		public void Start()
		{
			RebindRenders();
			m_transform = GetComponent<Transform>();
		}

		public void RebindRenders()
		{
			m_renders = null;

			var renders = GetComponentsInChildren<Renderer>();

			if ( renders != null && renders.Length > 0 )
			{
				for ( var n = 0; n < renders.Length; ++n )
				{
					var r = renders[n];
					if ( ( bool )r.material && r.material.HasProperty( ShaderPropertyName ) )
					{
						// The list stays null when no renderer qualifies, which is why _Update and
						// OnDisable check for null.
						if ( m_renders == null )
						{
							m_renders = new List<Renderer>();
						}

						m_renders.Add( r );
					}
				}
			}
		}

		public void OnDisable()
		{
			if ( m_renders != null && m_renders.Count > 0 )
			{
				for ( var n = 0; n < m_renders.Count; ++n )
				{
					if ( m_renders[n] != null && m_renders[n].material != null )
					{
						m_renders[n].material.SetVector( ShaderPropertyName, DefaultColor );
					}
				}
			}
		}

		public void Update()
		{
			_Update();
		}

		private void _Update()
		{
			if ( m_renders != null && m_renders.Count > 0 && enabled )
			{
				var pos = m_transform.position;
				pos.y += m_heightOffset;

				// Samples at the object's position raised by m_heightOffset, passing the first
				// collected renderer.
				var color = LightProbeUtil.SampleLightProbesUp( pos, m_renders[0] ) * m_intensity;

				// Each channel drops by 1 minus its offset and is clamped to -0.5..1.5. For
				// example, with the default gray offset of 0.5, a sample of 0.8 becomes 0.3; w
				// stays 1 from Vector4.one.
				m_output.x = Mathf.Clamp( color.x - ( 1f - m_colorOffset.r ), -0.5f, 1.5f );
				m_output.y = Mathf.Clamp( color.y - ( 1f - m_colorOffset.g ), -0.5f, 1.5f );
				m_output.z = Mathf.Clamp( color.z - ( 1f - m_colorOffset.b ), -0.5f, 1.5f );

				for ( var n = 0; n < m_renders.Count; ++n )
				{
					if ( m_renders[n] != null && m_renders[n].material != null )
					{
						m_renders[n].material.SetVector( ShaderPropertyName, m_output );
					}
				}
			}
		}
	}
}
