/*
 * Switches a global colour lookup texture for all shaders. Enabling the component sets the
 * USE_COLOR_LUT keyword and the _ColorLUT global texture, disabling it clears both, and enabling
 * with no texture disables the component.
 */
using UnityEngine;

public class NGUIColorLut : MonoBehaviour
{
    public Texture2D m_lut;
    public void OnEnable()
    {
        if (null != this.m_lut)
        {
            Shader.EnableKeyword("USE_COLOR_LUT");
            Shader.SetGlobalTexture("_ColorLUT", this.m_lut);          
        }
        else
        {
            this.enabled = false;
        }
    }
    public void OnDisable()
    {
        Shader.DisableKeyword("USE_COLOR_LUT");
        Shader.SetGlobalTexture("_ColorLUT", null);
    }
    public void Refresh()
    {
        var flag = this.enabled;
        flag = null != this.m_lut;
        // When the state must change, assigning enabled makes Unity call OnEnable or OnDisable;
        // otherwise they are called directly to reapply the current texture.
        if (flag != this.enabled)
        {
            this.enabled = flag;            
        }
        else
        {
            if (flag)
            {
                this.OnEnable();
            }
            else
            {
                this.OnDisable();
            }
        }
    }
}
