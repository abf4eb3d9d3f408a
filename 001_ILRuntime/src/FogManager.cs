/*
 * Drives a global height-fog effect for all shaders: enabling the component turns on the fog
 * shader keyword and publishes density, tint and height parameters as global shader values, and
 * disabling turns the keyword off. The component runs in edit mode too, so enable and disable also
 * fire in the editor. OpenFog toggles the same keyword statically without touching the parameters.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FogManager : MonoBehaviour
{
    [Range(0f, 1f)]
    public float fogDensity = 0.65f;
    [Range(0f, 0.5f)]
    public float heightFallOff = 0.3f;
    public float heightOffset = 120f;
    public float fogStartDistance = 30f;
    public float fogFadeRange;
    public Color fogTint = new Color(1, 1, 1, 1);

    private void OnEnable()
    {
        Shader.EnableKeyword("ASYS_HEIGHT_FOG_ENABLED");
        // The falloff is floored at 0.01 and written back to the field, so the inspector shows the
        // clamped value too.
        heightFallOff = Mathf.Max(heightFallOff, 0.01f);
        // Packed as x = falloff, y = start distance, z = fade range, w = height offset.
        Shader.SetGlobalVector("_HeightFogParams", new Vector4(heightFallOff, fogStartDistance, fogFadeRange, heightOffset));
        Shader.SetGlobalVector("_GlobalFogTint", fogTint);
        Shader.SetGlobalFloat("_HeightFogDensity", fogDensity);
    }

    private void OnDisable()
    {
        Shader.DisableKeyword("ASYS_HEIGHT_FOG_ENABLED");
    }

    public static void OpenFog(bool open)
    {
        if (open)
        {
            Shader.EnableKeyword("ASYS_HEIGHT_FOG_ENABLED");
        }
        else
        {
            Shader.DisableKeyword("ASYS_HEIGHT_FOG_ENABLED");
        }
    }
    private void SetHeightFogParams(Vector4 v4)
    {        
        // Whatever x the caller passes is replaced by the component's own falloff, clamped the
        // same way as in OnEnable.
        float heightFallOff = Mathf.Max(this.heightFallOff, 0.01f);
        v4.x = heightFallOff;
        Shader.SetGlobalVector("_HeightFogParams", v4);        
    }

    private void SetGlobalFogTint(Color _color)
    {
        Shader.SetGlobalVector("_GlobalFogTint", _color);
    }

    private void SetHeightFogDensity(float _fogDensity)
    {
        Shader.SetGlobalFloat("_HeightFogDensity", _fogDensity);
    }
}
