/*
 * Static helpers for a GameObject's own active flag; they use activeSelf, so inactive parents
 * don't affect the result.
 */
using UnityEngine;

namespace JaltaVan
{
	public class USGameObjectUtils 
	{
		#region GameObject Methods
		public static bool IsObjectActive(GameObject GO)
		{
			return GO.activeSelf;
		}
		
		public static void SetObjectActive(GameObject GO, bool active)
		{
			GO.SetActive(active);
		}
		
		public static void ToggleObjectActive(GameObject GO)
		{
			GO.SetActive(!IsObjectActive(GO));
		}
		#endregion
	}
}
