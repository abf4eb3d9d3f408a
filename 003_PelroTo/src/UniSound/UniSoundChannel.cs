using UnityEngine;

namespace UniSound
{
	/// <summary>
	/// Unisoundchannel.
	/// </summary>
	public class UniSoundChannel
	{
		/// <summary>
		/// Listener for stop, pause and resume events on a channel; the message is passed by ref,
		/// and the bool result is never read in this class.
		/// </summary>
		public delegate bool SoundEventNotify_Callback(UniSoundChannel channel, ref SoundEventMessage msg); // declares a delegate

		public int channelIndex { get { return m_channelIndex; } }
		public AudioSource channel { get { return m_channel; } set { m_channel = value; } }
		public SoundEventNotify_Callback listener { get { return m_listener; } set { m_listener = value; } }
		public bool valid { get { return m_valid; } set { m_valid = value; } }
		/// <summary>
		/// Assigning a buffer drops one reference on the old one and adds one to the new one, so
		/// every assignment must go through this setter to keep the counts balanced.
		/// </summary>
		public UniSoundBuffer soundBuffer {
			get { return m_soundBuffer; } 
			set {
				if (m_soundBuffer != null) {
					m_soundBuffer.DecRef ();
				}
				m_soundBuffer = value;
				if (m_soundBuffer != null) {
					m_soundBuffer.AddRef ();
				}
			}
		}
		public PlayParams initParams { get { return m_initParams; } set { m_initParams = value; } }
		public bool isPlay { get { return m_playing; } set { m_playing = value; } }
		public ChannelPropertyChangeFlag commitFlag { get { return m_commitFlag; } set { m_commitFlag = value; } }

		private SoundSourceType m_sourceType = SoundSourceType.StreamingSound;
		private bool m_valid = false;
		private UniSoundSystemCore m_system = null;
		private SoundEventNotify_Callback m_listener = null;

		private SoundPlayType m_playType = SoundPlayType.Once;
		private float m_volume = ConstDefine.VOLUME_DEFAULT;
		private int m_priority = ConstDefine.PRIORITY_DEFAULT;
		private float m_pan = ConstDefine.PAN_DEFAULT;
		private bool m_playing = false;
		private int m_repeatCount = 0;
		/// <summary>
		/// Counts completed repeats against m_repeatTimes; it is reset to zero by SetInitParams and
		/// restored by SetState.
		/// </summary>
		private int m_repeatTimes = 0;	// zero for infinity repeats

		private PlayParams m_initParams;
		private UniSoundBuffer m_soundBuffer;		//音效buffer
		private int m_channelIndex = ConstDefine.INVALID_CHANNEL_INDEX; //确定在sources数组中位置
		/// <summary>
		/// Identifies one use of this channel; the index stays fixed while this ID is set per use
		/// through SetChannelUsedGUID.
		/// </summary>
		private int m_channelUsedGUID = ConstDefine.INVALID_CHANNEL_USED_GUID;	//每次从channel传参用的ID
		private AudioSource m_channel = null;
		private ChannelPropertyChangeFlag m_commitFlag = ChannelPropertyChangeFlag.AllChanged;

		/// <summary>
		/// Playback position saved by Pause; any value of zero or more means paused, and -1 means
		/// not paused.
		/// </summary>
		private float m_pauseTime = -1.0f;

