// Stand-in for the Fast Shadows plug-in: the blob-shadow component FS_ShadowSimple and the shared
// FS_ShadowManager. They keep the settings they are given; nothing is drawn.
using UnityEngine;

public class FS_ShadowSimple : MonoBehaviour
{
    // layers the shadow is cast onto
    public LayerMask layerMask;
    // shadow size around the object
    public float girth = 1f;
    // height of the shadow above the ground it lies on
    public float shadowHoverHeight = 0.2f;
}

public class FS_ShadowManager : MonoBehaviour
{
    static FS_ShadowManager s_manager;

    // The one manager, created on first call.
    public static FS_ShadowManager Manager()
    {
        if (s_manager == null)
        {
            s_manager = FindObjectOfType<FS_ShadowManager>();
            if (s_manager == null)
            {
                var go = new GameObject("_FS_ShadowManager");
                s_manager = go.AddComponent<FS_ShadowManager>();
            }
        }
        return s_manager;
    }
}
