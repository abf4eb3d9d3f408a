// Stand-in for the project's customized NGUI: NGUIMonoBehaviour, the base of its components (Awake
// hands on to OnAwake, OnDestroy to OnFinish; a static GetComponent<T>(GameObject)), and RealTime,
// the clock that ignores the time scale.
using UnityEngine;

public class NGUIMonoBehaviour : MonoBehaviour
{
    Transform mTrans;

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null) mTrans = transform;
            return mTrans;
        }
    }

    protected void Awake() { OnAwake(); }

    protected void OnDestroy() { OnFinish(); }

    protected virtual void OnAwake() { }

    protected virtual void OnFinish() { }

    public static T GetComponent<T>(GameObject go) where T : Component
    {
        return go != null ? go.GetComponent<T>() : null;
    }
}

public class RealTime : MonoBehaviour
{
    public static float time { get { return Time.realtimeSinceStartup; } }

    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
