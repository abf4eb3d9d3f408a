/*
 * Links timelines to the object they act on and lets the sequencer order them. The sequencer sorts
 * its child containers with Comparer and then reads each container's Timelines. A timeline finds
 * its Sequence and AffectedObject back through this container. AffectedObject is resolved lazily
 * from affectedObjectPath, and the first match is cached.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JaltaVan
{
	/// <summary>
	/// Groups the timelines that act on one object (AffectedObject, or the object found at
	/// affectedObjectPath). Containers run in Index order.
	/// </summary>
	public class USTimelineContainer : MonoBehaviour
	{
		public int Index;
		public string affectedObjectPath = string.Empty;

		[SerializeField]
		private Transform affectedObject;

		public static readonly IComparer<USTimelineContainer> Comparer = new IndexComparer();

		private class IndexComparer : IComparer<USTimelineContainer>
		{
			public int Compare(USTimelineContainer a, USTimelineContainer b)
			{
				// Sorts by ascending Index. Equal indices compare as 0, and List.Sort is not
				// stable, so containers that share an Index have no fixed order.
				return a.Index.CompareTo(b.Index);
			}
		}

		public Transform AffectedObject
		{
			get
			{
				// The scene is searched only while nothing is cached, so a failed lookup is tried
				// again on every read.
				if (affectedObject == null && !string.IsNullOrEmpty(affectedObjectPath))
				{
					var go = USSequencer_Deserializer.FindGameObjectInScene(affectedObjectPath);
					if (go != null)
						affectedObject = go.transform;
				}
				return affectedObject;
			}
			set
			{
				affectedObject = value;
			}
		}

		public USSequencer Sequence
		{
			get { return transform.parent != null ? transform.parent.GetComponent<USSequencer>() : null; }
		}

		public USTimelineBase[] Timelines
		{
			get
			{
				var list = new List<USTimelineBase>();
				foreach (Transform child in transform)
				{
					var timeline = child.GetComponent<USTimelineBase>();
					if (timeline != null)
						list.Add(timeline);
				}
				return list.ToArray();
			}
		}
	}
}
