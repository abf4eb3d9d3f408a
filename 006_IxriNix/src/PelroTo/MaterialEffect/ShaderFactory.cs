/*
 * Maps Unity shaders onto a naming scheme and swaps a material's shader for a variant that differs
 * in one name component. GetUsageInfo breaks a shader name into path, group, technique, type,
 * detail and subtype and caches the result per shader. Each Change* method rebuilds a full name
 * from that parsed info with one part replaced, looks the name up through _FindShaderInCache and
 * assigns the result. Some switches also seed properties on the material through the typed
 * PropSetter/PropGetter tables. The CommitPropsToShaders overloads push one property value into
 * every material of a BaseMaterialsCache and return how many materials took it.
 */
namespace PelroTo.MaterialEffect
{
	using UnityEngine;
	using Common;
	using System;
	using System.Text;
    using SolriTra;
    using IxriNix.ArcReactor.Internal;
    using IxriNix.ArcReactor;

	public static class ShaderFactory
	{
		/// <summary>
		/// Stripped from a name before parsing, and prepended when building any name whose subtype
		/// is not "simple" or that carries a group or technique.
		/// </summary>
		public const string HiddenShader_Prefix = "Hidden/";
		/// <summary>
		/// Group values found before the '^' in a shader name; ChangeShaderGroup seeds extra
		/// properties for xray and rim only.
		/// </summary>
		public const string ShaderGroupPrefix_xray = "xray";
        public const string ShaderGroupPrefix_hero = "hero";
        public const string ShaderGroupPrefix_rim = "rim";

		/// <summary>
		/// Property IDs are resolved once in the static constructor, so every setter call passes an
		/// int instead of a string.
		/// </summary>
		public static readonly int _MainTex;
        public static readonly int _XrayTex;
        public static readonly int _TintColor;
        public static readonly int _RimColor;
        public static readonly int _DissolveTimeline;
		/// <summary>
		/// Loaded by Warmup and unloaded by Clear; it stays null when Setup.IsMainProject() is
		/// false, and the xray switch then passes null to the material.
		/// </summary>
		static Texture _XrayTex_Texture;
		/// <summary>
		/// Keyed by the Shader object. Entries whose stored shader compares equal to null, as a
		/// destroyed Unity object does, are reported as collectable by Collectable.
		/// </summary>
		static DataCache<object, ShaderUsageInfo> _ShaderUsageCache; 

		public const string ShaderDetailPrefix_decal = "decal";
		public const string ShaderDetailPrefix_streamer = "streamer";
		public static readonly int _StreamerColor1;
		public static readonly int _StreamerColor2;
		public static readonly int _StreamerSpeedX;
		public static readonly int _StreamerSpeedY;
		public static readonly int _StreamerTex;
		static Texture _Streamer_Texture;


		/// <summary>
		/// Callback handed to the cache: an entry is marked collectable once its shader has been
		/// destroyed or is null.
		/// </summary>
		static DataCacheCollectableFlag Collectable(ShaderUsageInfo buf)
		{
			if (buf.shader == null)
				return DataCacheCollectableFlag.Collcted;
			return DataCacheCollectableFlag.Normal;
		}
		
		/// <summary>
		/// Runs before first use of the class, so the cache and property IDs exist before any parse
		/// or property write.
		/// </summary>
		static ShaderFactory()
		{
			_ShaderUsageCache = new DataCache<object, ShaderUsageInfo>(60000, null, null, null, Collectable);
			_MainTex = Shader.PropertyToID("_MainTex");
            _XrayTex = Shader.PropertyToID("_XrayTex");
            _TintColor = Shader.PropertyToID("_TintColor");
            _RimColor = Shader.PropertyToID("_RimColor");
            _DissolveTimeline = Shader.PropertyToID("_DissolveTimeline");
			_StreamerColor1 = Shader.PropertyToID("_StreamerColor1");
			_StreamerColor2 = Shader.PropertyToID("_StreamerColor2");
			_StreamerSpeedX = Shader.PropertyToID("_StreamerSpeedX");
			_StreamerSpeedY = Shader.PropertyToID("_StreamerSpeedY");
			_StreamerTex = Shader.PropertyToID("_StreamerTex");
			// Loads the default textures as part of type initialization.
			Warmup();
		}

