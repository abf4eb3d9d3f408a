/*
 * Wraps the CameraController singleton's current camera. It toggles the system layer in that
 * camera's culling mask, and in ChangeCamera it finds a camera by tag, makes it current and
 * reconfigures the controller's view settings and scene bounds. Initialize and Uninitialize only
 * log. ICameraManager declares InitState, which receives this manager.
 */
using System.Collections.Generic;
using UnityEngine;
using PelroTo;
using Framework;
using Common;

//[public]管理游戏中场景运行的相机

public interface ICameraManager
{
    void InitState(CameraManager mCam);
}

public class CameraManager
{
    /// <summary>
    /// 目标相机
    /// </summary>
    public Camera CurCamera { get { return CameraController.Instance.CurCamera.GpCamera; } }

    public void Uninitialize()
    {
        Debug.Log("CameraManager Uninitialize");
    }

    public void Initialize()
    {
        Debug.Log("CameraManager Initialize");
    }

    public void SetCameraLayer()
    {
        // Clearing the bit hides Layers.systemLayer objects from the camera, and ReSetCameraLayer
        // sets it again. Both read CurCamera anew on each call, so they act on whichever camera
        // the controller currently holds.
        CurCamera.cullingMask &= ~(1 << Layers.systemLayer);
    }

    public void ReSetCameraLayer()
    {
        CurCamera.cullingMask |= 1 << Layers.systemLayer;
    }

    /// <summary>
    /// Only the first camera whose Tag equals camTag is configured, and the break stops the search.
    /// If no tag matches, nothing changes. x, y and z become the controller's defaultValue.
    /// </summary>
    public void ChangeCamera(float fieldOfView,float rotationYAxis,int x,int y,int z,string camTag,bool isInitCameraParameters,float initCameraMoveTime)
    {
        List<UniCamera> list = CameraController.Instance.GetCamerasList();

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Tag == camTag)
            {
                Debug.LogError("list[i]" + list[i].Tag);
                list[i].GpCamera.transform.localRotation = new Quaternion(0, 0, 0, 0);
                CameraController.Instance.SetCamerForward(list[i]);
                var controller = CameraController.Instance;
                controller.fovY = fieldOfView;
                controller.rotationYAxis = rotationYAxis;
                // The x-axis rotation is fixed at 45 whatever the caller passes.
                controller.rotationXAxis =45f;
                controller.defaultValue.x = x;
                controller.defaultValue.y = y;
                controller.defaultValue.z = z;
                controller.SetParameters();

                controller.sceneMinimumCameraPosition = new Vector3(680, 40, -255);

                Debug.LogError(PlayerPrefs.GetInt("MaxWorldScene"));

                // The maximum bound grows with the stored MaxWorldScene count, adding 250 on x and
                // 300 on z per step. For a count of 2 the maximum is (1180, 50, 345). With no
                // stored value GetInt returns 0, giving (680, 50, -255), which differs from the
                // minimum only in y.
                controller.sceneMaximumCameraPosition = new Vector3(680 + (PlayerPrefs.GetInt("MaxWorldScene")) * 250, 50, -255 + PlayerPrefs.GetInt("MaxWorldScene")* 300);

                CameraController.Instance.SetCameraInputEnabled(true);

                CameraController.Instance.min_Fov = 24f;
                CameraController.Instance.max_Fov = 40f;

                if (isInitCameraParameters)
                {
                    // A move time of zero or less falls back to 2; for example, -1 gives
                    // InitCameraParameters(2).
                    if (initCameraMoveTime>0)
                    {
                        CameraController.Instance.InitCameraParameters(initCameraMoveTime);
                    }
                    else
                    {
                        CameraController.Instance.InitCameraParameters(2f);
                    }
                }
                break;
            }
        }
    }
}
