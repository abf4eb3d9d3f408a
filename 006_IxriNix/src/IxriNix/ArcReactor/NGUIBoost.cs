/*
 * Plugs pooled materials, length-limited mesh setters and a shader-name lookup into NGUI's
 * UIDrawCall through reflection. The static constructor resolves clip property IDs and element
 * sizes, and builds a Material pool on the Diffuse shader. Setup then passes
 * NewMaterial/DeleteMaterial, the six mesh setters and FindShader to static UIDrawCall methods.
 * The mesh setters take a reusable array plus a count: they overwrite the array's length field for
 * the duration of the Unity setter call, so Unity reads only the first count elements, then
 * restore it. TestArrayHacker checks that this works on the running runtime.
 */
#pragma warning disable 0612, 0618

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using SolriTra;

namespace IxriNix.ArcReactor
{
    using Common;
    using StringHack = IxriNix.ArcReactor.Internal.StringHack;

    /// <summary>
    /// 接入 NGUI Boost 包。
    /// </summary>
    public static partial class NGUIBoost
    {
        //
        // @ 公开静态实现
        //
        static NGUIBoost()
        {
            // There are four clip slots. ClipRange[i] and ClipArgs[i] belong to the same slot, and
            // NewMaterial walks both arrays together.
            ClipRange = new int[]
            {
                Shader.PropertyToID("_ClipRange0"),
                Shader.PropertyToID("_ClipRange1"),
                Shader.PropertyToID("_ClipRange2"),
                Shader.PropertyToID("_ClipRange3"),
            };
            ClipArgs = new int[]
            {
                Shader.PropertyToID("_ClipArgs0"),
                Shader.PropertyToID("_ClipArgs1"),
                Shader.PropertyToID("_ClipArgs2"),
                Shader.PropertyToID("_ClipArgs3"),
            };
            // These marshalled sizes are used only to add byte counts to MemoryHelper.TotalSaved;
            // for example, Vector3 is 12 bytes.
            _Vector2_Size = Marshal.SizeOf(typeof(Vector2));
            _Vector3_Size = Marshal.SizeOf(typeof(Vector3));
            _Vector4_Size = Marshal.SizeOf(typeof(Vector4));
            _Color32_Size = Marshal.SizeOf(typeof(Color32));
            // These defaults go into the clip slots of a material whose shader was just switched:
            // range (0,0,1,1) and args (1000,1000,0,1).
            Default_ClipRange = new Vector4(0f, 0f, 1f, 1f);
            Default_ClipArgs = new Vector4(1000f, 1000f, 0f, 1f);
            _MainTex_Alpha_PropId = 0;
            MaterialPool = null;
            {
                // The pool depends on the Diffuse shader. If ShaderCache cannot find it,
                // MaterialPool stays null and only an error is logged.
                Shader defaultShader = ShaderCache.Find("Diffuse");
                _MainTex_Alpha_PropId = Shader.PropertyToID(_MainTex_Alpha_Name);
                if (null != defaultShader)
                {
                    // CreateInstance and DtorFunc are static members of SimplePool<Material>, so
                    // they apply to every pool of that type, not just MaterialPool.
                    SimplePool<Material>.CreateInstance = () =>
                    {
                        var mat = new Material(defaultShader);
                        // DontSave keeps pooled materials out of scene saving and asset unloading,
                        // and NotEditable blocks editing them in the inspector.
                        mat.hideFlags = HideFlags.DontSave | HideFlags.NotEditable;
                        return mat;
                    };
                    // A returned material gets its texture, offset, scale, color and shader reset
                    // to defaults. The alpha texture is cleared only when the current shader has
                    // that property.
                    SimplePool<Material>.DtorFunc = (m) =>
                    {
                        if (null != m)
                        {
                            m.mainTexture = null;
                            m.mainTextureOffset = Vector2.zero;
                            m.mainTextureScale = Vector2.one;
                            m.color = Color.white;
                            m.shader = defaultShader;
                            if (m.HasProperty(_MainTex_Alpha_PropId))
                            {
                                m.SetTexture(_MainTex_Alpha_PropId, null);
                            }
                        }
                    };
                    MaterialPool = new SimplePool<Material>();
                    // Creates 32 materials up front so the first draw calls need not instantiate
                    // them.
                    MaterialPool.Preload(32);
                }
                else
                {
                    LogFile.Instance.LogError("Default shader for Material pool not found!");
                }
            }
        }
        //
        // @ 非公开静态实现
        //
        private static Material NewMaterial(Material from, Shader shader, int clipCount)
        {
            var material = MaterialPool.Allocate();
            if (null != from)
            {
                // With a source material, its properties and enabled keywords are copied onto the
                // pooled one.
                material.CopyPropertiesFromMaterial(from);
                var keywords = from.shaderKeywords;
                for (var i = 0; i < keywords.Length; ++i)
                {
                    material.EnableKeyword(keywords[i]);
                }
                if (null != shader)
                {
                    // An explicit shader overrides the copied one. The render queue is taken from
                    // that shader so the material sorts like it.
                    material.shader = shader;
                    material.renderQueue = shader.renderQueue;
                }
            }
            else if (null != shader && material.shader != shader)
            {
                // Without a source, pooled materials come back on Diffuse, so any other shader
                // takes this branch and gets its queue and clip defaults.
                material.shader = shader;
                material.renderQueue = shader.renderQueue;
                // Stops at the first slot the shader lacks. For example, a shader with only
                // _ClipRange0 and _ClipRange1 gets slots 0 and 1 set.
                for (int i = 0; i < ClipRange.Length; i++)
                {
                    if (!material.HasProperty(ClipRange[i]))
                    {
                        break;
                    }
                    material.SetVector(ClipRange[i], Default_ClipRange);
                    material.SetVector(ClipArgs[i], Default_ClipArgs);
                }
            }
            return material;
        }
        private static void DeleteMaterial(Material m)
        {
            if (null != m)
            {
                // Free takes the reference by ref; null materials never reach the pool.
                MaterialPool.Free(ref m);
            }
        }
        //
        // @ Mesh 的 set 方法实现
        //
        unsafe private static void SetMeshVertices(Mesh mesh, Vector3[] vertices, int size)
        {
            // An array of exactly the right length goes straight to the setter, with no header
            // change.
            if (vertices.Length == size)
            {
                mesh.vertices = vertices;
            }
            else
            {
                // Adds size times 12 bytes; for example, size 100 adds 1200.
                MemoryHelper.TotalSaved += size * _Vector3_Size;
                // Fixing the array pins it so the header address stays valid. The length field is
                // taken to sit sizeof(ArrayHeader) bytes before the first element.
                fixed (void* pVertices = vertices)
                {
                    var pHeader = (ArrayHeader*)((byte*)pVertices - sizeof(ArrayHeader));
                    var length = pHeader->length;
                    // While shortened, the setter sees only size elements. For example, a
                    // 256-element buffer with size 40 gives the mesh 40 vertices.
                    pHeader->length = size;
                    try
                    {
                        mesh.vertices = vertices;
                    }
                    finally
                    {
                        // Restoring in finally keeps the array at its real length even if the
                        // Unity setter throws.
                        pHeader->length = length;
                    }
                }
            }
        }
        unsafe private static void SetMeshUVs(Mesh mesh, Vector2[] uv, int size)
        {
            if (uv.Length == size)
            {
                mesh.uv = uv;
            }
            else
            {
                // Same length overwrite as for vertices, applied to UVs; Vector2 counts as 8
                // bytes.
                MemoryHelper.TotalSaved += size * _Vector2_Size;
                fixed (void* pUVs = uv)
                {
                    var pHeader = (ArrayHeader*)((byte*)pUVs - sizeof(ArrayHeader));
                    var length = pHeader->length;
                    pHeader->length = size;
                    try
                    {
                        mesh.uv = uv;
                    }
                    finally
                    {
                        pHeader->length = length;
                    }
                }
            }
        }
        unsafe private static void SetMeshColors32(Mesh mesh, Color32[] colors32, int size)
        {
            if (colors32.Length == size)
            {
                mesh.colors32 = colors32;
            }
            else
            {
                // Same length overwrite for vertex colors; Color32 counts as 4 bytes.
                MemoryHelper.TotalSaved += size * _Color32_Size;
                fixed (void* pColors32 = colors32)
                {
                    var pHeader = (ArrayHeader*)((byte*)pColors32 - sizeof(ArrayHeader));
                    var length = pHeader->length;
                    pHeader->length = size;
                    try
                    {
                        mesh.colors32 = colors32;
                    }
                    finally
                    {
                        pHeader->length = length;
                    }
                }
            }
        }
        unsafe private static void SetMeshNormals(Mesh mesh, Vector3[] normals, int size)
        {
            if (normals.Length == size)
            {
                mesh.normals = normals;
            }
            else
            {
                // Same length overwrite for normals; Vector3 counts as 12 bytes.
                MemoryHelper.TotalSaved += size * _Vector3_Size;
                fixed (void* pNormal = normals)
                {
                    var pHeader = (ArrayHeader*)((byte*)pNormal - sizeof(ArrayHeader));
                    var length = pHeader->length;
                    pHeader->length = size;
                    try
                    {
                        mesh.normals = normals;
                    }
                    finally
                    {
                        pHeader->length = length;
                    }
                }
            }
        }
        unsafe private static void SetMeshTangents(Mesh mesh, Vector4[] tangents, int size)
        {
            if (tangents.Length == size)
            {
                mesh.tangents = tangents;
            }
            else
            {
                // Same length overwrite for tangents; Vector4 counts as 16 bytes.
                MemoryHelper.TotalSaved += size * _Vector4_Size;
                fixed (void* pTangents = tangents)
                {
                    var pHeader = (ArrayHeader*)((byte*)pTangents - sizeof(ArrayHeader));
                    var length = pHeader->length;
                    pHeader->length = size;
                    try
                    {
                        mesh.tangents = tangents;
                    }
                    finally
                    {
                        pHeader->length = length;
                    }
                }
            }
        }
        unsafe private static void SetMeshTriangles(Mesh mesh, int[] triangles, int size)
        {
            if (triangles.Length == size)
            {
                mesh.triangles = triangles;
            }
            else
            {
                // Same length overwrite for triangle indices at 4 bytes each; for example, size
                // 300 adds 1200.
                MemoryHelper.TotalSaved += size * Marshal.SizeOf(typeof(Int32));
                fixed (void* pTriangles = triangles)
                {
                    var pHeader = (ArrayHeader*)((byte*)pTriangles - sizeof(ArrayHeader));
                    var length = pHeader->length;
                    pHeader->length = size;
                    try
                    {
                        mesh.triangles = triangles;
                    }
                    finally
                    {
                        pHeader->length = length;
                    }
                }
            }
        }
        //
        // @ 数据类型
        //
        unsafe private struct ArrayHeader
        {
            /// <summary>
            /// The code reads these as the words just before the element data: a pointer-sized
            /// field, then the length it overwrites.
            /// </summary>
            internal System.IntPtr type;
            internal int length;
        }
        /// <summary>
        /// Checks that the length overwrite of the mesh setters works on this runtime's array
        /// layout: an 8-element array must read as 4 long while shortened and as 8 again after.
        /// </summary>
        unsafe private static bool TestArrayHacker()
        {
            // An 8-element array is shortened to 4 and read back through the normal Length
            // property.
            var array = new Vector3[8];
            int seen;
            fixed (void* pArray = array)
            {
                var pHeader = (ArrayHeader*)((byte*)pArray - sizeof(ArrayHeader));
                var length = pHeader->length;
                pHeader->length = 4;
                try
                {
                    seen = array.Length;
                }
                finally
                {
                    pHeader->length = length;
                }
            }
            // The check passes only if the shortened read gave 4 and the restore brought the
            // length back to 8.
            bool ret = seen == 4 && array.Length == 8;
            if (!ret)
            {
                // A failure is only logged; Setup goes on either way.
                LogFile.Instance.LogError("NGUIBoost.TestArrayHacker: the array length overwrite does not work here!");
            }
            return ret;
        }
        //
        // @ Shader 名称辅助实现
        //
        private static void StringBuilder_AppendInt(StringBuilder sb, int value)
        {
            if (value >= 0 && value <= 9)
            {
                // A single digit is appended as a char, since 48 is '0'; 7 becomes '7'. Other
                // values use Append(int), so 12 becomes "12".
                sb.Append((char)(value + 48));
            }
            else
            {
                sb.Append(value);
            }
        }
        private static KeyValuePair<bool, Shader> FindShader(Shader shader, Material material, int clipCount)
        {
            var useEx = false;
            Shader newShader = null;
            var hasTextureId = false;
            // The name comes from the explicit shader, else the material's shader, else the
            // default NGUI shader.
            var shaderName = null != shader ? shader.name
                : null != material ? material.shader.name
                : "Unlit/Transparent Colored";
            var sb = StringUtils.newStringBuilder;
            if (StringUtils.StartsWith_Ordinal(shaderName, "GUI/Text Shader"))
            {
                hasTextureId = true;
                sb.Append("Unlit/Text");
                // Maps the GUI text shader to Unlit/Text and keeps any suffix, so "GUI/Text Shader
                // 2" becomes "Unlit/Text 2".
                sb.Append(shaderName, "GUI/Text Shader".Length, shaderName.Length - "GUI/Text Shader".Length);
            }
            else
            {
                sb.Append(shaderName);
            }
            // A trailing " N" with N from 1 to 9 marks a clip variant and is stripped;
            // "Unlit/Transparent Colored 2" becomes "Unlit/Transparent Colored". A trailing 0 is
            // kept.
            if (sb.Length > 2 && sb[sb.Length - 2] == ' ' && sb[sb.Length - 1] > '0' && sb[sb.Length - 1] <= '9')
            {
                hasTextureId = true;
                sb.Remove(sb.Length - 2, 2);
            }
            if (StringHack.StringBuilder_StartsWith(sb, "Hidden/"))
            {
                // Removes the 7-character "Hidden/" prefix so the builder holds the base name.
                sb.Remove(0, 7);
            }
            // Tests the original name, then strips " (SoftClip)" from the builder.
            if (shaderName.IndexOf(" (SoftClip)") != -1)
            {
                hasTextureId = true;
                sb.Replace(" (SoftClip)", string.Empty);
            }
            // Candidates are tried in order: "Hidden/<base> N", then the original name plus " N",
            // and, only when N is 1, "<base> (SoftClip)". With base "Unlit/Transparent Colored"
            // and clipCount 2, the first candidate is "Hidden/Unlit/Transparent Colored 2".
            if (clipCount != 0)
            {
                var sb1 = StringUtils.AllocateStringBuilder();
                try
                {
                    sb1.Append("Hidden/");
                    StringHack.StringBuilder_Append(sb1, sb);
                    sb1.Append(' ');
                    StringBuilder_AppendInt(sb1, clipCount);
                    // The StringHack helpers pass the builder text, sb1.Length characters long, to
                    // ShaderCache.Find; the using block releases the helper string afterwards.
                    using (var s = StringHack.AllocNTString())
                    {
                        newShader = StringHack.HackNTStringLength(
                            StringHack.MakeTempNTString(s, sb1, 0), s1 => ShaderCache.Find(s1), sb1.Length);
                    }
                    if (null == newShader)
                    {
                        sb1.Length = 0;
                        sb1.Append(shaderName);
                        sb1.Append(' ');
                        StringBuilder_AppendInt(sb1, clipCount);
                        using (var s = StringHack.AllocNTString())
                        {
                            newShader = StringHack.HackNTStringLength(
                                StringHack.MakeTempNTString(s, sb1, 0), s1 => ShaderCache.Find(s1), sb1.Length);
                        }
                    }
                    if (null == newShader && clipCount == 1)
                    {
                        // useEx marks that the SoftClip fallback was tried, even if that lookup
                        // also returns null.
                        useEx = true;
                        sb1.Length = 0;
                        StringHack.StringBuilder_Append(sb1, sb);
                        sb1.Append(" (SoftClip)");
                        using (var s = StringHack.AllocNTString())
                        {
                            newShader = StringHack.HackNTStringLength(
                                StringHack.MakeTempNTString(s, sb1, 0), s1 => ShaderCache.Find(s1), sb1.Length);
                        }
                    }
                }
                finally
                {
                    StringUtils.FreeStringBuilder(sb1);
                }
            }
            else if (hasTextureId)
            {
                // With no clipping on a name that carried a variant marker, the stripped base is
                // looked up; "Hidden/Unlit/Transparent Colored 1" is looked up as
                // "Unlit/Transparent Colored".
                using (var s = StringHack.AllocNTString())
                {
                    newShader = StringHack.HackNTStringLength(
                        StringHack.MakeTempNTString(s, sb, 0), s1 => ShaderCache.Find(s1), sb.Length);
                }
            }
            else
            {
                // Names without any marker are looked up unchanged.
                newShader = ShaderCache.Find(shaderName);
            }
            // Key reports whether the SoftClip fallback was taken; Value is the found shader or
            // null.
            return new KeyValuePair<bool, Shader>(useEx, newShader);
        }
        //
        // @ 公开实现
        //
        /// <summary>
        /// 初始化 NGUI Boost 包。
        /// </summary>
        public static void Setup()
        {
            // Each registration finds UIDrawCall in Assembly-CSharp-firstpass by name and calls
            // one of its static methods through reflection, passing delegates.
            Common.Utils.RflxStaticCall(
                Common.Utils.FindType("UIDrawCall", "Assembly-CSharp-firstpass"), "SetMaterialPoolMethods",
                new object[]
                {
                    new Func<Material, Shader, int, Material>(NewMaterial),
                    new Action<Material>(DeleteMaterial),
                });
            // The six mesh setters go as one object[] argument, in vertices, UV, color, normal,
            // tangent, triangle order.
            Common.Utils.RflxStaticCall(
                Common.Utils.FindType("UIDrawCall", "Assembly-CSharp-firstpass"), "SetMeshBuilderProfilerMethods",
                new object[]
                {
                    new object[]
                    {
                        new Action<Mesh, Vector3[], int>(SetMeshVertices),
                        new Action<Mesh, Vector2[], int>(SetMeshUVs),
                        new Action<Mesh, Color32[], int>(SetMeshColors32),
                        new Action<Mesh, Vector3[], int>(SetMeshNormals),
                        new Action<Mesh, Vector4[], int>(SetMeshTangents),
                        new Action<Mesh, int[], int>(SetMeshTriangles),
                    }
                });
            Common.Utils.RflxStaticCall(
                Common.Utils.FindType("UIDrawCall", "Assembly-CSharp-firstpass"), "SetFindShaderHook",
                new object[]
                {
                    new Func<Shader, Material, int, KeyValuePair<bool, Shader>>(FindShader),
                });
            // The SolriTra StringHack name setter is taken from this namespace's StringHack.
            SolriTra.Internal.StringHack.API_SetObjectName = StringHack.GetAPI_SetObjectName();
            // Runs the array length check; a failure logs an error.
            TestArrayHacker();
        }
        //
        // @ 非公开静态成员
        //
        private static int[] ClipRange = null;
        private static int[] ClipArgs = null;
        private static readonly int _Vector2_Size;
        private static readonly int _Vector3_Size;
        private static readonly int _Vector4_Size;
        private static readonly int _Color32_Size;
        private static readonly Vector4 Default_ClipRange;
        private static readonly Vector4 Default_ClipArgs;
        private const string _MainTex_Alpha_Name = "_MainTex_Alpha";
        /// <summary>
        /// Resolved in the static constructor; DtorFunc clears this texture only on shaders that
        /// have the property.
        /// </summary>
        private static int _MainTex_Alpha_PropId = 0;
        /// <summary>
        /// Null when the Diffuse shader was not found.
        /// </summary>
        private static SimplePool<Material> MaterialPool = null;
    }
}