		/// <summary>
		/// Callable again later: Clear runs first, so a repeat call unloads the previous textures
		/// before loading new ones.
		/// </summary>
		public static void Warmup()
		{
			Clear();
			if (Setup.IsMainProject())
			{
				_XrayTex_Texture = AssetLoader.Load<Texture>("Default/Texture/xray_shpere");
				_Streamer_Texture = AssetLoader.Load<Texture>("Default/Texture/liuguang_01");
			}
		}
		
		/// <summary>
		/// Unloads each texture that is loaded and nulls the field; safe to call when nothing is
		/// loaded.
		/// </summary>
		public static void Clear()
		{
			if (_XrayTex_Texture != null)
			{
				Resources.UnloadAsset(_XrayTex_Texture);
				_XrayTex_Texture = null;
			}
			if (_Streamer_Texture != null)
			{
				Resources.UnloadAsset(_Streamer_Texture);
				_Streamer_Texture = null;
			}
		}

		/// <summary>
		/// Indexed by the ShaderGroup enum value; entry 0 is the empty group, so the arrays' order
		/// must match the enums.
		/// </summary>
		static readonly string[] ShaderGroupNames = {
			string.Empty,
			ShaderFactory.ShaderGroupPrefix_xray,
			ShaderFactory.ShaderGroupPrefix_hero,
			ShaderFactory.ShaderGroupPrefix_rim
		};
		static readonly string[] ShaderTechniqueNames = {
			string.Empty,
			"skinning"
		};
		static readonly string[] ShaderDetailNames = {
			string.Empty,
			ShaderFactory.ShaderDetailPrefix_streamer,
		};


		/// <summary>
		/// Values outside 0 to Count-1 map to the empty string instead of throwing.
		/// </summary>
		public static string ShaderGroupToName(ShaderGroup group)
		{
			int index = (int)group;
			if (index < 0 || index >= (int)ShaderGroup.Count)
				return string.Empty;
			return ShaderGroupNames[index];
		}

		public static string ShaderDetailToName(ShaderDetail detail)
		{
			int index = (int)detail;
			if (index < 0 || index >= (int)ShaderDetail.Count)
				return string.Empty;
			return ShaderDetailNames[index];
		}

		public static string ShaderTechniqueToName(ShaderTechnique tech)
		{
			int index = (int)tech;
			if (index < 0 || index >= (int)ShaderTechnique.Count)
				return string.Empty;
			return ShaderTechniqueNames[index];
		}

        /// <summary>
        /// Looks a name up in ShaderCache, returning null for null or empty input.
        /// </summary>
        static unsafe Shader _FindShaderInCache(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            int realLen = StringHack.GetNTStringLength(name);
            int originLen = name.Length;

            // When StringHack.GetNTStringLength reports a shorter length than Length, the lookup
            // runs with the string's length field temporarily set to that length; the finally
            // block writes the original length back even if Find throws.
            if (realLen != originLen)
            {
                Shader ret = null;
                fixed (char* p = name)
                {
                    int* header = (int*)p - 1;
                    *header = realLen;
                    try
                    {
                        ret = ShaderCache.Find(name);
                    }
                    finally
                    {
                        *header = originLen;
                    }
                }
                return ret;
            }
			return ShaderCache.Find(name);
        }

