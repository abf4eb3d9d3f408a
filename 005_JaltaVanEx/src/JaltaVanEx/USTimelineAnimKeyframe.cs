/*
 * Drives an animation tracker on the affected object from a time-sorted list of animation
 * keyframes. Each time update goes through ManuallySetTime, which records the previous and new
 * elapsed time, and then Sample. Sample picks the keyframe in effect with a binary search and
 * either starts its clip or only moves the tracker's clock to the time since that keyframe began.
 * lastTouchKey and lastTouchKeyAnimName persist across calls and decide whether a clip is started
 * again. Adding or removing keyframes resorts the list and resamples at the sequence's running
 * time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JaltaVan;

namespace JaltaVanEx {
    [System.Serializable]
    [ExecuteInEditMode]
    public class USTimelineAnimKeyframe : USTimelineBase{
	/*
	 * Private variables
	 */
	#region Private Variables

	[SerializeField]
	private List<USAnimKeyframe>	keyframes		= new List<USAnimKeyframe>();

	private	PelroTo.AnimTracker	animTracker;

	/*
	 * Last touched keyframe are used for lazy transitions
	 * If we touch the same keyframe twice, then we need to see if we should clear the current animation being played
	 * otherwise we should just keep animating with the same keyframe
	 * 
	 * But for the case the animation name is the same, but different keyframe touched, should re-trigger the animation
	 */
	private	USAnimKeyframe			lastTouchKey;
	private string			lastTouchKeyAnimName  = string.Empty;	// same with lastTouchKey

	/// <summary>
	/// Elapsed time before the latest update. ManuallySetTime takes dt as the difference, so dt is
	/// negative when the sequencer moves backward.
	/// </summary>
	private float            lastElapsedTime = 0;
	#endregion

	/*
	 * Keyframe management 
	 */
	public void SetKeyframes(List<USAnimKeyframe> k, bool sort = true) {
	    keyframes = k;
	    if (keyframes != null) {
		for (int i = 0; i < keyframes.Count; i++) {
		    keyframes[i].Timeline = this;
		}
		if (sort) keyframes.Sort();
	    }	    
	}

	public void AddKeyframe(USAnimKeyframe keyframe) {
		if(keyframes == null) {
		    keyframes = new List<USAnimKeyframe>();
		}
        // A keyframe is added only if no existing one has exactly the same time.
        if(keyframes.Find((k) => { return k.Time == keyframe.Time; }) == null) {
		    keyframes.Add(keyframe);
		    SortKeyframes();
		    Sample();
		}
	}

	public USAnimKeyframe	GetLastKeyframe() {
	    if (keyframes != null && keyframes.Count > 0) {
		return keyframes[keyframes.Count-1];
	    }
	    return null;
	}

	public bool RemoveKeyframe(USAnimKeyframe keyframe) {
		bool result = keyframes.Remove(keyframe);
		if(result) {
			SortKeyframes();
			Sample();
		}
		return result;
	}

	public USAnimKeyframe  Keyframe(int index) {	// indexer
		if(index >= KeyframeCount) {
			Debug.LogError("Trying to access an element in mKeyframeList that does not exist from USTimelineAnimKeyframe::Keyframe");
			return null;
		}
		return keyframes[index];
	}

	public int IndexOf(USAnimKeyframe keyframe) {
        return keyframes.IndexOf(keyframe);
	}

    /// <summary>
    /// Binary search returning the index of the first keyframe whose time is greater than the given
    /// time; the list must be sorted. Example: times 0, 2, 5 give 2 for time 2, 0 for time -1 and 3
    /// for time 6.
    /// </summary>
    private int UpperBound(float time) {
        int first = 0;
        int count = keyframes.Count;
        while (count > 0) {
            int half = count >> 1;
            int mid  = first + half;
            if (keyframes[mid].Time <= time) {
                first = mid + 1;
                count -= (half + 1);
            } else {
                count = half;
            }
        }
        return first;
    }

    /// <summary>
    /// Maps the keyframe's cross-fade setting onto the tracker's: any negative value (no cross
    /// fade) becomes 0, 0 (default) becomes -1, and positive values pass through unchanged.
    /// </summary>
    static float FixCrossFadeValue(float value) {
	float result = value;
	if (result < 0) {
	    result = 0;
	} else if (result == 0) {
	    result = -1;
	}
	return result; 
    }

    void Sample(float sequencerTime, float dt) {
	int count = keyframes.Count;
	if (count > 0) {
	    int index = this.UpperBound(sequencerTime);
	    USAnimKeyframe k = null;
	    float timeline = 0;

	    // Between keys the earlier one is in effect, and its local time is measured from its
	    // start: keys at 0, 2, 5 and time 3 give index 2, the key at 2 and local time 1. Before
	    // the first key, that key plays from 0; after the last key, the last key's local time
	    // keeps growing.
	    if (index < count && index > 0) {
		k = keyframes[index - 1];
		timeline = sequencerTime - k.Time;
	    } else if (index <= 0) {
		k 	 = keyframes[0];
		timeline = 0;
	    } else if (index >= count) {
		k 	 = keyframes[count - 1];
		timeline = sequencerTime - k.Time;		
	    }

	    // Animation
	    if (!string.IsNullOrEmpty(k.animation)) {
		// Trigger new animation
		PelroTo.AnimTracker animTracker = AnimTracker;
		// Starts the clip when a different keyframe is reached, when no name was recorded yet, or
		// when the name changed on the same keyframe. Otherwise the running clip is only moved to
		// the new local time.
		if (lastTouchKey != k || string.IsNullOrEmpty(lastTouchKeyAnimName) || lastTouchKeyAnimName != k.animation) {
		    lastTouchKey 	  = k;
		    lastTouchKeyAnimName  = k.animation;
		    if (animTracker != null) {
			float crossFade = FixCrossFadeValue(k.crossFade);
			animTracker.Play(k.animation, k.wrapMode, k.speed, crossFade, timeline, k.offset);
			animTracker.SetTimeline(timeline, dt);
		    }
			
		// Same animation, just adjust timeline
		} else {
		    if (animTracker != null) {
			animTracker.SetTimeline(timeline, dt);
		    }
		}
	    }
	}
    }

    /// <summary>
    /// The old elapsedTime is saved before it is overwritten, and dt taken from the two drives the
    /// tracker.
    /// </summary>
    public override void ManuallySetTime(float sequencerTime){
	lastElapsedTime = elapsedTime;
	elapsedTime = sequencerTime;
	float dt = sequencerTime - lastElapsedTime;
	Sample(sequencerTime, dt);
    }
	
    /// <summary>
    /// Creates a keyframe bound to this timeline but does not add it to the list.
    /// </summary>
    public USAnimKeyframe Create(float time) {
	    USAnimKeyframe  a = ScriptableObject.CreateInstance<USAnimKeyframe>();
	    a.Time = time;
	    a.Timeline = this;
	    return a;
	}

	/*
	 * Editor
	 */

	public USAnimKeyframe GetCurrentModifyKeyframe(float sequencerTime, out int index, out bool lerp) {
	    USAnimKeyframe key  = null;
	    index               = -1;
	    lerp                = false;

	    if (keyframes != null) {
		int count = keyframes.Count;
		if (count >= 2) {
		    int i = UpperBound(sequencerTime);
		    if (i < count && i > 0) {
			index = i;
			lerp = true;
		    } else if (i <= 0) {
			index = 0;
		    } else if (i >= count) {
			index = count - 1;
		    }
		    key = keyframes[index];
		} else if (count == 1) {
		    key = keyframes[0];
		    index = 0;
		}
	    }
	    return key;
	}

	/*
	 * Sampling
	 */
	 
	void Sample() {
	    if (Sequence != null) {
		ManuallySetTime(Sequence.RunningTime);
	    }
	}

	/*
	 * USTimelineBase implementation
	 */
	public override void PauseTimeline() {
	    // Samples with dt 0 and leaves elapsedTime untouched, so pausing and resuming reposition
	    // the tracker without counting time.
	    if (Sequence != null) {
		 Sample(Sequence.RunningTime, 0);
	    }
	}
	public override void Process(float sequencerTime, float playbackRate) {
	    ManuallySetTime(sequencerTime);
	}
	public override void ResumeTimeline() {
	    if (Sequence != null) {
		 Sample(Sequence.RunningTime, 0);
	    }
	}
	public override void SkipTimelineTo(float time) {
	    ManuallySetTime(time);
	}

	public void SortKeyframes() {
	    keyframes.Sort(delegate(USAnimKeyframe l, USAnimKeyframe r) { return l.Time.CompareTo(r.Time); });
	}

	public override void StopTimeline() {
	    PelroTo.AnimTracker tracker = AnimTracker;
	    if (tracker != null) {
		    // Fading is stopped and a last sample is taken before the tracker stops. Clearing
		    // lastTouchKey afterwards makes the next sample call Play again.
		    tracker.StopFading();

		    ManuallySetTime(Sequence.RunningTime);

		    // Need to stop the animate
		    tracker.Stop();
		    lastTouchKey = null;
	    }
	}

	public int	KeyframeCount {
		get {
		  return keyframes.Count; 
		}
	}

	public List<USAnimKeyframe>	Keyframes {
		get {
	      return keyframes;
	  	}
	}

	/// <summary>
	/// Drops the tracker once it reports itself invalid and lazily creates one for the affected
	/// object. Returns null while there is no affected object, and Sample then skips playback.
	/// </summary>
	PelroTo.AnimTracker AnimTracker {
	    get {
		if (animTracker != null && !animTracker.valid) {
		    animTracker = null;
		}
		if (animTracker == null && AffectedObject != null) {
		    animTracker = new PelroTo.AnimTracker();
		    animTracker.SetOwner(AffectedObject);
		}
		return animTracker;
	    }
	}
    }

}
