// Stand-in for the engine's immediate drawing APIs: Graphics (Blit calls are recorded, the
// render target is kept), GL (immediate-mode calls checked for Begin/End pairing and counted),
// Gizmos, the immediate GUI (GUI, GUILayout, GUIStyle, GUILayoutOption: state
// kept, nothing shown) and Font (dynamic font).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Graphics, GL and GUILayout keep just enough static state for calls to be checked afterwards.
    /// Blit counts its calls, remembers the last material and moves the active render target. GL
    /// counts vertices and logs an error for an unpaired Begin or End, or for a pop from an empty
    /// matrix stack. GUILayout logs an End whose kind does not match the innermost Begin. Gizmos,
    /// GUI and most GL calls have empty bodies.
    /// </summary>
    public sealed class Graphics
    {
        // what was last drawn, for whoever checks the calls (the stand-in draws nothing)
        public static int blitCount { get; private set; }
        public static Material lastBlitMaterial { get; private set; }

        public static void Blit(Texture source, RenderTexture dest) { Blit(source, dest, null, -1); }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { Blit(source, dest, mat, -1); }
        // the source goes into the material's main texture and dest becomes the active target
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
            if (mat != null) mat.mainTexture = source;
            RenderTexture.active = dest;
            blitCount++;
            lastBlitMaterial = mat;
        }

        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
    }

    public sealed class GL
    {
        public const int QUADS = 7;

        static readonly Stack<Matrix4x4> s_matrices = new Stack<Matrix4x4>();
        static int s_mode = -1;

        public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;
        // vertices sent between Begin and End since start
        public static int vertexCount { get; private set; }

        public static void PushMatrix() { s_matrices.Push(modelview); }
        public static void PopMatrix()
        {
            if (s_matrices.Count == 0) { Debug.LogError("GL.PopMatrix: matrix stack empty"); return; }
            modelview = s_matrices.Pop();
        }
        /// <summary>
        /// Only modelview is reset here, and no projection is kept at all, whereas the engine's
        /// LoadOrtho also sets up an orthographic projection.
        /// </summary>
        public static void LoadOrtho() { modelview = Matrix4x4.identity; }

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
        public static void TexCoord(Vector3 v) { }
        public static void TexCoord2(float x, float y) { }
        public static void Color(Color c) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }

        // the engine's clip-space depth here is the GL one (-1..1), so the matrix stays as given
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = UnityEngine.Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    // ---- immediate GUI ----
    public class GUIStyleState
    {
    }

    public class GUIStyle
    {
        public GUIStyle() { name = ""; }
        public static GUIStyle none { get { return new GUIStyle(); } }
        public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }

        public string name { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
    }

    public sealed class GUILayoutOption
    {
    }

    public class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;

        public static void Label(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image) { }
    }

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
        public static void EndArea() { Close("Area"); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { Open("Horizontal"); }
        public static void EndHorizontal() { Close("Horizontal"); }
        public static void BeginVertical(params GUILayoutOption[] options) { Open("Vertical"); }
        public static void EndVertical() { Close("Vertical"); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { Open("ScrollView"); return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { Open("ScrollView"); return scrollPosition; }
        public static void EndScrollView() { Close("ScrollView"); }
    }

    public sealed class Font : Object
    {
        public Font() { fontNames = new string[0]; dynamic = true; }

        public Material material { get; set; }
        public string[] fontNames { get; set; }
        public bool dynamic { get; private set; }

    }
}
