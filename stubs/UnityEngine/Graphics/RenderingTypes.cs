// Stand-in for UnityEngine.Rendering types: SphericalHarmonicsL2 (27 coefficients), CommandBuffer
// (records its commands by name; nothing is drawn) and RenderTargetIdentifier.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public struct SphericalHarmonicsL2
    {
        float[] m_c;

        public float this[int rgb, int coefficient]
        {
            get { return m_c == null ? 0f : m_c[rgb * 9 + coefficient]; }
            set { if (m_c == null) m_c = new float[27]; m_c[rgb * 9 + coefficient] = value; }
        }

        public void Clear() { m_c = null; }
        public void AddAmbientLight(Color color)
        {
            this[0, 0] += color.r * 2.0f * 0.886227f;
            this[1, 0] += color.g * 2.0f * 0.886227f;
            this[2, 0] += color.b * 2.0f * 0.886227f;
        }
    }

    public struct RenderTargetIdentifier
    {
        internal BuiltinRenderTextureType m_type;
        internal int m_nameID;
        internal Texture m_texture;

        public RenderTargetIdentifier(BuiltinRenderTextureType type) { m_type = type; m_nameID = -1; m_texture = null; }
        public RenderTargetIdentifier(int nameID) { m_type = BuiltinRenderTextureType.PropertyName; m_nameID = nameID; m_texture = null; }
        public RenderTargetIdentifier(string name) : this(Shader.PropertyToID(name)) { }
        public RenderTargetIdentifier(Texture tex) { m_type = BuiltinRenderTextureType.BindableTexture; m_nameID = -1; m_texture = tex; }

        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) { return new RenderTargetIdentifier(type); }
        public static implicit operator RenderTargetIdentifier(int nameID) { return new RenderTargetIdentifier(nameID); }
        public static implicit operator RenderTargetIdentifier(string name) { return new RenderTargetIdentifier(name); }
        public static implicit operator RenderTargetIdentifier(Texture tex) { return new RenderTargetIdentifier(tex); }
    }

    public class CommandBuffer : System.IDisposable
    {
        // the commands recorded, in order ("Blit", "DrawMesh", ...)
        public readonly List<string> commands = new List<string>();

        public string name { get; set; }
        public int sizeInBytes { get { return commands.Count * 16; } }

        public void Clear() { commands.Clear(); }
        public void Release() { commands.Clear(); }
        public void Dispose() { Release(); }

        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) { commands.Add("Blit"); }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) { commands.Add("Blit"); }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat, int pass) { commands.Add("Blit"); }
        public void Blit(Texture source, RenderTargetIdentifier dest) { commands.Add("Blit"); }
        public void Blit(Texture source, RenderTargetIdentifier dest, Material mat) { commands.Add("Blit"); }
        public void GetTemporaryRT(int nameID, int width, int height) { commands.Add("GetTemporaryRT"); }
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer) { commands.Add("GetTemporaryRT"); }
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter) { commands.Add("GetTemporaryRT"); }
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter, RenderTextureFormat format) { commands.Add("GetTemporaryRT"); }
        public void ReleaseTemporaryRT(int nameID) { commands.Add("ReleaseTemporaryRT"); }
        public void SetRenderTarget(RenderTargetIdentifier rt) { commands.Add("SetRenderTarget"); }
        public void SetRenderTarget(RenderTargetIdentifier color, RenderTargetIdentifier depth) { commands.Add("SetRenderTarget"); }
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor) { commands.Add("ClearRenderTarget"); }
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { commands.Add("ClearRenderTarget"); }
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material) { commands.Add("DrawMesh"); }
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex) { commands.Add("DrawMesh"); }
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex, int shaderPass) { commands.Add("DrawMesh"); }
        public void DrawRenderer(Renderer renderer, Material material) { commands.Add("DrawRenderer"); }
        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex) { commands.Add("DrawRenderer"); }
        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex, int shaderPass) { commands.Add("DrawRenderer"); }
        public void SetGlobalFloat(string name, float value) { commands.Add("SetGlobalFloat"); }
        public void SetGlobalFloat(int nameID, float value) { commands.Add("SetGlobalFloat"); }
        public void SetGlobalVector(string name, Vector4 value) { commands.Add("SetGlobalVector"); }
        public void SetGlobalVector(int nameID, Vector4 value) { commands.Add("SetGlobalVector"); }
        public void SetGlobalColor(string name, Color value) { commands.Add("SetGlobalColor"); }
        public void SetGlobalColor(int nameID, Color value) { commands.Add("SetGlobalColor"); }
        public void SetGlobalMatrix(string name, Matrix4x4 value) { commands.Add("SetGlobalMatrix"); }
        public void SetGlobalMatrix(int nameID, Matrix4x4 value) { commands.Add("SetGlobalMatrix"); }
        public void SetGlobalTexture(string name, RenderTargetIdentifier value) { commands.Add("SetGlobalTexture"); }
        public void SetGlobalTexture(int nameID, RenderTargetIdentifier value) { commands.Add("SetGlobalTexture"); }
        public void SetViewProjectionMatrices(Matrix4x4 view, Matrix4x4 proj) { commands.Add("SetViewProjectionMatrices"); }
    }
}
