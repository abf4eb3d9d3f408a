/*
 * Serialized ScriptableObject holding a single Vector3 position, defaulting to zero, behind a
 * plain property.
 */
using UnityEngine;

namespace JaltaVan
{
	[System.Serializable]
	public class SplineKeyframe : ScriptableObject
	{	
		public Vector3 Position 
		{
			get
			{
				return position;
			}
			
			set
			{
				position = value;
			}
		}

		[SerializeField]
		private Vector3 position = Vector3.zero;
	}
}
