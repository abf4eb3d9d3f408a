// Stand-in for the engine's immediate drawing APIs: Graphics (Blit and draw calls are recorded, the
// render target is kept), GL (immediate-mode calls checked for Begin/End pairing and counted),
// Gizmos, the immediate GUI (GUI, GUILayout, GUIStyle, GUIContent, GUILayoutOption, GUISkin: state
// kept, nothing shown) and Font (dynamic font with fixed glyph metrics: half-width Latin, full-width CJK).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Graphics
    {
        // what was last drawn, for whoever checks the calls (the stand-in draws nothing)
        public static int blitCount { get; private set; }
        public static Material lastBlitMaterial { get; private set; }
        public static int drawCallCount { get; private set; }

        public static RenderBuffer activeColorBuffer { get { return RenderTexture.active != null ? RenderTexture.active.colorBuffer : new RenderBuffer(); } }
        public static RenderBuffer activeDepthBuffer { get { return RenderTexture.active != null ? RenderTexture.active.depthBuffer : new RenderBuffer(); } }

        public static void Blit(Texture source, RenderTexture dest) { Blit(source, dest, null, -1); }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { Blit(source, dest, mat, -1); }
        public static void Blit(Texture source, Material mat) { Blit(source, null, mat, -1); }
        public static void Blit(Texture source, Material mat, int pass) { Blit(source, null, mat, pass); }
        public static void Blit(Texture source, RenderTexture dest, Vector2 scale, Vector2 offset) { Blit(source, dest, null, -1); }
        // the source goes into the material's main texture and dest becomes the active target
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
            if (mat != null) mat.mainTexture = source;
            RenderTexture.active = dest;
            blitCount++;
            lastBlitMaterial = mat;
        }
        public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) { Blit(source, dest, mat, -1); }

        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
        public static void SetRenderTarget(RenderTexture rt, int mipLevel) { RenderTexture.active = rt; }
        public static void SetRenderTarget(RenderBuffer colorBuffer, RenderBuffer depthBuffer) { RenderTexture.active = colorBuffer.m_owner; }
        public static void SetRenderTarget(RenderBuffer[] colorBuffers, RenderBuffer depthBuffer) { RenderTexture.active = colorBuffers != null && colorBuffers.Length > 0 ? colorBuffers[0].m_owner : null; }

        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { drawCallCount++; }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera) { drawCallCount++; }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera, int submeshIndex) { drawCallCount++; }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { drawCallCount++; }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { drawCallCount++; }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex) { drawCallCount++; }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties) { drawCallCount++; }
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { drawCallCount++; }
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation, int materialIndex) { drawCallCount++; }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { drawCallCount++; }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix, int materialIndex) { drawCallCount++; }
        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices) { drawCallCount++; }
        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices, int count) { drawCallCount++; }
        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices, int count, MaterialPropertyBlock properties) { drawCallCount++; }
        public static void DrawTexture(Rect screenRect, Texture texture) { drawCallCount++; }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { drawCallCount++; }
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder) { drawCallCount++; }
        public static void ExecuteCommandBuffer(UnityEngine.Rendering.CommandBuffer buffer) { }
        public static void CopyTexture(Texture src, Texture dst) { }
        public static void ClearRandomWriteTargets() { }
    }

    public sealed class GL
    {
        public const int TRIANGLES = 4;
        public const int TRIANGLE_STRIP = 5;
        public const int QUADS = 7;
        public const int LINES = 1;
        public const int LINE_STRIP = 2;

        static readonly Stack<Matrix4x4> s_matrices = new Stack<Matrix4x4>();
        static int s_mode = -1;

        public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;
        public static bool wireframe { get; set; }
        public static bool sRGBWrite { get; set; }
        public static bool invertCulling { get; set; }
        // vertices sent between Begin and End since start
        public static int vertexCount { get; private set; }

        public static void PushMatrix() { s_matrices.Push(modelview); }
        public static void PopMatrix()
        {
            if (s_matrices.Count == 0) { Debug.LogError("GL.PopMatrix: matrix stack empty"); return; }
            modelview = s_matrices.Pop();
        }
        public static void LoadOrtho() { modelview = Matrix4x4.identity; }
        public static void LoadPixelMatrix() { modelview = Matrix4x4.identity; }
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { modelview = Matrix4x4.identity; }
        public static void LoadIdentity() { modelview = Matrix4x4.identity; }
        public static void LoadProjectionMatrix(Matrix4x4 mat) { }
        public static void MultMatrix(Matrix4x4 m) { modelview = modelview * m; }
        public static void Viewport(Rect pixelRect) { }

        public static void Begin(int mode)
        {
            if (s_mode >= 0) Debug.LogError("GL.Begin: already inside a Begin/End block");
            s_mode = mode;
        }
        public static void End()
        {
            if (s_mode < 0) Debug.LogError("GL.End: no matching GL.Begin");
            s_mode = -1;
        }
        public static void Vertex3(float x, float y, float z) { vertexCount++; }
        public static void Vertex(Vector3 v) { vertexCount++; }
        public static void TexCoord(Vector3 v) { }
        public static void TexCoord2(float x, float y) { }
        public static void TexCoord3(float x, float y, float z) { }
        public static void MultiTexCoord(int unit, Vector3 v) { }
        public static void MultiTexCoord2(int unit, float x, float y) { }
        public static void Color(Color c) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { }
        public static void ClearWithSkybox(bool clearDepth, Camera camera) { }
        public static void Flush() { }
        public static void IssuePluginEvent(IntPtr callback, int eventID) { }
        public static void InvalidateState() { }

        // the engine's clip-space depth here is the GL one (-1..1), so the matrix stays as given
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = UnityEngine.Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
        public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
        public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
        public static void DrawGUITexture(Rect screenRect, Texture texture) { }
    }

    // ---- immediate GUI ----
    public class GUIContent
    {
        public static GUIContent none { get { return new GUIContent(""); } }
        public GUIContent() { text = ""; }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; text = ""; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
        public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
        public string text { get; set; }
        public Texture image { get; set; }
        public string tooltip { get; set; }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = UnityEngine.Color.black;
    }

    public class RectOffset
    {
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    public class GUIStyle
    {
        public GUIStyle() { name = ""; }
        public GUIStyle(GUIStyle other)
        {
            name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle;
            alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText;
            normal.textColor = other.normal.textColor; normal.background = other.normal.background;
            fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
        }
        public static GUIStyle none { get { return new GUIStyle(); } }
        public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }

        public string name { get; set; }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public bool stretchWidth { get; set; } = true;
        public bool stretchHeight { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState focused { get; set; } = new GUIStyleState();
        public RectOffset margin { get; set; } = new RectOffset();
        public RectOffset padding { get; set; } = new RectOffset();
        public RectOffset border { get; set; } = new RectOffset();
        public float lineHeight { get { return fontSize > 0 ? fontSize : 13f; } }

        // size from the font's fixed metrics (13 pixels when no size is set)
        public Vector2 CalcSize(GUIContent content)
        {
            int size = fontSize > 0 ? fontSize : 13;
            float w = 0f;
            foreach (char c in content?.text ?? "") w += Font.Advance(c, size);
            return new Vector2(w + padding.horizontal, size + padding.vertical);
        }
        public float CalcHeight(GUIContent content, float width) { return CalcSize(content).y; }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string m_kind;
        internal readonly float m_value;
        internal GUILayoutOption(string kind, float value) { m_kind = kind; m_value = value; }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public Font font { get; set; }
        public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
        public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
        public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
        public GUIStyle textArea { get; set; } = new GUIStyle { name = "textarea" };
        public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle" };
        public GUIStyle window { get; set; } = new GUIStyle { name = "window" };
        public GUIStyle GetStyle(string styleName) { return new GUIStyle { name = styleName }; }
    }

    public class GUI
    {
        static GUISkin s_skin;

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static string tooltip { get; set; } = "";
        public static GUISkin skin
        {
            get { if (s_skin == null) s_skin = ScriptableObject.CreateInstance<GUISkin>(); return s_skin; }
            set { s_skin = value; }
        }

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, GUIContent content) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
        public static void Label(Rect position, Texture image) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, GUIContent content) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
        // nothing is ever clicked
        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
        public static bool Button(Rect position, GUIContent content) { return false; }
        public static bool Button(Rect position, Texture image) { return false; }
        public static bool RepeatButton(Rect position, string text) { return false; }
        public static bool Toggle(Rect position, bool value, string text) { return value; }
        public static string TextField(Rect position, string text) { return text; }
        public static string TextField(Rect position, string text, int maxLength) { return text; }
        public static string TextArea(Rect position, string text) { return text; }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return value; }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void FocusControl(string name) { }
        public static void SetNextControlName(string name) { }
        public static string GetNameOfFocusedControl() { return ""; }

        public delegate void WindowFunction(int id);
    }

    public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

    public class GUILayout
    {
        // the Begin/End nesting, checked so that an unbalanced End is reported as the engine does
        static readonly Stack<string> s_open = new Stack<string>();

        static void Open(string kind) { s_open.Push(kind); }
        static void Close(string kind)
        {
            if (s_open.Count == 0 || s_open.Peek() != kind)
            {
                Debug.LogError("GUILayout: End" + kind + " without a matching Begin" + kind);
                return;
            }
            s_open.Pop();
        }

        public static void BeginArea(Rect screenRect) { Open("Area"); }
        public static void BeginArea(Rect screenRect, string text) { Open("Area"); }
        public static void BeginArea(Rect screenRect, string text, GUIStyle style) { Open("Area"); }
        public static void BeginArea(Rect screenRect, GUIContent content) { Open("Area"); }
        public static void BeginArea(Rect screenRect, GUIStyle style) { Open("Area"); }
        public static void EndArea() { Close("Area"); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { Open("Horizontal"); }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { Open("Horizontal"); }
        public static void EndHorizontal() { Close("Horizontal"); }
        public static void BeginVertical(params GUILayoutOption[] options) { Open("Vertical"); }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { Open("Vertical"); }
        public static void EndVertical() { Close("Vertical"); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { Open("ScrollView"); return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { Open("ScrollView"); return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) { Open("ScrollView"); return scrollPosition; }
        public static void EndScrollView() { Close("ScrollView"); }

        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { }
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return false; }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption("MinWidth", minWidth); }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption("MaxWidth", maxWidth); }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption("MinHeight", minHeight); }
        public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption("MaxHeight", maxHeight); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand ? 1 : 0); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("ExpandHeight", expand ? 1 : 0); }
    }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int advance;
        public int glyphWidth;
        public int glyphHeight;
        public int bearing;
        public int minX, maxX, minY, maxY;
        public Vector2 uvBottomLeft, uvBottomRight, uvTopLeft, uvTopRight;
        [Obsolete] public float width { get { return advance; } set { advance = (int)value; } }
        [Obsolete] public Rect uv { get { return new Rect(uvBottomLeft.x, uvBottomLeft.y, uvTopRight.x - uvBottomLeft.x, uvTopRight.y - uvBottomLeft.y); } set { } }
        [Obsolete] public Rect vert { get { return new Rect(minX, maxY, maxX - minX, minY - maxY); } set { } }
        [Obsolete] public bool flipped { get { return false; } set { } }
    }

    public sealed class Font : Object
    {
        public static event Action<Font> textureRebuilt;
        public event FontTextureRebuildCallback textureRebuildCallback;
        public delegate void FontTextureRebuildCallback();

        readonly Dictionary<(char, int, FontStyle), CharacterInfo> m_chars = new Dictionary<(char, int, FontStyle), CharacterInfo>();

        public Font() { fontNames = new string[0]; dynamic = true; }
        public Font(string name) { this.name = name; fontNames = new[] { name }; dynamic = true; }

        public Material material { get; set; }
        public string[] fontNames { get; set; }
        public bool dynamic { get; private set; }
        public int fontSize { get; private set; } = 16;
        public int ascent { get { return (int)(fontSize * 0.8f); } }
        public int lineHeight { get { return (int)Math.Ceiling(fontSize * 1.15f); } }
        public CharacterInfo[] characterInfo
        {
            get { CharacterInfo[] a = new CharacterInfo[m_chars.Count]; m_chars.Values.CopyTo(a, 0); return a; }
            set { m_chars.Clear(); if (value != null) foreach (CharacterInfo ci in value) m_chars[((char)ci.index, ci.size, ci.style)] = ci; }
        }

        // glyph advance: full width for CJK and full-width forms, a bit over half width otherwise
        internal static int Advance(char c, int size)
        {
            if (size <= 0) size = 16;
            if (c >= 0x2E80 && c <= 0x9FFF || c >= 0xAC00 && c <= 0xD7AF || c >= 0xF900 && c <= 0xFAFF || c >= 0xFF00 && c <= 0xFF60) return size;
            if (c == '\n' || c == '\r') return 0;
            return (int)Math.Round(size * 0.55f);
        }

        static CharacterInfo Make(char c, int size, FontStyle style)
        {
            int adv = Advance(c, size);
            return new CharacterInfo
            {
                index = c, size = size, style = style, advance = adv, glyphWidth = adv, glyphHeight = size,
                minX = 0, maxX = adv, minY = -(int)Math.Round(size * 0.2f), maxY = size - (int)Math.Round(size * 0.2f),
                uvBottomLeft = Vector2.zero, uvBottomRight = new Vector2(1f, 0f), uvTopLeft = new Vector2(0f, 1f), uvTopRight = Vector2.one,
            };
        }

        public bool HasCharacter(char c) { return dynamic || ContainsChar(c); }
        bool ContainsChar(char c) { foreach (var key in m_chars.Keys) if (key.Item1 == c) return true; return false; }

        public void RequestCharactersInTexture(string characters) { RequestCharactersInTexture(characters, 0, FontStyle.Normal); }
        public void RequestCharactersInTexture(string characters, int size) { RequestCharactersInTexture(characters, size, FontStyle.Normal); }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
            if (characters == null) return;
            if (size <= 0) size = fontSize;
            foreach (char c in characters)
                if (!m_chars.ContainsKey((c, size, style))) m_chars[(c, size, style)] = Make(c, size, style);
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, 0, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            if (size <= 0) size = fontSize;
            return m_chars.TryGetValue((ch, size, style), out info);
        }

        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            return new Font(fontname) { fontSize = size };
        }
        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size)
        {
            Font f = new Font(fontnames != null && fontnames.Length > 0 ? fontnames[0] : "Arial") { fontSize = size };
            f.fontNames = fontnames ?? new string[0];
            return f;
        }
        public static string[] GetOSInstalledFontNames() { return new[] { "Arial" }; }
        public static int GetMaxVertsForString(string str) { return (str?.Length ?? 0) * 4 + 4; }

    }
}
