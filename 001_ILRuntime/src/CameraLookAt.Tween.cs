using UnityEngine;
using DG.Tweening;
using PelroTo;

//看向特定目标
public partial class CameraLookAt
{
    //CameraController当前目标
    /// <summary>
    /// 相机月看的目标
    /// </summary>
    private Transform lookAtTarget;

    /// <summary>
    /// 相机移动耗时
    /// </summary>
    private float moveTime;

    /// <summary>
    /// 移动结束后，等待时间
    /// </summary>
    private float waitTime;

    /// <summary>
    /// 然会开始前，等待时间
    /// </summary>
    private float returnTime;

    /// <summary>
    /// The controller being driven. It is set only by StartLookAt, so ResetCamera needs StartLookAt
    /// to have run first.
    /// </summary>
    CameraController mCur;

    Vector3 oldScreenPos;
    Vector3 oldCameraPos;
    Vector3 oldCameraEular;

#if CAMERALOOKAT_DOTWEEN // StartLookAt is built once, from CameraLookAt.cs (same parameter types; the bindings call that one)
    /// <summary>
    /// 开始相机运动
    /// </summary>
    /// <param name="_mCur"></param>
    /// <param name="_lookAtTarget"></param>
    /// <param name="_moveTime"></param>
    public void StartLookAt(CameraController _mCur,Transform _lookAtTarget,float _moveTime,float _waitTime,float _returnTime,float _delayTime)
    {
        // Nothing is stored on failure, so the fields keep the values of the previous call.
        if (_lookAtTarget == null || _mCur == null)
        {
            Debug.LogError("启动相机看向目标失败");
            return;
        }

        Debug.Log(_lookAtTarget.gameObject.name);

        mCur = _mCur;
        lookAtTarget = _lookAtTarget;
        moveTime = _moveTime;
        waitTime = _waitTime;
        returnTime = _returnTime;

        Debug.Log(moveTime+"+"+waitTime+"+"+returnTime);

        // Snapshot of the view to return to, taken before any tween moves the camera.
        oldScreenPos = mCur.curScreenPos;
        oldCameraPos = mCur.curCameraPos;
        oldCameraEular = mCur.curCameraRotation.eulerAngles;

        //看向目标
        mCur.gameObject.transform.DOLookAt(_lookAtTarget.transform.position, moveTime);
        // The camera parks at a fixed offset of (-20, +15, -20) from the target. For a target at
        // (100, 0, 50), that is (80, 15, 30).
        mCur.transform.DOMove(new Vector3(_lookAtTarget.transform.position.x - 20f, _lookAtTarget.transform.position.y + 15f, _lookAtTarget.transform.position.z - 20f), moveTime)
            .OnComplete(() => {
                //看向目标后停留
                mCur.gameObject.transform.DOLookAt(_lookAtTarget.transform.position, waitTime).OnComplete(() => {
                    //回到原点
                    ResetCamera(mCur.transform, returnTime,true);
                });
            });
    }

#endif
    /// <summary>
    /// Camera state captured when flag is true and applied when the return tween ends. The later
    /// call with flag false reuses these fields.
    /// </summary>
    float z;
    float h;
    float v;

    Vector3 p;
    Vector3 rot;
    float rotX;
    float rotY;
    float fovY;


    Vector3 p2;
    Vector3 rot2;
    float rotX2;
    float rotY2;
    float fovY2;

#if CAMERALOOKAT_DOTWEEN // ResetCamera is built once, from CameraLookAt.cs (same parameter types)
    public void ResetCamera(Transform trans, float returnTime, bool flag)
    {
        Logger.LogWarning("调用连接点");

        if (trans == null)
        {
            Debug.LogError("相机空对象");
            return;
        }
        if (flag)
        {
            // The pan offset is scaled by speed and 0.002. For example, xSpeed 100 with offset.x 5
            // gives h = 1.
            z = -mCur.distance;
            h = mCur.xSpeed * mCur.offset.x * 0.002f;
            v = mCur.ySpeed * mCur.offset.y * 0.002f;
             p = new Vector3(h, v, z);
             rot = Quaternion.Euler(mCur.rotationYAxis, mCur.rotationXAxis, 0).eulerAngles;
             rotX = rot.x;
             rotY = rot.y;
             fovY = mCur.fovY;

            Ray ray = mCur.CurCamera.ScreenPointToRay(mCur.curScreenPos);
            RaycastHit hit;

            // Every layer except the target layers can block the ray.
            var layerMask = ~Layers.targetLayerMask;
            // Only when something lies under the screen point within 999 units is the snapshot
            // from StartLookAt replaced with the current camera pose.
            if (Physics.Raycast(ray, out hit, 999, layerMask))
            {
                Debug.LogError("射线碰到的物体"+hit.point+ hit.collider.gameObject.name);
                oldScreenPos = mCur.curScreenPos;
                oldCameraEular = mCur.CurCamera.transform.rotation.eulerAngles;
                oldCameraPos = mCur.CurCamera.transform.position;
            }
          
        }

        mCur.gameObject.transform.DOLookAt(oldScreenPos, returnTime);
        mCur.transform.DOMove(oldCameraPos, returnTime).OnComplete(()=> {

            // With flag true, the captured controller state is applied and inputs are locked. With
            // flag false, the saved p2 state is restored and inputs are unlocked.
            if (flag)
            {
                p2 = new Vector3(h, v, z);
                rot2 = Quaternion.Euler(mCur.rotationYAxis, mCur.rotationXAxis, 0).eulerAngles;
                rotX2 = rot2.x;
                rotY2 = rot2.y;
                fovY2 = mCur.fovY;
                mCur.transform.position = p;
                mCur.transform.eulerAngles = new Vector3(rotX, rotY, 0);
                mCur.CurCamera.fieldOfView = fovY;
                mCur.SetParameters(p, rot, fovY);
                mCur.SetCameraInputEnabled(true);
                // //相机锁定
                mCur.LockAllInputs();
            }
            else
            {
                // p2 holds values only after an earlier call with flag true. Before that, it is
                // the zero vector.
                mCur.transform.localPosition = p2;
                mCur.transform.eulerAngles = new Vector3(rotX2, rotY2, 0);
                mCur.CurCamera.fieldOfView = fovY2;
                mCur.SetCameraInputEnabled(false);
                // //相机解锁
                mCur.UnLockAllInputs();
            }


        });
    }
#endif
}
