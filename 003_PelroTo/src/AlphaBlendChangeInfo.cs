/*
 * Temporarily swaps a renderer onto a material with another shader and fades that material's tint
 * alpha between its original value and a chosen one. Creat reads the starting color from the
 * renderer's current material and then hands the swap to MateralInfo, which remembers the original
 * material. FadeInColor and FadeOutColor lerp the color on whatever material the renderer now
 * holds, and RestMaterial puts the original back along with its color. Because sharedMaterial is
 * edited, every renderer using the same material object sees the change.
 */
using UnityEngine;

public class AlphaBlendChangeInfo
{
    private bool m_isNewMaterial;
    private Color m_originColor;
    private Renderer m_Render;
    private Shader m_Shader;
    private Color m_targetColor;

    public static AlphaBlendChangeInfo Creat(Renderer render, float alpha, Shader shader = null)
    {
        Material sharedMaterial = render.sharedMaterial;
        AlphaBlendChangeInfo obj2 = new AlphaBlendChangeInfo
        {
            m_Shader = shader,
            m_Render = render
        };
        // Reads the tint before the swap: _MainColor wins over _Color, and white is used when the
        // material has neither, so the original color always has a value.
        Color color = sharedMaterial.HasProperty("_MainColor") ? sharedMaterial.GetColor("_MainColor") : (sharedMaterial.HasProperty("_Color") ? sharedMaterial.GetColor("_Color") : Color.white);
        obj2.m_originColor = color;
        // Keeps rgb and replaces only alpha; for example, origin (1, 0.5, 0, 1) with alpha 0.3
        // gives target (1, 0.5, 0, 0.3).
        obj2.m_targetColor = new Color(color.r, color.g, color.b, alpha);
        obj2.ChangeToNewMaterial();
        return obj2;
    }

    public void ChangeToNewMaterial()
    {
        // If m_Shader is null, MateralInfo makes no swap, so the colors below land on the
        // renderer's existing material.
        MateralInfo.SetRenderMaterial(this.m_Render, this.m_Shader);
        if (this.m_Render.sharedMaterial.HasProperty("_MainColor"))
        {
            this.m_Render.sharedMaterial.SetColor("_MainColor", this.m_originColor);
        }
        if (this.m_Render.sharedMaterial.HasProperty("_Color"))
        {
            this.m_Render.sharedMaterial.SetColor("_Color", this.m_originColor);
        }
        this.m_isNewMaterial = true;
    }

    public void FadeInColor(float t)
    {
        if (this.m_Render.sharedMaterial.HasProperty("_MainColor"))
        {
            // Runs from target back to origin: t=0 gives the faded color and t=1 the original;
            // Color.Lerp clamps t to 0..1.
            this.m_Render.sharedMaterial.SetColor("_MainColor", Color.Lerp(this.m_targetColor, this.m_originColor, t));
        }
        if (this.m_Render.sharedMaterial.HasProperty("_Color"))
        {
            this.m_Render.sharedMaterial.SetColor("_Color", Color.Lerp(this.m_targetColor, this.m_originColor, t));
        }
    }

    public void FadeOutColor(float t)
    {
        if (this.m_Render.sharedMaterial.HasProperty("_MainColor"))
        {
            // Opposite direction to FadeInColor: with origin alpha 1 and target alpha 0.2, t=0.5
            // gives alpha 0.6.
            this.m_Render.sharedMaterial.SetColor("_MainColor", Color.Lerp(this.m_originColor, this.m_targetColor, t));
        }
        if (this.m_Render.sharedMaterial.HasProperty("_Color"))
        {
            this.m_Render.sharedMaterial.SetColor("_Color", Color.Lerp(this.m_originColor, this.m_targetColor, t));
        }
    }

    public bool IsNewMaterial
    {
        get
        {
            return this.m_isNewMaterial;
        }
    }

    public Renderer Render
    {
        get
        {
            return this.m_Render;
        }
    }

    public void RestMaterial()
    {
        // Puts the recorded original material back, then rewrites its tint to the color captured
        // in Creat, undoing any fade left on it.
        MateralInfo.ResetRenderMaterial(this.m_Render);
        if (this.m_Render.sharedMaterial.HasProperty("_MainColor"))
        {
            this.m_Render.sharedMaterial.SetColor("_MainColor", this.m_originColor);
        }
        if (this.m_Render.sharedMaterial.HasProperty("_Color"))
        {
            this.m_Render.sharedMaterial.SetColor("_Color", this.m_originColor);
        }
        this.m_isNewMaterial = false;
    }
}
