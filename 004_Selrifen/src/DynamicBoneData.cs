/*
 * Holds tuning values for a bone chain that starts at m_Root and writes them into a data table in
 * slots 0 to 21, storing the axis enum as an int. Most scalar settings have a matching curve
 * field. Curves, colliders and exclusions default to null and are written as they stand. As with
 * the collider data, GetInitHook returns a static hook that outside code can assign.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class DynamicBoneData : MonoBehaviourBinder {
	public Transform m_Root = null;

	public float m_UpdateRate = 30.0f;

	[Range(0, 1)]
	public float m_Damping = 0.2f;
	public AnimationCurve m_DampingDistrib = null;

	[Range(0, 1)]
	public float m_Elasticity = 0.1f;
	public AnimationCurve m_ElasticityDistrib = null;

	[Range(0, 1)]
	public float m_Stiffness = 0.3f;
	public AnimationCurve m_StiffnessDistrib = null;

	[Range(0, 1)]
	public float m_Inert = 0.3f;
	public AnimationCurve m_InertDistrib = null;

	public float m_Radius = 0;
	public AnimationCurve m_RadiusDistrib = null;

	public float m_EndLength = 1.0f;
	public Vector3 m_EndOffset = Vector3.zero;

	public Vector3 m_Gravity = Vector3.zero;
	public Vector3 m_Force = Vector3.zero;

	public List<DynamicBoneColliderData> m_Colliders = null;

	public List<Transform> m_Exclusions = null;

	public FreezeAxis m_FreezeAxis = FreezeAxis.None;
	public bool m_DistantDisable = false;
	public Transform m_ReferenceObject = null;
	public float m_DistanceToObject = 20;

	public static System.Func<BaseMonoBehaviourBinder, MonoBehaviour> InitHook;
	protected override System.Func<BaseMonoBehaviourBinder, MonoBehaviour> GetInitHook() {
		return InitHook;
	}

	public enum FreezeAxis {
		None,
		X,
		Y,
		Z
	}

	/// <summary>
	/// Slots follow the order the fields are declared in, so adding a value in the middle would
	/// move every later slot and change where each value lands in the table.
	/// </summary>
	public override void SerializeToTable(ref Common.DataTableEx table) {
		table.Set(0, m_Root);
		table.Set(1, m_UpdateRate);
		table.Set(2, m_Damping);
		table.Set(3, m_DampingDistrib);
		table.Set(4, m_Elasticity);
		table.Set(5, m_ElasticityDistrib);
		table.Set(6, m_Stiffness);
		table.Set(7, m_StiffnessDistrib);
		table.Set(8, m_Inert);
		table.Set(9, m_InertDistrib);
		table.Set(10, m_Radius);
		table.Set(11, m_RadiusDistrib);
		table.Set(12, m_EndLength);
		table.Set(13, m_EndOffset);
		table.Set(14, m_Gravity);
		table.Set(15, m_Force);
		table.Set(16, m_Colliders);
		table.Set(17, m_Exclusions);
		table.Set(18, (int)m_FreezeAxis);
		table.Set(19, m_DistantDisable);
		table.Set(20, m_ReferenceObject);
		table.Set(21, m_DistanceToObject);
	}
}
