using UnityEngine;

namespace JaltaVan
{
	// The sequencer's own event kinds, with the fields USEventExtensions reads and writes. Each
	// acts on the container's AffectedObject (or on its own target fields); those that change
	// state put it back on Stop/Undo.

	public class USPlayAnimEvent : USEventBase
	{
		[SerializeField]
		private string animationClipName = string.Empty;
		public WrapMode wrapMode = WrapMode.Once;
		public float playbackSpeed = 1.0f;

		public string GetAnimationClipName()
		{
			return animationClipName;
		}

		public void SetAnimationClipName(string name)
		{
			animationClipName = name ?? string.Empty;
		}

		protected Animation GetAnimation()
		{
			var go = AffectedObject;
			return go != null ? go.GetComponent<Animation>() : null;
		}

		protected virtual void SetupState(AnimationState state)
		{
		}

		public override void FireEvent()
		{
			var anim = GetAnimation();
			if (anim == null)
				return;
			var state = anim[animationClipName];
			if (state != null)
			{
				state.wrapMode = wrapMode;
				state.speed = playbackSpeed;
				SetupState(state);
			}
			anim.Play(animationClipName);
		}

		public override void ProcessEvent(float runningTime)
		{
		}

		public override void StopEvent()
		{
			var anim = GetAnimation();
			if (anim != null)
				anim.Stop(animationClipName);
		}
	}

	public class USPlayAdvancedAnimEvent : USPlayAnimEvent
	{
		public AnimationBlendMode blendMode = AnimationBlendMode.Blend;
		public float animationWeight = 1.0f;
		public int animationLayer;

		protected override void SetupState(AnimationState state)
		{
			state.blendMode = blendMode;
			state.weight = animationWeight;
			state.layer = animationLayer;
		}
	}

	public class USTimeScaleEvent : USEventBase
	{
		public AnimationCurve scaleCurve = new AnimationCurve();
		private float m_prevTimeScale = 1.0f;

		public override void FireEvent()
		{
			m_prevTimeScale = Time.timeScale;
		}

		public override void ProcessEvent(float runningTime)
		{
			Time.timeScale = Mathf.Max(0.0f, scaleCurve.Evaluate(runningTime));
		}

		public override void StopEvent()
		{
			Time.timeScale = m_prevTimeScale;
		}

		public override void UndoEvent()
		{
			StopEvent();
		}
	}

	public class USMessageEvent : USEventBase
	{
		public string message = string.Empty;

		public override void FireEvent()
		{
			Debug.Log(message);
		}

		public override void ProcessEvent(float runningTime)
		{
		}
	}

	/// <summary>Base of the events that change something and put it back on Stop/Undo.</summary>
	public abstract class USRevertibleEvent : USEventBase
	{
		protected System.Action m_revert;

		public override void ProcessEvent(float runningTime)
		{
		}

		public override void StopEvent()
		{
			if (m_revert != null)
			{
				var revert = m_revert;
				m_revert = null;
				revert();
			}
		}

		public override void UndoEvent()
		{
			StopEvent();
		}
	}

	public class USChangeColor : USRevertibleEvent
	{
		public Color newColor = Color.white;

		public override void FireEvent()
		{
			var go = AffectedObject;
			var renderer = go != null ? go.GetComponent<Renderer>() : null;
			if (renderer == null || renderer.material == null)
				return;
			var material = renderer.material;
			Color prev = material.color;
			material.color = newColor;
			m_revert = () => material.color = prev;
		}
	}

	public class USMeshRenderDisable : USRevertibleEvent
	{
		public bool enable;

		public override void FireEvent()
		{
			var go = AffectedObject;
			var renderer = go != null ? go.GetComponent<Renderer>() : null;
			if (renderer == null)
				return;
			bool prev = renderer.enabled;
			renderer.enabled = enable;
			m_revert = () => renderer.enabled = prev;
		}
	}

