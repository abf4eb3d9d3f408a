using UnityEngine;

namespace JaltaVan
{
	/// <summary>
	/// An event on a USTimelineEvent, fired when the sequence reaches FireTime. An event with a
	/// positive Duration is then ticked with its own running time (time since firing) until it
	/// ends; a negative Duration makes it fire-and-forget.
	/// </summary>
	public abstract class USEventBase : MonoBehaviour
	{
		public enum UILayer
		{
			Front,
			Background,
		}

		[SerializeField]
		private float firingTime;

		[SerializeField]
		private float duration = -1.0f;

		[SerializeField]
		private Transform[] additionalObjects;

		public bool FireOnSkip;

		public float FireTime
		{
			get { return firingTime; }
			set { firingTime = value; }
		}

		public float Duration
		{
			get { return duration; }
			set { duration = value; }
		}

		public bool IsFireAndForgetEvent
		{
			get { return Duration < 0.0f; }
		}

		public USTimelineBase Timeline
		{
			get { return transform.parent != null ? transform.parent.GetComponent<USTimelineBase>() : null; }
		}

		public USTimelineContainer TimelineContainer
		{
			get
			{
				var timeline = Timeline;
				return timeline != null ? timeline.TimelineContainer : null;
			}
		}

		public USSequencer Sequence
		{
			get
			{
				var timeline = Timeline;
				return timeline != null ? timeline.Sequence : null;
			}
		}

		public GameObject AffectedObject
		{
			get
			{
				var container = TimelineContainer;
				return (container != null && container.AffectedObject != null) ? container.AffectedObject.gameObject : null;
			}
		}

		public abstract void FireEvent();

		/// <summary>Runs the event at runningTime seconds after it fired.</summary>
		public abstract void ProcessEvent(float runningTime);

		/// <summary>Called each frame while the event runs; the default runs ProcessEvent.</summary>
		public virtual void Tick(float runningTime)
		{
			ProcessEvent(runningTime);
		}

		public virtual void EndEvent()
		{
		}

		public virtual void StopEvent()
		{
		}

		public virtual void UndoEvent()
		{
		}

		public virtual void PauseEvent()
		{
		}

		public virtual void ResumeEvent()
		{
		}

		/// <summary>Scrubbing: puts the event in its state at deltaTime after firing.</summary>
		public virtual void ManuallySetTime(float deltaTime)
		{
			ProcessEvent(deltaTime);
		}

		public virtual Transform[] GetAdditionalObjects()
		{
			return additionalObjects ?? new Transform[0];
		}

		public virtual void SetAdditionalObjects(Transform[] objects)
		{
			additionalObjects = objects;
		}

		public virtual bool HasValidAdditionalObjects()
		{
			return false;
		}
	}
}