        /// <summary>
        /// Public delegate fields let callers replace the behaviour; by default they point at the
        /// private implementations below.
        /// </summary>
        public static Func<Material, string, bool> ChangeShaderGroup = _ChangeShaderGroup;
        /// <summary>
        /// Returns false when the material is null, its shader does not parse to a type, or no
        /// supported variant exists. A null group becomes empty, so the search is for the ungrouped
        /// variant.
        /// </summary>
        static bool _ChangeShaderGroup(Material m, string group)
		{
			if (m != null)
			{
				group = group ?? string.Empty;
				ShaderUsageInfo info = GetUsageInfo(m.shader);
				if (string.IsNullOrEmpty(info.type) == false)
				{
					Shader newShader = null;
                    using (var ntstr = StringHack.AllocNTString())
                    {
                        newShader = _FindShaderInCache(ShaderUsageInfo.MakeFullName_TempNTString(ntstr,
                            info.path, info.type, info.subtype, group, info.technique, info.detail));
                    }

					// Only this switch also requires isSupported; the other Change* methods accept
					// any shader found.
					if (newShader != null && newShader.isSupported)
					{
						m.shader = newShader;

						// Runs after the shader swap, because PropSetter writes only when the new
						// shader has the property.
						switch (group)
						{
							case ShaderGroupPrefix_xray:
								PropSetter<Texture>.Invoke(m, _XrayTex, _XrayTex_Texture);
								break;
							// Rim starts at white; xray gets the default texture; hero and empty
							// groups need no setup.
							case ShaderGroupPrefix_rim:
								PropSetter<Color>.Invoke(m, _RimColor, Color.white);
								break;
						}

						return true;
					}
				}
			}
			return false;
		}


		public static Func<Material, string, bool> ChangeShaderTech = _ChangeShaderTech;
        /// <summary>
        /// Same flow as the group switch, replacing only the technique; a null technique searches
        /// for the variant without one.
        /// </summary>
        static bool _ChangeShaderTech(Material m, string tech)
        {
            if (m != null)
            {
                ShaderUsageInfo info = GetUsageInfo(m.shader);
                if (string.IsNullOrEmpty(info.type) == false)
                {
                    Shader newShader = null;
                    using (var ntstr = StringHack.AllocNTString())
                    {
                        newShader = _FindShaderInCache(ShaderUsageInfo.MakeFullName_TempNTString(ntstr,
                            info.path, info.type, info.subtype, info.group, tech ?? string.Empty, info.detail));
                    }

                    if (newShader != null)
                    {
                        m.shader = newShader;
                        return true;
                    }
                }
            }
            return false;
        }

		public static Func<Material, string, bool> ChangeShaderType = _ChangeShaderType;
        /// <summary>
        /// Unlike the other switches, an empty type is rejected up front, since a name without type
        /// cannot be built.
        /// </summary>
        static bool _ChangeShaderType(Material m, string type)
		{
			if (m != null && string.IsNullOrEmpty(type) == false)
			{
				ShaderUsageInfo info = GetUsageInfo(m.shader);
				if (string.IsNullOrEmpty(info.type) == false)
				{
					Shader newShader = null;
                    using (var ntstr = StringHack.AllocNTString())
                    {
                        newShader = _FindShaderInCache(ShaderUsageInfo.MakeFullName_TempNTString(ntstr, 
                            info.path, type, info.subtype, info.group, info.technique, info.detail));
                    }
					if (newShader != null)
					{
						m.shader = newShader;
						return true;
					}
				}
			}
			return false;
		}

