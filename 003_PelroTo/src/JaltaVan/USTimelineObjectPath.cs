/*
 * Drives the affected object's transform from a spline. StartTimeline records the object's pose,
 * and each Process maps sequencer time onto ObjectSpline and places the object there. StopTimeline
 * writes the recorded pose back. Skipping and scrubbing call Process, so they land on the same
 * pose as playback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JaltaVan
{
	/// <summary>
	/// Moves the affected object along ObjectSpline between StartTime and EndTime, facing
	/// LookAtTarget when the orientation mode says so.
	/// </summary>
	public class USTimelineObjectPath : USTimelineBase
	{
		public float StartTime;
		public float EndTime = 5.0f;
		public List<SplineKeyframe> Keyframes = new List<SplineKeyframe>();
		public Transform LookAtTarget;
		public Vector3 SourcePosition;
		public Quaternion SourceRotation = Quaternion.identity;
		public SplineOrientationMode SplineOrientationMode;
		public Spline ObjectSpline;
		public bool ForceTargetOnGround;
		public float OnGroundHeight;

		public void BuildCurveFromKeyframes()
		{
			if (ObjectSpline == null)
				ObjectSpline = new Spline();
			ObjectSpline.BuildFromKeyframes(Keyframes);
		}

		public override void StartTimeline()
		{
			var target = AffectedObject;
			if (target != null)
			{
				SourcePosition = target.position;
				SourceRotation = target.rotation;
			}
		}

		public override void StopTimeline()
		{
			var target = AffectedObject;
			if (target != null)
			{
				target.position = SourcePosition;
				target.rotation = SourceRotation;
			}
			base.StopTimeline();
		}

		public override void Process(float sequencerTime, float playbackRate)
		{
			elapsedTime = sequencerTime;
			var target = AffectedObject;
			// A span where EndTime is not after StartTime would divide by zero or invert the
			// mapping, so the object is left untouched.
			if (target == null || ObjectSpline == null || EndTime <= StartTime)
				return;
			// With StartTime 2 and EndTime 6, time 3 gives t = 0.25. Times before 2 or after 6
			// clamp to 0 or 1, which holds the object at the path's ends.
			float t = Mathf.Clamp01((sequencerTime - StartTime) / (EndTime - StartTime));
			Vector3 position = ObjectSpline.GetPositionOnPath(t);
			if (ForceTargetOnGround)
				position.y = OnGroundHeight;
			if (SplineOrientationMode == SplineOrientationMode.LookAhead)
			{
				// Aims at a point 0.01 further along the path. A zero difference keeps the
				// previous rotation, because LookRotation needs a non-zero direction.
				Vector3 ahead = ObjectSpline.GetPositionOnPath(Mathf.Min(t + 0.01f, 1.0f)) - position;
				if (ahead != Vector3.zero)
					target.rotation = Quaternion.LookRotation(ahead);
			}
			target.position = position;
			// This runs after the position is set, so LookAt aims from the new spot.
			if (SplineOrientationMode == SplineOrientationMode.LookAtTransform && LookAtTarget != null)
				target.LookAt(LookAtTarget);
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
