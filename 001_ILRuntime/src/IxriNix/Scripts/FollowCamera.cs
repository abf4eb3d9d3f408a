/*
 * Makes this object copy a target transform's world rotation and position each LateUpdate, and its
 * world scale too if m_followScale is set, then shifts it by m_offset along its own axes. Update
 * fills in a missing target, first with a Camera on this object or its children. If m_autoSearch
 * is set, it then takes the first camera in Camera.allCameras that shares this object's tag and
 * whose hierarchy path passes the exclude and search wildcards. OnEnable runs LateUpdate at once,
 * so the object snaps into place without waiting a frame.
 */
using Common;

namespace IxriNix.Scripts
{
    using UnityEngine;

    [ExecuteInEditMode]
    public class FollowCamera : MonoBehaviour
    {
        public Transform m_target;

        public bool m_followScale = false;

        public bool m_autoSearch = false;

        /// <summary>
        /// Wildcard matched against the camera's hierarchy path; empty lets every same-tag camera
        /// pass.
        /// </summary>
        public string m_searchPattern;

        /// <summary>
        /// Wildcard on the hierarchy path that rejects a camera; empty rejects none.
        /// </summary>
        public string m_excludePattern;

        /// <summary>
        /// Measured along this object's axes after it has taken the target's rotation.
        /// </summary>
        public Vector3 m_offset = new Vector3(0, 0, 0);

        private Transform m_transform;

        private void Awake()
        {
            m_transform = transform;
        }

        private void Update()
        {
            //如果没有找到。尝试自动搜索其子对象.
            if(null == m_target)
            {
                Camera cam = GetComponentInChildren<Camera>();
                if(null != cam)
                {
                    m_target = cam.transform;
                }
            }

            //最后一次尝试查找可用相机.
            if(m_autoSearch && 
                null == m_target &&
                Camera.allCamerasCount > 0)
            {
                Camera[] cams = Camera.allCameras;
                string tagName = tag;

                //查找带相同Tag的相机
                for (int i = 0; i < cams.Length; ++i)
                {
                    Camera c = cams[i];
                    if (!c.CompareTag(tagName))
                    {
                        continue;
                    }

                    // The path is built at most once per camera and reused by the search test
                    // below.
                    string currentPath = null;

                    //检查排除规则.
                    if (!string.IsNullOrEmpty(m_excludePattern))
                    {
                        currentPath = UnityUtils.GetHierarchyPath(c.transform);
                        // The exclude pattern, like the search pattern, is tested against the
                        // hierarchy path.
                        if (StringUtils.MatchWildcard(
                            currentPath, m_excludePattern))
                        {
                            continue;
                        }
                    }

                    //只有查找规则不为空.
                    if( !string.IsNullOrEmpty(m_searchPattern))
                    {
                        //如果当前对象不存在路径,则新计算查找路径
                        if (!StringUtils.MatchWildcard(
                            currentPath ?? UnityUtils.GetHierarchyPath(c.transform), m_searchPattern))
                        {
                            continue;
                        }
                    }

                    // The first camera that passes all tests wins, in Camera.allCameras order.
                    m_target = c.transform;
                    //只查找一个
                    break;
                }
            }
        }

        private void OnEnable()
        {
            LateUpdate();
        }

        /// <summary>
        /// Each scale component is the length of one matrix column, which rotation does not change;
        /// e.g. a uniform scale of 2 gives column (2,0,0,0), length 2.
        /// </summary>
        private static Vector3 ExtractScale(Matrix4x4 matrix)
        {
            Vector3 scale;
            scale.x = new Vector4(matrix.m00, matrix.m10, matrix.m20, matrix.m30).magnitude;
            scale.y = new Vector4(matrix.m01, matrix.m11, matrix.m21, matrix.m31).magnitude;
            scale.z = new Vector4(matrix.m02, matrix.m12, matrix.m22, matrix.m32).magnitude;
            return scale;
        }

        private void LateUpdate()
        {
            if (m_target)
            {
                if (m_followScale)
                {
                    // Dividing the target's world scale by the parent's gives the local scale that
                    // reproduces it; e.g. target 4 under parent 2 gives local 2.
                    Vector3 targetScale = ExtractScale(m_target.localToWorldMatrix);
                    Vector3 parentScale = Vector3.one;
                    Transform p = m_transform.parent;

                    if (null != p)
                    {
                        parentScale = ExtractScale(p.localToWorldMatrix);
                    }
                    //localScale = SrcScale / ParentScale
                    m_transform.localScale
                        = new Vector3(targetScale.x / parentScale.x,
                                        targetScale.y / parentScale.y,
                                        targetScale.z / parentScale.z);
                }

                //注意此处必须是相对于世界空间的旋转
                //否则会造成不可预期的旋转脱节.
                m_transform.rotation = m_target.rotation;
                // Position is copied first so the offset below starts from the target.
                m_transform.position = m_target.position;

                Vector3 pos = m_transform.position;
                // right, up and forward already carry the copied rotation, so an offset of
                // (0,0,-5) puts the object 5 units behind the target along its forward.
                Vector3 xOff = m_transform.right * m_offset.x;
                Vector3 yOff = m_transform.up * m_offset.y;
                Vector3 zOff = m_transform.forward * m_offset.z;

                pos += xOff;
                pos += yOff;
                pos += zOff;

                m_transform.position = pos;
            }
        }
    }
}
