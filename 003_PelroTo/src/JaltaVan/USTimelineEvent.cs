using System;
using System.Collections.Generic;
using UnityEngine;

namespace JaltaVan
{
	/// <summary>
	/// The timeline that holds events (its child objects' USEventBase components) and fires them
	/// at their FireTime, ticks those with a Duration and ends them when it has passed.
	/// </summary>
	public class USTimelineEvent : USTimelineBase
	{
		/// <summary>A pooled list of the events, given back to the pool on Dispose.</summary>
		public sealed class EventsBuffer : List<USEventBase>, IDisposable
		{
			public void Dispose()
			{
				Clear();
				_pool.Push(this);
			}
		}

		private static readonly Stack<EventsBuffer> _pool = new Stack<EventsBuffer>();

		// events that have fired, and those of them that have ended, in this run
		private readonly HashSet<USEventBase> m_fired = new HashSet<USEventBase>();
		private readonly HashSet<USEventBase> m_ended = new HashSet<USEventBase>();

		/// <summary>The events, ordered by FireTime; dispose the buffer when done.</summary>
		public EventsBuffer FetchEvents()
		{
			var buffer = _pool.Count > 0 ? _pool.Pop() : new EventsBuffer();
			foreach (Transform child in transform)
			{
				var ev = child.GetComponent<USEventBase>();
				if (ev != null)
					buffer.Add(ev);
			}
			buffer.Sort((a, b) => a.FireTime.CompareTo(b.FireTime));
			return buffer;
		}

		public override void Process(float sequencerTime, float playbackRate)
		{
			elapsedTime = sequencerTime;
			using (var events = FetchEvents())
			{
				foreach (var ev in events)
				{
					if (sequencerTime < ev.FireTime || m_ended.Contains(ev))
						continue;
					if (m_fired.Add(ev))
						ev.FireEvent();
					if (ev.IsFireAndForgetEvent)
						continue;
					float runningTime = sequencerTime - ev.FireTime;
					if (runningTime < ev.Duration)
					{
						ev.Tick(runningTime);
					}
					else
					{
						ev.Tick(ev.Duration);
						m_ended.Add(ev);
						ev.EndEvent();
					}
				}
			}
		}

		public override void StopTimeline()
		{
			using (var events = FetchEvents())
			{
				for (int i = events.Count - 1; i >= 0; --i)
				{
					if (m_fired.Contains(events[i]))
						events[i].StopEvent();
				}
			}
			m_fired.Clear();
			m_ended.Clear();
			base.StopTimeline();
		}

		public override void PauseTimeline()
		{
			using (var events = FetchEvents())
			{
				foreach (var ev in events)
				{
					if (m_fired.Contains(ev) && !m_ended.Contains(ev))
						ev.PauseEvent();
				}
			}
		}

		public override void ResumeTimeline()
		{
			using (var events = FetchEvents())
			{
				foreach (var ev in events)
				{
					if (m_fired.Contains(ev) && !m_ended.Contains(ev))
						ev.ResumeEvent();
				}
			}
		}

		/// <summary>
		/// Events before time are passed over: those marked FireOnSkip fire (and end when their
		/// Duration lies before time too); the others count as done.
		/// </summary>
		public override void SkipTimelineTo(float time)
		{
			using (var events = FetchEvents())
			{
				foreach (var ev in events)
				{
					if (ev.FireTime > time || m_fired.Contains(ev))
						continue;
					m_fired.Add(ev);
					bool over = ev.IsFireAndForgetEvent || ev.FireTime + ev.Duration <= time;
					if (ev.FireOnSkip)
					{
						ev.FireEvent();
						if (over && !ev.IsFireAndForgetEvent)
							ev.EndEvent();
					}
					if (over)
						m_ended.Add(ev);
				}
			}
			base.SkipTimelineTo(time);
		}

		/// <summary>Scrubbing: events before time take their state at time, later ones are undone.</summary>
		public override void ManuallySetTime(float sequencerTime)
		{
			using (var events = FetchEvents())
			{
				foreach (var ev in events)
				{
					if (sequencerTime >= ev.FireTime)
					{
						ev.ManuallySetTime(sequencerTime - ev.FireTime);
					}
					else if (m_fired.Remove(ev))
					{
						m_ended.Remove(ev);
						ev.UndoEvent();
					}
				}
			}
			base.ManuallySetTime(sequencerTime);
		}
	}
}