		public UniSoundChannel(UniSoundSystemCore system ,SoundSourceType type, int index)
		{
			m_system = system;
			m_sourceType = type;
			m_channelIndex = index;
			// Runs before initParams is assigned, so it applies a default PlayParams with volume 0
			// and priority 0, and each setter marks its dirty bit whenever the value changes from
			// the field default.
			SetInitParams ();
		}
		/// <summary>
		/// Update this instance
		/// </summary>
		public HSndErr Update()
		{
			// A paused source reports isPlaying false, so m_pauseTime must be checked here too, or
			// a paused channel would be treated as finished and released.
			if (m_channel == null) {
				return HSndErr.OK;
			} else if (m_channel.isPlaying || m_pauseTime >= 0) {
				Commit ();
			} else {
				// Playback ended on its own: notify the listener first, then detach the source and
				// drop the buffer reference without calling Stop.
				if (m_listener != null) {
					SoundEventMessage tMsg = new SoundEventMessage (SEMsgType.Stop);
					m_listener (this, ref tMsg);
				}
				m_channel.clip = null;
				m_channel = null;
				m_valid = false;
				if (m_soundBuffer != null) {
					m_soundBuffer.DecRef ();
					m_soundBuffer = null;
				}
				m_playing = false;
			}

			return HSndErr.OK;
		}

