/*
 * Switches materials between shaders whose names encode a path, group, technique and mode, and
 * pushes property values and keywords onto cached material copies. _GetUsageInfo parses a shader
 * name into a ShaderUsageInfo and caches it per shader. GetUsageInfo then overlays the state from
 * the material's _Status property. Each Change* delegate alters one field, rebuilds the name with
 * MakeFullName, looks the shader up, and lets OnChangeShader swap it and reset blend, depth and
 * queue settings. CommitPropsToShaders and SetMaterialsKeyword walk a BaseMaterialsCache's
 * renderers, write to each destination material (_2), and read the paired source (_1) when a value
 * is derived from it. PropSetter and PropGetter route typed values to the matching Material call
 * through delegates that a static constructor registers once.
 */
using UnityEngine;
using System;
using System.Text;
using true_func = System.Func<UnityEngine.Material, string, bool>;
using PelroTo;
using Common;
using SolriTra;
using IxriNix.Base;
using IxriNix.Gfx.MatFX;
using IxriNix.ArcReactor.Internal;

namespace IxriNix.ArcReactor.Gfx.MatFX
{
	public static class ShaderFactory
	{
		public const string HiddenShader_Prefix    = "Hidden/";
		public const string ShaderGroupPrefix_xray = "xray";
		
		public const string ShaderState_FadeIn     = "FadeIn";
		public const string ShaderState_FadeOut    = "FadeOut";
		public const string ShaderState_Dissolving = "Dissolving";

		public const string ShaderKeyword_Fluxay = "_ADDON_FX_FLUXAY";

		/// <summary>
		/// Property IDs; each is zero until the static constructor assigns it from
		/// Shader.PropertyToID. Pass them to Material Get/Set/HasProperty instead of names.
		/// </summary>
		public static readonly int _Main_FX        = 0;
		public static readonly int _Light_FX       = 0;
		public static readonly int _Addon_FX       = 0;
		public static readonly int _VertexSkinning = 0;
		public static readonly int _MainTex        = 0;
		public static readonly int _XrayTex        = 0;
		public static readonly int _Color          = 0;
		public static readonly int _RimColor       = 0;
		public static readonly int _TintColor      = 0;
		public static readonly int _Alpha          = 0;
		public static readonly int _DissolveTimeline = 0;
		public static readonly int _FluxayColor1   = 0;
		public static readonly int _FluxayColor2   = 0;
		public static readonly int _FluxaySpeed    = 0;
		public static readonly int _FluxayTex      = 0;
		public static readonly int _FluxayMaskTex  = 0;
		public static readonly int _Mode           = 0;
		public static readonly int _Status         = 0;
		public static readonly int _Dissolvable    = 0;
		public static readonly int _SrcBlend       = 0;
		public static readonly int _DstBlend       = 0;
		public static readonly int _ZWrite         = 0;
		public static readonly int _ZTest          = 0;

		/// <summary>
		/// Loaded by Warmup and assigned to _XrayTex when a material moves into the xray group;
		/// Clear unloads it and resets it to null.
		/// </summary>
		private static Texture _XrayTex_Texture = null;
		private static Texture _FluxayTex_Texture = null;
		
		/// <summary>
		/// Decoded parts of a shader name plus the material's state. It is a struct, so the Change*
		/// methods edit a local copy and keep the unedited copy to compare against.
		/// </summary>
		public struct ShaderUsageInfo
		{
			public Shader      shader;
			public string      path;
			public string      group;
			public string      technique;
			public string      mode;
			public StateId     state;

			public override string ToString()
			{
				return string.Format("group = {0}, technique = {1}, mode = {2}, status = {3}", 
					string.IsNullOrEmpty(this.group)     ? "none" : this.group,
					string.IsNullOrEmpty(this.technique) ? "none" : this.technique,
					string.IsNullOrEmpty(this.mode)      ? "none" : this.mode, 
					this.state.ToString().ToLower()
				);
			}

			/// <summary>
			/// Example: path "Char", mode "Lit", group "xray", technique "skinning" and a state
			/// whose suffix entry is "fade" give "Hidden/Char/xray^skinning#Lit_new_fade". With no
			/// group, technique or suffix, the same inputs give "Char/Lit_new".
			/// </summary>
			private static void MakeFullName(StringBuilder sb, string path, string mode, StateId stateId, string group, string technique)
			{
				// Nothing is written when mode or path is empty, which makes the public overload
				// return string.Empty.
				if(string.IsNullOrEmpty(mode) || string.IsNullOrEmpty(path))
					return;

				// The state's integer value picks its suffix; a state mapped to an empty entry
				// adds no suffix.
				var ss = StateIdToShaderSuffixs[(int)stateId];
				// Hidden/ is prepended only when a suffix, group or technique is present;
				// _GetUsageInfo strips it again if found.
				if(!string.IsNullOrEmpty(ss) || !string.IsNullOrEmpty(group) || !string.IsNullOrEmpty(technique))
					sb.Append(HiddenShader_Prefix);
				if(!string.IsNullOrEmpty(path))
				{
					sb.Append(path);
					sb.Append('/');
				}

				if(!string.IsNullOrEmpty(group))
				{
					sb.Append(group);
					sb.Append('^');
				}

				if(!string.IsNullOrEmpty(technique))
				{
					sb.Append(technique);
					sb.Append('#');
				}

				// _new and the suffix follow the mode. _GetUsageInfo splits on '_' and keeps only
				// the first piece, so both are dropped on the way back, and a mode containing '_'
				// would not survive the round trip.
				sb.Append(mode + "_new");

				if(!string.IsNullOrEmpty(ss))
				{
					sb.Append('_');
					sb.Append(ss);
				}
			}