		public static Func<Material, string, bool> ChangeShaderDetail = _ChangeShaderDetail;
        /// <summary>
        /// Replaces only the detail; a null detail searches for the variant without a '-' suffix.
        /// </summary>
        static bool _ChangeShaderDetail(Material m, string detail)
        {
            if (m != null)
            {
                ShaderUsageInfo info = GetUsageInfo(m.shader);
                if (string.IsNullOrEmpty(info.type) == false)
                {
                    Shader newShader = null;
                    using (var ntstr = StringHack.AllocNTString())
                    {
                        newShader = _FindShaderInCache(ShaderUsageInfo.MakeFullName_TempNTString(ntstr, 
                            info.path, info.type, info.subtype, info.group, info.technique, detail ?? string.Empty));
                    }
                    if (newShader != null)
                    {
						m.shader = newShader;

						if (detail == ShaderDetailPrefix_decal)
						{

						}
						else if (detail == ShaderDetailPrefix_streamer)
						{
							// Streamer defaults are written only when the material has no streamer
							// texture yet, so values already set by a material are kept.
							if (PropGetter<Texture>.Invoke(m, _StreamerTex) == null)
							{
								PropSetter<Texture>.Invoke(m, _StreamerTex, _Streamer_Texture);
								PropSetter<Color>.Invoke(m, _StreamerColor1, Color.white);
								PropSetter<Color>.Invoke(m, _StreamerColor2, Color.white);
								PropSetter<float>.Invoke(m, _StreamerSpeedX, 0.2f);
								PropSetter<float>.Invoke(m, _StreamerSpeedY, 0.2f);
							}
						}
						return true;
                    }
                }
            }
            return false;
        }

		public static Func<Material, string, bool> ChangeShaderSubtype = _ChangeShaderSubtype;
        /// <summary>
        /// Replaces the subtype. A null or empty subtype makes MakeFullName leave the builder
        /// empty.
        /// </summary>
        static bool _ChangeShaderSubtype(Material m, string subtype)
        {
            if (m != null)
            {
                ShaderUsageInfo info = GetUsageInfo(m.shader);
                if (string.IsNullOrEmpty(info.type) == false)
                {
                    Shader newShader = null;
                    using (var ntstr = StringHack.AllocNTString())
                    {
                        newShader = _FindShaderInCache(ShaderUsageInfo.MakeFullName_TempNTString(ntstr, 
							info.path, info.type, subtype, info.group, info.technique, info.detail));
                    }
                    if (newShader != null)
                    {
                        m.shader = newShader;
                        return true;
                    }
                }
            }
            return false;
        }

		/// <summary>
		/// Returns the variant shader instead of assigning it, or null when the input does not
		/// parse to a type. group and subtype are used as passed, without null substitution.
		/// </summary>
		public static Shader ChangeShader(Shader shader, string group, string subtype)
        {
            ShaderUsageInfo info = GetUsageInfo(shader);
            if (string.IsNullOrEmpty(info.type) == false)
            {
                using (var ntstr = StringHack.AllocNTString())
                {
                    return _FindShaderInCache(ShaderUsageInfo.MakeFullName_TempNTString(ntstr,
                        info.path, info.type, subtype, group, info.technique, info.detail));
                }
            }
            return null;
        }

