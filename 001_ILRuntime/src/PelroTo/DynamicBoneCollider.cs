using UnityEngine;
using Common;

namespace PelroTo
{
    /// <summary>
    /// The runtime side of DynamicBoneColliderData: a capsule (or sphere, with no height) that
    /// keeps the bones of a DynamicBone outside or inside it, put on the object from the table
    /// DynamicBoneColliderData.SerializeToTable writes (slots 0 to 4).
    /// </summary>
    public class DynamicBoneCollider : MonoBehaviour
    {
        public Vector3 m_Center = Vector3.zero;
        public float m_Radius = 0.5f;
        public float m_Height;
        public DynamicBoneColliderData.Direction m_Direction = DynamicBoneColliderData.Direction.X;
        public DynamicBoneColliderData.Bound m_Bound = DynamicBoneColliderData.Bound.Outside;

        static System.Func<GameObject, DataTableEx, MonoBehaviour> InitFromTableFunc = InitFromTable;

        static MonoBehaviour InitFromTable(GameObject go, DataTableEx table)
        {
            var inst = go.RequireComponent<DynamicBoneCollider>();
            inst.m_Center = table.Get<Vector3>(0);
            inst.m_Radius = table.Get<float>(1);
            inst.m_Height = table.Get<float>(2);
            inst.m_Direction = (DynamicBoneColliderData.Direction)table.GetInteger(3);
            inst.m_Bound = (DynamicBoneColliderData.Bound)table.GetInteger(4);
            return inst;
        }

        public static System.Func<GameObject, DataTableEx, MonoBehaviour> GetInitFromTableFunc()
        {
            return InitFromTableFunc;
        }
    }
}