	public class USMatchObjectEvent : USRevertibleEvent
	{
		public GameObject objectToMatch;
		public AnimationCurve inCurve = AnimationCurve.Linear(0, 0, 1, 1);
		private Vector3 m_sourcePosition;
		private Quaternion m_sourceRotation;

		public override void FireEvent()
		{
			var go = AffectedObject;
			if (go == null)
				return;
			var t = go.transform;
			m_sourcePosition = t.position;
			m_sourceRotation = t.rotation;
			Vector3 position = m_sourcePosition;
			Quaternion rotation = m_sourceRotation;
			m_revert = () => { t.position = position; t.rotation = rotation; };
		}

		public override void ProcessEvent(float runningTime)
		{
			var go = AffectedObject;
			if (go == null || objectToMatch == null)
				return;
			float k = inCurve.Evaluate(runningTime);
			go.transform.position = Vector3.Lerp(m_sourcePosition, objectToMatch.transform.position, k);
			go.transform.rotation = Quaternion.Slerp(m_sourceRotation, objectToMatch.transform.rotation, k);
		}
	}

	public class USWarpToObject : USRevertibleEvent
	{
		public GameObject objectToWarpTo;
		public bool useObjectRotation;

		public override void FireEvent()
		{
			var go = AffectedObject;
			if (go == null || objectToWarpTo == null)
				return;
			var t = go.transform;
			Vector3 position = t.position;
			Quaternion rotation = t.rotation;
			t.position = objectToWarpTo.transform.position;
			if (useObjectRotation)
				t.rotation = objectToWarpTo.transform.rotation;
			m_revert = () => { t.position = position; t.rotation = rotation; };
		}
	}

	public class USParentAndResetObjectEvent : USRevertibleEvent
	{
		public Transform parent;
		public Transform child;

		public override void FireEvent()
		{
			if (child == null)
				return;
			var c = child;
			Transform prevParent = c.parent;
			Vector3 position = c.localPosition;
			Quaternion rotation = c.localRotation;
			c.parent = parent;
			c.localPosition = Vector3.zero;
			c.localRotation = Quaternion.identity;
			m_revert = () => { c.parent = prevParent; c.localPosition = position; c.localRotation = rotation; };
		}
	}

	public class USSendMessageEvent : USEventBase
	{
		public GameObject receiver;
		public string action = string.Empty;

		public override void FireEvent()
		{
			if (receiver != null && !string.IsNullOrEmpty(action))
				receiver.SendMessage(action, SendMessageOptions.DontRequireReceiver);
		}

		public override void ProcessEvent(float runningTime)
		{
		}
	}

	/// <summary>Base of the events that control a sequence (their own one when none is set).</summary>
	public abstract class USSequenceControlEvent : USEventBase
	{
		public USSequencer sequence;

		protected USSequencer Target
		{
			get { return sequence != null ? sequence : Sequence; }
		}

		public override void ProcessEvent(float runningTime)
		{
		}
	}

	public class USPauseSequenceEvent : USSequenceControlEvent
	{
		public override void FireEvent()
		{
			if (Target != null)
				Target.Pause();
		}
	}

	public class USPlaySequenceEvent : USSequenceControlEvent
	{
		public bool restartSequencer;

		public override void FireEvent()
		{
			if (sequence == null)
				return;
			if (restartSequencer)
				sequence.Stop();
			sequence.Play();
		}
	}

	public class USSkipSequenceEvent : USSequenceControlEvent
	{
		public bool skipToEnd = true;
		public float skipToTime = -1.0f;

		public override void FireEvent()
		{
			var target = Target;
			if (target != null)
				target.SkipTimelineTo(skipToEnd ? target.Duration : skipToTime);
		}
	}

	public class USStopSequenceEvent : USSequenceControlEvent
	{
		public override void FireEvent()
		{
			if (sequence != null)
				sequence.Stop();
		}
	}

	public class USSetPlaybackRateEvent : USSequenceControlEvent
	{
		public float playbackRate = 1.0f;
		private float m_prevRate = 1.0f;

