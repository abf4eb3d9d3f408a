/*
 * Applies contrast, saturation and per-channel tone curves to a camera's ColorCorrectionCurves
 * effect, and puts the previous settings back when this component is disabled. Curves come from
 * shared config by numeric id. The originals are saved from whichever component was passed in, and
 * they are taken again only when a different component is passed.
 */
using UnityEngine;
using Common;
using IxriNix.Gfx;

public class CameraColorChange : MonoBehaviour
{
    private readonly AnimationCurve DefaultCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0f, 0f), new Keyframe(1f, 1f) });
    private float m_contrast;
    private AnimationCurve m_redChannel;
    private AnimationCurve m_greenChannel;
    private AnimationCurve m_blueChannel;
    private float m_saturation;
    private ColorCorrectionCurves m_component;

    /// <summary>
    /// Restores the effect on the camera passed to SetCameraColorCorrection.
    /// </summary>
    private void OnDisable()
    {
        ColorCorrectionCurves component = this.m_component;
        if (component != null)
        {
            component.contrast = this.m_contrast;
            component.saturation = this.m_saturation;
            component.redChannel = this.m_redChannel;
            component.greenChannel = this.m_greenChannel;
            component.blueChannel = this.m_blueChannel;
            component.UpdateParameters();
            component.enabled = false;
        }
        // Forgetting the component means the next SetCameraColorCorrection saves fresh originals.
        this.m_component = null;
    }

    public void SetCameraColorCorrection(float contrast, float saturation, int curve_r, int curve_g, int curve_b, Camera camera)
    {
        // Nothing happens when the camera has no ColorCorrectionCurves component; the effect is
        // not added here.
        ColorCorrectionCurves component = camera.gameObject.GetComponent<ColorCorrectionCurves>();
        if (component != null)
        {
            component.enabled = true;
            // Originals are saved before overwriting, once per component, so later calls keep
            // the values OnDisable restores.
            if (this.m_component != component)
            {
                this.m_contrast = component.contrast;
                this.m_saturation = component.saturation;
                this.m_redChannel = component.redChannel;
                this.m_greenChannel = component.greenChannel;
                this.m_blueChannel = component.blueChannel;
                this.m_component = component;
            }
            component.contrast = contrast;
            component.saturation = saturation;
            component.redChannel = this.GetAnimationCurve(curve_r);
            component.greenChannel = this.GetAnimationCurve(curve_g);
            component.blueChannel = this.GetAnimationCurve(curve_b);
            component.UpdateParameters();
        }
    }

    private AnimationCurve GetAnimationCurve(int id)
    {
        // Builds keys such as PostEffect_Color_Curve3 for id 3.
        string key = "PostEffect_Color_Curve" + id;
        // DefaultCurve, a straight ramp from (0,0) to (1,1), is passed as the default, and that
        // one instance is shared by every lookup.
        return UConfig.sharedInstance.GetValue(key, this.DefaultCurve);
    }
}