		/// <summary>
		/// Returns the full clip length, not the current position; when there is no buffer or clip
		/// it returns FAIL with 0.
		/// </summary>
		public HSndErr GetTime(out float time)
		{
			if (m_soundBuffer != null) {
				AudioClip clip = m_soundBuffer.GetData ();
				if (clip != null) {
					time = clip.length;
					return HSndErr.OK;
				}
			}
			time = 0;
			return HSndErr.FAIL;
		}
		/// <summary>
		/// Release the specified channel.
		/// </summary>
		public HSndErr Release() 
		{
			if (m_channel == null) {
				return HSndErr.OK;
			}
			// The Stop event is sent only when the source was still playing; a finished or paused
			// source is released silently.
			if (m_channel.isPlaying) {
				m_channel.Stop ();
				if (m_listener != null) {
					SoundEventMessage tMsg = new SoundEventMessage (SEMsgType.Stop);
					m_listener (this,ref tMsg);
				}
			}
			m_channel.clip = null;
			m_playing = false;
			m_pauseTime = -1;
			m_channel = null;
			m_valid = false;
			if (m_soundBuffer != null) {
				m_soundBuffer.DecRef ();
				m_soundBuffer = null;
			}
			return HSndErr.OK;
		}
		/// <summary>
		/// 获取系统接口
		/// </summary>
		/// <returns>The system.</returns>
		public UniSoundSystemCore GetSystem()
		{
			return m_system;
		}
		/// <summary>
		/// 获取播放类型
		/// </summary>
		/// <returns>The type of the play.</returns>
		public SoundPlayType GetPlayType()
		{
			return m_playType;
		}
		/// <summary>
		/// Sets the type of the play.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="repeatTimes">Repeat times.</param>
		public void SetPlayType(SoundPlayType type, int repeatTimes = 0)
		{
			// The dirty bit is set only on a real change, so a repeated call with the same values
			// does not force a Commit.
			if (m_playType != type || m_repeatTimes != repeatTimes)
			{
				m_playType = type;
				m_repeatTimes = repeatTimes;
				m_commitFlag |= ChannelPropertyChangeFlag.PlayTypeChangedBit;
			}
		}
		/// <summary>
		/// Gets the volume.
		/// </summary>
		/// <returns>The volume.</returns>
		public float GetVolume()
		{
			return m_volume;
		}
		/// <summary>
		/// Sets the volume.
		/// </summary>
		/// <param name="volume">Volume.</param>
		public void SetVolume(float volume)
		{
			// Clamped to VOLUME_MIN..VOLUME_MAX, for example 1.4 becomes 1.0 and -0.2 becomes 0.0.
			if (volume < ConstDefine.VOLUME_MIN)
			{
				volume = ConstDefine.VOLUME_MIN;
			}
			else if (volume > ConstDefine.VOLUME_MAX)
			{
				volume = ConstDefine.VOLUME_MAX;
			}
			if (m_volume != volume)
			{
				m_volume = volume;
				m_commitFlag |= ChannelPropertyChangeFlag.VolumeChangedBit;
			}
		}
		/// <summary>
		/// Gets the default volume.
		/// </summary>
		/// <returns>The default volume.</returns>
		public float GetDefaultVolume()
		{
			return m_initParams.volume; 
		}
		/// <summary>
		/// Gets the priority.
		/// </summary>
		/// <returns>The priority.</returns>
		public int GetPriority()
		{
			return m_priority;
		}
		/// <summary>
		/// Sets the priority.
		/// </summary>
		/// <param name="priority">Priority.</param>
		public void SetPriority(int priority)
		{
			// Keeps only the low 8 bits, so the value wraps instead of clamping: 300 becomes 44
			// and -1 becomes 255.
			priority &= ConstDefine.PRIORITY_MASK;
			if (m_priority != priority)
			{
				m_priority = priority;
				m_commitFlag |= ChannelPropertyChangeFlag.PriorityChangedBit;
			}
		}
		/// <summary>
		/// Gets the pan.
		/// </summary>
		/// <returns>The pan.</returns>
		public float GetPan()
		{
			return m_pan;
		}
		/// <summary>
		/// Sets the pan.
		/// </summary>
		/// <param name="pan">Pan.</param>
		public void SetPan(float pan)
		{
			// Clamped to PAN_LEFT..PAN_RIGHT, that is -1..1.
			if (pan < ConstDefine.PAN_LEFT)
			{
				pan = ConstDefine.PAN_LEFT;
			}
			if (pan > ConstDefine.PAN_RIGHT)
			{
				pan = ConstDefine.PAN_RIGHT;
			}
			if (m_pan != pan)
			{
				m_pan = pan;
				m_commitFlag |= ChannelPropertyChangeFlag.PanChangedBit;
			}
		}
		/// <summary>
		/// Gets the type of the source.
		/// </summary>
		/// <returns>The source type.</returns>
		public SoundSourceType GetSourceType()
		{
			return m_sourceType;
		}
		/// <summary>
		/// Gets the default pan.
		/// </summary>
		/// <returns>The default pan.</returns>
		public float GetDefaultPan()
		{
			return m_initParams.pan;
		}
		/// <summary>
		/// Determines whether this instance is valid.
		/// </summary>
		/// <returns><c>true</c> if this instance is valid; otherwise, <c>false</c>.</returns>
		public bool IsValid()
		{
			return m_valid;	
		}
		/// <summary>
		/// Determines whether this instance is playing.
		/// </summary>
		/// <returns><c>true</c> if this instance is playing; otherwise, <c>false</c>.</returns>
		public bool IsPlaying()
		{
			return m_valid && m_playing;
		}
		/// <summary>
		/// Dirty the specified channel.
		/// </summary>
		public void Dirty(ChannelPropertyChangeFlag commitFlag)
		{
			m_commitFlag |= commitFlag;
		}
		/// <summary>
		/// Dirty the specified channel and all state.
		/// </summary>
		public void DirtyAll()
		{
			m_commitFlag = ChannelPropertyChangeFlag.AllChanged;
		}
		/// <summary>
		/// Stop the specified channel.
		/// </summary>
		public HSndErr Stop() 
		{
			if (m_channel == null) {
				return HSndErr.FAIL;
			}
			// Volume is set to zero and the source paused before Stop, and pitch is reset to 1 so
			// the next use of the source starts from normal settings.
			m_channel.volume = 0.0f;
			m_channel.Pause ();
			m_channel.Stop ();
			m_playing = false;
			m_channel.clip = null;
			m_channel.pitch = 1.0f;
			m_channel = null;
			m_valid = false;
			m_pauseTime = -1;
			if (m_listener != null) {
				SoundEventMessage tMsg = new SoundEventMessage (SEMsgType.Stop);
				m_listener (this,ref tMsg);
			}
			if (m_soundBuffer != null) {
				m_soundBuffer.DecRef ();
				m_soundBuffer = null;
			}
			return HSndErr.OK;
		}
		/// <summary>
		/// Pause the specified channel.
		/// </summary>
		public HSndErr Pause() 
		{
			if (m_channel == null) {
				return HSndErr.FAIL;
			}
			m_channel.Pause ();
			// Saving the time is what keeps Update from treating the paused source as finished.
			m_pauseTime = m_channel.time;
			m_playing = false;
			if (m_listener != null) {
				SoundEventMessage tMsg = new SoundEventMessage (SEMsgType.Pause);
				m_listener (this,ref tMsg);
			}
			return HSndErr.OK;
		}
		/// <summary>
		/// Resume the specified channel.
		/// </summary>
		public HSndErr Resume() 
		{
			if (m_channel == null) {
				return HSndErr.FAIL;
			}
			//Fix bug 5743(If the channel play is false but channel.isPlaying is true, call UnPause cannot work)

			if (!m_channel.isPlaying || !m_playing)
			{
				m_channel.Play ();
				// Play restarts from the beginning, so the saved time is restored after it.
				m_channel.time = m_pauseTime;
				m_pauseTime = -1;
				// Taken from the source instead of being set to true, in case Play did not start.
				m_playing = m_channel.isPlaying;
				if (m_listener != null) {
					SoundEventMessage tMsg = new SoundEventMessage (SEMsgType.Resume);
					m_listener (this, ref tMsg);
				}
			}

			return HSndErr.OK;
		}
		/// <summary>
		/// Resets the channel
		/// </summary>
		/// <returns>The reset.</returns>
		public HSndErr Reset()
		{
			if (m_channel == null) {
				return HSndErr.FAIL;
			}
			return HSndErr.OK;
		}
		/// <summary>
		/// 获取独特的ID，用于指向每次唯一的valid对象标识
		/// </summary>
		/// <returns>The channel GUID.</returns>
		public int GetUsedID() 
		{
			return m_channelUsedGUID;
		}
		/// <summary>
		/// Sets the init parameters.
		/// </summary>
		public void SetInitParams()
		{
			SetPlayType (m_initParams.playType, m_initParams.repeatTimes);
			SetPan (m_initParams.pan);
			SetPriority (m_initParams.priority);
			SetVolume (m_initParams.volume);
			m_repeatCount = 0;
		}
		/// <summary>
		/// Gets the state.
		/// </summary>
		/// <returns>The state.</returns>
		/// <param name="state">State.</param>
		public HSndErr GetState(out ChannelState state)
		{
			if (!m_valid) {
				state = default(ChannelState);
				return HSndErr.INVALID_CALL;
			}
			state.channelIndex = m_channelIndex;
			state.channelUsedGUID = m_channelUsedGUID;
			state.playType = m_playType;
			state.volume = m_volume;
			state.priority = m_priority;
			state.pan = m_pan;
			state.isPause = !m_playing;
			state.commitFlag = m_commitFlag;
			state.repeatCound = m_repeatCount;
			state.repeatTimes = m_repeatTimes;
			state.initParams = m_initParams;
			return HSndErr.OK;
		}
		/// <summary>
		/// Sets the state.
		/// </summary>
		/// <param name="state">State.</param>
		public HSndErr SetState(ChannelState state)
		{
			HSndErr tRes = HSndErr.OK;
			// Dirty flags are rebuilt only from the fields that differ, and are pushed at once by
			// the Commit below.
			m_commitFlag = ChannelPropertyChangeFlag.None;
			m_initParams = state.initParams;
			if (m_playType != state.playType)
			{
				m_commitFlag |= ChannelPropertyChangeFlag.PlayTypeChangedBit;
				m_playType = state.playType;
			}
			if (m_volume != state.volume)
			{
				m_commitFlag |= ChannelPropertyChangeFlag.VolumeChangedBit;
				m_volume = state.volume;
			}
			if (m_priority != state.priority)
			{
				m_commitFlag |= ChannelPropertyChangeFlag.PriorityChangedBit;
				m_priority = state.priority;
			}
			if (m_pan != state.pan)
			{
				m_commitFlag |= ChannelPropertyChangeFlag.PanChangedBit;
				m_pan = state.pan;
			}
			m_repeatCount = state.repeatCound;
			m_repeatTimes = state.repeatTimes;
			Commit ();
			// The state must be changed only when isPause equals m_playing, which means the
			// requested pause state differs from the current one.
			if (state.isPause == m_playing)
			{
				if (state.isPause)
				{
					tRes = Pause();
				}
				else
				{
					tRes = Resume();
				}
			}
			return tRes;
		}
		/// <summary>
		/// Gets the listener.
		/// </summary>
		/// <returns>The listener of sound.</returns>
		public SoundEventNotify_Callback GetListener()
		{
			return m_listener;
		}
		/// <summary>
		/// Sets the listener.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void SetListener(SoundEventNotify_Callback listener)
		{
			m_listener = listener;
		}

