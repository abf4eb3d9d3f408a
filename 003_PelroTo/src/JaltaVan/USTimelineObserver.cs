/*
 * Performs camera cuts. Each Process picks the latest keyframe whose FireTime has passed. Only
 * when that pick changes does it disable the previous keyframe's camera and enable the new one.
 * StopTimeline turns off the current camera, clears every fired flag and re-enables the cameras
 * held in baseStates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JaltaVan
{
	/// <summary>A camera cut: from its FireTime the keyframe's camera is the one enabled.</summary>
	public class USObserverKeyframe : ScriptableObject
	{
		public string cameraPath = string.Empty;
		public bool fired;
		public float FireTime;
		public Camera KeyframeCamera;
	}

	/// <summary>
	/// Switches between cameras at the observer keyframes; baseStates hold the cameras as they
	/// were, put back when the timeline stops.
	/// </summary>
	public class USTimelineObserver : USTimelineBase
	{
		public List<USObserverKeyframe> baseStates = new List<USObserverKeyframe>();
		public List<USObserverKeyframe> observerKeyframes = new List<USObserverKeyframe>();
		public LayerMask layersToIgnore;

		private USObserverKeyframe m_current;

		public override void Process(float sequencerTime, float playbackRate)
		{
			elapsedTime = sequencerTime;
			USObserverKeyframe active = null;
			foreach (var keyframe in observerKeyframes)
			{
				// Because of >=, a tie on FireTime goes to the later keyframe in the list. Before
				// the first FireTime, active stays null.
				if (keyframe != null && keyframe.FireTime <= sequencerTime && (active == null || keyframe.FireTime >= active.FireTime))
					active = keyframe;
			}
			// Cameras change only when the chosen keyframe changes. Scrubbing back before the
			// first cut disables the current camera and enables none.
			if (active == m_current)
				return;
			if (m_current != null && m_current.KeyframeCamera != null)
				m_current.KeyframeCamera.enabled = false;
			if (active != null)
			{
				active.fired = true;
				if (active.KeyframeCamera != null)
					active.KeyframeCamera.enabled = true;
			}
			m_current = active;
		}

		public override void StopTimeline()
		{
			if (m_current != null && m_current.KeyframeCamera != null)
				m_current.KeyframeCamera.enabled = false;
			m_current = null;
			foreach (var keyframe in observerKeyframes)
			{
				if (keyframe != null)
					keyframe.fired = false;
			}
			foreach (var state in baseStates)
			{
				if (state != null && state.KeyframeCamera != null)
					state.KeyframeCamera.enabled = true;
			}
			base.StopTimeline();
		}

		public override void ManuallySetTime(float sequencerTime)
		{
			Process(sequencerTime, 1.0f);
		}

		public override void SkipTimelineTo(float time)
		{
			Process(time, 1.0f);
		}
	}
}
