/*
 * Holds collider shape settings (center, radius, height, axis, inside or outside) and writes them
 * into a data table by slot, with the enums stored as ints. GetInitHook hands the base class a
 * static hook that outside code can assign.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DynamicBoneColliderData : MonoBehaviourBinder {
	public Vector3 m_Center = Vector3.zero;
	public float m_Radius = 0.5f;
	public float m_Height = 0;
	public Direction m_Direction = Direction.X;
	public Bound m_Bound = Bound.Outside;

	public static System.Func<BaseMonoBehaviourBinder, MonoBehaviour> InitHook;
	protected override System.Func<BaseMonoBehaviourBinder, MonoBehaviour> GetInitHook() {
		return InitHook;
	}

	public enum Direction {
		X,
		Y,
		Z
	}

	public enum Bound {
		Outside,
		Inside
	}

	public override void SerializeToTable(ref Common.DataTableEx table) {
		table.Set(0, m_Center);
		table.Set(1, m_Radius);
		table.Set(2, m_Height);
		table.Set(3, (int)m_Direction);
		table.Set(4, (int)m_Bound);
	}
}
