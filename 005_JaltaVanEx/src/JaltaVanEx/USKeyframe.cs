/*
 * Stores one local-space pose (position, rotation, scale) at a time on a transform timeline, plus
 * the curve that shapes the blend from this keyframe to the next. Apply writes the pose to the
 * affected transform, Capture reads the pose back from it, and Lerp blends toward a later
 * keyframe. All three do nothing while the timeline back-reference yields no affected object.
 * Keyframes sort by time through CompareTo, and the nested Value struct snapshots the pose and
 * formats it for display.
 */
using UnityEngine;
using System;
using System.Text;
using JaltaVan;

namespace JaltaVanEx {
    [System.Serializable]
    [ExecuteInEditMode]
    [USequencerFriendlyName("Keyframe")]
    public class USKeyframe : ScriptableObject, System.IComparable<USKeyframe> {
	/// <summary>
	/// Read from the earlier keyframe of a pair: None holds its pose until the next key, Linear
	/// blends evenly, and Ease blends through SmoothStep.
	/// </summary>
	public enum CurveType
	{
	    None,
	    Linear,
	    Ease,
	}

	#region Public Variables
	public const float MinFrameTime = 0.1f;

	[SerializeField]
	private float time	= 0.0f;
	
	[SerializeField]
	public Vector3 position = Vector3.zero;
	[SerializeField]
	public Quaternion rotation = Quaternion.identity;
	[SerializeField]
	public Vector3 scale = Vector3.one;

	[SerializeField]
	public CurveType curve	= CurveType.Linear;

	[SerializeField][HideInInspector]
	private USTimelineBase 	timeline;

	public struct Value {
	    public Vector3	position;
	    public Quaternion	rotation;
	    public Vector3	scale;

	    public void CopyFrom(USKeyframe from) {
		position 	= from.position;
		rotation 	= from.rotation;
		scale 		= from.scale;
	    }

	    public void CopyTo(USKeyframe to) {
		to.position 	= position;
		to.rotation 	= rotation;
		to.scale 	= scale;
	    }

	    /// <summary>
	    /// Rounds each part to one decimal and leaves out any part that rounds to its default (zero
	    /// position, zero Euler angles, unit scale), joining the rest with ';'. Example: position
	    /// (1.04, 0, 2) with default rotation and scale gives "P:(1,0,2)", and a pose with every
	    /// part at its default gives "[default]".
	    /// </summary>
	    public string	Brief() {
		StringBuilder builder = Common.StringUtils.newStringBuilder;
		{
		    Vector3 value = position;
		    value.x = Mathf.Round(value.x * 10) / 10;
		    value.y = Mathf.Round(value.y * 10) / 10;
		    value.z = Mathf.Round(value.z * 10) / 10;
		    if (value != Vector3.zero) {
			builder.AppendFormat("P:({0},{1},{2})", value.x, value.y, value.z);
		    }
		}
		{
		    // Rotation is judged by its rounded Euler angles, not by comparing quaternions.
		    Vector3 value = rotation.eulerAngles;
		    value.x = Mathf.Round(value.x * 10) / 10;
		    value.y = Mathf.Round(value.y * 10) / 10;
		    value.z = Mathf.Round(value.z * 10) / 10;
		    if (value != Vector3.zero) {
			if (builder.Length != 0) builder.Append(';');
			builder.AppendFormat("R:({0},{1},{2})", value.x, value.y, value.z);
		    }
		}
		{
		    Vector3 value = scale;
		    value.x = Mathf.Round(value.x * 10) / 10;
		    value.y = Mathf.Round(value.y * 10) / 10;
		    value.z = Mathf.Round(value.z * 10) / 10;
		    if (value != Vector3.one) {
			if (builder.Length != 0) builder.Append(';');
			builder.AppendFormat("S:({0},{1},{2})", value.x, value.y, value.z);
		    }
		}
		if (builder.Length == 0) {
		    builder.Append("[default]");
		}
		return builder.ToString();
	    }
	}

	#endregion // Public Variables
		
	protected USKeyframe () {
	}

	public int CompareTo(USKeyframe other) {
	    return time.CompareTo(other.time);
	}

	/*
	 * Properties
	 */
	
	#region Properties

	public float Time {
	    get {
	      return time;
	    }
	    set {
		time = value;
		if(time < 0.0f) {
		    time = 0.0f;
		}
	    } 
	}

	public Transform AffectedObject {
	    get {
		  USTimelineContainer container = TimelineContainer;
		  return container != null ? container.AffectedObject : null;
	    }
	}

	public USSequencer Sequence {
		get {
		  return !Timeline ? null : Timeline.Sequence;
		}
	}

	public USTimelineBase Timeline {
		get {
		  return timeline;
	  	}
		set {
	        timeline = value;
		}
	}

	public USTimelineContainer TimelineContainer {
		get {
		  return !Timeline ? null : Timeline.TimelineContainer;
		}
	}
	#endregion // Properties

	public virtual void ManuallySetTime(float deltaTime) {
	}

	public virtual void Process(float runningTime) {
	}

	/// <summary>
	/// Sets the pose regardless of curve; the timeline uses this when the sequencer time is before
	/// the first keyframe or after the last.
	/// </summary>
	public void Apply() {
	    Transform t = AffectedObject;
	    if (t != null) {
		t.localPosition 	= position;
		t.localRotation 	= rotation;
		t.localScale 	= scale;
	    }
	}

	public void Capture() {
	    Transform t = AffectedObject;
	    if (t != null) {
		position 	= t.localPosition;
		rotation 	= t.localRotation;
		scale 	= t.localScale;
	    }
	}

	/// <summary>
	/// time is the sequencer time, not a ratio. With this key at 1 and end at 3, time 2 gives ratio
	/// 0.5, which Ease leaves at 0.5; time 1.5 gives 0.25, which Ease turns into 0.15625. Clamping
	/// holds times outside the pair at the nearer endpoint pose. The two keyframes must have
	/// different times, since their difference is the divisor.
	/// </summary>
	public void Lerp(USKeyframe end, float time) {
	    Transform t = AffectedObject;
	    if (t != null) {
		if (curve != CurveType.None) {
		    float ratio 	= (time - this.time) / (end.time - this.time);
		    ratio		= Mathf.Clamp01(ratio);
		    if (curve == CurveType.Ease) ratio = Mathf.SmoothStep(0.0f, 1.0f, ratio);
		    t.localPosition = Vector3.Lerp(position, 	end.position, 	ratio);
		    t.localRotation = Quaternion.Slerp(rotation, end.rotation, 	ratio);
		    t.localScale 	= Vector3.Lerp(scale, 		end.scale, 	ratio);
		} else {
		    t.localPosition = position;
		    t.localRotation = rotation;
		    t.localScale 	= scale;
		}
	    }
	}
    }
}
