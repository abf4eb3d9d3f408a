/*
 * Each LateUpdate disables every non-null listed Ik2D and calls its UpdateIK itself, in list
 * order, so this group sets the solving sequence.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Anima2D
{
	public class IkGroup : MonoBehaviour
	{
		[SerializeField]
		[HideInInspector]
		List<Ik2D> m_IkComponents = new List<Ik2D>();
		
		public void UpdateGroup()
		{
			for(int i=0; i<m_IkComponents.Count; i++)
			{
				Ik2D ikComponent = m_IkComponents[i];
				
				if(ikComponent)
				{
					ikComponent.enabled = false;
					ikComponent.UpdateIK();
				}
			}
		}
		
		void LateUpdate()
		{
			UpdateGroup();
		}
	}
}
