/*
 * Holds an inspector-set offset, enable flag and color, with no behavior.
 */
using UnityEngine;

namespace PelroTo
{
	[ExecuteInEditMode]
	public class EntityPositionFixer : MonoBehaviour 
	{

		public float	m_offset = 0.0f;

		public bool		m_enable = true;

		public Color	m_color = Color.white;
	}

}
