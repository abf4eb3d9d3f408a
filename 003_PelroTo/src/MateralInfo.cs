/*
 * Swaps renderers onto replacement materials built from a given shader and can put their original
 * materials back. One static map remembers each renderer's first-seen material. The other caches
 * replacement materials keyed by renderer name, so renderers with equal names share one
 * replacement. Both maps live for the whole process until ClearAll.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MateralInfo
{
    private static Dictionary<Renderer, Material> m_material = new Dictionary<Renderer, Material>();
    private static Dictionary<string, Material> m_shader = new Dictionary<string, Material>();

    public static void ClearAll()
    {
        // Originals are forgotten without being reassigned, and only the cached replacements are
        // destroyed.
        m_material.Clear();
        foreach (KeyValuePair<string, Material> pair in m_shader)
        {
            UnityEngine.Object.Destroy(pair.Value);
        }
        m_shader.Clear();
    }

    private static void CopyMaterialEx(Material mat, Material newmat)
    {
        if (((mat != null) && (mat.shader != null)) && ((newmat != null) && (newmat.shader != null)))
        {
            // Carries over the main texture and, when both materials declare it, _MainAlphaTex; no
            // other properties are copied.
            newmat.mainTexture = mat.mainTexture;
            if (newmat.HasProperty("_MainAlphaTex") && mat.HasProperty("_MainAlphaTex"))
            {
                Texture texture = mat.GetTexture("_MainAlphaTex");
                newmat.SetTexture("_MainAlphaTex", texture);
            }
        }
    }

    public static Material GetMaterial(string name, Shader shader)
    {
        // A cached entry is returned whatever shader is passed, so the shader only matters the
        // first time a name is seen.
        if (m_shader.ContainsKey(name))
        {
            return m_shader[name];
        }
        Material item = new Material(shader);
        m_shader.Add(name, item);
        return item;
    }

    public static bool ResetRenderMaterial(Renderer render)
    {
        if (render == null)
        {
            return false;
        }
        if (m_material.ContainsKey(render))
        {
            // The entry is kept, so a later SetRenderMaterial takes the already-recorded branch
            // and keeps the same original.
            render.sharedMaterial = m_material[render];
        }
        return false;
    }

    public static bool SetRenderMaterial(Renderer render, Shader newShader)
    {
        if (render == null || newShader == null)
            return false;
        Material sharedMaterial = render.sharedMaterial;
        if (sharedMaterial != null)
        {
            // The original is recorded only once, so repeating the call never overwrites it with a
            // replacement.
            if (m_material.ContainsKey(render))
            {
                // If the renderer already uses newShader, nothing is swapped but true is still
                // returned.
                if (sharedMaterial.shader != newShader)
                {
                    Material material = GetMaterial(render.name, newShader);
                    CopyMaterialEx(sharedMaterial, material);
                    render.sharedMaterial = material;
                }
            }
            else
            {
                m_material[render] = sharedMaterial;
                Material material = GetMaterial(render.name, newShader);
                CopyMaterialEx(sharedMaterial, material);
                render.sharedMaterial = material;
            }
            return true;
        }
        // With no current material, null is recorded as the original and the replacement gets no
        // copied textures.
        if (m_material.ContainsKey(render))
        {
            Material material = GetMaterial(render.name, newShader);
            render.sharedMaterial = material;
        }
        else
        {
            m_material[render] = sharedMaterial;
            Material material = GetMaterial(render.name, newShader);
            render.sharedMaterial = material;
        }
        return false;
    }
}
