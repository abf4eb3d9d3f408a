using UnityEngine;

namespace JaltaVan
{
	/// <summary>
	/// One track of a USTimelineContainer. The sequencer calls StartTimeline when it starts,
	/// Process with its running time every frame, and Stop/Pause/Resume/Skip/End as it does so.
	/// </summary>
	public abstract class USTimelineBase : MonoBehaviour
	{
		public float elapsedTime;

		public USTimelineContainer TimelineContainer
		{
			get { return transform.parent != null ? transform.parent.GetComponent<USTimelineContainer>() : null; }
		}

		public USSequencer Sequence
		{
			get
			{
				var container = TimelineContainer;
				return container != null ? container.Sequence : null;
			}
		}

		public Transform AffectedObject
		{
			get
			{
				var container = TimelineContainer;
				return container != null ? container.AffectedObject : null;
			}
		}

		public virtual void StartTimeline()
		{
		}

		public virtual void StopTimeline()
		{
			elapsedTime = 0.0f;
		}

		public virtual void PauseTimeline()
		{
		}

		public virtual void ResumeTimeline()
		{
		}

		public virtual void SkipTimelineTo(float time)
		{
			elapsedTime = time;
		}

		public virtual void ManuallySetTime(float sequencerTime)
		{
			elapsedTime = sequencerTime;
		}

		/// <summary>Called once when the sequence reaches its end (and does not loop).</summary>
		public virtual void EndTimeline()
		{
		}

		public abstract void Process(float sequencerTime, float playbackRate);
	}
}