        /// <summary>
        /// Parses a shader name into its parts, caching the result per shader; a null shader yields
        /// a default struct with all fields null.
        /// </summary>
        public static ShaderUsageInfo GetUsageInfo(Shader shader)
        {
			ShaderUsageInfo ret = default(ShaderUsageInfo);
            if(shader != null)
            {
                // A hit returns the cached parse, so each shader's name is split only once while
                // its entry lives.
                if (_ShaderUsageCache.TryGetValue(shader, out ret, true))
                    return ret;
                string name = shader.name;

                // Ordinal comparison keeps the prefix check independent of culture.
                if (name.StartsWith(HiddenShader_Prefix, StringComparison.Ordinal))
                    name = name.Substring(HiddenShader_Prefix.Length);

                const char separator = '/';
                const char technique_separator = '#';
                const char type_separator = '-';
                const char group_separator = '^';
                // Example: "Hidden/Fx/xray^skinning#Lit-streamer_simple" becomes path "Fx" and
                // remainder "xray^skinning#Lit-streamer_simple". With no '/', nothing is parsed,
                // type stays null and every Change* call rejects the shader.
                int indexOfSplitter = name.LastIndexOf(separator);
                if(indexOfSplitter != -1)
                {
                    ret.path = name.Substring(0, indexOfSplitter);
                    name = name.Substring(indexOfSplitter + 1);

                    // Group comes first: "xray^skinning#Lit-streamer_simple" gives group "xray"
                    // and leaves "skinning#Lit-streamer_simple".
                    int groupSplitter = name.IndexOf(group_separator);
                    if (groupSplitter != -1)
                    {
                        ret.group = name.Substring(0, groupSplitter);
                        name = name.Substring(groupSplitter + 1);
                    }
                    else
                    {
                        ret.group = string.Empty;
                    }

                    // Splitting on '_' gives type "skinning#Lit-streamer" and subtype "simple".
                    // Parts after a second '_' are ignored, and a name without '_' gets an empty
                    // type.
                    string[] names = name.Split('_');
                    if (names.Length >= 2)
                    {
                        ret.type = names[0];
                        ret.subtype = names[1];
                    }
                    else
                    {
                        ret.type = string.Empty;
                    }

                    // "skinning#Lit-streamer" gives technique "skinning" and type "Lit-streamer";
                    // without '#' the technique stays null.
                    int technique_splitter = ret.type.IndexOf(technique_separator);
                    if(technique_splitter != -1)
                    {
                        ret.technique = ret.type.Substring(0, technique_splitter);
                        ret.type = ret.type.Substring(technique_splitter + 1);
                    }

                    // "Lit-streamer" gives detail "streamer" and type "Lit"; without '-' the
                    // detail stays null.
                    int detailSplitter = ret.type.IndexOf(type_separator);
                    if (detailSplitter != -1)
                    {
                        ret.detail = ret.type.Substring(detailSplitter + 1);
                        ret.type = ret.type.Substring(0, detailSplitter);
                    }
                }
                // The shader is stored too, so the cache's Collectable check can see when it is
                // destroyed.
                ret.shader = shader;
                // Cached even when parsing failed, so unparsable shaders are not re-split on every
                // call.
                _ShaderUsageCache.Add(shader, ret);
            }
            return ret;
        }

		/// <summary>
		/// Parsed parts of a shader name; null and empty strings both mean the part is absent.
		/// </summary>
		public struct ShaderUsageInfo
		{
			public Shader shader;
			public string path;
			public string group;
			public string technique;
			public string type;
			public string detail;
			public string subtype;

            /// <summary>
            /// Builds the inverse of GetUsageInfo's parse:
            /// [Hidden/]path/[group^][tech#]type[-detail]_subtype. For example,
            /// ("Fx","Lit","simple") gives "Fx/Lit_simple", and the same with group "rim" gives
            /// "Hidden/Fx/rim^Lit_simple".
            /// </summary>
            static void MakeFullName(StringBuilder sb, string path, string type, string subtype, string group,
                string tech, string detail)
            {
                // Missing type, path or subtype leaves the builder untouched, which callers read
                // as "no name".
                if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(path) || string.IsNullOrEmpty(subtype))
                    return;
				// Hidden/ is added for any non-"simple" subtype, or whenever a group or technique
				// is present.
				if (subtype != "simple" || string.IsNullOrEmpty(group) == false || string.IsNullOrEmpty(tech) == false)
					sb.Append(ShaderFactory.HiddenShader_Prefix);
				if(string.IsNullOrEmpty(path) == false)
				{
                    sb.Append(path);
					sb.Append('/');
				}
				if (string.IsNullOrEmpty(group) == false)
				{
                    sb.Append(group);
                    sb.Append('^');
                }
				if (string.IsNullOrEmpty(tech) == false)
				{
					sb.Append(tech);
					sb.Append('#');
				}
				sb.Append(type);
				if(string.IsNullOrEmpty(detail) == false)
				{
					sb.Append('-');
					sb.Append(detail);
				}
				sb.Append('_');
				sb.Append(subtype);
            }


