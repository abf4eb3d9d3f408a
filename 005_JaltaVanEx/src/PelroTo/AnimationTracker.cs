/*
 * Component that plays animations on its own transform through an AnimTracker, which the imp
 * property creates on first use. Each Update adds the frame's deltaTime to a local clock and
 * passes the clock and dt to the tracker. Play resets that clock to 0, so the tracker is driven by
 * the time since the last Play. Awake stops any animation through the tracker, and OnDestroy stops
 * it and drops the reference. The remaining properties forward to the tracker.
 */
using System;
using UnityEngine;

namespace PelroTo {
    [ExecuteInEditMode]
    public class AnimationTracker : MonoBehaviour {
	float               m_timeline          = 0;
	public AnimTracker  m_animTracker;
	
	public void Awake() {
	    AnimTracker tracker = imp;
	    if (tracker != null) {
		tracker.Stop();
	    }
	}

	// Delete Instance
	public void OnDestroy() {
	    if (m_animTracker != null) {
		m_animTracker.Stop();
		m_animTracker = null;
	    }
	}

	AnimTracker imp {
	    get {
		if (m_animTracker == null) {
		    m_animTracker = new AnimTracker();
		    m_animTracker.SetOwner(transform);
		}
		return m_animTracker;
	    }
	}

	public int instId {
	    get {
		return imp.instId;
	    }
	}

	public string curPlayingAnimName {
	    get {
		return imp.curPlayingAnimName;
	    }
	}

	public float speed {
	    get {
		return imp.speed;
	    }
	    set {
		imp.speed = value;
	    }
	}

	public WrapMode warpMode {
	    get {
		return imp.warpMode;
	    }
	    set {
		imp.warpMode = value;
	    }
	}

	// PlayAnimation with speed
	public bool Play(string	name, 
			 WrapMode warpMode         = WrapMode.Default,
			 float    speed            = 1,
			 float    crossFadeTime    = -1,
			 float    time             = 0,
			 float    offset           = 0) {
	    // Resetting before playing makes the next Update feed time measured from this call.
	    m_timeline          = 0;
	    return imp.Play(name, warpMode, speed, crossFadeTime, time, offset);
	}

	/* Get */
	public String[] GetAnimationNameList() {
	    return imp.GetAnimationNameList();
	}

	/* Update */
	public void Update() {
	    float dt = Time.deltaTime;
	    m_timeline      += dt;
	    imp.SetTimeline(m_timeline, dt);
	}

	/* Tick */
	public void Tick(float dt) {
	}
    }
}