			public static string MakeFullName(string path, string mode, StateId status, string group = null, string technique = null)
			{
				var sb = StringUtils.newStringBuilder;
				MakeFullName(sb, path, mode, status, group, technique);
				return sb.Length <= 0 ? string.Empty : sb.ToString();
			}

			/// <summary>
			/// Builds the same name but returns it through StringHack.MakeTempNTString bound to
			/// ntstr. The Change* methods use the result only inside the using block that owns
			/// ntstr.
			/// </summary>
			public static string MakeFullName_TempNTString(StringHack.NTStringRef ntstr, string path, string mode, StateId status, string group = null, string technique = null)
			{
				var sb = StringUtils.newStringBuilder;
				MakeFullName(sb, path, mode, status, group, technique);
				return StringHack.MakeTempNTString(ntstr, sb);
			}

			/// <summary>
			/// Keeps the _Dissolvable int and the _DISSOLVABLE_ON keyword in step, so shader
			/// branches and property reads agree.
			/// </summary>
			private static void EnableDissolvable(Material mat, bool enable = true)
			{
				mat.SetInt("_Dissolvable", enable ? (int)Ternary.True: (int)Ternary.False);
				if(enable) mat.EnableKeyword("_DISSOLVABLE_ON");
				else       mat.DisableKeyword("_DISSOLVABLE_ON");
			}

			/// <summary>
			/// Chooses the ShadowCaster override tag from whether the _VERTEX_SKINNING keyword is
			/// on.
			/// </summary>
			public static void ResetShadowCasterTag(Material material)
			{
				if(!material.IsKeywordEnabled(ShaderKeyword_VertexSkinning[1]))
					material.SetOverrideTag("ShadowCaster", "Yes");
				else
					material.SetOverrideTag("ShadowCaster", "Yes-Skinning");
			}