            /// <summary>
            /// Returns string.Empty instead of a partial name when a required part is missing.
            /// </summary>
            public static string MakeFullName(string path, string type, string subtype, string group = null, string tech = null, string detail = null)
            {
                StringBuilder sb = StringUtils.newStringBuilder;
                MakeFullName(sb, path, type, subtype, group, tech, detail);
                if (sb.Length <= 0)
                    return string.Empty;

                return sb.ToString();
            }


            /// <summary>
            /// Fills a temporary string from the builder through StringHack rather than allocating
            /// one; callers use it inside the using block that owns ntstr.
            /// </summary>
            public static string MakeFullName_TempNTString(StringHack.NTStringRef ntstr, string path, string type, string subtype, 
                string group = null, string tech = null, string detail = null)
            {
                StringBuilder sb = StringUtils.newStringBuilder;
                MakeFullName(sb, path, type, subtype, group, tech, detail);
                
                return StringHack.MakeTempNTString(ntstr, sb);
            }

		}


		/// <summary>
		/// Per-type table of material writers; each closed generic type has its own _invoke.
		/// </summary>
		public class PropSetter<T>
		{
			internal static Action<Material, int, T> _invoke;
			public static T _value;

			/// <summary>
			/// Touching any PropSetter&lt;T&gt; runs PropSetterInit's static constructor, which
			/// fills _invoke for every built-in type at once.
			/// </summary>
			static PropSetter()
			{
				PropSetterInit.DoInit();
			}

			/// <summary>
			/// Returns true only when an invoker exists for T and the material is non-null and has
			/// the property; callers count changed materials from this.
			/// </summary>
			public static bool Invoke(Material m, int id, T value = default(T))
			{
				if (_invoke != null && m != null && m.HasProperty(id))
				{
					_invoke(m, id, value);
					return true;
				}
				return false;
			}

			/// <summary>
			/// Registers a writer for a type not covered by PropSetterInit. A built-in type already
			/// has one by the time this runs, so the call throws.
			/// </summary>
			public static void SetInvoker(Action<Material, int, T> f)
			{
				if (_invoke == null)
				{
					_invoke = f;
				}
				else throw new Exception("Can't init twice");
			}
		}

		/// <summary>
		/// Holds the built-in writers; DoInit is empty and only forces this constructor to run.
		/// </summary>
		static class PropSetterInit
		{
			static PropSetterInit()
			{
				PropSetter<Vector2>._invoke = (m, id, value) => m.SetVector(id, value);
				PropSetter<Vector3>._invoke = (m, id, value) => m.SetVector(id, value);
				PropSetter<Vector4>._invoke = (m, id, value) => m.SetVector(id, value);
				PropSetter<Quaternion>._invoke = (m, id, value) => m.SetVector(id, new Vector4(value.x, value.y, value.z, value.w));
				PropSetter<Color>._invoke = (m, id, value) => m.SetColor(id, value);
				// Unity has no SetColor32 here, so bytes are normalised to 0..1: 255 gives 1.0,
				// 128 gives about 0.502.
				PropSetter<Color32>._invoke = (m, id, value) => m.SetVector(id, new Vector4(value.r / 255f, value.g / 255f, value.b / 255f, value.a / 255f));
				PropSetter<Texture>._invoke = (m, id, value) => m.SetTexture(id, value);
				PropSetter<Matrix4x4>._invoke = (m, id, value) => m.SetMatrix(id, value);
				PropSetter<float>._invoke = (m, id, value) => m.SetFloat(id, value);
				// Integer-like types are cast to int; for long and ulong the default unchecked
				// cast keeps only the low 32 bits.
				PropSetter<double>._invoke = (m, id, value) => m.SetFloat(id, (float)value);
				PropSetter<int>._invoke = (m, id, value) => m.SetInt(id, value);
				PropSetter<uint>._invoke = (m, id, value) => m.SetInt(id, (int)value);
				PropSetter<short>._invoke = (m, id, value) => m.SetInt(id, (int)value);
				PropSetter<ushort>._invoke = (m, id, value) => m.SetInt(id, (int)value);
				PropSetter<byte>._invoke = (m, id, value) => m.SetInt(id, (int)value);
				PropSetter<sbyte>._invoke = (m, id, value) => m.SetInt(id, (int)value);
				PropSetter<char>._invoke = (m, id, value) => m.SetInt(id, (int)value);
				PropSetter<long>._invoke = (m, id, value) => m.SetInt(id, (int)value);
				PropSetter<ulong>._invoke = (m, id, value) => m.SetInt(id, (int)value);
				// Booleans are stored as 1 or 0.
				PropSetter<bool>._invoke = (m, id, value) => m.SetInt(id, value ? 1 : 0);
				
			}

