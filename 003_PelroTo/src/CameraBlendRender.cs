/*
 * Cross-fades from an outgoing camera to the camera this component sits on. PlayBlend points the
 * outgoing camera at a screen-sized temporary render texture. Update then feeds that texture and a
 * growing blend fraction to a post-process material, and OnRenderImage draws this camera's image
 * through that material. Once the time is up, the caller's callback runs.
 */
using SolriTra;
using System;
using UnityEngine;

public class CameraBlendRender : MonoBehaviour
{
    private float _timer;

    private float _blendTime = 1f;

    private Action _finishCallBack;

    private Shader _shader;

    private Material _material;

    private Camera _targetCamera;

    private RenderTexture _targetTex;

    public void PlayBlend(Camera target, float time, Action finishCallBack)
    {
        if (this._shader == null)
        {
            this._shader = ShaderCache.Find("Ares/PostProcess/CameraBlendPass");
        }
        if (this._material == null)
        {
            this._material = new Material(this._shader);
        }
        this._timer = 0f;
        this._blendTime = time;
        if (this._targetCamera != null)
        {
            this._targetCamera.targetTexture = null;
        }
        if (this._targetTex == null)
        {
            // Allocated once and reused by later PlayBlend calls, so its size is the screen size
            // at the first call; 0x18 is the depth buffer argument.
            this._targetTex = RenderTexture.GetTemporary(Screen.width, Screen.height, 0x18);
        }
        this._targetCamera = target;
        this._targetCamera.targetTexture = this._targetTex;
        // Forces an immediate render so the texture has content before the first blended frame.
        this._targetCamera.Render();
        this._finishCallBack = finishCallBack;
        // Called directly so the material gets its texture and blend value in the same frame as
        // PlayBlend.
        this.Update();
    }

    private void Update()
    {
        this._timer += Time.deltaTime;
        this._material.SetTexture("_TargetText", this._targetTex);
        // Fraction of the blend elapsed, not clamped; for example, 0.25 seconds into a 1 second
        // blend gives 0.25.
        this._material.SetFloat("_LerpValue", this._timer / this._blendTime);
        if (this._timer >= this._blendTime)
        {
            this._finishCallBack();
        }
        // Keeps the outgoing camera at this camera's local position so both views line up.
        this._targetCamera.transform.localPosition = base.transform.localPosition;
    }

    private void OnDestroy()
    {
        UnityEngine.Object.DestroyImmediate(this._material);
        RenderTexture.ReleaseTemporary(this._targetTex);
        this._targetCamera.targetTexture = null;
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, this._material);
    }
}
