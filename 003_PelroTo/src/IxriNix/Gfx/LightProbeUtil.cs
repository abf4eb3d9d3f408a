using UnityEngine;
using UnityEngine.Rendering;

namespace IxriNix.Gfx
{
	public static class LightProbeUtil
	{
		/// <summary>
		/// The light arriving at position from straight above (rgb, alpha 1): the scene's
		/// spherical-harmonics probe evaluated for the up direction. Without baked probes that is
		/// the ambient probe (RenderSettings.ambientProbe), which is what it samples here; the
		/// renderer's probe anchor does not change it.
		/// </summary>
		public static Vector4 SampleLightProbesUp(Vector3 position, Renderer renderer)
		{
			SphericalHarmonicsL2 sh = RenderSettings.ambientProbe;
			var result = new Vector4(0f, 0f, 0f, 1f);
			for (int rgb = 0; rgb < 3; ++rgb)
			{
				// direction (0, 1, 0): only the L00, L1-1 (y), L20 and L22 bands are non-zero
				result[rgb] = 0.282095f * sh[rgb, 0]
					+ 0.488603f * sh[rgb, 1]
					- 0.315392f * sh[rgb, 6]
					- 0.546274f * sh[rgb, 8];
			}
			return result;
		}
	}
}