			internal static void DoInit() {}
		}

		/// <summary>
		/// Readers exist only for Vector4, Color, Texture, Matrix4x4, float and int; for any other
		/// T, Invoke returns default(T).
		/// </summary>
		public class PropGetter<T>
		{
			internal static Func<Material, int, T> _invoke;

			static PropGetter()
			{
				PropGetterInit.DoInit();
			}

			/// <summary>
			/// Returns default(T) when there is no reader or the property is missing, so the
			/// streamer check sees null for a missing texture.
			/// </summary>
			public static T Invoke(Material m, int id)
			{
				if (_invoke != null && m.HasProperty(id))
				{
					return _invoke(m, id);
				}
				return default(T);
			}

			public static void SetInvoker(Func<Material, int, T> f)
			{
				if (_invoke == null)
				{
					_invoke = f;
				}
				else throw new Exception("Can't init twice");
			}
		}

		static class PropGetterInit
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

			internal static void DoInit() { }
		}

		/// <summary>
		/// Computes the color to write from the material's current color, the given value, a
		/// channel mask and a combine rule.
		/// </summary>
		static Color _GetModifiedColor(Material m, int id, ref Color value, ColorFieldMask mask, ColorModifyType type)
		{
			// A full replace needs no read, so it starts from white, which every channel then
			// overwrites; otherwise it starts from the current color.
			Color c = type == ColorModifyType.Replace && mask == ColorFieldMask.All ? Color.white : PropGetter<Color>.Invoke(m, id);

			for (int i = 0; i < 4; ++i)
			{
				// Bit 1<<i of the mask selects Color index i (r, g, b, a). Example: current
				// (0.5,0.5,0.5,1), value (2,1,1,1), only bit 0 set, Modulate gives (1,0.5,0.5,1).
				// Add does not clamp.
				int channel = (1 << i);
				if ((mask & (ColorFieldMask)channel) != 0)
				{
					switch (type)
					{
						case ColorModifyType.Replace:
							c[i] = value[i];
							break;
						case ColorModifyType.Modulate:
							c[i] = c[i] * value[i];
							break;
						case ColorModifyType.Add:
							c[i] = c[i] + value[i];
							break;
					}
				}
			}
			return c;
		}

		/// <summary>
		/// Writes a masked or combined color to every material in the cache that has the property;
		/// returns the number written.
		/// </summary>
		public static int CommitPropsToShaders(BaseMaterialsCache mc, int id, Color value, 
            ColorFieldMask mask = ColorFieldMask.All, 
            ColorModifyType type = ColorModifyType.Replace)
		{
			int count = 0;
            if(mc != null)
            {
                var renderers = mc.allRenderers;
                if(renderers != null)
                {
                    for (int len = renderers.Count, i = 0; i < len; ++i)
                    {
                        var mat = renderers[i];
                        if(mat != null && mat.renderer != null)
                        {
                            var materials = mat.materials;
                            for (int k = 0; k < materials.Length; k++)
                            {
                                Material m = materials[k]._2;
								// Material-less slots and materials without the property are
								// skipped and not counted.
								if (m != null && m.HasProperty(id))
								{
                                    
									m.SetColor(id, _GetModifiedColor(m, id, ref value, mask, type));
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
		/// Generic form: counts a material only when PropSetter&lt;T&gt; wrote it, so a T without a
		/// registered writer always returns 0.
		/// </summary>
		public static int CommitPropsToShaders<T>(BaseMaterialsCache mc, int id, T value)
		{
			int count = 0;
            if(mc != null)
            {
				var renderers = mc.allRenderers;
                if(renderers != null)
                {
					for (int len = renderers.Count, i = 0; i < len; ++i)
                    {
						var mat = renderers[i];
						if(mat != null && mat.renderer != null)
                        {
                            var materials = mat.materials;
                            for (int k = 0; k < materials.Length; k++)
                            {
                                Material m = materials[k]._2;
								if (m != null)
								{
									if (PropSetter<T>.Invoke(m, id, value))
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
		/// Dispatches on the stored value's type to the matching setter; value types not listed in
		/// the switch change nothing and count nothing.
		/// </summary>
		public static int CommitPropsToShaders(BaseMaterialsCache mc, int id, DataTableEx.Value value)
		{
			int count = 0;
            if(mc != null)
            {
                var renderers = mc.allRenderers;
                if(renderers != null)
                {
                    for (int len = renderers.Count, i = 0; i < len; ++i)
                    {
                        var mat = renderers[i];
                        if (mat != null && mat.renderer != null)
                        {
                            var materials = mat.materials;
                            for (int k = 0; k < materials.Length; k++)
                            {
                                Material m = materials[k]._2;
								if (m != null)
								{
									bool changed = false;
									switch (value.valueType)
									{
										case DataTableEx.DataType.Color:
											{
												Color c = new Color();
												value.Get(out c);
												changed = PropSetter<Color>.Invoke(m, id, c);
											}
											break;
										case DataTableEx.DataType.Color32:
											{
												Color32 c = new Color32();
												value.Get(out c);
												changed = PropSetter<Color32>.Invoke(m, id, c);
											}
											break;
										case DataTableEx.DataType.Vector2:
											{
												Vector2 c = new Vector2();
												value.Get(out c);
												changed = PropSetter<Vector2>.Invoke(m, id, c);
											}
											break;
										case DataTableEx.DataType.Vector3:
											{
												Vector3 c = new Vector3();
												value.Get(out c);
												changed = PropSetter<Vector3>.Invoke(m, id, c);
											}
											break;
										case DataTableEx.DataType.Vector4:
											{
												Vector4 c = new Vector4();
												value.Get(out c);
												changed = PropSetter<Vector4>.Invoke(m, id, c);
											}
											break;
										case DataTableEx.DataType.Quaternion:
											{
												Quaternion c = new Quaternion();
												value.Get(out c);
												changed = PropSetter<Quaternion>.Invoke(m, id, c);
											}
											break;
										case DataTableEx.DataType.Int:
											{
												int c = 0;
												value.Get(out c);
												changed = PropSetter<int>.Invoke(m, id, c);
											}
											break;
										case DataTableEx.DataType.Float:
											{
												// Float values are read as double and narrowed to
												// float by the double writer.
												double c = 0;
												value.Get(out c);
												changed = PropSetter<double>.Invoke(m, id, c);
											}
											break;
										case DataTableEx.DataType.UserData:
											{
												// A null user value is skipped; a non-Texture object
												// becomes a null Texture, which is still passed to
												// SetTexture.
												var userdata = value.ToUserData();
												if (userdata != null)
												{
													Texture texture = userdata as Texture;
													changed = PropSetter<Texture>.Invoke(m, id, texture);
												}
											}
											break;
										default:
											break;
									}
									if (changed)
										++count;
								}
                            }
                        }
                    }
                }
            }
			return count;
		}
	}
}
