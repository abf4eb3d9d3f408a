/*
 * Manages the cameras placed as direct children of this object, keeping one current camera and
 * switching between them by name. Initialize must run first, because it collects and configures
 * the cameras. ChangeCamera applies color correction to the chosen camera, can cross-fade from the
 * previous one through a CameraBlendRender added to the new camera, and activates only the cameras
 * the switch still needs. The remaining methods move or re-mask whichever camera is current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Common;
using PelroTo;

public class CameraManager : MonoBehaviour
{
    /// <summary>
    /// Camera names that ChangeCamera matches against; Camera01 is its default target.
    /// </summary>
    private const string _CameraChange = "Camera02";
    private const string _CameraDeful = "Camera01";
    private const string _NormalCameraName = "Camera";
    private readonly List<Camera> _sceneCamList = new List<Camera>();
    private CameraBlendRender _blendScript;
    private Transform _camerasRoot;
    private Camera _curCamera;
    private Camera _nextCamera;
    /// <summary>
    /// Camera being faded out; it is null after a switch without blending.
    /// </summary>
    private Camera _oldCamera;

    public string CameraChange
    {
        get
        {
            return _CameraChange;
        }
    }

    public string CameraDeful
    {
        get
        {
            return _CameraDeful;
        }
    }

    public Transform CamerasRoot
    {
        get
        {
            return this._camerasRoot;
        }
    }

    public Camera CurCamera
    {
        get
        {
            return this._curCamera;
        }
    }

    public Camera NextCamera
    {
        get
        {
            return this._nextCamera;
        }
    }

    public bool ChangeCamera(float contrast, float saturation, int curve_r, int curve_g, int curve_b, string cameraName = _CameraDeful, bool blend = true, float blendTime = 1f)
    {
        // Matched by name, so the first camera in child order with that name wins.
        Camera camera = this._sceneCamList.Find(a => a.name == cameraName);
        if (camera == null)
        {
            return false;
        }
        UnityUtils.RequireComponent<CameraColorChange>(camera.gameObject).SetCameraColorCorrection(contrast, saturation, curve_r, curve_g, curve_b, camera);
        // Cancels a fade in progress; its callback never runs, so the old camera is switched off
        // here. Destroy takes effect at the end of the frame.
        if (this._blendScript != null)
        {
            UnityEngine.Object.Destroy(this._blendScript);
            if (this._oldCamera != null && this._oldCamera != this._curCamera)
            {
                this._oldCamera.gameObject.SetActive(false);
            }
        }
        this._blendScript = null;
        // Switching to the camera that is already current changes nothing further but still
        // returns true.
        if (this._curCamera != camera)
        {
            if (blend)
            {
                this._oldCamera = this._curCamera;
                this._curCamera = camera;
                // On the first switch there is no previous camera, so no fade runs even when blend
                // is set.
                if (this._oldCamera != null)
                {
                    // The blend component goes on the incoming camera, whose OnRenderImage mixes
                    // in the old camera's texture.
                    this._blendScript = UnityUtils.RequireComponent<CameraBlendRender>(this._curCamera.gameObject);
                    this._blendScript.PlayBlend(this._oldCamera, blendTime, delegate {
                        UnityEngine.Object.Destroy(this._blendScript);
                        this._blendScript = null;
                        // Runs once the blend time has passed; until then the old camera stays
                        // active so it keeps feeding the fade.
                        this._oldCamera.gameObject.SetActive(false);
                    });
                }
            }
            else
            {
                this._curCamera = camera;
                this._oldCamera = null;
            }
            // Activation is by name: during a fade both the new and old cameras stay on, otherwise
            // only the new one.
            for (int i = 0; i < this._sceneCamList.Count; i++)
            {
                if (this._oldCamera != null)
                {
                    this._sceneCamList[i].gameObject.SetActive((this._sceneCamList[i].name == cameraName) || (this._sceneCamList[i].name == this._oldCamera.name));
                }
                else
                {
                    this._sceneCamList[i].gameObject.SetActive(this._sceneCamList[i].name == cameraName);
                }
            }
        }
        return true;
    }

    public void Initialize()
    {
        this._sceneCamList.Clear();
        this._camerasRoot = base.transform;
        if (this._camerasRoot != null)
        {
            // Only direct children are scanned, and a child without a Camera is skipped.
            for (int i = 0; i < this._camerasRoot.childCount; i++)
            {
                Camera component = this._camerasRoot.GetChild(i).GetComponent<Camera>();
                if (component != null)
                {
                    UnityUtils.Reset(component.transform);
                    this._sceneCamList.Add(component);
                    // Ensures every camera carries CameraColorChange before any switch.
                    UnityUtils.RequireComponent<CameraColorChange>(component.gameObject);
                }
            }
        }
        for (int j = 0; j < this._sceneCamList.Count; j++)
        {
            this._sceneCamList[j].tag = "MainCamera";
            this._sceneCamList[j].cullingMask = LayerUtils.MainCameraCullingMask;
            this._sceneCamList[j].backgroundColor = Color.black;
            this._sceneCamList[j].allowHDR = false;
            // Replaces the mask set above, so the cameras end up seeing every layer except UI,
            // UIRole, UITop and SceneChangeSphere.
            this._sceneCamList[j].cullingMask = ~(((LayerUtils.LayerToMask(LayerUtils.UI) | LayerUtils.LayerToMask(LayerUtils.UIRole)) | LayerUtils.LayerToMask(LayerUtils.UITop)) | LayerUtils.LayerToMask(LayerUtils.SceneChangeSphere));
        }
    }

    public void LookTransform(Transform trans)
    {
        // Uses CurCamera, so a ChangeCamera call must have succeeded first.
        this.CurCamera.transform.position = trans.position;
        this.CurCamera.transform.rotation = trans.rotation;
        // Moves 5 units backwards along the camera's own forward axis, which leaves trans 5 units
        // straight ahead.
        this.CurCamera.transform.Translate(new Vector3(0f, 0f, -5f), Space.Self);
    }

    public void ReSetCameraLayer()
    {
        // This is the same mask Initialize leaves on every camera, and it undoes SetCameraLayer.
        this._curCamera.cullingMask = ~(((LayerUtils.LayerToMask(LayerUtils.UI) | LayerUtils.LayerToMask(LayerUtils.UIRole)) | LayerUtils.LayerToMask(LayerUtils.UITop)) | LayerUtils.LayerToMask(LayerUtils.SceneChangeSphere));
    }

    public void SetCameraLayer()
    {
        // Limits rendering to only these eight layers, including SceneChangeSphere, which the
        // default mask hides.
        this._curCamera.cullingMask = (((((((LayerUtils.LayerToMask(LayerUtils.LocalPlayer) | LayerUtils.LayerToMask(LayerUtils.SceneCameraChange)) | LayerUtils.LayerToMask(LayerUtils.RemotePlayer)) | LayerUtils.LayerToMask(LayerUtils.SceneChangeSphere)) | LayerUtils.LayerToMask(LayerUtils.MissionObj)) | LayerUtils.LayerToMask(LayerUtils.Role)) | LayerUtils.LayerToMask(LayerUtils.IgnoreRaycast)) | LayerUtils.LayerToMask(LayerUtils.SceneObject));
    }

    public void Uninitialize()
    {
        if (this._blendScript != null)
        {
            // Removes a running blend at once; its finish callback does not run, so the old camera
            // is left active.
            UnityEngine.Object.DestroyImmediate(this._blendScript);
        }
        this._blendScript = null;
    }
}
