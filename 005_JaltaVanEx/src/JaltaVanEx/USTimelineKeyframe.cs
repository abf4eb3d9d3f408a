/*
 * Drives the affected object's local transform from a time-sorted list of pose keyframes.
 * ManuallySetTime finds the pair around the sequencer time with a binary search, then blends
 * between them or applies the first or last pose. With fewer than two keyframes it leaves the
 * transform alone. RecordFromTarget works the other way, editing the keyframe at the current time
 * so that sampling there reproduces the transform as it is now. Adding or removing keyframes
 * resorts the list and resamples at the sequence's running time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JaltaVan;

namespace JaltaVanEx {
    [System.Serializable]
    [ExecuteInEditMode]
    public class USTimelineKeyframe : USTimelineBase{

	[SerializeField]
	private List<USKeyframe>	keyframes		= new List<USKeyframe>();

	/*
	 * Keyframe management 
	 */
	public void SetKeyframes(List<USKeyframe> k, bool sort = true) {
	    keyframes = k;
	    if (keyframes != null) {
		for (int i = 0; i < keyframes.Count; i++) {
		    keyframes[i].Timeline = this;
		}
		if (sort) keyframes.Sort();
	    }	    
	}

	public void AddKeyframe(USKeyframe keyframe) {
        // Keyframes with exactly equal times are refused, which keeps the time difference used as
        // a divisor in Lerp and RecordFromTarget nonzero for added keys.
        if(keyframes.Find((k) => { return k.Time == keyframe.Time; }) == null) {
		    keyframes.Add(keyframe);
		    SortKeyframes();
		    Sample();
		}
	}

	public USKeyframe GetLastKeyframe() {
	    if (keyframes != null && keyframes.Count > 0) {
		return keyframes[keyframes.Count-1];
	    }
	    return null;
	}

	public bool RemoveKeyframe(USKeyframe keyframe) {
		bool result = keyframes.Remove(keyframe);
		if(result) {
			SortKeyframes();
			Sample();
		}
		return result;
	}

	public USKeyframe  Keyframe(int index) {	// indexer
		if(index >= KeyframeCount) {
			Debug.LogError("Trying to access an element in mKeyframeList that does not exist from USTimelineKeyframe::Keyframe");
			return null;
		}
		return keyframes[index];
	}

	public int IndexOf(USKeyframe keyframe) {
        return keyframes.IndexOf(keyframe);
	}

    /// <summary>
    /// Returns the index of the first keyframe later than the given time and needs the list sorted.
    /// Times 0, 2, 5 give 1 for time 1.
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

    public override void ManuallySetTime(float sequencerTime){
	    elapsedTime = sequencerTime;
	    int count = keyframes.Count;
	    if(count >= 2) {
		    int index = this.UpperBound(sequencerTime);
		    // An index i between 1 and count-1 means the time lies in [keys[i-1].Time,
		    // keys[i].Time), so the earlier key blends toward the later one using its own curve.
		    if (index < count && index > 0) {
			keyframes[index - 1].Lerp(keyframes[index], sequencerTime);
		    } else if (index <= 0) {
			keyframes[0].Apply();
		    } else if (index >= count) {
			keyframes[count - 1].Apply();
		    }
	    }
	}

	/// <summary>
	/// Writes the affected transform's current pose into the keyframe at the running time. When the
	/// earlier key of the pair holds its pose (None), nothing is changed. Outside the keyed range,
	/// or with a single key, that key takes the pose directly.
	/// </summary>
	public void	RecordFromTarget() {	// record the transform
	    USTimelineKeyframe  timelineKeyframe = this;
	    if (timelineKeyframe != null) {
		if (timelineKeyframe.Sequence != null) {
		    int index;
		    bool lerp;
		    float time = timelineKeyframe.Sequence.RunningTime;
		    USKeyframe key = timelineKeyframe.GetCurrentModifyKeyframe(time, out index, out lerp);
		    while (key != null) {
			Transform target = key.AffectedObject;
			if (target == null || index == -1) {
			    break;
			}

			if (lerp) {
			    USKeyframe prev = timelineKeyframe.Keyframe(index-1);
			    if (prev.curve == USKeyframe.CurveType.None) {
				break;
			    }
			    /*
			     * (t - 0) / (1 - 0) = (x - 0) / (1 - 0)
			     * (x - 0) / (1 - 0) = (t - 0) / (1 - 0)
			     *  x / 1 = t / 1
			     *  x = t * 1;
			     */
			    float ratio = (time - prev.Time) / (key.Time - prev.Time);
			    // The ratio is eased the same way Lerp eases it, so the solved key matches what
			    // playback shows.
			    if (prev.curve == USKeyframe.CurveType.Ease) ratio = Mathf.SmoothStep(0.0f, 1.0f, ratio);
			    // A ratio of 0.001 or less would make 1/r huge, so in that case the earlier key
			    // takes the pose instead.
			    if (Mathf.Abs(ratio) > 0.001f) {
				 float param   = 1.0f / ratio;
				 Vector3 tPos  = target.localPosition;
				 Quaternion tR = target.localRotation;
				 Vector3 tS    = target.localScale;

				 key.position = MathLib.Lerp(ref prev.position, ref tPos, param);
				 key.rotation = MathLib.Slerp(ref prev.rotation, ref tR,  param);
				 key.scale    = MathLib.Lerp(ref prev.scale,    ref tS,   param);
				 return;
			    } else {
				key = prev;
			    }
			}

			key.position = target.localPosition;
			key.rotation = target.localRotation;
			key.scale    = target.localScale;
			break;
		    }
		}
	    }
	}

	/// <summary>
	/// Creates a keyframe bound to this timeline and holding the current transform pose, without
	/// adding it to the list.
	/// </summary>
	public USKeyframe Create(float time) {
	    USKeyframe  a = ScriptableObject.CreateInstance<USKeyframe>();
	    a.Time = time;
	    a.Timeline = this;
	    a.Capture();
	    return a;
	}

	public USKeyframe GetCurrentModifyKeyframe(float sequencerTime, out int index, out bool lerp) {
	    USKeyframe key      = null;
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
	    if (Sequence != null) {
		ManuallySetTime(Sequence.RunningTime);
	    }
	}

	public override void Process(float sequencerTime, float playbackRate) {
	    elapsedTime = sequencerTime;
	    ManuallySetTime(sequencerTime);
	}

	public override void ResumeTimeline() {
	    if (Sequence != null) {
		ManuallySetTime(Sequence.RunningTime);
	    }
	}

	public override void SkipTimelineTo(float time) {
        ManuallySetTime(time);
	}

	public void SortKeyframes() {
        keyframes.Sort(delegate (USKeyframe l, USKeyframe r) { return l.Time.CompareTo(r.Time); });
	}

	public override void StopTimeline() {
	    ManuallySetTime(Sequence.RunningTime);
	}

	public int	KeyframeCount {
		get {
		  return keyframes.Count; 
		}
	}

	public List<USKeyframe>	Keyframes {
		get {
	      return keyframes;
	  	}
	}
    }

}
