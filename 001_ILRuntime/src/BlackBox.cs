/*
 * Draws two vertical bands after its camera renders, one at the left screen edge and one at the
 * right, each 4% of the width, opaque black at the edge and fading to transparent toward the
 * centre. Awake builds the material from a white texture and a transparent unlit shader, and
 * OnPostRender draws the bands with it.
 */
using SolriTra;

using UnityEngine;

[ExecuteInEditMode]
public class BlackBox : MonoBehaviour
{
    Color black0 = new Color(0f, 0f, 0f, 0f);
    Color black1 = new Color(0f, 0f, 0f, 1f);
    Material m_material;

    private void Awake()
    {
        var shader = ShaderCache.Find("Unlit/Transparent Colored");
        if (shader != null)
        {
            m_material = new Material(shader);
            m_material.SetMainTexture(Texture2D.whiteTexture);
        }
    }

    private void OnPostRender()
    {
        GL.PushMatrix();
        m_material.SetPass(0);
        GL.LoadOrtho();
        // Coordinates run from 0 to 1 after GL.LoadOrtho, and vertex colours are interpolated
        // across each quad, producing the gradient.
        GL.Begin(GL.QUADS);
        {
            GL.Color(black1);
            GL.Vertex3(0.0f, 0.0f, 0);
            GL.TexCoord(Vector3.zero);
            GL.Vertex3(0.0f, 1, 0);
            GL.TexCoord(Vector3.zero);
            GL.Color(black0);
            GL.Vertex3(0.04f, 1.0f, 0);
            GL.TexCoord(Vector3.zero);
            GL.Vertex3(0.04f, 0, 0);
            GL.TexCoord(Vector3.zero);

            GL.Color(black0);
            GL.Vertex3(0.96f, 0.0f, 0);
            GL.TexCoord(Vector3.zero);
            GL.Vertex3(0.96f, 1, 0);
            GL.TexCoord(Vector3.zero);
            GL.Color(black1);
            GL.Vertex3(1.0f, 1.0f, 0);
            GL.TexCoord(Vector3.zero);
            GL.Vertex3(1.0f, 0, 0);
            GL.TexCoord(Vector3.zero);
        }
        GL.End();
        GL.PopMatrix();
    }
}
