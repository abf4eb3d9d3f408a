using System.Collections.Generic;
using UnityEngine;

namespace JaltaVan
{
	/// <summary>
	/// A cut-scene: its children are USTimelineContainers, theirs USTimelines. While playing, each
	/// frame moves RunningTime on by deltaTime * PlaybackRate and hands it to every timeline, which
	/// fires, runs and ends its events at their times. At Duration the sequence stops, or starts
	/// over when IsLoopping (ping-pong plays back and forth).
	/// </summary>
	public class USSequencer : MonoBehaviour
	{
		public float Duration = 10.0f;
		public bool IsLoopping;
		public bool IsPingPonging;
		public float PlaybackRate = 1.0f;
		public bool UpdateOnFixedUpdate;
		public int Version;

		private float m_runningTime;
		private bool m_playing;
		private bool m_paused;

		public float RunningTime
		{
			get { return m_runningTime; }
		}

		public bool IsPlaying
		{
			get { return m_playing && !m_paused; }
		}

		public bool IsPaused
		{
			get { return m_paused; }
		}

		public USTimelineContainer[] TimelineContainers
		{
			get
			{
				var list = new List<USTimelineContainer>();
				foreach (Transform child in transform)
				{
					var container = child.GetComponent<USTimelineContainer>();
					if (container != null)
						list.Add(container);
				}
				list.Sort(USTimelineContainer.Comparer);
				return list.ToArray();
			}
		}

		private IEnumerable<USTimelineBase> _Timelines()
		{
			foreach (var container in TimelineContainers)
				foreach (var timeline in container.Timelines)
					yield return timeline;
		}

		public void Play()
		{
			if (m_paused)
			{
				m_paused = false;
				foreach (var timeline in _Timelines())
					timeline.ResumeTimeline();
				return;
			}
			if (m_playing)
				return;
			m_playing = true;
			foreach (var timeline in _Timelines())
				timeline.StartTimeline();
		}

		public void Pause()
		{
			if (!m_playing || m_paused)
				return;
			m_paused = true;
			foreach (var timeline in _Timelines())
				timeline.PauseTimeline();
		}

		/// <summary>Stops every timeline (their events are stopped) and rewinds to 0.</summary>
		public void Stop()
		{
			foreach (var timeline in _Timelines())
				timeline.StopTimeline();
			m_playing = false;
			m_paused = false;
			m_runningTime = 0.0f;
		}

		/// <summary>Jumps to a time: events before it run their skip behaviour.</summary>
		public void SkipTimelineTo(float time)
		{
			m_runningTime = Mathf.Clamp(time, 0.0f, Duration);
			foreach (var timeline in _Timelines())
				timeline.SkipTimelineTo(m_runningTime);
		}

		/// <summary>Samples the sequence at a time without playing it (scrubbing).</summary>
		public void SetPlaybackTime(float time)
		{
			m_runningTime = Mathf.Clamp(time, 0.0f, Duration);
			foreach (var timeline in _Timelines())
				timeline.ManuallySetTime(m_runningTime);
		}

		private void Update()
		{
			if (!UpdateOnFixedUpdate)
				UpdateSequencer(Time.deltaTime);
		}

		private void FixedUpdate()
		{
			if (UpdateOnFixedUpdate)
				UpdateSequencer(Time.fixedDeltaTime);
		}

		public void UpdateSequencer(float deltaTime)
		{
			if (!IsPlaying)
				return;
			m_runningTime += deltaTime * PlaybackRate;
			bool finished = PlaybackRate >= 0 ? m_runningTime >= Duration : m_runningTime <= 0.0f;
			if (finished)
				m_runningTime = Mathf.Clamp(m_runningTime, 0.0f, Duration);
			foreach (var timeline in _Timelines())
				timeline.Process(m_runningTime, PlaybackRate);
			if (!finished)
				return;

			if (IsPingPonging)
			{
				PlaybackRate = -PlaybackRate;
				return;
			}
			if (IsLoopping)
			{
				Stop();
				Play();
				return;
			}
			foreach (var timeline in _Timelines())
				timeline.EndTimeline();
			m_playing = false;
		}
	}
}
