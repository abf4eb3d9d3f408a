/*
 * Holds one entry of an animation timeline: a start time, a duration, the name of a clip on the
 * affected object's Animation component, and how to play that clip (wrap mode, speed, cross fade
 * and offset). Keyframes are ordered by time through CompareTo, which SetKeyframes uses when
 * sorting. The keyframe reaches its Animation through the timeline back-reference, then the
 * timeline's container, then that container's affected transform. While no clip is found this way,
 * FixLength and RefleshInfo change nothing. The nested Value struct copies the playback fields in
 * and out and formats them for display.
 */
using UnityEngine;
using System;
using System.Text;
using JaltaVan;

namespace JaltaVanEx {
    [System.Serializable]
    [ExecuteInEditMode]
    [USequencerFriendlyName("AnimKeyframe")]
    public class USAnimKeyframe : ScriptableObject, System.IComparable<USAnimKeyframe> {

	#region Public Variables
	/// <summary>
	/// MinFrameTime is the floor for speed and duration in FixLength, and for duration in the
	/// Duration setter.
	/// </summary>
	public const float MinFrameTime = 0.01f;
	public const float DefaultFrameTime = 0.1f;

	[SerializeField]
	private float duration = DefaultFrameTime;
	[SerializeField]
	private float time	= 0.0f;

	[Range(0.0f,10.0f)]	
	public float 		speed 	= 1;
	/// <summary>
	/// USTimelineAnimKeyframe passes this value through FixCrossFadeValue before playing, so -1
	/// reaches the tracker as 0 and 0 reaches it as -1.
	/// </summary>
	[Range(-1.0f,1.0f)]
	[Tooltip("0: default cross fade; -1: no cross fade; > 0: cross fade")]
	public float		crossFade = 0;
	[Range(-1.0f,10.0f)]
	[Tooltip("> 0: absolute time offset; < 0: normalized time offset")]
	public float		offset = 0;
	public WrapMode		wrapMode = WrapMode.Once;

	[SerializeField][HideInInspector]
	private USTimelineBase 	timeline;

	[HideInInspector]
	public string animation = string.Empty;

	public struct Value {
	    public string		animation;
	    public WrapMode		wrapMode;
	    public float		speed;
	    public float		crossFade;
	    public float		offset;

	    public static Value defaultVal = new Value() {
		animation = string.Empty,
		wrapMode  = WrapMode.Once,
		speed     = 1,
		crossFade = 0,
		offset    = 0
	    };

	    public void CopyFrom(USAnimKeyframe from) {
		animation = from.animation;
		wrapMode  = from.wrapMode;
		speed     = from.speed;
		crossFade = from.crossFade;
		offset    = from.offset;
	    }

	    public void CopyTo(USAnimKeyframe to) {
		to.animation 	= animation;
		to.wrapMode 	= wrapMode;
		to.speed 	= speed;
		to.crossFade 	= crossFade;
		to.offset 	= offset;
	    }

	    /// <summary>
	    /// Lists the clip name plus only the fields that differ from a plain setting. The wrap mode
	    /// is tested against Default, not Once, so a stock keyframe still shows its wrap mode.
	    /// Example: "run", Once, speed 2, others 0 gives "run, Once, speed = 2.0".
	    /// </summary>
	    public string	Brief() {
		StringBuilder builder = Common.StringUtils.newStringBuilder;
		builder.Append(animation);
		if (wrapMode != WrapMode.Default) {
		    builder.Append(", ");
		    builder.Append(wrapMode.ToString());
		}
		if (speed != 1) {
		    builder.Append(", ");
		    builder.AppendFormat("speed = {0:0.0}", speed);
		}
		if (crossFade != 0) {
		    builder.Append(", ");
		    builder.AppendFormat("crossFade = {0:0.0}", crossFade);
		}
		if (offset != 0) {
		    builder.Append(", ");
		    builder.AppendFormat("offset = {0:0.0}", offset);
		}
		return builder.ToString();
	    }
	}

	#endregion // Public Variables
		
	protected USAnimKeyframe () {
	}

	public int CompareTo(USAnimKeyframe other) {
	    return time.CompareTo(other.time);
	}

	/// <summary>
	/// Does work only when forced or when Duration is negative. It refits Duration to the clip,
	/// then resolves a Default wrap mode to the clip's own mode and, if that is also Default, to
	/// Loop.
	/// </summary>
	public void RefleshInfo(bool force = false) {
	    if (Duration < 0 || force ) {
		FixLength();
		AnimationClip clip = GetClip();
		if (clip != null) {
		    if (wrapMode == WrapMode.Default) {
			wrapMode = clip.wrapMode;
		    }
		    if (wrapMode == WrapMode.Default) {
			wrapMode = WrapMode.Loop;
		    }
		}
	    }
	}

	AnimationClip GetClip() {
	    Transform t = AffectedObject;
	    if (t != null) {
		Animation anim = t.GetComponentInChildren<Animation>();
		if (anim != null) {
		    return anim.GetClip(animation);
		}
	    }
	    return null;
	}

	public void FixLength() {
	    AnimationClip clip = GetClip();
	    if (clip != null) {
		// Using the value as its own upper bound means the clamp can only raise it: a speed of 0
		// becomes 0.01, which keeps the division below finite, while 2 stays 2.
		speed = Mathf.Clamp(speed, MinFrameTime, speed);
		// Playing time scales inversely with speed: a 2 second clip at speed 0.5 lasts 4 seconds.
		float d = clip.length / speed;
		Duration = Mathf.Clamp(d, MinFrameTime, d);
	    }
	}

	/*
	 * Properties
	 */
	
	#region Properties

	public float Duration {
	    get {
	      return duration;
	    }
	    set {
		duration = value;
		// Keeps every stored duration at 0.01 or more.
		if (duration < MinFrameTime) duration = MinFrameTime;
	    }
	}
	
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
    }
}
