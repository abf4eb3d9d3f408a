/*
 * Central table of shader property names, their Shader.PropertyToID ids and texture resource
 * paths, plus shader lookup helpers. The static constructor builds ids for 64 indexed palette
 * slots, _MatrixPalette0 to _MatrixPalette63. Find, IsShaderInGroup and GetShaderProps call the
 * public Imp_ delegates when they are assigned. Otherwise they fall back to Shader.Find, false, or
 * an empty pair.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolriTra
{
	public static class ShaderCache
    {
		/// <summary>
		/// Number of indexed palette properties built in the static constructor; raising it adds
		/// more ids at type initialization.
		/// </summary>
		public const int MaxMatrixPaletteSize = 64;

		// Shader Property Names
		public const string PropName_MatrixPalette = "_MatrixPalette";
		public const string PropName_MainTex = "_MainTex";
		public const string PropName_MainAlphaTex = "_MainAlphaTex";
		public const string PropName_XrayTex = "_XrayTex";
		public const string PropName_TintColor = "_TintColor";
		public const string PropName_Alpha = "_Alpha";
		public const string PropName_RimColor = "_RimColor";
		public const string PropName_DissolveTimeline = "_DissolveTimeline";
		public const string PropName_StreamerColor1 = "_StreamerColor1";
		public const string PropName_StreamerColor2 = "_StreamerColor2";
		public const string PropName_StreamerSpeedX = "_StreamerSpeedX";
		public const string PropName_StreamerSpeedY = "_StreamerSpeedY";
		public const string PropName_StreamerTex = "_StreamerTex";
		public const string PropName_TexelSize = "_TexelSize";
		
		// Resource Path
		public const string PropPath_XrayTex_Texture = "Default/Texture/xray_shpere";
		public const string PropPath_Streamer_Texture = "Default/Texture/liuguang_01";

		// Shader Property IDs
		public static readonly int PropId_MainTex = Shader.PropertyToID (PropName_MainTex);
		public static readonly int PropId_MainAlphaTex = Shader.PropertyToID (PropName_MainAlphaTex);
		public static readonly int PropId_XrayTex = Shader.PropertyToID (PropName_XrayTex);
		public static readonly int PropId_TintColor = Shader.PropertyToID (PropName_TintColor);
		public static readonly int PropId_Alpha = Shader.PropertyToID (PropName_Alpha);
		public static readonly int PropId_RimColor = Shader.PropertyToID (PropName_RimColor);
		public static readonly int PropId_DissolveTimeline = Shader.PropertyToID (PropName_DissolveTimeline);
		public static readonly int PropId_MatrixPalette = Shader.PropertyToID (PropName_MatrixPalette);
		public static readonly int PropId_StreamerColor1 = Shader.PropertyToID (PropName_StreamerColor1);
		public static readonly int PropId_StreamerColor2 = Shader.PropertyToID (PropName_StreamerColor2);
		public static readonly int PropId_StreamerSpeedX = Shader.PropertyToID (PropName_StreamerSpeedX);
		public static readonly int PropId_StreamerSpeedY = Shader.PropertyToID (PropName_StreamerSpeedY);
		public static readonly int PropId_StreamerTex = Shader.PropertyToID (PropName_StreamerTex);
		public static readonly int PropId_TexelSize = Shader.PropertyToID (PropName_TexelSize);

		// _MatrixPalette properties
		public static readonly string[] PropId_MatrixPaletteIdNames;
		public static readonly int[] PropId_MatrixPaletteIds;

		// Functions
		public delegate Shader Func_Find (string name);
		public delegate bool Func_IsShaderInGroup(string key, Shader shader);
		public delegate KeyValuePair<string, int> Func_GetShaderProps(Shader shader);
		
		// Imps
		public static Func_Find Imp_Find = null;
		public static Func_IsShaderInGroup Imp_IsShaderInGroup = null;
		public static Func_GetShaderProps Imp_GetShaderProps = null;

		// API
		static ShaderCache()
		{
			PropId_MatrixPaletteIdNames = new string[MaxMatrixPaletteSize];
			PropId_MatrixPaletteIds = new int[MaxMatrixPaletteSize];
			for (int q = 0; q < MaxMatrixPaletteSize; ++q)
			{
				PropId_MatrixPaletteIdNames [q] = PropName_MatrixPalette + q.ToString ();
				PropId_MatrixPaletteIds [q] = Shader.PropertyToID (PropId_MatrixPaletteIdNames[q]);
			}
		}

		/// <summary>
		/// The fallback passes the name through StringHack.DisNTString before Shader.Find, while an
		/// assigned Imp_Find receives the raw name.
		/// </summary>
		public static Shader Find (string name)
		{
			if (Imp_Find != null)
			{
				return Imp_Find(name);
			}
			return Shader.Find (Internal.StringHack.DisNTString (name));
		}

		public static bool IsShaderInGroup (string key, Shader shader)
		{
			return Imp_IsShaderInGroup != null && Imp_IsShaderInGroup(key, shader);
		}

		/// <summary>
		/// Without an implementation, returns an empty name paired with 0.
		/// </summary>
		public static KeyValuePair<string, int> GetShaderProps (Shader shader)
		{
			if (Imp_GetShaderProps != null)
			{
				return Imp_GetShaderProps(shader);
			}
			return new KeyValuePair<string, int>(string.Empty, 0);
		}

		/// <summary>
		/// Only logs. Calling it runs the static constructor first if it has not run yet, so all
		/// ids exist after this call.
		/// </summary>
		public static void Setup ()
		{
			LogFile.Instance.Log ("ShaderCache.Setup");
		}
	}
}