			/// <summary>
			/// Moves material to newShader and reconfigures it. this is the target usage and
			/// oldUsage is the one being left. Only state, group and technique are compared, so if
			/// all three match nothing is done.
			/// </summary>
			public void OnChangeShader(Material material, ref ShaderUsageInfo oldUsage, Shader newShader)
			{
				if(this.state == oldUsage.state && 
					this.group == oldUsage.group && 
					this.technique == oldUsage.technique)
					return;

				//# Copy old parameter and setup new shader:
				var renderingMode = (RenderingMode)material.GetInt(ShaderFactory._Mode);
				// _Mode and the LightFX keyword are read before the swap below so setup uses the
				// old material's values. _Mode is cast to RenderingMode, so its values 0 to 4 must
				// follow that enum's order.
				bool lightFX      = material.IsKeywordEnabled(ShaderKeyword_LightFX[1]);

				// _Status is written before the swap; GetUsageInfo reads it back as the state,
				// because the name parse does not recover the state.
				material.SetInt(ShaderFactory._Status, (int)this.state);
				material.shader = newShader;

				//# Setup default parameter from old shader:
				if(lightFX) material.EnableKeyword(ShaderKeyword_LightFX[1]);
				
				// For any state not listed, the method returns right after the swap and the
				// LightFX restore, leaving blend, depth and queue untouched.
				switch(this.state)
				{
					default: return;
					case StateId.Normal:
					case StateId.Dissolving:
					case StateId.DissolvingOut:
					case StateId.Transparent:
					case StateId.Glitch:
					// Dissolve is on only for Dissolving and DissolvingOut; the other three listed
					// states turn it off.
					EnableDissolvable(material, this.state == StateId.Dissolving || this.state == StateId.DissolvingOut);
					material.SetInt(ShaderFactory._ZTest, (int)UnityEngine.Rendering.CompareFunction.LessEqual);
					switch(renderingMode)
					{
						default: return;
						case RenderingMode.Opaque:
						material.SetOverrideTag("RenderType", "Opaque");
						material.SetInt(ShaderFactory._SrcBlend, (int)UnityEngine.Rendering.BlendMode.One);
						material.SetInt(ShaderFactory._DstBlend, (int)UnityEngine.Rendering.BlendMode.Zero);
						material.SetInt(ShaderFactory._ZWrite, 1);
						bool hasAlphaTest = false;
						// The scan keeps _ALPHATEST_ON if the material already has it and clears
						// it otherwise, so an opaque material carries over its alpha-test choice.
						for(var i=0; i<material.shaderKeywords.Length; ++i)
						{
							if(material.shaderKeywords[i] == "_ALPHATEST_ON")
							{
								material.EnableKeyword("_ALPHATEST_ON");
								hasAlphaTest = true;
								break;
							}
						}
						if(!hasAlphaTest) material.DisableKeyword("_ALPHATEST_ON");
						material.DisableKeyword("_ALPHABLEND_ON");
						// Queues are ordered 2020 opaque, 2470 cutout and 3020 blended, so cutout
						// draws after opaque and blended draws last.
						material.renderQueue = 2020;
						break;

						case RenderingMode.AlphaTest:
						material.SetOverrideTag("RenderType", "TransparentCutout");
						material.SetInt(ShaderFactory._SrcBlend, (int)UnityEngine.Rendering.BlendMode.One);
						material.SetInt(ShaderFactory._DstBlend, (int)UnityEngine.Rendering.BlendMode.Zero);
						material.SetInt(ShaderFactory._ZWrite, 1);
						material.EnableKeyword("_ALPHATEST_ON");
						material.DisableKeyword("_ALPHABLEND_ON");
						material.renderQueue = 2470;
						break;

						case RenderingMode.Transparent:
						material.SetOverrideTag("RenderType", "Transparent");
						material.SetInt(ShaderFactory._SrcBlend, (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
						material.SetInt(ShaderFactory._DstBlend, (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
						material.SetInt(ShaderFactory._ZWrite, 1);
						material.DisableKeyword("_ALPHATEST_ON");
						material.EnableKeyword("_ALPHABLEND_ON");
						material.renderQueue = 3020;
						break;

						case RenderingMode.Additive:
						case RenderingMode.SoftAdditive:
						material.SetOverrideTag("RenderType", "Transparent");
						// Additive blends SrcAlpha with One; SoftAdditive blends OneMinusDstColor
						// with One. Neither writes depth.
						material.SetInt(ShaderFactory._SrcBlend, renderingMode == RenderingMode.Additive ? 
							(int)UnityEngine.Rendering.BlendMode.SrcAlpha:
							(int)UnityEngine.Rendering.BlendMode.OneMinusDstColor
						);
						material.SetInt(ShaderFactory._DstBlend, (int)UnityEngine.Rendering.BlendMode.One);
						material.SetInt(ShaderFactory._ZWrite, 0);
						material.DisableKeyword("_ALPHATEST_ON");
						material.DisableKeyword("_ALPHABLEND_ON");
						material.renderQueue = 3020;
						break;
					}
					break;

					// These two states force alpha blending at queue 3000 with depth writes
					// whatever the rendering mode. The mode only decides whether alpha test stays
					// on and, for the additive modes, which blend factors apply.
					case StateId.Transparent_States_First:
					case StateId.Transparent_States_Last:
					EnableDissolvable(material, false);
					material.SetOverrideTag("RenderType", "Transparent");
					material.SetFloat(ShaderFactory._ZWrite, 1);
					material.EnableKeyword("_ALPHABLEND_ON");
					material.renderQueue = 3000;
					material.SetInt(ShaderFactory._ZTest, (int)UnityEngine.Rendering.CompareFunction.LessEqual);
					switch(renderingMode)
					{
						default: return;
						case RenderingMode.Opaque:
						material.DisableKeyword("_ALPHATEST_ON");
						material.SetInt(ShaderFactory._SrcBlend, (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
						material.SetInt(ShaderFactory._DstBlend, (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
						break;

						case RenderingMode.AlphaTest:
						material.EnableKeyword("_ALPHATEST_ON");
						material.SetInt(ShaderFactory._SrcBlend, (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
						material.SetInt(ShaderFactory._DstBlend, (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
						break;

						case RenderingMode.Transparent:
						material.DisableKeyword("_ALPHATEST_ON");
						material.SetInt(ShaderFactory._SrcBlend, (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
						material.SetInt(ShaderFactory._DstBlend, (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
						break;
						
						case RenderingMode.Additive:
						case RenderingMode.SoftAdditive:
						material.DisableKeyword("_ALPHATEST_ON");
						material.SetInt(ShaderFactory._SrcBlend, renderingMode == RenderingMode.Additive ? 
							(int)UnityEngine.Rendering.BlendMode.SrcAlpha:
							(int)UnityEngine.Rendering.BlendMode.OneMinusDstColor
						);
						material.SetInt(ShaderFactory._DstBlend, (int)UnityEngine.Rendering.BlendMode.One);
						break;
					}
					break;
				}
			}
		}

		/// <summary>
		/// Touching any PropSetter&lt;T&gt; runs its static constructor, which calls DoInit and so
		/// runs this static constructor once. That single run registers the setters for every
		/// listed type.
		/// </summary>
		private static class PropSetterInit
		{
			static PropSetterInit()
			{
				PropSetter<Vector2>._invoke = (m, id, value) => { m.SetVector(id, value); };
				PropSetter<Vector3>._invoke = (m, id, value) => { m.SetVector(id, value); };
				PropSetter<Vector4>._invoke = (m, id, value) => { m.SetVector(id, value); };
				PropSetter<Quaternion>._invoke = (m, id, value) => { m.SetVector(id, new Vector4(value.x, value.y, value.z, value.w)); };
				PropSetter<Color>._invoke = (m, id, value) => { m.SetColor(id, value); };
				// Color32 channels are scaled to 0..1; for example (255,128,0,255) becomes (1,
				// 0.502, 0, 1).
				PropSetter<Color32>._invoke = (m, id, value) => { m.SetVector(id, new Vector4(value.r / 255f, value.g / 255f, value.b / 255f, value.a / 255f)); };
				PropSetter<Texture>._invoke = (m, id, value) => { m.SetTexture(id, value); };
				PropSetter<Matrix4x4>._invoke = (m, id, value) => { m.SetMatrix(id, value); };
				PropSetter<float>._invoke = (m, id, value) => { m.SetFloat(id, value); };
				PropSetter<double>._invoke = (m, id, value) => { m.SetFloat(id, (float)value); };
				PropSetter<int>._invoke = (m, id, value) => { m.SetInt(id, value); };
				PropSetter<uint>._invoke = (m, id, value) => { m.SetInt(id, (int)value); };
				PropSetter<short>._invoke = (m, id, value) => { m.SetInt(id, (int)value); };
				PropSetter<ushort>._invoke = (m, id, value) => { m.SetInt(id, (int)value); };
				PropSetter<byte>._invoke = (m, id, value) => { m.SetInt(id, (int)value); };
				PropSetter<sbyte>._invoke = (m, id, value) => { m.SetInt(id, (int)value); };
				PropSetter<char>._invoke = (m, id, value) => { m.SetInt(id, (int)value); };
				// Casting long or ulong to int keeps the low 32 bits, so 4294967297 becomes 1.
				PropSetter<long>._invoke = (m, id, value) => { m.SetInt(id, (int)value); };
				PropSetter<ulong>._invoke = (m, id, value) => { m.SetInt(id, (int)value); };
				// bool is stored as the int 1 or 0.
				PropSetter<bool>._invoke = (m, id, value) => { m.SetInt(id, value ? 1 : 0); };
			}

			internal static void DoInit() {}
		}

		public class PropSetter<T>
		{
			internal static Action<Material, int, T> _invoke;
			public static T _value;

			/// <summary>
			/// Returns false, without writing, when T has no registered setter, the material is
			/// null or it lacks the property. Callers count successes from this result.
			/// </summary>
			public static bool Invoke(Material m, int id, T value = default(T))
			{
				if(PropSetter<T>._invoke != null && m != null && m.HasProperty(id))
				{
					PropSetter<T>._invoke(m, id, value);
					return true;
				}
				return false;
			}

			/// <summary>
			/// Reading _invoke first runs the static constructor, which registers the built-in
			/// types. SetInvoker therefore throws for every type set in PropSetterInit and succeeds
			/// once for any other T.
			/// </summary>
			public static void SetInvoker(Action<Material, int, T> f)
			{
				if(PropSetter<T>._invoke == null)
					PropSetter<T>._invoke = f;
				else
					throw new Exception("Can't init twice");
			}

			static PropSetter() { PropSetterInit.DoInit(); }
		}
		
		private static class PropGetterInit
		{
			static PropGetterInit()
			{
				PropGetter<Vector4>._invoke = (m, id) => m.GetVector(id);
				PropGetter<Color>._invoke = (m, id) => m.GetColor(id);
				PropGetter<Texture>._invoke = (m, id) => m.GetTexture(id);
				PropGetter<Matrix4x4>._invoke = (m, id) => m.GetMatrix(id);
				PropGetter<float>._invoke = (m, id) => m.GetFloat(id);
				PropGetter<int>._invoke = (m, id) => m.GetInt(id);
			}

			internal static void DoInit() {}
		}

		public class PropGetter<T>
		{
			internal static Func<Material, int, T> _invoke;

			/// <summary>
			/// Returns default(T) when the property is missing or T has no getter. Only Vector4,
			/// Color, Texture, Matrix4x4, float and int are registered, so a Vector3 read always
			/// yields default.
			/// </summary>
			public static T Invoke(Material m, int id)
			{
				if(PropGetter<T>._invoke != null && m.HasProperty(id))
					return PropGetter<T>._invoke(m, id);
				else
					return default(T);
			}

			public static void SetInvoker(Func<Material, int, T> f)
			{
				if(PropGetter<T>._invoke == null)
					PropGetter<T>._invoke = f;
				else
					throw new Exception("Can't init twice");
			}

			static PropGetter() { PropGetterInit.DoInit(); }
		}

		private const int RenderQueueOffset = 20;
		/// <summary>
		/// Caches parsed usage per shader object so each shader name is parsed once.
		/// </summary>
		private static DataCache<object, ShaderUsageInfo> _ShaderUsageCache = new DataCache<object, ShaderUsageInfo>(60000, null, null, null, Collectable);

		/// <summary>
		/// Entries with no shader are flagged GenerationCollectable; all others are flagged
		/// AccessCollectable.
		/// </summary>
		private static DataCacheCollectableFlag Collectable(ShaderUsageInfo buf)
		{
			if(buf.shader == null)
				return DataCacheCollectableFlag.GenerationCollectable;
			else
				return DataCacheCollectableFlag.AccessCollectable;
		}

		/// <summary>
		/// Static field initializers run before this body, so the name arrays and the usage cache
		/// already exist when Warmup runs.
		/// </summary>
		static ShaderFactory()
		{
			ShaderFactory._Main_FX        = Shader.PropertyToID("_Main_FX");
			ShaderFactory._Light_FX       = Shader.PropertyToID("_Light_FX");
			ShaderFactory._Addon_FX       = Shader.PropertyToID("_Addon_FX");
			ShaderFactory._VertexSkinning = Shader.PropertyToID("_VertexSkinning");
			ShaderFactory._MainTex        = Shader.PropertyToID("_MainTex");
			ShaderFactory._XrayTex        = Shader.PropertyToID("_XrayTex");
			ShaderFactory._Color          = Shader.PropertyToID("_Color");
			ShaderFactory._RimColor       = Shader.PropertyToID("_RimColor");
			ShaderFactory._TintColor      = Shader.PropertyToID("_TintColor");
			ShaderFactory._Alpha          = Shader.PropertyToID("_Alpha");
			ShaderFactory._DissolveTimeline = Shader.PropertyToID("_DissolveTimeline");
			ShaderFactory._FluxayColor1   = Shader.PropertyToID("_FluxayColor1");
			ShaderFactory._FluxayColor2   = Shader.PropertyToID("_FluxayColor2");
			ShaderFactory._FluxaySpeed    = Shader.PropertyToID("_FluxaySpeed");
			ShaderFactory._FluxayTex      = Shader.PropertyToID("_FluxayTex");
			ShaderFactory._FluxayMaskTex  = Shader.PropertyToID("_FluxayMaskTex");
			ShaderFactory._Mode           = Shader.PropertyToID("_Mode");
			ShaderFactory._Status         = Shader.PropertyToID("_Status");
			ShaderFactory._Dissolvable    = Shader.PropertyToID("_Dissolvable");
			ShaderFactory._SrcBlend       = Shader.PropertyToID("_SrcBlend");
			ShaderFactory._DstBlend       = Shader.PropertyToID("_DstBlend");
			ShaderFactory._ZWrite         = Shader.PropertyToID("_ZWrite");
			ShaderFactory._ZTest          = Shader.PropertyToID("_ZTest");

			ShaderFactory.Warmup();
		}

		/// <summary>
		/// Clears first, so calling Warmup again unloads the previous textures before reloading.
		/// Loading happens only when Setup.IsMainProject() is true.
		/// </summary>
		public static void Warmup()
		{
			ShaderFactory.Clear();
			if(Setup.IsMainProject())
			{
				ShaderFactory._XrayTex_Texture = AssetLoader.Load<Texture>("Default/Texture/xray_shpere");
				ShaderFactory._FluxayTex_Texture = AssetLoader.Load<Texture>("Default/Texture/liuguang_01");
			}
		}

		/// <summary>
		/// Unloads each shared texture through Resources.UnloadAsset and nulls the field, so a
		/// second Clear does nothing.
		/// </summary>
		public static void Clear()
		{
			if(ShaderFactory._XrayTex_Texture != null)
			{
				Resources.UnloadAsset(ShaderFactory._XrayTex_Texture);
				ShaderFactory._XrayTex_Texture = null;
			}
			if(ShaderFactory._FluxayTex_Texture != null)
			{
				Resources.UnloadAsset(ShaderFactory._FluxayTex_Texture);
				ShaderFactory._FluxayTex_Texture = null;
			}
		}

		/// <summary>
		/// Enum.GetNames orders names by value, so index i names value i when StateId values run 0,
		/// 1, 2 and so on.
		/// </summary>
		private static readonly string[] StateIdNames           = Enum.GetNames(typeof(StateId));
		/// <summary>
		/// Indexed by the integer value of Group and Technique; entry 0 is empty, which means no
		/// group or technique in a shader name.
		/// </summary>
		private static readonly string[] ShaderGroupNames       = { string.Empty, ShaderFactory.ShaderGroupPrefix_xray };
		private static readonly string[] ShaderTechniqueNames   = { string.Empty, "skinning" };
		private static readonly string[] StateIdToShaderSuffixs = { string.Empty, "fade", "fade", string.Empty, string.Empty };
		/// <summary>
		/// Keyword option sets indexed by a material's int property. Empty entries are skipped by
		/// EnableKeyword, so index 0 of VertexSkinning means no keyword.
		/// </summary>
		public static readonly string[] ShaderKeyword_VertexSkinning = { string.Empty, "_VERTEX_SKINNING" };
		public static readonly string[] ShaderKeyword_AddonFX        = { "_ADDON_FX_NONE", ShaderFactory.ShaderKeyword_Fluxay, "_ADDON_FX_FLUXAYMASKED" };
		public static readonly string[] ShaderKeyword_MainFX         = { "_MAIN_FX_NONE", "_MAIN_FX_SIDE_LIT", "_MAIN_FX_RIM_LIT" };
		public static readonly string[] ShaderKeyword_LightFX        = { "_LIGHT_FX_NONE", "_LIGHT_FX_HIGHT_LIT" };

		/// <summary>
		/// Public and writable, so callers can replace these delegates; each defaults to the
		/// private implementation below.
		/// </summary>
		public static true_func ChangeShaderTechnique = _ChangeShaderTechnique;
		public static true_func ChangeShaderGroup     = _ChangeShaderGroup;
		public static true_func ChangeShaderState     = _ChangeShaderState;
		
		/// <summary>
		/// Out-of-range values, including _Count itself, give string.Empty instead of throwing.
		/// </summary>
		public static string ShaderGroupToName(Group group)
		{
			int gid = (int)group;
			if(gid < 0 || gid >= (int)Group._Count)
				return string.Empty;
			return ShaderFactory.ShaderGroupNames[gid];
		}

		public static string ShaderTechniqueToName(Technique tech)
		{
			int tid = (int)tech;
			if(tid < 0 || tid >= (int)Technique._Count)
				return string.Empty;
			return ShaderFactory.ShaderTechniqueNames[tid];
		}

		public static string ShaderStateIdToName(StateId status)
		{
			int id = (int)status;
			if(id < 0 || id >= (int)StateId._Count)
				return string.Empty;
			return ShaderFactory.StateIdNames[id];
		}

		/// <summary>
		/// Matching is ordinal and case-insensitive, so "fadein" matches "FadeIn". Null or unknown
		/// text falls back to StateId.Normal.
		/// </summary>
		public static StateId StringToStateId(string stateId)
		{
			for(var i=0; i<StateIdNames.Length; ++i)
				if(StateIdNames[i].Equals(stateId, StringComparison.OrdinalIgnoreCase))
					return (StateId)i;
			return StateId.Normal;
		}

		/// <summary>
		/// Looks up a shader by name. A name whose GetNTStringLength differs from Length is
		/// shortened for the lookup only.
		/// </summary>
		private static unsafe Shader _FindShaderInCache(string name)
		{
			if(!string.IsNullOrEmpty(name))
			{
				var len = StringHack.GetNTStringLength(name);
				var stringLength = name.Length;
				if(len != stringLength)
				{
					Shader shader = null;
					fixed(char* p = name)
					{
						// The int stored just before the characters is treated as the string's
						// length. It is set to len for the lookup and restored in finally, even if
						// Find throws.
						var stringLengthRef = (int*)((byte*)p - sizeof(int));
						*stringLengthRef = len;
						try
						{
							shader = ShaderCache.Find(name);
						}
						finally
						{
							*stringLengthRef = stringLength;
						}
					}
					return shader;
				}
				return ShaderCache.Find(name);
			}
			return null;
		}

		/// <summary>
		/// Changes only the group and keeps path, mode, state and technique. Returns false, leaving
		/// the material unchanged, when its shader name did not parse, the group is already set or
		/// no supported shader matches.
		/// </summary>
		private static bool _ChangeShaderGroup(Material m, string group)
		{
			if(m != null)
			{
				var oldUsage = ShaderFactory.GetUsageInfo(m);
				// An empty mode means the shader name had no '/' and cannot be rebuilt.
				if(!string.IsNullOrEmpty(oldUsage.mode))
				{
					group = group ?? string.Empty;
					if(oldUsage.group != group)
					{
						// fromUsage keeps the old values so OnChangeShader can tell what changed.
						var fromUsage = oldUsage;
						oldUsage.group = group;
						Shader shader = null;
						using(var tempNT = StringHack.AllocNTString())
						{
							shader = _FindShaderInCache(ShaderFactory.ShaderUsageInfo.MakeFullName_TempNTString(tempNT,
								oldUsage.path,  
								oldUsage.mode, 
								oldUsage.state,
								oldUsage.group,
								oldUsage.technique
							));
						}
						// Only the group change also requires shader.isSupported.
						if(shader != null && shader.isSupported)
						{
							oldUsage.OnChangeShader(m, ref fromUsage, shader);
							// Entering xray assigns the shared texture; any other group clears
							// _XrayTex.
							if(group == ShaderFactory.ShaderGroupPrefix_xray)
								ShaderFactory.PropSetter<Texture>.Invoke(m, ShaderFactory._XrayTex, ShaderFactory._XrayTex_Texture);
							else
								ShaderFactory.PropSetter<Texture>.Invoke(m, ShaderFactory._XrayTex, null);
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Same flow as the group change but edits the technique, without the isSupported check or
		/// any texture update.
		/// </summary>
		private static bool _ChangeShaderTechnique(Material m, string tech)
		{
			if(m != null)
			{
				var oldUsage = ShaderFactory.GetUsageInfo(m);
				if(!string.IsNullOrEmpty(oldUsage.mode))
				{
					tech = tech ?? string.Empty;
					if(oldUsage.technique != tech)
					{
						var fromUsage        = oldUsage;
						oldUsage.technique = tech;
						Shader shader = null;
						using(var tempNT = StringHack.AllocNTString())
						{
							shader = _FindShaderInCache(ShaderFactory.ShaderUsageInfo.MakeFullName_TempNTString(tempNT,
								oldUsage.path,  
								oldUsage.mode, 
								oldUsage.state,
								oldUsage.group,
								oldUsage.technique
							));
						}
						if(shader != null)
						{
							oldUsage.OnChangeShader(m, ref fromUsage, shader);
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Same flow for the state; the text is mapped through StringToStateId, so unknown text
		/// targets Normal.
		/// </summary>
		private static bool _ChangeShaderState(Material m, string state)
		{
			if(m != null)
			{
				var oldUsage = ShaderFactory.GetUsageInfo(m);
				if(!string.IsNullOrEmpty(oldUsage.mode))
				{
					StateId statusId = ShaderFactory.StringToStateId(state);
					if(oldUsage.state != statusId)
					{
						var fromUsage = oldUsage;
						oldUsage.state = statusId;
						Shader shader = null;
						using(var tempNT = StringHack.AllocNTString())
						{
							shader = _FindShaderInCache(ShaderFactory.ShaderUsageInfo.MakeFullName_TempNTString(tempNT, 
								oldUsage.path,  
								oldUsage.mode, 
								oldUsage.state,
								oldUsage.group,
								oldUsage.technique
							));
						}
						if(shader != null)
						{
							oldUsage.OnChangeShader(m, ref fromUsage, shader);
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Example: "Hidden/Char/xray^skinning#Lit_new_fade" loses Hidden/. The last '/' gives path
		/// "Char"; '^' gives group "xray"; the first '_' piece is "skinning#Lit"; and '#' gives
		/// technique "skinning" and mode "Lit".
		/// </summary>
		private static ShaderUsageInfo _GetUsageInfo(Shader shader)
		{
			ShaderUsageInfo usage = default(ShaderUsageInfo);
			if(shader != null)
			{
				// A cache hit returns the stored usage directly; state is never stored here.
				if(_ShaderUsageCache.TryGetValue(shader, out usage, true))
					return usage;

				string name = shader.name;
				if(name.StartsWith(HiddenShader_Prefix, StringComparison.Ordinal))
					name = name.Substring(HiddenShader_Prefix.Length);

				var sep = name.LastIndexOf('/');
				// Without a '/', only shader is set, leaving mode null, so the Change* methods
				// refuse such materials.
				if(sep != -1)
				{
					usage.path = name.Substring(0, sep);
					var mode = name.Substring(sep + 1);

					sep = mode.IndexOf('^');
					if(sep != -1)
					{
						usage.group = mode.Substring(0, sep);
						mode = mode.Substring(sep + 1);
					}
					else
						usage.group = string.Empty;

					var techDef = mode.Split('_');
					if(techDef.Length >= 1)
						usage.mode = techDef[0];
					else
						usage.mode = mode;

					sep = usage.mode.IndexOf('#');
					if(sep != -1)
					{
						usage.technique = usage.mode.Substring(0, sep);
						usage.mode      = usage.mode.Substring(sep + 1);
					}
					else
						usage.technique = string.Empty;
				}
				usage.shader = shader;
				// Failed parses are cached too, so the name is not parsed again.
				_ShaderUsageCache.Add(shader, usage);
			}
			return usage;
		}

		/// <summary>
		/// Combines the per-shader parse with the material's own _Status. Without that property,
		/// state stays at its default.
		/// </summary>
		public static ShaderUsageInfo GetUsageInfo(Material mat)
		{
			var usage = _GetUsageInfo(mat.shader);
			if(!mat.HasProperty(ShaderFactory._Status))
				return usage;
			var status = (StateId)mat.GetInt(ShaderFactory._Status);

			usage.state = status;
			return usage;
		}

		/// <summary>
		/// Builds the colour to write into dst from value and, for Modulate and Add, from src's
		/// colour times the optional tint.
		/// </summary>
		private static Color _GetModifiedColor(Material src, Material dst, int id, ref Color value, ColorFieldMask mask, ColorModifyType type, Color? tintColor = null)
		{
			Color color;
			if(mask != ColorFieldMask.All)
			{
				color       = ShaderFactory.PropGetter<Color>.Invoke(dst, id);
				// Replace in the masked path uses white as the base, while Modulate and Add
				// read src. For Add this means each selected channel becomes src + value.
				Color srcClr = (type == ColorModifyType.Modulate || type == ColorModifyType.Add) ? ShaderFactory.PropGetter<Color>.Invoke(src, id) : new Color(1,1,1,1);
				if(tintColor != null)
					srcClr = srcClr * tintColor.Value;
				// Bit i of mask selects channel i in r, g, b, a order. For example, mask bit 3
				// only with Modulate, src alpha 0.8 and value alpha 0.5 gives alpha 0.4, while rgb
				// keep dst's current values.
				for(var i=0; i<4; ++i)
				{
					var fid = (1 << i);
					if(((int)mask & fid) != 0)
					{
						switch(type)
						{
							case ColorModifyType.Replace:
							color[i] = value[i];
							break;

							case ColorModifyType.Modulate:
							color[i]= srcClr[i] * value[i];
							break;

							case ColorModifyType.Add:
							color[i] = srcClr[i] + value[i];
							break;
						}
					}
				}
			}
			else
			{
				// With the full mask, every channel is computed, and an unlisted type keeps dst's
				// current colour.
				switch(type)
				{
					case ColorModifyType.Replace:
					color = value;
					break;

					case ColorModifyType.Modulate:
					var srcClr1 = ShaderFactory.PropGetter<Color>.Invoke(src, id);
					if(tintColor != null) srcClr1 = srcClr1 * tintColor.Value;
					color =  srcClr1 * value;
					break;

					case ColorModifyType.Add:
					var srcClr2 = ShaderFactory.PropGetter<Color>.Invoke(src, id);
					if(tintColor != null) srcClr2 = srcClr2 * tintColor.Value;
					color = srcClr2 + value;
					break;

					default:
					color = ShaderFactory.PropGetter<Color>.Invoke(dst, id);
					break;
				}
			}
			return color;
		}

		/// <summary>
		/// Returns how many destination materials had the property and were written.
		/// </summary>
		public static int CommitPropsToShaders(BaseMaterialsCache mc, int id, Color value, 
			ColorFieldMask mask = ColorFieldMask.All, ColorModifyType type = ColorModifyType.Replace, Color? tintColor = null
		)
		{
			int count = 0;
			if(mc != null)
			{
				var allRenderers = mc.allRenderers;
				if(allRenderers != null)
				{
					for(int i=allRenderers.Count, k=0; k<i; ++k)
					{
						var ri = allRenderers[k];
						if(ri != null && ri.renderer != null)
						{
							for(var j=0; j<ri.materials.Length; ++j)
							{
								var src = ri.materials[j]._1;
								var dst = ri.materials[j]._2;
								if(src != null && dst != null && dst.HasProperty(id))
								{
									// Modulate and Add start from src, not dst, so repeated calls
									// do not compound. Modulating by 0.5 twice still gives src
									// times 0.5.
									dst.SetColor(id, _GetModifiedColor(src, dst, id, ref value, mask, type, tintColor));
									++count;
								}
							}
						}
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Counts only writes that PropSetter&lt;T&gt; accepted, so a T without a registered setter
		/// writes nothing and returns 0.
		/// </summary>
		public static int CommitPropsToShaders<T>(BaseMaterialsCache mc, int id, T value)
		{
			int count = 0;
			if(mc != null)
			{
				var allRenderers = mc.allRenderers;
				if(allRenderers != null)
				{
					for(int i=0; i<allRenderers.Count; ++i)
					{
						var ri = allRenderers[i];
						if(ri != null && ri.renderer != null)
						{
							for(var j=0; j<ri.materials.Length; ++j)
							{
								var dst = ri.materials[j]._2;
								if(dst != null && PropSetter<T>.Invoke(dst, id, value))
									++count;
							}
						}
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Dispatches on the stored value type to the matching typed setter. Types without a case
		/// leave succeed false and are not counted.
		/// </summary>
		public static int CommitPropsToShaders(BaseMaterialsCache mc, int id, DataTableEx.Value value)
		{
			int count = 0;
			if(mc != null)
			{
				var allRenderers = mc.allRenderers;
				if(allRenderers != null)
				{
					for(int i=0; i<allRenderers.Count; ++i)
					{
						var ri = allRenderers[i];
						if(ri != null && ri.renderer != null)
						{
							for(var j=0; j<ri.materials.Length; ++j)
							{
								var dst = ri.materials[j]._2;
								if(dst != null)
								{
									bool succeed = false;
									switch(value.valueType)
									{
										case DataTableEx.DataType.Vector4:
										Vector4 v4pm;
										value.Get(out v4pm);
										succeed = PropSetter<Vector4>.Invoke(dst, id, v4pm); 
										break;
										case DataTableEx.DataType.Color:
										Color cpm;
										value.Get(out cpm);
										succeed = PropSetter<Color>.Invoke(dst, id, cpm); 
										break;
										case DataTableEx.DataType.Color32:
										Color32 cpm32;
										value.Get(out cpm32);
										succeed = PropSetter<Color32>.Invoke(dst, id, cpm32); 
										break;

										case DataTableEx.DataType.Vector2:
										Vector2 v2pm;
										value.Get(out v2pm);
										succeed = PropSetter<Vector2>.Invoke(dst, id, v2pm); 
										break;
										case DataTableEx.DataType.Vector3:
										Vector3 v3pm;
										value.Get(out v3pm);
										succeed = PropSetter<Vector3>.Invoke(dst, id, v3pm); 
										break;
										
										case DataTableEx.DataType.Quaternion:
										Quaternion qpm;
										value.Get(out qpm);
										succeed = PropSetter<Quaternion>.Invoke(dst, id, qpm); 
										break;

										case DataTableEx.DataType.Int32:
										int ipm;
										value.Get(out ipm);
										succeed = PropSetter<int>.Invoke(dst, id, ipm); 
										break;

										case DataTableEx.DataType.Double:
										double dpm;
										value.Get(out dpm);
										succeed = PropSetter<double>.Invoke(dst, id, dpm); 
										break;

										// UserData is applied only when non-null, and it is passed
										// to the Texture setter.
										case DataTableEx.DataType.UserData:
										var obpm = value.ToUserData();
										if(obpm != null)
										{
											Texture tpm = obpm as Texture;
											succeed = PropSetter<Texture>.Invoke(dst, id, tpm); 
										}
										break;
									}
									
									if(succeed)
										++count;
								}
							}
						}
					}
				}
			}
			return count;
		}

		/// <summary>
		/// With value true, exactly the option equal to keyword is enabled and every other
		/// non-empty option is disabled; a keyword not in options leaves all disabled. With value
		/// false, all are disabled.
		/// </summary>
		public static void EnableKeyword(Material target, string keyword, string[] options, bool value)
		{
			if(value)
			{
				for(int i=0, j=options.Length; i<j; ++i)
				{
					var opt = options[i];
					if(string.IsNullOrEmpty(opt))
						continue;
					if(opt == keyword)
						target.EnableKeyword(opt);
					else
						target.DisableKeyword(opt);
				}
			}
			else
			{
				for(int i=0, j=options.Length; i<j; ++i)
				{
					var opt = options[i];
					if(string.IsNullOrEmpty(opt))
						continue;
					target.DisableKeyword(opt);
				}
			}
		}
		
		/// <summary>
		/// With ShaderKeyword_AddonFX, index 1 becomes 2 when a _FluxayMaskTex texture is set, and
		/// index 2 becomes 1 when none is set; other indices come back unchanged.
		/// </summary>
		public static int AddonFXKeywordModifier(Material target, int keywordIndex, string[] keywords)
		{
			var curKeyword = keywords[keywordIndex];

			bool hasMask = target.HasProperty(ShaderFactory._FluxayMaskTex) && target.GetTexture(ShaderFactory._FluxayMaskTex) != null;
			if(curKeyword == ShaderFactory.ShaderKeyword_Fluxay & hasMask)
				keywordIndex = Array.IndexOf(keywords, "_ADDON_FX_FLUXAYMASKED");
			else if(curKeyword == "_ADDON_FX_FLUXAYMASKED" && !hasMask)
				keywordIndex = Array.IndexOf(keywords, ShaderKeyword_Fluxay);
			return keywordIndex;
		}

		/// <summary>
		/// For each destination material with property id, this stores the keyword index and sets
		/// keywords by value. True enables the chosen keyword exclusively, False disables all, and
		/// any other value mirrors the source material. It returns the number of materials touched.
		/// </summary>
		public static int SetMaterialsKeyword(BaseMaterialsCache mc, int id, Ternary value, int keywordIndex, string[] keywords, Func<Material, int, string[], int> keywordModifier = null)
		{
			int count = 0;
			if(mc != null)
			{
				var allRenderers = mc.allRenderers;
				if(allRenderers != null)
				{
					// Read once before the loop, so keywordIndex must be valid whenever the cache
					// has a renderer list.
					var curKeyword = keywords[keywordIndex];
					for(int i=0; i<allRenderers.Count; ++i)
					{
						var ri = allRenderers[i];
						if(ri != null && ri.renderer != null)
						{
							for(var j=0; j<ri.materials.Length; ++j)
							{
								var dst = ri.materials[j]._2;
								if(dst != null && dst.HasProperty(id))
								{
									int newKeywordIndex = keywordIndex;
									var newKeyword      = curKeyword;
									if(keywordModifier != null)
									{
										// The modifier can pick a different index per material,
										// such as the masked Fluxay variant.
										newKeywordIndex = keywordModifier(dst, keywordIndex, keywords);
										if(newKeywordIndex != keywordIndex)
											newKeyword = keywords[newKeywordIndex];
									}

									dst.SetInt(id, newKeywordIndex);
									if(value == Ternary.True)
									{
										EnableKeyword(dst, newKeyword, keywords, true);
									}
									else if(value == Ternary.False)
									{
										EnableKeyword(dst, newKeyword, keywords, false);
									}
									else
									{
										// Mirrors whether src has the chosen keyword on, then
										// copies src's int value over the index written above.
										var src = ri.materials[j]._1;
										if(src != null)
										{
											if(src.IsKeywordEnabled(newKeyword))
												EnableKeyword(dst, newKeyword, keywords, true);
											else
												EnableKeyword(dst, newKeyword, keywords, false);

											dst.SetInt(id, src.GetInt(id));
										}
									}
									
									++count;
								}
							}
						}
					}
				}
			}
			return count;
		}

		private enum RenderingMode
		{
			Opaque,
			AlphaTest,
			Transparent,
			Additive,
			SoftAdditive,
			_Count
		}
	}
}