		public override void FireEvent()
		{
			var target = Target;
			if (target == null)
				return;
			m_prevRate = target.PlaybackRate;
			target.PlaybackRate = playbackRate;
		}

		public override void StopEvent()
		{
			var target = Target;
			if (target != null)
				target.PlaybackRate = m_prevRate;
		}
	}

	public class USEnableObjectEvent : USRevertibleEvent
	{
		public bool enable;

		public override void FireEvent()
		{
			var go = AffectedObject;
			if (go == null)
				return;
			bool prev = go.activeSelf;
			go.SetActive(enable);
			m_revert = () => go.SetActive(prev);
		}
	}

	public class USAttachToParentEvent : USRevertibleEvent
	{
		public Transform parentObject;

		public override void FireEvent()
		{
			var go = AffectedObject;
			if (go == null)
				return;
			var t = go.transform;
			Transform prev = t.parent;
			t.parent = parentObject;
			m_revert = () => t.parent = prev;
		}
	}

	/// <summary>Fades a full-screen colour in and out; only the colour is kept (no drawing).</summary>
	public class USFadeScreenEvent : USEventBase
	{
		public UILayer uiLayer;
		public AnimationCurve fadeCurve = new AnimationCurve();
		public Color fadeColour = Color.black;
		private Color m_currentColour = Color.clear;

		public override void FireEvent()
		{
		}

		public override void ProcessEvent(float runningTime)
		{
			m_currentColour = fadeColour;
			m_currentColour.a = fadeCurve.Evaluate(runningTime);
		}

		public override void StopEvent()
		{
			m_currentColour = Color.clear;
		}
	}

	/// <summary>Base of the events that drive the AudioSource of the affected object.</summary>
	public abstract class USAudioEvent : USEventBase
	{
		protected AudioSource GetAudioSource()
		{
			var go = AffectedObject;
			return go != null ? go.GetComponent<AudioSource>() : null;
		}

		public override void ProcessEvent(float runningTime)
		{
		}
	}

	public class USFadeAudioEvent : USAudioEvent
	{
		public AnimationCurve fadeCurve = AnimationCurve.Linear(0, 1, 1, 0);
		private float m_prevVolume = 1.0f;

		public override void FireEvent()
		{
			var source = GetAudioSource();
			if (source != null)
				m_prevVolume = source.volume;
		}

		public override void ProcessEvent(float runningTime)
		{
			var source = GetAudioSource();
			if (source != null)
				source.volume = fadeCurve.Evaluate(runningTime);
		}

		public override void StopEvent()
		{
			var source = GetAudioSource();
			if (source != null)
				source.volume = m_prevVolume;
		}
	}

	public class USPauseResumeAudioEvent : USAudioEvent
	{
		public bool pause = true;

		public override void FireEvent()
		{
			var source = GetAudioSource();
			if (source == null)
				return;
			if (pause)
				source.Pause();
			else
				source.UnPause();
		}
	}

	public class USPlayAudioEvent : USAudioEvent
	{
		public AudioClip audioClip;
		public bool loop;

		public override void FireEvent()
		{
			var go = AffectedObject;
			if (go == null || audioClip == null)
				return;
			var source = go.GetComponent<AudioSource>() ?? go.AddComponent<AudioSource>();
			source.clip = audioClip;
			source.loop = loop;
			source.Play();
		}

		public override void StopEvent()
		{
			var source = GetAudioSource();
			if (source != null && source.clip == audioClip)
				source.Stop();
		}

		public override void PauseEvent()
		{
			var source = GetAudioSource();
			if (source != null)
				source.Pause();
		}

		public override void ResumeEvent()
		{
			var source = GetAudioSource();
			if (source != null)
				source.UnPause();
		}
	}

	public class USStopAudioEvent : USAudioEvent
	{
		public override void FireEvent()
		{
			var source = GetAudioSource();
			if (source != null)
				source.Stop();
		}
	}
}
