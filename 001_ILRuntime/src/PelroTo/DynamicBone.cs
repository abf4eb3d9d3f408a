/*
 * Rebuilds a bone-chain component from a DataTableEx. InitFromTable gets a DynamicBone on the
 * object through RequireComponent, then copies table slots 0 to 21 into its fields, one slot per
 * field. GetInitFromTableFunc hands that function out through a static delegate. Each slot is read
 * by index and type, so the writer's slot order and types must match exactly. Colliders from slot
 * 16 are kept only when their data carries a DynamicBoneCollider instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace PelroTo
{
    /// <summary>
    /// The runtime side of DynamicBoneData: the bone-chain settings that a DynamicBoneData
    /// serializes into a DataTableEx (slots 0 to 21, in DynamicBoneData.SerializeToTable's order),
    /// put back on a component of the object by the function GetInitFromTableFunc returns. The
    /// settings are kept as data; nothing here simulates the chain.
    /// </summary>
    public class DynamicBone : MonoBehaviour
    {
        public Transform m_Root;
        /// <summary>
        /// These defaults hold only until InitFromTable runs, since it assigns every field from the
        /// table.
        /// </summary>
        public float m_UpdateRate = 30.0f;
        public float m_Damping = 0.2f;
        public AnimationCurve m_DampingDistrib;
        public float m_Elasticity = 0.1f;
        public AnimationCurve m_ElasticityDistrib;
        public float m_Stiffness = 0.3f;
        public AnimationCurve m_StiffnessDistrib;
        public float m_Inert = 0.3f;
        public AnimationCurve m_InertDistrib;
        public float m_Radius;
        public AnimationCurve m_RadiusDistrib;
        public float m_EndLength = 1.0f;
        public Vector3 m_EndOffset = Vector3.zero;
        public Vector3 m_Gravity = Vector3.zero;
        public Vector3 m_Force = Vector3.zero;
        /// <summary>The colliders' runtime components (the instance each DynamicBoneColliderData made).</summary>
        public List<DynamicBoneCollider> m_Colliders = new List<DynamicBoneCollider>();
        public List<Transform> m_Exclusions;
        public DynamicBoneData.FreezeAxis m_FreezeAxis = DynamicBoneData.FreezeAxis.None;
        public bool m_DistantDisable;
        public Transform m_ReferenceObject;
        public float m_DistanceToObject = 20;

        /// <summary>
        /// The delegate is built once from InitFromTable, so every GetInitFromTableFunc call
        /// returns that same instance.
        /// </summary>
        static System.Func<GameObject, DataTableEx, MonoBehaviour> InitFromTableFunc = InitFromTable;

        static MonoBehaviour InitFromTable(GameObject go, DataTableEx table)
        {
            var inst = go.RequireComponent<DynamicBone>();
            inst.m_Root = table.Get<Transform>(0);
            inst.m_UpdateRate = table.Get<float>(1);
            inst.m_Damping = table.Get<float>(2);
            inst.m_DampingDistrib = table.Get<AnimationCurve>(3);
            inst.m_Elasticity = table.Get<float>(4);
            inst.m_ElasticityDistrib = table.Get<AnimationCurve>(5);
            inst.m_Stiffness = table.Get<float>(6);
            inst.m_StiffnessDistrib = table.Get<AnimationCurve>(7);
            inst.m_Inert = table.Get<float>(8);
            inst.m_InertDistrib = table.Get<AnimationCurve>(9);
            inst.m_Radius = table.Get<float>(10);
            inst.m_RadiusDistrib = table.Get<AnimationCurve>(11);
            inst.m_EndLength = table.Get<float>(12);
            inst.m_EndOffset = table.Get<Vector3>(13);
            inst.m_Gravity = table.Get<Vector3>(14);
            inst.m_Force = table.Get<Vector3>(15);
            // The list is cleared before it is refilled, so a component that is reused drops
            // colliders from an earlier table. Entries that are null, or whose instance is not a
            // DynamicBoneCollider, are skipped. For example, data entries [a, null, b] where only
            // a.instance is a collider leave one collider.
            inst.m_Colliders.Clear();
            List<DynamicBoneColliderData> colliders = table.Get<List<DynamicBoneColliderData>>(16);
            // A null list in slot 16 leaves m_Colliders empty rather than throwing.
            if (colliders != null)
            {
                foreach (var c in colliders)
                {
                    var collider = c != null ? c.instance as DynamicBoneCollider : null;
                    if (collider != null)
                        inst.m_Colliders.Add(collider);
                }
            }
            inst.m_Exclusions = table.Get<List<Transform>>(17);
            // Slot 18 is read as an integer and cast to FreezeAxis. The cast does not check the
            // value, so a number outside the enum's members is kept as it is.
            inst.m_FreezeAxis = (DynamicBoneData.FreezeAxis)table.GetInteger(18);
            inst.m_DistantDisable = table.GetBoolean(19);
            inst.m_ReferenceObject = table.Get<Transform>(20);
            inst.m_DistanceToObject = table.Get<float>(21);
            return inst;
        }

        public static System.Func<GameObject, DataTableEx, MonoBehaviour> GetInitFromTableFunc()
        {
            return InitFromTableFunc;
        }
    }
}