		public HSndErr Commit()
		{
			// Returns OK when nothing is dirty, even if no source is attached.
			if (m_commitFlag == ChannelPropertyChangeFlag.None)
			{
				return HSndErr.OK;
			}
			if (m_channel == null)
			{
				return HSndErr.FAIL;
			}
			// With immutable at 2 or more, later changes are discarded and never reach the source.
			if (m_initParams.immutable >= 2)
			{
				m_commitFlag = ChannelPropertyChangeFlag.None;
				return HSndErr.OK;
			}
			if ((m_commitFlag & ChannelPropertyChangeFlag.VolumeChangedBit) != 0
				|| (m_commitFlag & ChannelPropertyChangeFlag.GlobalVolumeChangedBit) != 0
				|| (m_commitFlag & ChannelPropertyChangeFlag.PositionChangedBit) != 0)
			{
				// Category volume is multiplied by the channel volume and the master scale, for
				// example 0.5 × 0.7 × 1.0 = 0.35. With immutable 0 the current volume is used,
				// otherwise the global volume for the category.
				float tGlobalVolume = 1.0f;
				switch (m_initParams.soundType)
				{
				case SoundType.Normal:
					tGlobalVolume = m_initParams.immutable == 0 ? m_system.GetCurrentSFXVolume () : m_system.GetGlobalVolume (SoundType.Normal);
					break;
				case SoundType.Music:
					tGlobalVolume = m_initParams.immutable == 0 ? m_system.GetCurrentMusicVolume () : m_system.GetGlobalVolume (SoundType.Music);
					break;
				case SoundType.Speech:
					tGlobalVolume = m_initParams.immutable == 0 ? m_system.GetCurrentSpeechVolume () : m_system.GetGlobalVolume (SoundType.Speech);
					break;
				case SoundType.Ambient:
					tGlobalVolume = m_initParams.immutable == 0 ? m_system.GetCurrentAmbientVolume () : m_system.GetGlobalVolume (SoundType.Ambient);
					break;
				default:
					tGlobalVolume = m_initParams.immutable == 0 ? m_system.GetCurrentSFXVolume () : m_system.GetGlobalVolume (SoundType.Normal);
					break;
				}
				m_channel.volume = m_volume * tGlobalVolume * m_system.GetMasterVolumeScale ();
			}
			if ((m_commitFlag & ChannelPropertyChangeFlag.PriorityChangedBit) != 0)
			{
				m_channel.priority = m_priority;
			}
			if ((m_commitFlag & ChannelPropertyChangeFlag.PanChangedBit) != 0
				|| (m_commitFlag & ChannelPropertyChangeFlag.PositionChangedBit) != 0)
			{
				m_channel.panStereo = m_pan;
			}
			m_commitFlag = ChannelPropertyChangeFlag.None;
			// Immutable 1 allows exactly one Commit to push settings; after that it becomes 2 and
			// the settings are frozen.
			if (m_initParams.immutable == 1)
			{
				m_initParams.immutable = 2;
			}
			return HSndErr.OK;
		}

		public int GetChannelUsedGUID()
		{
			return m_channelUsedGUID;
		}

		public void SetChannelUsedGUID(int id)
		{
			m_channelUsedGUID = id;
		}
	}
}
