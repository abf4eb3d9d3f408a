/*
 * Manages a fixed pool of 11 playback channels (indices 0 to 2 for MP3 sources, 3 to 10 for Wave
 * sources) and 32 sound-effect instance slots on top of Unity AudioSources taken from a
 * caller-filled pool. Play looks an effect up in the sound bank, builds PlayParams per sample and
 * passes them to the private Play, which claims a channel, stamps it with a fresh used ID and
 * starts an AudioSource. Each instance records those used IDs rather than channel indices. Update,
 * called once per frame, runs the per-type volume fades, moves 3D sources, drops channels that
 * ended or were taken over, and frees slots whose channels are gone. Initialize must run before
 * anything else, and a bank must be set before playing; Capture and Apply snapshot and restore the
 * volumes, instances and channel states.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UniSound
{
    public class UniSoundSystemCore
    {
        /// <summary>
        /// Initialize gives the first this-many channel slots the MP3 source type; all the
        /// remaining slots get the Wave type.
        /// </summary>
        const int MAX_MP3CHANNELS = 3;
        /// <summary>
        /// Total channel count, so with 3 MP3 channels there are 8 Wave channels. Every channel
        /// loop and the state block's channel array use this size.
        /// </summary>
        const int MAX_CHANNELS = 11;
        /// <summary>
        /// Number of instance slots. When all of them hold an instance ID other than -1, both Play
        /// overloads return FAIL before touching a channel.
        /// </summary>
        const int MAX_SOUNDFX_INSTANCES = 32;
        /// <summary>
        /// Length of each instance's m_channelUsedGUID array. Every loop over an instance's
        /// channels walks all entries and skips those holding -1.
        /// </summary>
        const int MaxChildUsedIDCount = 10;

        public delegate bool SndFXNotifyFunc(SoundFXInstance sfxInstance, SFXCallbackMsgType type, SoundFXNotifyInfo extraInfo);
        /// <summary>
        /// Receives Start after a successful play, Pause and Resume from the pause helpers, and
        /// Stop when an instance is freed. isManualNotify is true for calls made from play, stop,
        /// pause and resume, and false when Update frees a slot because its channels ended on their
        /// own.
        /// </summary>
        public delegate void SoundFXListener(SoundFXInstance sfxInstance, SFXCallbackMsgType type, SoundFXNotifyInfo extraInfo);
        /// <summary>
        /// Used by Apply to replay an instance instead of the built-in Play. Its return value is
        /// taken as the new instance ID, and -1 ends Apply's restore loop.
        /// </summary>
        public delegate int SndPlayFunc(int sfxID, out int instId, SoundType sndType, string fileName, PlayParams playParams,
            SoundFXListener listerner, bool is3d, float posX, float posY, float posZ, float maxDist, float minDist, 
            int reUseInstID, System.Object pUserData, uint tag, float timeOffset);


        public delegate uint UserCaptureSndStateBlockProcFunc(System.Object userData, uint maxSizeInByte);
        /// <summary>
        /// Apply calls this first, with the block's user buffer and its stored byte size, before
        /// any volume or instance is restored.
        /// </summary>
        public delegate bool UserApplySndStateBlockProcFunc(System.Object userData, uint userDataSizeInByte);
        /// <summary>
        /// In the bulk StopSFXInstance overload, an instance for which this returns true is skipped
        /// and keeps playing.
        /// </summary>
        public delegate bool SoundOperationFilter(SoundFXInstance inst);
        /// <summary>
        /// Holds the volume state of one SoundType. baseVolume is the level set by SetGlobalVolume,
        /// curVolume is the live level, and the fade fields are driven by Update, which counts
        /// timeVolumeFaded down from timeVolumeToFade to zero.
        /// </summary>
        internal class SFXVolumeFader
        {
            public float baseVolume;
            public float curVolume;
            public float targetVolumeToFade;
            public float startVolumeToFade;
            /// <summary>
            /// Full fade duration, in the same unit as the elapsedTime passed to Update.
            /// FadeGlobalSoundVolume replaces values of zero or below with 1, so the division in
            /// Update does not use zero.
            /// </summary>
            public float timeVolumeToFade;
            /// <summary>
            /// Time left in the fade. Update subtracts elapsedTime after interpolating and ends the
            /// fade once this is zero or below.
            /// </summary>
            public float timeVolumeFaded;
            public bool isFadingVolume;
            /// <summary>
            /// When set, Update stops every instance of this type on the call that finishes the
            /// fade.
            /// </summary>
            public bool stopWhenFinished;
            /// <summary>
            /// Passed as the notify flag to the stop that a finished fade triggers.
            /// </summary>
            public bool notify;

            /// <summary>
            /// Field-by-field copy. Capture and Apply use it so that a state block and the live
            /// system never share one fader object.
            /// </summary>
            public SFXVolumeFader Clone()
            {
                SFXVolumeFader retVal = new SFXVolumeFader();
                retVal.baseVolume = this.baseVolume;
                retVal.curVolume = this.curVolume;
                retVal.targetVolumeToFade = this.targetVolumeToFade;
                retVal.startVolumeToFade = this.startVolumeToFade;
                retVal.timeVolumeToFade = this.timeVolumeToFade;
                retVal.timeVolumeFaded = this.timeVolumeFaded;
                retVal.isFadingVolume = this.isFadingVolume;
                retVal.stopWhenFinished = this.stopWhenFinished;
                retVal.notify = this.notify;
                return retVal;
            }

            public SFXVolumeFader()
            {
                this.Reset();
            }

            /// <summary>
            /// Puts the fader at full volume with no fade running; the constructor calls this, so
            /// every new fader starts at 1.0.
            /// </summary>
            public void Reset()
            {
                baseVolume = 1.0f;
                curVolume = 1.0f;
                targetVolumeToFade = 1.0f;
                startVolumeToFade = 1.0f;
                timeVolumeToFade = 0.0f;
                timeVolumeFaded = 0.0f;
                isFadingVolume = false;
                stopWhenFinished = false;
                notify = false;
            }
        }

        /// <summary>
        /// Snapshot written by Capture and read by Apply. Its arrays are sized like the core's, and
        /// entry i of sfxInstances and channelStates mirrors instance slot i and channel i.
        /// Instance entries stay null unless Capture cloned that slot.
        /// </summary>
        public class SystemStateBlock
        {
            /// <summary>
            /// Size in bytes of userBuffer.
            /// </summary>
            internal const int MaxUserBufferSize = 32;
            /// <summary>
            /// Which parts were captured. Apply reads it to decide which volume types and instance
            /// types to restore.
            /// </summary>
            internal SystemStateType mask;

            internal void Reset()
            {
                this.mask = SystemStateType.NONE;
                userBufferSizeInByte = 0;
            }
            /// <summary>
            /// One entry per channel. Capture sets channelIndex to -1 for every entry first, so
            /// entries of skipped channels keep -1.
            /// </summary>
            internal ChannelState[] channelStates
                = new ChannelState[UniSoundSystemCore.MAX_CHANNELS];
            internal SoundFXInstance[] sfxInstances
                = new SoundFXInstance[UniSoundSystemCore.MAX_SOUNDFX_INSTANCES];
            /// <summary>
            /// Indexed by (int)SoundType up to Ambient. Entries are null in a fresh block until
            /// Capture clones faders into them or ApplyStateBlock resets them.
            /// </summary>
            internal SFXVolumeFader[] volumeConfig = new SFXVolumeFader[(int)SoundType.Ambient + 1];

            internal byte[] userBuffer = new byte[MaxUserBufferSize];
            /// <summary>
            /// Byte count handed to the user apply callback together with userBuffer; Reset sets it
            /// to 0.
            /// </summary>
            internal uint userBufferSizeInByte;
        }

        int m_defaultPriority = 128;

        /// <summary>
        /// Set by Initialize. The public pause, stop and channel-pause methods return FAIL while it
        /// is false.
        /// </summary>
        bool m_valid;
        /// <summary>
        /// Kept within 0 to 1 by SetMasterVolumeScale. Channels are marked dirty whenever it
        /// changes.
        /// </summary>
        float m_masterVolumeScale = 1.0f;
        /// <summary>
        /// While true, each sound started by Play or PlayByFileName gets PlayParams.immutable set
        /// to 1.
        /// </summary>
        bool m_playCurrentSoundImmutable = false;

        /// <summary>
        /// Filled by Initialize, so it holds nulls until then. Slots 0 to 2 hold MP3 channels and
        /// the rest hold Wave channels.
        /// </summary>
        UniSoundChannel[] m_channels = new UniSoundChannel[MAX_CHANNELS];
        /// <summary>
        /// An m_instId of -1 marks a free slot. Update, the stop helper and the pause helpers work
        /// on these objects in place.
        /// </summary>
        SoundFXInstance[] m_sfxInstances = new SoundFXInstance[MAX_SOUNDFX_INSTANCES];
        GESoundFXBank m_sfxBank;
        /// <summary>
        /// Per-type faders indexed by (int)SoundType up to Ambient. Apply may replace entries with
        /// clones from a state block.
        /// </summary>
        SFXVolumeFader[] m_volumeConfig = new SFXVolumeFader[(int)SoundType.Ambient + 1];

        /// <summary>
        /// Pool of AudioSources that channels play through. Nothing in this class adds to it;
        /// callers fill it through GetAudioSourceContainer.
        /// </summary>
        List<AudioSource> m_soundSources = new List<AudioSource>();

        /// <summary>
        /// Static, so instance IDs keep increasing across every core object in the process instead
        /// of restarting per core.
        /// </summary>
        private static int __idGen = 10;

        /// <summary>
        /// Returns the live list rather than a copy, so sources the caller adds become available to
        /// GetFreeAudioSource.
        /// </summary>
        public List<AudioSource> GetAudioSourceContainer()
        {
            return m_soundSources;
        }
        float m_defaultPan = 0.0f;
        /// <summary>
        /// Pre-incremented in the private Play, so the first used ID handed out is 1. A channel
        /// gets a new ID each time it is reused, so an instance still holding the old ID no longer
        /// finds it and Update drops that entry.
        /// </summary>
        int m_channelUseGUIDGen = 0;

        /// <summary>
        /// Does the same as ManageSFXBank: it stores the bank and calls PostInit on it.
        /// </summary>
        public void ManagerSoundBank(GESoundFXBank sb)
        {
            m_sfxBank = sb;
            m_sfxBank.PostInit();
        }

        public void ManageSFXBank(GESoundFXBank bank)
        {
            m_sfxBank = bank;
            m_sfxBank.PostInit();
        }

        /// <summary>
        /// Returns the first pooled source that is not playing. It returns null when the list is
        /// empty or every source is busy, and the private Play then reports NO_FREE_CHANNEL.
        /// </summary>
        public AudioSource GetFreeAudioSource()
        {
            for (int i = 0; i < m_soundSources.Count; ++i)
            {
                if (m_soundSources[i].isPlaying == false)
                {
                    return m_soundSources[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Creates all channels, instance slots and faders and marks the core valid. It must run
        /// before Update or any lookup, because those index into arrays that hold nulls until now.
        /// The reserve argument is not read.
        /// </summary>
        public HSndErr Initialize(System.Object reserve)
        {
            m_valid = true;
            int i = 0;
            // i is declared outside the loops so the Wave loop continues from index 3, where the
            // MP3 loop stopped.
            for (; i < MAX_MP3CHANNELS; i++)
            {
                m_channels[i] = new UniSoundChannel(this, SoundSourceType.MP3, i);
            }

            for (; i < MAX_CHANNELS; i++)
            {
                m_channels[i] = new UniSoundChannel(this, SoundSourceType.Wave, i);
            }

            for (i = 0; i < MAX_SOUNDFX_INSTANCES; i++)
            {
                m_sfxInstances[i] = new SoundFXInstance();
            }

            // One fader per SoundType value from 0 up to Ambient, each starting at full volume
            // with no fade.
            for (i = 0; i < (int)SoundType.Ambient + 1; ++i)
            {
                m_volumeConfig[i] = new SFXVolumeFader();
            }
            return HSndErr.OK;
        }

        /// <summary>
        /// Uninitializes and drops the bank, so a bank must have been set beforehand. Channels,
        /// instances and the valid flag are left as they are.
        /// </summary>
        public void Uninitialize()
        {
            m_sfxBank.Uninitialize();
            m_sfxBank = null;
        }

        /// <summary>
        /// Per-frame step in three phases: advance the volume fades, mark channels dirty while any
        /// fade runs, then service each active instance's channels and free slots that have none
        /// left. It returns OK in every case.
        /// </summary>
        public HSndErr Update(float elapsedTime)
        {

            bool volumeFading = false;
            // setting sound volume
            for (int i = 0; i < ((int)SoundType.Ambient + 1); i++)
            {
                if (m_volumeConfig[i].isFadingVolume)
                {
                    volumeFading = true;
                    // The end check runs before the interpolation. The level written on each call
                    // therefore matches the time left before this call's elapsedTime is
                    // subtracted. Example: fading from 1 to 0 over 2 with steps of 0.5 gives 1,
                    // 0.75, 0.5, 0.25, and then on the fifth call the check fires and the level
                    // becomes 0.
                    if (m_volumeConfig[i].timeVolumeFaded <= 0)
                    {
                        m_volumeConfig[i].timeVolumeFaded = 0;
                        m_volumeConfig[i].curVolume = m_volumeConfig[i].targetVolumeToFade;
                        m_volumeConfig[i].isFadingVolume = false;
                    }
                    // per is the fraction of the fade already done; at the end timeVolumeFaded is
                    // 0, so per is 1 and newVol equals the target exactly.
                    float per = (1.0f - (float)m_volumeConfig[i].timeVolumeFaded
                                      / m_volumeConfig[i].timeVolumeToFade);
                    float dist = (m_volumeConfig[i].targetVolumeToFade - m_volumeConfig[i].startVolumeToFade);
                    float newVol = m_volumeConfig[i].startVolumeToFade + dist * per;
                    m_volumeConfig[i].curVolume = newVol;
                    m_volumeConfig[i].timeVolumeFaded -= elapsedTime;
                    // isFadingVolume turns false only in the end check above, so this stop runs
                    // once per finished fade and only for faders marked stopWhenFinished.
                    if (m_volumeConfig[i].isFadingVolume == false
                        && m_volumeConfig[i].stopWhenFinished)
                    {
                        // Uses the bulk stop with no filter, so every instance of this type is
                        // stopped, including ones started after the fade began.
                        StopSFXInstance((SoundType)i, m_volumeConfig[i].notify);
                        m_volumeConfig[i].stopWhenFinished = false;
                        m_volumeConfig[i].isFadingVolume = false;
                    }
                }
            }

            // update dirty bit
            if (volumeFading)
            {
                // Channels are only flagged here. Turning the new fader level into an actual
                // source volume is left to the channel itself.
                for (int j = 0; j < MAX_CHANNELS; j++)
                {
                    if (m_channels[j].IsValid())
                    {
                        m_channels[j].Dirty(ChannelPropertyChangeFlag.VolumeChangedBit);
                    }
                }
            }

            // Each sound instance owns up to MaxChildUsedIDCount channel use IDs, and -1 marks an
            // empty entry. Channels that have finished or been reused are released and dropped from the
            // count. When no channels remain, the instance slot is freed.
            for (int i = 0; i < MAX_SOUNDFX_INSTANCES; i++)
            {
                SoundFXInstance instItem = m_sfxInstances[i];
                // A slot marked destroyed is in the middle of being freed by a stop, so it is left
                // alone here.
                if (instItem.m_instId != -1 && instItem.m_destroied == false)
                {
                    for (int j = 0; j < MaxChildUsedIDCount; j++)
                    {
                        if (instItem.m_channelUsedGUID[j] == -1)
                        {
                            continue;
                        }
                        // Returns null when no channel carries this ID any more, for example
                        // because the channel was stolen by FindLowestPriorityChannel and given a
                        // new ID.
                        UniSoundChannel channel = FindChannelByUsedID(instItem.m_channelUsedGUID[j]);

                        if (channel != null)
                        {
                            if (instItem.m_is3D)
                            {
                                // A 3D instance moves all its found channels, and only when
                                // it is new or has moved. m_hasSoundMoved and m_newFlag are
                                // cleared after the loop so the move happens once per change.
                                if (instItem.m_hasSoundMoved || instItem.m_newFlag)
                                {
                                    channel.channel.transform.position = new Vector3(instItem.m_x, instItem.m_y, instItem.m_z);
                                }
                            }
                            // Channels are updated only through the instances that own them; a
                            // channel whose used ID no instance holds is not updated here.
                            channel.Update();
                        }

                        // An entry is dropped when its channel is gone or no longer valid.
                        // Example: an instance with 2 channels where one has finished ends this
                        // loop with m_channelNum 1 and that entry reset to -1.
                        if (channel == null || (channel != null && channel.IsValid() == false))
                        {
                            if (channel != null)
                            {
                                channel.Release();
                            }
                            instItem.m_channelUsedGUID[j] = -1;
                            instItem.m_channelNum--;
                        }
                    }

                    instItem.m_hasSoundMoved = false;
                    instItem.m_newFlag = false;

                    // The slot is freed once no channels remain. m_destroied is set first so a
                    // stop issued from inside the callback returns OK at once instead of freeing
                    // the slot twice.
                    if (instItem.m_channelNum <= 0)
                    {
                        instItem.m_destroied = true;
                        if (instItem.m_tag != 0)
                        {
                            // Every tagged instance added its tag to the counter when it started,
                            // so freeing it removes one count.
                            m_tagCounter.Remove(instItem.m_tag);
                        }
                        instItem.m_tag = 0;
                        // The callback is detached before it is invoked so it fires at most once
                        // for this instance, even if the callback starts or stops sounds.
                        SoundFXListener callback = instItem.m_callback;
                        instItem.m_callback = null;

                        if (callback != null)
                        {
                            SoundFXNotifyInfo info;
                            info.isManualNotify = false;
                            callback(instItem, SFXCallbackMsgType.Stop, info);
                        }

                        // Only PlayByFileName sets m_dynamicSfx; the loaded buffer is owned by the
                        // instance and handed back to the bank here.
                        if (instItem.m_dynamicSfx != null)
                        {
                            m_sfxBank.FreeMemory(instItem.m_dynamicSfx);
                            instItem.m_dynamicSfx = null;
                        }
                        instItem.m_dynamicSfxFileName = null;
                        instItem.m_instId = -1;
                        instItem.m_userData = null;
                        // The destroyed mark is cleared last; with m_instId now -1, the slot can
                        // be taken by FindEmptySFXInstance.
                        instItem.m_destroied = false;
                    }
                }
            }

            return HSndErr.OK;
        }

        /// <summary>
        /// Pauses every instance slot without sending Pause callbacks; Resume undoes it the same
        /// way.
        /// </summary>
        public HSndErr Suspend()
        {
            return this.PauseSFXInstance(SoundType.UnDefine, true, false);
        }

        public HSndErr Resume()
        {
            return this.PauseSFXInstance(SoundType.UnDefine, false, false);
        }

        /// <summary>
        /// Looks the instance up by ID (and by type unless UnDefine), then pauses or resumes it. An
        /// unknown ID yields a null item, which the helpers report as EPOINTER.
        /// </summary>
        public HSndErr PauseSFXInstance(int sfxInstID, bool pause = true, SoundType type = SoundType.UnDefine, bool notify = true)
        {
            if (!IsValid())
            {
                return HSndErr.FAIL;
            }
            SoundFXInstance item = FindSFXInstanceItem(sfxInstID, type);
            if (pause)
            {
                return PauseSFXInstance(item, notify);
            }
            return ResumeSFXInstance(item, notify);
        }

        /// <summary>
        /// Stops one instance found by ID. An unknown ID gives EPOINTER, and a free slot gives
        /// FAIL.
        /// </summary>
        public HSndErr StopSFXInstance(int sfxInstID, SoundType type = SoundType.UnDefine, bool notify = true)
        {
            if (!IsValid())
            {
                return HSndErr.FAIL;
            }
            SoundFXInstance item = FindSFXInstanceItem(sfxInstID, type);
            return StopSFXInstance(item, notify);
        }

        /// <summary>
        /// Pauses or resumes all slots, or only those whose m_soundType equals type. The
        /// per-instance results are discarded, so a valid core returns OK.
        /// </summary>
        public HSndErr PauseSFXInstance(SoundType type = SoundType.UnDefine, bool pause = true, bool notify = true)
        {
            if (!IsValid())
            {
                return HSndErr.FAIL;
            }
            if (type == SoundType.UnDefine)
            {
                if (pause)
                {
                    for (int i = 0; i < MAX_SOUNDFX_INSTANCES; ++i)
                    {
                        this.PauseSFXInstance(m_sfxInstances[i], notify);
                    }
                }
                else
                {
                    for (int i = 0; i < MAX_SOUNDFX_INSTANCES; ++i)
                    {
                        this.ResumeSFXInstance(m_sfxInstances[i], notify);
                    }
                }
            }
            else
            {
                if (pause)
                {
                    for (int i = 0; i < MAX_SOUNDFX_INSTANCES; ++i)
                    {
                        if (type == m_sfxInstances[i].m_soundType)
                        {
                            this.PauseSFXInstance(m_sfxInstances[i], notify);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < MAX_SOUNDFX_INSTANCES; ++i)
                    {
                        if (type == m_sfxInstances[i].m_soundType)
                        {
                            this.ResumeSFXInstance(m_sfxInstances[i], notify);
                        }
                    }
                }
            }
            return HSndErr.OK;
        }

        /// <summary>
        /// Stops all slots, or only those of the given type, except slots the filter returns true
        /// for. Free slots reach the stop helper, which returns FAIL for them; those results are
        /// discarded.
        /// </summary>
        public HSndErr StopSFXInstance(
            SoundType type = SoundType.UnDefine,
            bool notify = true,
            SoundOperationFilter filtered = null)
        {
            if (!IsValid())
            {
                return HSndErr.FAIL;
            }
            if (type == SoundType.UnDefine)
            {
                for (int i = 0; i < MAX_SOUNDFX_INSTANCES; ++i)
                {
                    if (filtered != null && filtered(m_sfxInstances[i]))
                    {
                        continue;
                    }
                    this.StopSFXInstance(m_sfxInstances[i], notify);
                }
            }
            else
            {
                for (int i = 0; i < MAX_SOUNDFX_INSTANCES; ++i)
                {
                    if (filtered != null && filtered(m_sfxInstances[i]))
                    {
                        continue;
                    }

                    if (type == m_sfxInstances[i].m_soundType)
                    {
                        this.StopSFXInstance(m_sfxInstances[i], notify);
                    }
                }
            }
            return HSndErr.OK;
        }

        /// <summary>
        /// Stops each active instance that has a callback and is not paused. Paused ones are
        /// skipped with a warning. With clearCallback true, the callback is removed before the
        /// stop, so no Stop notification is sent.
        /// </summary>
        public HSndErr TerminateCallbackSFXInstance(bool clearCallback)
        {
            for (int i = 0; i < MAX_SOUNDFX_INSTANCES; ++i)
            {
                if (m_sfxInstances[i].m_callback == null)
                {
                    continue;
                }
                if (m_sfxInstances[i].m_instId == -1)
                {
                    continue;
                }
                if (IsPause(m_sfxInstances[i]))
                {
                    LogFile.Instance.LogWarning("try to terminate a paused call sound, it's dangerous!");
                    continue;
                }
                else
                {
                    if (clearCallback)
                    {
                        m_sfxInstances[i].m_callback = null;
                    }
                    this.StopSFXInstance(m_sfxInstances[i]);
                }
            }
            return HSndErr.OK;
        }

        /// <summary>
        /// True when at least one of the instance's channels is still found by its used ID and is
        /// valid. An unknown ID gives false.
        /// </summary>
        public bool IsValid(int sfxInstID, SoundType type = SoundType.UnDefine)
        {
            SoundFXInstance instItem = this.FindSFXInstance(sfxInstID, type);
            if (instItem != null)
            {
                for (int j = 0; j < MaxChildUsedIDCount; j++)
                {
                    if (instItem.m_channelUsedGUID[j] == -1)
                    {
                        continue;
                    }
                    UniSoundChannel channel = this.FindChannelByUsedID(instItem.m_channelUsedGUID[j]);

                    if (channel != null)
                    {
                        if (channel.IsValid())
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Matching is by effect ID, across all slots in use. Freed slots are skipped.
        /// </summary>
        public bool IsPlaying(string name, SoundType type = SoundType.UnDefine)
        {
            // The name is resolved through the bank; without a bank the ID is -1 and the result is
            // false. Only slot data is compared, so a paused instance also counts as playing here.
            int fxid = GetSFXID(name);
            if (fxid != -1)
            {
                for (int i = 0; i < MAX_SOUNDFX_INSTANCES; ++i)
                {
                    SoundFXInstance item = m_sfxInstances[i];
                    if (item.m_instId != -1 && item.m_soundFXId == fxid)
                    {
                        if (type == item.m_soundType || type == SoundType.UnDefine)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when at least one channel of the instance is both playing and valid.
        /// </summary>
        public bool IsPlaying(int sfxInstID, SoundType type = SoundType.UnDefine)
        {
            SoundFXInstance instItem = this.FindSFXInstance(sfxInstID, type);
            if (instItem != null)
            {
                for (int j = 0; j < MaxChildUsedIDCount; j++)
                {
                    if (instItem.m_channelUsedGUID[j] == -1)
                    {
                        continue;
                    }
                    UniSoundChannel channel = this.FindChannelByUsedID(instItem.m_channelUsedGUID[j]);

                    if (channel != null)
                    {
                        if (channel.IsPlaying() && channel.IsValid())
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// One valid but non-playing channel is enough for true, even when the instance's other
        /// channels are still playing.
        /// </summary>
        public bool IsPause(int sfxInstID, SoundType type = SoundType.UnDefine)
        {
            SoundFXInstance instItem = this.FindSFXInstance(sfxInstID, type);
            if (instItem != null)
            {
                for (int j = 0; j < MaxChildUsedIDCount; j++)
                {
                    if (instItem.m_channelUsedGUID[j] == -1)
                    {
                        continue;
                    }
                    UniSoundChannel channel = this.FindChannelByUsedID(instItem.m_channelUsedGUID[j]);

                    if (channel != null)
                    {
                        if (channel.IsValid() && channel.IsPlaying() == false)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            return false;
        }

        public GESoundFXBank GetSFXBank()
        {
            return m_sfxBank;
        }

        /// <summary>
        /// id is set to -1 before the bank is consulted, so it holds -1 when there is no bank.
        /// </summary>
        public bool TryGetSFXID(string sfxName, out int id)
        {
            id = -1;
            if (m_sfxBank == null)
            {
                return false;
            }
            return m_sfxBank.TryGetSoundFXID(sfxName, out id);
        }

        public int GetSFXID(string sfxName)
        {
            if (m_sfxBank != null)
            {
                return m_sfxBank.GetSoundFXID(sfxName);
            }
            return -1;
        }

        /// <summary>
        /// Returns null for id -1, which PlayByFileName stores as m_soundFXId. Dump relies on this
        /// to fall back to the file name.
        /// </summary>
        public UniSoundFX GetFXInfo(int id)
        {
            if (m_sfxBank == null || id == -1)
            {
                return null;
            }
            return m_sfxBank.GetSoundFX(id);
        }

        /// <summary>
        /// id -1 is rejected up front, so free slots, which hold -1, never match. Type UnDefine
        /// matches any sound type.
        /// </summary>
        public SoundFXInstance FindSFXInstance(int id, SoundType type = SoundType.UnDefine)
        {
            if (id == -1)
            {
                return null;
            }
            if (type == SoundType.UnDefine)
            {
                for (int i = 0; i < MAX_SOUNDFX_INSTANCES; i++)
                {
                    if (m_sfxInstances[i].m_instId == id)
                    {
                        return m_sfxInstances[i];
                    }
                }
            }
            else
            {
                for (int i = 0; i < MAX_SOUNDFX_INSTANCES; i++)
                {
                    if (m_sfxInstances[i].m_instId == id && type == m_sfxInstances[i].m_soundType)
                    {
                        return m_sfxInstances[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null rather than an empty list when no slot is active, so callers must check for
        /// null.
        /// </summary>
        public List<SoundFXInstance> GetAllSFXInstances()
        {
            List<SoundFXInstance> result = null;
            for (int i = 0; i < m_sfxInstances.Length; i++)
            {
                SoundFXInstance instItem = m_sfxInstances[i];
                if (instItem.m_instId != -1)
                {
                    result = result ?? new List<SoundFXInstance>();
                    result.Add(instItem);
                }
            }
            return result;
        }

        /// <summary>
        /// Pauses or resumes either every valid channel (channels null) or the listed channel
        /// indices. The result compares attempts with successes. Example: 4 valid channels with 3
        /// successes give PART_OK, 0 successes give FAIL, and no valid channels give OK.
        /// </summary>
        HSndErr PauseChannel(int[] channels, bool pause)
        {
            if (!IsValid())
            {
                return HSndErr.FAIL;
            }

            int requestCount = 0;
            int retCount = 0;

            if (channels == null)
            {
                if (pause)
                {
                    for (int i = 0; i < MAX_CHANNELS; ++i)
                    {
                        if (m_channels[i].IsValid())
                        {
                            requestCount++;
                            if (m_channels[i].Pause() >= HSndErr.OK)
                            {
                                retCount++;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < MAX_CHANNELS; ++i)
                    {
                        if (m_channels[i].IsValid())
                        {
                            requestCount++;
                            if (m_channels[i].Resume() >= HSndErr.OK)
                            {
                                retCount++;
                            }
                        }
                    }
                }
            }
            else
            {
                if (pause)
                {
                    for (int i = 0; i < channels.Length; ++i)
                    {
                        if (m_channels[channels[i]].IsValid())
                        {
                            requestCount++;
                            if (m_channels[channels[i]].Pause() >= HSndErr.OK)
                            {
                                retCount++;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < channels.Length; ++i)
                    {
                        if (m_channels[channels[i]].IsValid())
                        {
                            requestCount++;
                            if (m_channels[channels[i]].Resume() >= HSndErr.OK)
                            {
                                retCount++;
                            }
                        }
                    }
                }
            }
            if (retCount != requestCount)
            {
                if (retCount <= 0)
                {
                    return HSndErr.FAIL;
                }
                return HSndErr.PART_OK;
            }
            return HSndErr.OK;
        }

        /// <summary>
        /// Starts one buffer on one channel. It tries a free channel of the buffer's source type,
        /// otherwise stops the lowest-priority channel of the same source and sound type. It then
        /// releases the channel, takes a free AudioSource, configures it and starts it. On success
        /// pNewChannel holds the channel.
        /// </summary>
        HSndErr Play(UniSoundBuffer buffer, PlayParams playParam, out UniSoundChannel pNewChannel, UniSoundChannel.SoundEventNotify_Callback eventListener)
        {
            pNewChannel = null;
            if (buffer == null)
            {
                return HSndErr.EPOINTER;
            }
            SoundSourceType type = buffer.GetSourceType();
            UniSoundChannel channel = this.FindEmptyChannel(type);
            if (channel == null)
            {
                // Stealing is limited to channels of the same sound type, so a Music sound never
                // displaces a Normal one.
                channel = this.FindLowestPriorityChannel(type, playParam.soundType);
                if (channel == null)
                {
                    return HSndErr.NO_FREE_CHANNEL;
                }
                if (channel.Stop() != HSndErr.OK)
                {
                    return HSndErr.FAIL;
                }
            }
            if (channel == null)
            {
                return HSndErr.NO_FREE_CHANNEL;
            }
            if (channel != null)
            {
                channel.Release();
            }
            // This step runs after the channel was released, so when the pool has no idle source
            // the method returns NO_FREE_CHANNEL with that channel already released.
            AudioSource source = GetFreeAudioSource();
            if (source == null)
            {
                return HSndErr.NO_FREE_CHANNEL;
            }

            source.transform.position = playParam.position;
            source.clip = buffer.GetData();
            // The source is started silent and centred; the levels from playParam reach it through
            // the channel, which gets the params and the AllChanged commit flag below.
            source.volume = 0.0f;
            source.panStereo = 0.0f;
            source.priority = 128;
            source.minDistance = playParam.range.x;
            source.maxDistance = playParam.range.y;
            // The start offset is clamped to the clip length; with no clip the upper bound is 0.
            // Example: an offset of 12 on a 10-second clip starts at 10.
            source.time = Mathf.Clamp(playParam.timeOffset, 0, source.clip ? source.clip.length : 0);

            // The new used ID is what the calling instance stores in m_channelUsedGUID.
            channel.SetChannelUsedGUID(++m_channelUseGUIDGen);
            channel.listener = eventListener;
            channel.valid = true;
            channel.channel = source;
            channel.soundBuffer = buffer;
            channel.initParams = playParam;
            channel.SetInitParams();
            channel.isPlay = true;
            channel.commitFlag = ChannelPropertyChangeFlag.AllChanged;
            // Only SoundPlayType.Loop sets the source to loop; Repeat and the zero value both
            // leave looping off at the source level.
            if (playParam.playType == 0)
            {
                source.loop = false;
            }
            else if (playParam.playType == SoundPlayType.Loop)
            {
                source.loop = true;
            }
            else if (playParam.playType == SoundPlayType.Repeat)
            {
                source.loop = false;
            }
            // 2D sounds commit at once. 3D sounds keep their commit flag; the next Update first
            // moves the source to the instance position (m_newFlag is set) and then calls
            // channel.Update.
            if (!playParam.is3D)
            {
                channel.Commit();
            }
            source.Play();
            pNewChannel = channel;
            return HSndErr.OK;
        }

        /// <summary>
        /// Valid indices run from 1 to MAX_CHANNELS - 1; index 0 returns null as well as
        /// out-of-range values.
        /// </summary>
        public UniSoundChannel GetChannel(int id)
        {
            if (id > 0 && id < MAX_CHANNELS)
            {
                return m_channels[id];
            }
            return null;
        }

        /// <summary>
        /// Linear search over all channels; -1 is rejected first because it marks empty entries in
        /// instance arrays.
        /// </summary>
        public UniSoundChannel FindChannelByUsedID(int usedID)
        {
            if (usedID == -1)
            {
                return null;
            }
            for (int i = 0; i < MAX_CHANNELS; i++)
            {
                if (m_channels[i].GetChannelUsedGUID() == usedID)
                {
                    return m_channels[i];
                }
            }
            return null;
        }

        public bool IsValid()
        {
            return m_valid;
        }

        /// <summary>
        /// Post-increment, so the value returned is the counter before the step.
        /// </summary>
        public static int GenSFXInstID()
        {
            return __idGen++;
        }

        /// <summary>
        /// Apply passes an instance's old ID here so a replayed sound keeps the ID callers already
        /// hold.
        /// </summary>
        public static int GenSFXInstID(int useInstID)
        {
            return useInstID != -1 ? useInstID : GenSFXInstID();
        }

        struct ListenerInfo
        {
            public ListenerInfo(float x, float y, float z, bool _dirty)
            {
                this.posX = x;
                this.posY = y;
                this.posZ = z;
                this.dirty = _dirty;
            }
            public float posX;
            public float posY;
            public float posZ;
            public bool dirty;
        }

        /// <summary>
        /// Stops every channel of one instance and, if at least one stop succeeded, frees the slot:
        /// tag count removed, callback detached and optionally invoked, dynamic buffer freed, ID
        /// reset to -1. The return value compares attempts with successes.
        /// </summary>
        private HSndErr StopSFXInstance(SoundFXInstance item, bool notify = true)
        {
            if (item == null)
            {
                return HSndErr.EPOINTER;
            }

            if (item.m_instId == -1)
            {
                return HSndErr.FAIL;
            }

            // A destroyed slot is already being freed by Update or an outer stop, so returning OK
            // here keeps a callback-triggered stop from freeing it twice.
            if (item.m_destroied == true)
            {
                return HSndErr.OK;
            }

            int requestCount = 0;
            int retCount = 0;

            for (int i = 0; i < MaxChildUsedIDCount; ++i)
            {
                if (item.m_channelUsedGUID[i] == -1)
                {
                    continue;
                }

                UniSoundChannel channel = FindChannelByUsedID(item.m_channelUsedGUID[i]);

                if (channel != null)
                {
                    ++requestCount;
                    if (channel.Stop() >= HSndErr.OK)
                    {
                        ++retCount;
                    }
                }
            }

            // The slot is freed as soon as one channel stopped. Example: 2 channels found with 1
            // successful stop frees the slot and returns PART_OK. If no channel is found at all,
            // the slot stays for Update to free.
            if (retCount > 0)
            {
                item.m_destroied = true;
                if (item.m_tag != 0)
                {
                    m_tagCounter.Remove(item.m_tag);
                }
                item.m_tag = 0;
                SoundFXListener callBack = item.m_callback;
                item.m_callback = null;
                if (callBack != null && notify)
                {
                    SoundFXNotifyInfo info;
                    // Unlike Update's release path, this stop marks the notification as manual.
                    info.isManualNotify = true;
                    callBack(item, SFXCallbackMsgType.Stop, info);
                }
                if (item.m_dynamicSfx != null)
                {
                    m_sfxBank.FreeMemory(item.m_dynamicSfx);
                    item.m_dynamicSfx = null;
                }
                item.m_userData = null;
                item.m_instId = -1;
                item.m_destroied = false;
            }

            if (retCount != requestCount)
            {
                if (retCount <= 0)
                {
                    return HSndErr.FAIL;
                }
                return HSndErr.PART_OK;
            }

            return HSndErr.OK;
        }

        /// <summary>
        /// Pauses every channel of the instance. The Pause callback fires only when at least one
        /// channel paused and notify is set.
        /// </summary>
        private HSndErr PauseSFXInstance(SoundFXInstance item, bool notify = true)
        {
            if (item == null)
            {
                return HSndErr.EPOINTER;
            }

            if (item.m_instId == 0)
            {
                return HSndErr.FAIL;
            }

            int requestCount = 0;
            int retCount = 0;

            for (int i = 0; i < MaxChildUsedIDCount; ++i)
            {
                if (item.m_channelUsedGUID[i] == -1)
                {
                    continue;
                }
                UniSoundChannel channel = FindChannelByUsedID(item.m_channelUsedGUID[i]);

                if (channel != null)
                {
                    ++requestCount;
                    if (channel.Pause() >= HSndErr.OK)
                    {
                        ++retCount;
                    }
                }
            }
            // The callback result is not read; it runs before the success count is compared.
            if (retCount > 0 && item.m_callback != null && notify)
            {
                SoundFXNotifyInfo info;
                info.isManualNotify = true;
                item.m_callback(item, SFXCallbackMsgType.Pause, info);
            }
            if (retCount != requestCount)
            {
                if (retCount <= 0)
                {
                    return HSndErr.FAIL;
                }
                return HSndErr.PART_OK;
            }

            return HSndErr.OK;
        }

        /// <summary>
        /// Mirror of the pause helper: resumes each channel and sends Resume under the same
        /// conditions.
        /// </summary>
        private HSndErr ResumeSFXInstance(SoundFXInstance item, bool notify = true)
        {
            if (item == null)
            {
                return HSndErr.EPOINTER;
            }

            if (item.m_instId == 0)
            {
                return HSndErr.FAIL;
            }

            int requestCount = 0;
            int retCount = 0;

            for (int i = 0; i < MaxChildUsedIDCount; ++i)
            {
                if (item.m_channelUsedGUID[i] == -1)
                {
                    continue;
                }

                UniSoundChannel channel = FindChannelByUsedID(item.m_channelUsedGUID[i]);

                if (channel != null)
                {
                    ++requestCount;
                    if (channel.Resume() >= HSndErr.OK)
                    {
                        ++retCount;
                    }
                }
            }
            if (retCount > 0 && item.m_callback != null && notify)
            {
                SoundFXNotifyInfo info;
                info.isManualNotify = true;
                item.m_callback(item, SFXCallbackMsgType.Resume, info);
            }
            if (retCount != requestCount)
            {
                if (retCount <= 0)
                {
                    return HSndErr.FAIL;
                }

                return HSndErr.PART_OK;
            }
            return HSndErr.OK;
        }

        /// <summary>
        /// Same test as the public IsPause, applied to a slot object already in hand;
        /// TerminateCallbackSFXInstance uses it to skip paused instances.
        /// </summary>
        private bool IsPause(SoundFXInstance item)
        {
            if (item != null)
            {
                for (int i = 0; i < MaxChildUsedIDCount; i++)
                {
                    if (item.m_channelUsedGUID[i] == -1)
                    {
                        continue;
                    }

                    UniSoundChannel c = FindChannelByUsedID(item.m_channelUsedGUID[i]);

                    if (c != null)
                    {
                        if (c.IsPlaying() == false && c.IsValid())
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Same channel test as the public IsPlaying overload taking an ID, applied to a slot
        /// object.
        /// </summary>
        private bool IsPlaying(SoundFXInstance item)
        {
            if (item != null)
            {
                for (int i = 0; i < MaxChildUsedIDCount; i++)
                {
                    if (item.m_channelUsedGUID[i] == -1)
                    {
                        continue;
                    }

                    UniSoundChannel channel = FindChannelByUsedID(item.m_channelUsedGUID[i]);

                    if (channel != null)
                    {
                        if (channel.IsPlaying() && channel.IsValid())
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Same search as FindSFXInstance; the pause and stop entry points and Apply use it to
        /// reach slots by ID.
        /// </summary>
        private SoundFXInstance FindSFXInstanceItem(int id, SoundType type = SoundType.UnDefine)
        {
            if (id == -1)
            {
                return null;
            }
            if (type == SoundType.UnDefine)
            {
                for (int i = 0; i < MAX_SOUNDFX_INSTANCES; i++)
                {
                    if (m_sfxInstances[i].m_instId == id)
                    {
                        return m_sfxInstances[i];
                    }
                }
            }
            else
            {
                for (int i = 0; i < MAX_SOUNDFX_INSTANCES; i++)
                {
                    if (m_sfxInstances[i].m_instId == id)
                    {
                        if (type == m_sfxInstances[i].m_soundType)
                        {
                            return m_sfxInstances[i];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first channel that is not in use and has the requested source type, so MP3
        /// buffers can only get slots 0 to 2.
        /// </summary>
        UniSoundChannel FindEmptyChannel(SoundSourceType type)
        {
            for (int i = 0; i < MAX_CHANNELS; i++)
            {
                if (m_channels[i].IsValid() == false)
                {
                    if (m_channels[i].GetSourceType() == type)
                    {
                        return m_channels[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only channels of the same source type and sound type are candidates. The candidate
        /// with the smallest priority value below 255 is returned.
        /// </summary>
        UniSoundChannel FindLowestPriorityChannel(SoundSourceType type, SoundType soundType)
        {
            UniSoundChannel ret = null;
            // The search starts at 255, so a channel with priority 255 or more is never chosen.
            // Example: candidates with priorities 200, 50 and 120 give the 50 one. Ties keep the
            // earliest index because the test is strict.
            int littlestPriority = 255;
            for (int i = 0; i < MAX_CHANNELS; i++)
            {
                if (m_channels[i].IsValid())
                {
                    if (m_channels[i].GetSourceType() == type
                        && m_channels[i].initParams.soundType == soundType
                        && m_channels[i].GetPriority() < littlestPriority)
                    {
                        ret = m_channels[i];
                        littlestPriority = (int)m_channels[i].GetPriority();
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the first slot whose ID is -1, or null when all 32 are in use.
        /// </summary>
        SoundFXInstance FindEmptySFXInstance()
        {
            for (int i = 0; i < MAX_SOUNDFX_INSTANCES; i++)
            {
                if (m_sfxInstances[i].m_instId == -1)
                {
                    return m_sfxInstances[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Plays a bank effect as one instance. It takes a free slot, resolves sound type and 3D
        /// settings, starts one channel per sample (Blend) or one chosen sample (other mix types),
        /// and activates the slot only if something started. The result is OK, PART_OK or FAIL by
        /// how many channels started compared with how many were expected.
        /// </summary>
        public HSndErr Play(
            int fxid,
            out int sfxInstID,
            SoundType type = SoundType.UnDefine,
            SoundFXListener callback = null,
            bool is3d = false,
            float posX = 0.0f,
            float posY = 0.0f,
            float posZ = 0.0f,
            float maxDist = 0.0f,
            float minDist = 0.0f,
            int reUseInstID = -1,
            System.Object userData = null,
            uint tag = 0,
            float timeOffset = 0.0f)
        {
            HSndErr retCode = HSndErr.FAIL;
            sfxInstID = -1;

            // The slot is not marked as taken until a sample starts, so a failed play leaves it
            // free.
            SoundFXInstance instItem = this.FindEmptySFXInstance();
            if (instItem == null)
            {
                return HSndErr.FAIL;
            }

            // Requires a bank; an unknown effect ID returns EPOINTER with the slot untouched.
            UniSoundFX sfxInfo = m_sfxBank.GetSoundFX(fxid);
            if (sfxInfo == null)
            {
                return HSndErr.EPOINTER;
            }

            // The effect's own sound type applies unless the caller passes a type other than
            // UnDefine.
            SoundType _type = sfxInfo.soundType;
            if (type != SoundType.UnDefine)
            {
                _type = type;
            }

            instItem.m_is3D = false;
            if (is3d)
            {
                // Caller distances win when maxDist > minDist; otherwise a 3D bank effect supplies
                // its own. Otherwise the slot keeps the distances it already holds. Example: is3d
                // with 0/0 on a bank effect with max 50 and min 1 uses 50 and 1.
                if (maxDist > minDist)
                {
                    instItem.m_maxDist = maxDist;
                    instItem.m_minDist = minDist;
                }
                else if (sfxInfo.is3D)
                {
                    instItem.m_maxDist = sfxInfo.maxDist;
                    instItem.m_minDist = sfxInfo.minDist;
                }
            }

            if (is3d)
            {
                instItem.m_x = posX;
                instItem.m_y = posY;
                instItem.m_z = posZ;
                instItem.m_is3D = true;
                // A range that is empty or reversed turns the instance back into a 2D sound
                // instead of failing the play.
                if (instItem.m_maxDist <= instItem.m_minDist)
                {
                    instItem.m_is3D = false;
                    LogFile.Instance.Log("3D sound parameters are invalid! maxDist == minDist");
                }
            }

            // preset instance data
            instItem.m_instId = -1;
            instItem.m_loop = sfxInfo.IsLoop();
            // Clearing every entry keeps used IDs from a previous occupant of this slot out of the
            // new instance.
            for (int k = 0; k < MaxChildUsedIDCount; k++)
            {
                instItem.m_channelUsedGUID[k] = -1;
            }
            
            int idx = 0;
            int retCheck = 0;

            SoundMixType mixType = sfxInfo.mixType;
            // Blend starts all samples at once, each on its own channel. Alternative, Random and
            // any other value start the single sample at nextChoose.
            switch (mixType)
            {
                case SoundMixType.Blend:
                    {
                        // idx is the number of channels expected; it is compared with retCheck at
                        // the end.
                        idx = sfxInfo.sampleNum;
                        for (int i = 0; i < sfxInfo.sampleNum; ++i)
                        {
                            UniSoundFX.SampleInfo play = sfxInfo.samples[i];
                            PlayParams pp = new PlayParams();
                            pp.volume = play.volume;
                            pp.playType = play.playType;
                            pp.pan = play.pan;
                            pp.repeatTimes = play.loopCount;
                            pp.priority = play.priority;
                            pp.soundType = _type;
                            pp.is3D = instItem.m_is3D;
                            pp.timeOffset = timeOffset;
                            if (pp.is3D)
                            {
                                pp.position.x = posX;
                                pp.position.y = posY;
                                pp.position.z = posZ;
                                pp.range.x = instItem.m_minDist;
                                pp.range.y = instItem.m_maxDist;
                            }
                            pp.immutable = IsPlayCurrentSoundImmutable() ? 1 : 0;

                            // In Blend the instance loops if the effect loops or any sample uses
                            // Loop.
                            instItem.m_loop = instItem.m_loop || (play.playType == SoundPlayType.Loop);

                            UniSoundChannel newChannel = null;
                            retCode = this.Play(play.buffer, pp, out newChannel, null);

                            // retCheck advances only on success, so the used IDs are packed at the
                            // front of the array in sample order, with no -1 gaps.
                            if (retCode >= HSndErr.OK)
                            {
                                instItem.m_channelUsedGUID[retCheck] = newChannel.GetUsedID();
                                retCheck++;
                            }
                            else
                            {
                                LogFile.Instance.LogError("play sound [{0}, sample[{1}]] failed! : {2}",
                                    sfxInfo.sfxName, i, retCode.ToString());
                            }
                        }
                        // Example: 3 samples where 2 start gives an active instance with
                        // m_channelNum 2 and a PART_OK result; 0 starts leaves the slot free and
                        // returns FAIL.
                        if (retCheck > 0)
                        {
                            instItem.m_instId = GenSFXInstID(reUseInstID);
                            instItem.m_soundFXId = fxid;
                            instItem.m_channelNum = retCheck;
                            instItem.m_newFlag = true;
                            instItem.m_userData = userData;
                            instItem.m_callback = callback;
                            instItem.m_soundType = _type;
                            instItem.m_tag = tag;
                            instItem.m_timeOffset = timeOffset;
                            if (instItem.m_tag != 0)
                            {
                                // Each activated instance adds one to its tag's count; freeing it
                                // removes one.
                                m_tagCounter.Add(instItem.m_tag);
                            }

                            if (instItem.m_callback != null)
                            {
                                SoundFXNotifyInfo info;
                                info.isManualNotify = true;
                                instItem.m_callback(instItem, SFXCallbackMsgType.Start, info);
                            }
                        }
                    }
                    break;
                case SoundMixType.Alternative:
                case SoundMixType.Random:
                default:
                    {
                        idx = 1;
                        // The current choice is read before GenNextSampleRandom advances it, so
                        // the next play uses the newly generated index.
                        UniSoundFX.SampleInfo play = sfxInfo.samples[sfxInfo.nextChoose];
                        sfxInfo.GenNextSampleRandom();
                        {
                            PlayParams pp = new PlayParams();
                            pp.volume = play.volume;
                            pp.playType = play.playType;
                            pp.pan = play.pan;
                            pp.repeatTimes = play.loopCount;
                            pp.priority = play.priority;
                            pp.soundType = _type;
                            pp.is3D = instItem.m_is3D;
                            pp.timeOffset = timeOffset;
                            if (pp.is3D)
                            {
                                pp.position = new Vector3(posX, posY, posZ);
                                pp.range = new Vector2(instItem.m_minDist, instItem.m_maxDist);
                            }
                            pp.immutable = IsPlayCurrentSoundImmutable() ? 1 : 0;

                            UniSoundChannel newChannel = null;
                            retCode = this.Play(play.buffer, pp, out newChannel, null);

                            if (retCode >= HSndErr.OK)
                            {
                                instItem.m_instId = GenSFXInstID(reUseInstID);
                                instItem.m_soundFXId = fxid;
                                instItem.m_channelUsedGUID[retCheck] = newChannel.GetUsedID();
                                instItem.m_userData = userData;
                                // Here m_loop reflects only the chosen sample and replaces the
                                // value taken from the effect earlier.
                                instItem.m_loop = play.playType == SoundPlayType.Loop;
                                instItem.m_callback = callback;
                                instItem.m_soundType = _type;
                                instItem.m_channelNum = ++retCheck;
                                instItem.m_newFlag = true;
                                instItem.m_tag = tag;
                                instItem.m_timeOffset = timeOffset;
                                if (instItem.m_tag != 0)
                                {
                                    m_tagCounter.Add(instItem.m_tag);
                                }

                                if (instItem.m_callback != null)
                                {
                                    SoundFXNotifyInfo info;
                                    info.isManualNotify = true;
                                    instItem.m_callback(instItem, SFXCallbackMsgType.Start, info);
                                }
                            }
                        }
                    }
                    break;
            }
            if (retCode >= HSndErr.OK)
            {
                sfxInstID = instItem.m_instId;
            }

            // Example: a Random effect expects 1 channel, so a failed start gives FAIL and a
            // started one gives OK.
            if (retCheck != idx)
            {
                if (retCheck <= 0)
                {
                    return HSndErr.FAIL;
                }
                else
                {
                    return HSndErr.PART_OK;
                }
            }
            return HSndErr.OK;
        }

        /// <summary>
        /// Plays a sound file as its own instance. The buffer loaded from the bank belongs to the
        /// instance and is freed when the instance ends, or here on failure. It has no bank effect,
        /// so m_soundFXId is -1 and the file name and params are kept for Apply to pass to a user
        /// play function.
        /// </summary>
        public HSndErr PlayByFileName(
            string fileName,
            out int sfxInstID,
            PlayParams playParams,
            SoundFXListener callback = null,
            bool is3d = false,
            float posX = 0.0f,
            float posY = 0.0f,
            float posZ = 0.0f,
            float maxDist = 0.0f,
            float minDist = 0.0f,
            int reUseInstID = -1,
            System.Object userData = null,
            uint tag = 0,
            float timeOffset = 0.0f)
        {
            HSndErr retCode = HSndErr.FAIL;
            sfxInstID = -1;

            // A null or empty file name fails before a slot or bank is touched.
            if(string.IsNullOrEmpty(fileName))
            {
                return HSndErr.FAIL;
            }
            
            var instItem = this.FindEmptySFXInstance();
            if (instItem == null)
            {
                return HSndErr.FAIL;
            }

            var soundBuffer = m_sfxBank.LoadSound(fileName, false);

            if (soundBuffer == null)
            {
                LogFile.Instance.LogError("[UniSoundSystemCore] loadSound failed!\n");
                return HSndErr.FAIL;
            }

            instItem.m_is3D = false;
            if (is3d)
            {
                // Without valid caller distances there is no bank fallback here, so the slot's
                // earlier distances decide the range check.
                if (maxDist > minDist)
                {
                    instItem.m_maxDist = maxDist;
                    instItem.m_minDist = minDist;
                }

                instItem.m_x = posX;
                instItem.m_y = posY;
                instItem.m_z = posZ;
                instItem.m_is3D = true;
                if (instItem.m_maxDist <= instItem.m_minDist)
                {
                    instItem.m_is3D = false;
                    LogFile.Instance.LogError("3D sound parameters are invalid! maxDist == minDist");
                }
            }

            instItem.m_instId = -1;
            instItem.m_loop = false;
            for (int k = 0; k < MaxChildUsedIDCount; k++)
            {
                instItem.m_channelUsedGUID[k] = -1;
            }

            int idx = 0;
            int retCheck = 0;

            idx = 1;
            {
                UniSoundChannel newChannel = null;

                // The sound is immutable if either the global flag or the caller's params ask for
                // it.
                playParams.immutable = IsPlayCurrentSoundImmutable() || (playParams.immutable != 0) ? 1 : 0;


                // Placement follows playParams.is3D rather than the is3d argument. m_is3D is
                // overwritten from playParams below, so is3d only decides the distances and the
                // logged check.
                if (playParams.is3D)
                {
                    playParams.position = new Vector3(posX, posY, posZ);
                    playParams.range = new Vector2(instItem.m_minDist, instItem.m_maxDist);
                }

                retCode = this.Play(soundBuffer, playParams, out newChannel, null);

                // Success here means exactly OK, whereas Play accepts any code at or above OK.
                if (retCode == HSndErr.OK)
                {
                    instItem.m_instId = GenSFXInstID(reUseInstID);
                    instItem.m_channelUsedGUID[retCheck] = newChannel.GetUsedID();
                    instItem.m_loop = playParams.playType == SoundPlayType.Loop;
                    instItem.m_userData = userData;
                    instItem.m_soundType = playParams.soundType;
                    instItem.m_channelNum = ++retCheck;
                    instItem.m_newFlag = true;
                    instItem.m_is3D = playParams.is3D;
                    instItem.m_dynamicSfx = soundBuffer;
                    instItem.m_dynamicSfxFileName = fileName;
                    instItem.m_dynamicSfxParams = playParams;
                    instItem.m_soundFXId = -1;
                    instItem.m_timeOffset = timeOffset;
                    instItem.m_callback = callback;
                    instItem.m_tag = tag;
                    if (instItem.m_tag != 0)
                    {
                        m_tagCounter.Add(instItem.m_tag);
                    }

                    if (instItem.m_callback != null)
                    {
                        SoundFXNotifyInfo info;
                        info.isManualNotify = true;
                        instItem.m_callback(instItem, SFXCallbackMsgType.Start, info);
                    }
                }
                else
                {
                    // The buffer was loaded for this call only, so it is returned to the bank when
                    // the start fails.
                    this.m_sfxBank.FreeMemory(soundBuffer);
                    LogFile.Instance.LogError("play sound [{0}, sample[{1}]] failed! : {2}",
                        fileName, 0, retCode.ToString());
                }
            }

            if (retCode == HSndErr.OK)
            {
                sfxInstID = instItem.m_instId;
            }

            if (retCheck != idx)
            {
                if (retCheck <= 0)
                {
                    return HSndErr.FAIL;
                }
                else
                {
                    return HSndErr.PART_OK;
                }
            }
            return HSndErr.OK;
        }

        /// <summary>
        /// The new block has its arrays allocated, but the instance and fader entries are null
        /// until Capture fills them.
        /// </summary>
        public UniSoundSystemCore.SystemStateBlock AllocStateBlock()
        {
            return new SystemStateBlock();
        }

        /// <summary>
        /// Copies the selected volume faders, clones of active instances of the selected types
        /// (into the same slot index), and channel states of matching channels. The user capture
        /// delegate is not called here. The result is OK, or PART_OK when some channel's GetState
        /// did not return OK.
        /// </summary>
        public HSndErr Capture(
            UniSoundSystemCore.SystemStateBlock state,
            SystemStateType mask = SystemStateType.All,
            UserCaptureSndStateBlockProcFunc userCaptureFunc = null)
        {
            state.mask = mask;
            // Volume must be set together with a type bit; a fader is cloned only for the types
            // whose bits are set.
            if ((mask & SystemStateType.Volume) != 0)
            {
                if ((mask & SystemStateType.SFX_Normal) != 0)
                {
                    state.volumeConfig[(int)SoundType.Normal] = m_volumeConfig[(int)SoundType.Normal].Clone();
                }

                if ((mask & SystemStateType.SFX_Music) != 0)
                {
                    state.volumeConfig[(int)SoundType.Music] = m_volumeConfig[(int)SoundType.Music].Clone();
                }

                if ((mask & SystemStateType.SFX_Speech) != 0)
                {
                    state.volumeConfig[(int)SoundType.Speech] = m_volumeConfig[(int)SoundType.Speech].Clone();
                }                
                
                if ((mask & SystemStateType.SFX_Ambient) != 0)
                {
                    state.volumeConfig[(int)SoundType.Ambient] = m_volumeConfig[(int)SoundType.Ambient].Clone();
                }
            }

            // A clone goes into entry i only when its type's bit is set, so Apply finds instances
            // at the slot index they had.
            for (int i = 0; i < MAX_SOUNDFX_INSTANCES; ++i)
            {
                if (m_sfxInstances[i].m_instId != -1)
                {
                    switch (m_sfxInstances[i].m_soundType)
                    {
                        case SoundType.Normal:
                            {
                                if ((mask & SystemStateType.SFX_Normal) != 0)
                                {
                                    state.sfxInstances[i] = m_sfxInstances[i].Clone();
                                }
                            }
                            break;
                        case SoundType.Music:
                            {
                                if ((mask & SystemStateType.SFX_Music) != 0)
                                {
                                    state.sfxInstances[i] = m_sfxInstances[i].Clone();
                                }
                            }
                            break;
                        case SoundType.Speech:
                            {
                                if ((mask & SystemStateType.SFX_Speech) != 0)
                                {
                                    state.sfxInstances[i] = m_sfxInstances[i].Clone();
                                }

                            }
                            break;
                        case SoundType.Ambient:
                            {
                                if ((mask & SystemStateType.SFX_Ambient) != 0)
                                {
                                    state.sfxInstances[i] = m_sfxInstances[i].Clone();
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    // With the Callback bit set, the clones lose their callbacks, so an instance
                    // replayed by Apply starts without one.
                    if ((mask & SystemStateType.Callback) != 0)
                    {
                        if (state.sfxInstances[i] != null)
                        {
                            state.sfxInstances[i].m_callback = null;
                        }
                    }
                }
            }

            int validChannels = 0;
            int retCount = 0;

            for (int i = 0; i < MAX_CHANNELS; i++)
            {
                // -1 marks entries for channels not captured; Apply's replay search and the Dump
                // output read channelIndex and channelUsedGUID from these states.
                state.channelStates[i].channelIndex = -1;

                if (m_channels[i].valid == false)
                {
                    continue;
                }

                // Channels whose sound type is not one of the four named types are never captured.
                switch (m_channels[i].initParams.soundType)
                {
                    case SoundType.Normal:
                        if ((mask & SystemStateType.SFX_Normal) == 0)
                        {
                            continue;
                        }
                        break;
                    case SoundType.Music:
                        if ((mask & SystemStateType.SFX_Music) == 0)
                        {
                            continue;
                        }
                        break;
                    case SoundType.Speech:
                        if ((mask & SystemStateType.SFX_Speech) == 0)
                        {
                            continue;
                        }
                        break;
                    case SoundType.Ambient:
                        if ((mask & SystemStateType.SFX_Ambient) == 0)
                        {
                            continue;
                        }
                        break;
                    default:
                        continue;
                }

                ++validChannels;

                // The state is written at the channel's own index, which Apply later reads back
                // through channel.channelIndex.
                if (m_channels[i].GetState(out state.channelStates[i]) == HSndErr.OK)
                {
                    ++retCount;
                }

            }

            // With no qualifying channels the capture still counts as OK. Example: 3 qualifying
            // channels with 2 successful reads give PART_OK.
            if (validChannels <= 0)
            {
                return HSndErr.OK;
            }

            if (validChannels != retCount)
            {
                return HSndErr.PART_OK;
            }
            return HSndErr.OK;
        }

        /// <summary>
        /// Restores a captured block in order: user callback, volume faders, stopping live
        /// instances absent from the block, and then, per block instance, either pushing channel
        /// states into still-valid channels or replaying the sound and pushing the saved states.
        /// The result is OK or the last replay's result.
        /// </summary>
        public HSndErr Apply(UniSoundSystemCore.SystemStateBlock stateBlock,
            SndPlayFunc userPlayFunc = null,
            UserApplySndStateBlockProcFunc userApplyFunc = null)
        {
            HSndErr retCode = HSndErr.OK;

            if (userApplyFunc != null)
            {
                userApplyFunc(stateBlock.userBuffer, stateBlock.userBufferSizeInByte);
            }

            // Faders are restored only for types whose bits are in the block's mask; other types
            // keep their current fade.
            if ((stateBlock.mask & SystemStateType.Volume) != 0)
            {
                if ((stateBlock.mask & SystemStateType.SFX_Normal) != 0)
                {
                    // The block's fader objects are copied, not shared, so later volume changes
                    // leave the block as captured.
                    m_volumeConfig[(int)SoundType.Normal] = stateBlock.volumeConfig[(int)SoundType.Normal].Clone();
                }

                if ((stateBlock.mask & SystemStateType.SFX_Music) != 0)
                {
                    m_volumeConfig[(int)SoundType.Music] = stateBlock.volumeConfig[(int)SoundType.Music].Clone();
                }

                if ((stateBlock.mask & SystemStateType.SFX_Speech) != 0)
                {
                    m_volumeConfig[(int)SoundType.Speech] = stateBlock.volumeConfig[(int)SoundType.Speech].Clone();
                }

                if ((stateBlock.mask & SystemStateType.SFX_Ambient) != 0)
                {
                    m_volumeConfig[(int)SoundType.Ambient] = stateBlock.volumeConfig[(int)SoundType.Ambient].Clone();
                }
            }

            // Live instances of a masked type whose ID is not found in the block are stopped. A
            // failed stop is logged and ends Apply at that point.
            for (int i = 0; i < MAX_SOUNDFX_INSTANCES; ++i)
            {
                SoundFXInstance instItem = m_sfxInstances[i];
                if (instItem.m_instId != -1)
                {
                    switch (instItem.m_soundType)
                    {
                        case SoundType.Normal:
                            {
                                if ((stateBlock.mask & SystemStateType.SFX_Normal) == 0)
                                {
                                    continue;
                                }
                            }
                            break;
                        case SoundType.Music:
                            {
                                if ((stateBlock.mask & SystemStateType.SFX_Music) == 0)
                                {
                                    continue;
                                }
                            }
                            break;
                        case SoundType.Speech:
                            {
                                if ((stateBlock.mask & SystemStateType.SFX_Speech) == 0)
                                {
                                    continue;
                                }
                            }
                            break;
                        case SoundType.Ambient:
                            {
                                if ((stateBlock.mask & SystemStateType.SFX_Ambient) == 0)
                                {
                                    continue;
                                }
                            }
                            break;
                        default:
                            {
                                continue;
                            }
                    }

                    // find a new instance
                    int j = 0;
                    for (; j < MAX_SOUNDFX_INSTANCES; j++)
                    {
                        if (stateBlock.sfxInstances[j] != null && instItem.m_instId == stateBlock.sfxInstances[j].m_instId)
                        {
                            break;
                        }
                    }
                    if (j == MAX_SOUNDFX_INSTANCES)
                    {
                        // stop current instance
                        if (StopSFXInstance(instItem) != HSndErr.OK)
                        {
                            LogFile.Instance.LogError("Restore stopSFXInstance failed!");
                            return retCode;
                        }
                    }
                }
            }

            for (int i = 0; i < MAX_SOUNDFX_INSTANCES; ++i)
            {
                SoundFXInstance newInstItem = stateBlock.sfxInstances[i];

                if (newInstItem != null && newInstItem.m_instId != -1)
                {
                    // Still valid means at least one of its channels lives, so the captured states
                    // are pushed directly into those channels.
                    if (IsValid(newInstItem.m_instId))
                    {
                        // set states for each of audioes
                        for (int j = 0; j < MaxChildUsedIDCount; ++j)
                        {
                            if (newInstItem.m_channelUsedGUID[j] == -1)
                            {
                                continue;
                            }
                            UniSoundChannel channel = FindChannelByUsedID(newInstItem.m_channelUsedGUID[j]);
                            if (channel != null)
                            {
                                // Capture stored each channel's state at that channel's index, so
                                // channelIndex selects the matching entry.
                                if (channel.channelIndex >= 0)
                                {
                                    ChannelState state = stateBlock.channelStates[channel.channelIndex];
                                    channel.SetState(state);
                                }
                            }
                        }
                    }
                    else
                    {
                        // The instance ended after capture, so the captured states belonging to
                        // its used IDs are gathered, packed in the order of its used ID array, for
                        // the replayed channels.
                        ChannelState[] oldChannelState = new ChannelState[MaxChildUsedIDCount];
                        int oldInstChannelNum = 0;
                        // record all states
                        for (int j = 0; j < MaxChildUsedIDCount; ++j)
                        {
                            oldChannelState[j].channelUsedGUID = -1;
                            if (newInstItem.m_channelUsedGUID[j] == -1)
                            {
                                continue;
                            }
                            int i2 = 0;
                            for (; i2 < MAX_CHANNELS; i2++)
                            {
                                if (newInstItem.m_channelUsedGUID[j]
                                    == stateBlock.channelStates[i2].channelUsedGUID)
                                {
                                    break;
                                }
                            }
                            if (i2 != MAX_CHANNELS)
                            {
                                oldChannelState[oldInstChannelNum] = stateBlock.channelStates[i2];
                                ++oldInstChannelNum;
                            }
                        }
                        // Replay is skipped when some channel states were not captured. Example:
                        // an instance recorded with 2 channels but only 1 matching state is not
                        // replayed.
                        if (oldInstChannelNum != newInstItem.m_channelNum)
                        {
                            LogFile.Instance.LogError("oldInstChannelNum != instItem.instance.channelNum");
                            continue;
                        }
                        // replay the sound
                        int newInstId = -1;
                        // The old ID is passed as reUseInstID, so the replayed instance keeps its
                        // ID. The built-in path replays by m_soundFXId; the user function also
                        // receives the file name and params kept by PlayByFileName.
                        if (userPlayFunc == null)
                        {
                            retCode = this.Play(
                                newInstItem.m_soundFXId,
                                out newInstId,
                                newInstItem.m_soundType,
                                newInstItem.m_callback,
                                newInstItem.m_is3D,
                                newInstItem.m_x,
                                newInstItem.m_y,
                                newInstItem.m_z,
                                newInstItem.m_maxDist,
                                newInstItem.m_minDist,
                                newInstItem.m_instId,
                                newInstItem.m_userData,
                                newInstItem.m_tag,
                                newInstItem.m_timeOffset);
                        }
                        else
                        {
                            newInstId = userPlayFunc(
                                newInstItem.m_soundFXId,
                                out newInstId,
                                newInstItem.m_soundType,
                                newInstItem.m_dynamicSfxFileName,
                                newInstItem.m_dynamicSfxParams,
                                newInstItem.m_callback,
                                newInstItem.m_is3D,
                                newInstItem.m_x,
                                newInstItem.m_y,
                                newInstItem.m_z,
                                newInstItem.m_maxDist,
                                newInstItem.m_minDist,
                                newInstItem.m_instId,
                                newInstItem.m_userData,
                                newInstItem.m_tag,
                                newInstItem.m_timeOffset);
                        }
                        // A failed replay breaks out of the loop over block entries, so later
                        // entries are not restored.
                        if (newInstId == -1)
                        {
                            break;
                        }

                        // The instance is found again by its old ID, which the replay reused.
                        SoundFXInstance newInstItem2 = FindSFXInstanceItem(newInstItem.m_instId);
                        if (oldInstChannelNum != newInstItem2.m_channelNum)
                        {
                            LogFile.Instance.LogError("oldInstChannelNum != newInstItem->instance.channelNum");
                        }
                        // Saved states are paired with the new channels by position, which relies
                        // on both arrays being packed in sample order.
                        for (int j = 0; j < newInstItem2.m_channelNum && j < oldInstChannelNum; ++j)
                        {
                            if (newInstItem2.m_channelUsedGUID[j] == -1)
                            {
                                break;
                            }
                            UniSoundChannel channel = FindChannelByUsedID(newInstItem2.m_channelUsedGUID[j]);
                            if (channel != null)
                            {
                                if (channel.SetState(oldChannelState[j]) != HSndErr.OK)
                                {
                                    LogFile.Instance.LogError("Channel setState failed!");
                                }
                            }
                            else
                            {
                                LogFile.Instance.LogError("Channel not found!");
                            }
                        }
                    }
                }
            }
            return retCode;
        }

        /// <summary>
        /// Resets the given block to an empty capture: mask NONE, channel entries -1, instance
        /// entries null and default faders. It returns FAIL for a non-null block and OK for null.
        /// </summary>
        private HSndErr ApplyStateBlock(
            SystemStateBlock stateBlock,
            SndPlayFunc userPlayFunc = null,
            UserApplySndStateBlockProcFunc userApplyFunc = null)
        {
            SystemStateBlock state = stateBlock;
            if (state != null)
            {
                state.Reset();
                for (int i = 0; i < MAX_CHANNELS; i++)
                {
                    state.channelStates[i].channelIndex = -1;
                    state.channelStates[i].channelUsedGUID = -1;
                }
                for (int i = 0; i < MAX_SOUNDFX_INSTANCES; i++)
                {
                    state.sfxInstances[i] = null;
                }
                state.volumeConfig[(int)SoundType.Normal] = new SFXVolumeFader();
                state.volumeConfig[(int)SoundType.Music] = new SFXVolumeFader();
                state.volumeConfig[(int)SoundType.Speech] = new SFXVolumeFader();
                state.volumeConfig[(int)SoundType.Ambient] = new SFXVolumeFader();
                return HSndErr.FAIL;
            }
            return HSndErr.OK;
        }

        /// <summary>
        /// Affects only sounds started while the flag is set; running sounds keep the value they
        /// started with.
        /// </summary>
        public void MarkPlaySoundImmutable(bool flag = true)
        {
            m_playCurrentSoundImmutable = flag;
        }

        public bool IsPlayCurrentSoundImmutable()
        {
            return m_playCurrentSoundImmutable;
        }

        /// <summary>
        /// Sets a type's level immediately: clamps to 0 to 1, cancels any running fade, and sets
        /// base, current and target volume. Example: 1.3 becomes 1.0, and if base and current are
        /// already 1.0 nothing changes and no channel is dirtied.
        /// </summary>
        public void SetGlobalVolume(SoundType _type, float volume)
        {
            int type = (int)_type;
            volume = Mathf.Clamp(volume, 0.0f, 1.0f);
            if (m_volumeConfig[type].baseVolume != volume ||
                       m_volumeConfig[type].curVolume != volume)
            {
                m_volumeConfig[type].baseVolume = volume;

                m_volumeConfig[type].isFadingVolume = false;
                m_volumeConfig[type].curVolume = volume;
                m_volumeConfig[type].targetVolumeToFade = volume;
                for (int i = 0; i < MAX_CHANNELS; ++i)
                {
                    if (m_channels[i].IsValid())
                    {
                        m_channels[i].Dirty(ChannelPropertyChangeFlag.GlobalVolumeChangedBit);
                    }
                }
            }
        }

        /// <summary>
        /// True while a fade has been set to stop its type's instances when it finishes.
        /// </summary>
        public bool IsGlobalVolumeFaderWillFinish(SoundType type)
        {
            return m_volumeConfig[(int)type].stopWhenFinished;
        }

        /// <summary>
        /// Starts a fade from the current level. timeToFade of zero or below becomes 1. A null stop
        /// keeps the previous stopWhenFinished. targetVolume is stored as given, without the clamp
        /// SetGlobalVolume applies. Example: from 0.8 to 0.2 over 0.5 lowers curVolume on each
        /// Update until 0.2.
        /// </summary>
        public void FadeGlobalSoundVolume(SoundType _type, float targetVolume, float timeToFade, bool? stop, bool notify = true)
        {
            if (timeToFade <= 0.0f)
            {
                timeToFade = 1.0f;
            }
            int type = (int)_type;
            m_volumeConfig[type].isFadingVolume = true;
            m_volumeConfig[type].targetVolumeToFade = targetVolume;
            m_volumeConfig[type].timeVolumeToFade = timeToFade;
            m_volumeConfig[type].timeVolumeFaded = m_volumeConfig[type].timeVolumeToFade;
            m_volumeConfig[type].startVolumeToFade = m_volumeConfig[type].curVolume;
            m_volumeConfig[type].stopWhenFinished = (stop != null ? (bool)stop : m_volumeConfig[type].stopWhenFinished);
            m_volumeConfig[type].notify = notify;
        }

        /// <summary>
        /// get global volume of specified type
        /// </summary>
        public float GetGlobalVolume(SoundType type)
        {
            // baseVolume is only changed by SetGlobalVolume, so a fade in progress does not show
            // here; use GetCurrentVolume for the live level.
            return m_volumeConfig[(int)type].baseVolume;
        }

        /// <summary>
        /// get current sound volume of specifed  type
        /// </summary>
        public float GetCurrentVolume(SoundType type)
        {
            return m_volumeConfig[(int)type].curVolume;
        }

        public float GetCurrentMusicVolume()
        {
            return m_volumeConfig[(int)SoundType.Music].curVolume;
        }

        public float GetCurrentAmbientVolume()
        {
            return m_volumeConfig[(int)SoundType.Ambient].curVolume;
        }

        public float GetCurrentSpeechVolume()
        {
            return m_volumeConfig[(int)SoundType.Speech].curVolume;
        }

        public float GetCurrentSFXVolume()
        {
            return m_volumeConfig[(int)SoundType.Normal].curVolume;
        }

        public float GetDestMusicVolume()
        {
            // While fading this is the level the fade will end at; otherwise it is the current
            // level.
            return m_volumeConfig[(int)SoundType.Music].isFadingVolume ?
                     m_volumeConfig[(int)SoundType.Music].targetVolumeToFade :
                     m_volumeConfig[(int)SoundType.Music].curVolume;
        }

        public float GetDestAmbientVolume()
        {
            return m_volumeConfig[(int)SoundType.Ambient].isFadingVolume ?
                     m_volumeConfig[(int)SoundType.Ambient].targetVolumeToFade :
                     m_volumeConfig[(int)SoundType.Ambient].curVolume;
        }

        public float GetDestSpeechVolume()
        {
            return m_volumeConfig[(int)SoundType.Speech].isFadingVolume ?
                     m_volumeConfig[(int)SoundType.Speech].targetVolumeToFade :
                     m_volumeConfig[(int)SoundType.Speech].curVolume;
        }

        public float GetDestSFXVolume()
        {
            return m_volumeConfig[(int)SoundType.Normal].isFadingVolume ?
                     m_volumeConfig[(int)SoundType.Normal].targetVolumeToFade :
                     m_volumeConfig[(int)SoundType.Normal].curVolume;
        }

        /// <summary>
        /// get the master volume scale
        /// </summary>
        public float GetMasterVolumeScale()
        {
            return m_masterVolumeScale;
        }

        /// <summary>
        /// set current music volume directly
        /// </summary>
        public void SetCurrentMusicVolume(float volume)
        {
            // Writes only the live level: no channel is marked dirty, and a running fade
            // overwrites it on the next Update.
            m_volumeConfig[(int)SoundType.Music].curVolume = volume;
        }

        public void SetCurrentSFXVolume(float volume)
        {
            m_volumeConfig[(int)SoundType.Normal].curVolume = volume;
        }

        public void SetCurrentAmbientVolume(float volume)
        {
            m_volumeConfig[(int)SoundType.Ambient].curVolume = volume;
        }

        public void SetCurrentSpeechVolume(float volume)
        {
            m_volumeConfig[(int)SoundType.Speech].curVolume = volume;
        }

        /// <summary>
        /// Returns the previous scale. Channels are marked dirty only when the clamped value
        /// differs from the stored one.
        /// </summary>
        public float SetMasterVolumeScale(float scale)
        {
            scale = Mathf.Clamp01(scale);
            float prev = m_masterVolumeScale;
            if (scale != m_masterVolumeScale)
            {
                m_masterVolumeScale = scale;
                for (int i = 0; i < MAX_CHANNELS; ++i)
                {
                    if (m_channels[i].IsValid())
                    {
                        m_channels[i].Dirty(ChannelPropertyChangeFlag.VolumeChangedBit);
                    }
                }
            }
            return prev;
        }

        /// <summary>
        /// Records a new position for a 3D instance; Music instances and 2D instances are ignored.
        /// The move is applied to the sources on the next Update, which consumes m_hasSoundMoved.
        /// </summary>
        public void UpdateSoundInstancePosition(int id, float x, float y, float z)
        {
            SoundFXInstance instItem = FindSFXInstanceItem(id);

            if (instItem != null)
            {
                if (instItem.m_soundType == SoundType.Music)
                {
                    return;
                }
                if (instItem.m_is3D)
                {
                    if (instItem.m_x != x || instItem.m_y != y || instItem.m_z != z)
                    {
                        instItem.m_hasSoundMoved = true;
                        instItem.m_x = x;
                        instItem.m_y = y;
                        instItem.m_z = z;
                    }
                    else
                    {
                        instItem.m_hasSoundMoved = false;
                    }
                }
            }
        }

        /// <summary>
        /// check whether the specified type's volume is fading now
        /// </summary>
        /// <param name="type"> sound type</param>
        public bool IsFading(SoundType type)
        {
            return m_volumeConfig[(int)type].isFadingVolume;
        }

        /// <summary>
        /// True during a fade that will stop its type's instances when it ends.
        /// </summary>
        public bool IsFadeOut(SoundType type)
        {
            SFXVolumeFader volumeFader = m_volumeConfig[(int)type];
            return volumeFader.isFadingVolume && volumeFader.stopWhenFinished;
        }

        /// <summary>
        /// Counts active instances per tag. Tags below HashFrom use a fixed array and larger tags
        /// use a dictionary. Play adds a count when an instance starts, and freeing the instance
        /// removes it; the core only counts tags other than 0.
        /// </summary>
        private class TagCounter
        {
            const uint HashFrom = 32;

            /// <summary>
            /// Set by every change so ClearAll can skip the reset when nothing was recorded since
            /// the last one.
            /// </summary>
            private bool m_dirty;

            public TagCounter() { }

            public void ClearAll()
            {
                if (m_dirty == true)
                {
                    m_dirty = false;
                    for (int i = 0; i < m_arrayPart.Length; ++i)
                    {
                        m_arrayPart[i] = 0;
                    }
                    m_hashPart.Clear();
                }
            }

            /// <summary>
            /// Drops a tag's count entirely instead of decrementing it.
            /// </summary>
            public void Clear(uint tag)
            {
                if (tag < HashFrom)
                {
                    if (m_arrayPart[tag] != 0)
                    {
                        m_dirty = true;
                        m_arrayPart[tag] = 0;
                    }
                }
                else
                {
                    if (m_hashPart.ContainsKey(tag) == true)
                    {
                        m_dirty = true;
                        m_hashPart.Remove(tag);
                    }
                }
            }

            /// <summary>
            /// Unknown tags read as 0, from the zeroed array or the failed dictionary lookup.
            /// </summary>
            public uint Get(uint tag)
            {
                if (tag < HashFrom)
                {
                    return m_arrayPart[tag];
                }
                else
                {
                    uint val = 0;
                    m_hashPart.TryGetValue(tag, out val);
                    return val;
                }
            }

            /// <summary>
            /// Never goes below zero, and a dictionary entry is removed when its count reaches
            /// zero, so the dictionary holds only positive counts.
            /// </summary>
            public void Remove(uint tag)
            {
                if (tag < HashFrom)
                {
                    if (m_arrayPart[tag] > 0)
                    {
                        m_dirty = true;
                        --m_arrayPart[tag];
                    }
                }
                else
                {
                    uint val = 0;
                    if (m_hashPart.TryGetValue(tag, out val) && val > 0)
                    {
                        m_hashPart[tag] = val - 1;
                        if (val == 1)
                        {
                            m_hashPart.Remove(tag);
                        }
                    }
                }
            }

            /// <summary>
            /// Example: adding tag 40 twice stores 2 in the dictionary, while tag 5 increments
            /// array entry 5.
            /// </summary>
            public void Add(uint tag)
            {
                m_dirty = true;
                if (tag < HashFrom)
                {
                    ++m_arrayPart[tag];
                }
                else
                {
                    uint val = 0;
                    if (m_hashPart.TryGetValue(tag, out val) == false)
                    {
                        m_hashPart.Add(tag, 1);
                    }
                    else
                    {
                        m_hashPart[tag] = val + 1;
                    }
                }
            }

            uint[] m_arrayPart = new uint[HashFrom];
            Dictionary<uint, uint> m_hashPart = new Dictionary<uint, uint>();
        }

        TagCounter m_tagCounter = new TagCounter();

        /// <summary>
        /// Number of active instances started with this tag. Example: two plays tagged 40 give 2,
        /// and after one ends, 1.
        /// </summary>
        public uint GetTaggedItemCount(uint tag)
        {
            return m_tagCounter.Get(tag);
        }

        /// <summary>
        /// Logs every active slot: its bank name or file name, flags, 3D data, and per-channel
        /// state from GetState, stopping at the first empty used ID entry.
        /// </summary>
        public void Dump()
        {
            for (int i = 0; i < MAX_SOUNDFX_INSTANCES; ++i)
            {
                SoundFXInstance instItem = m_sfxInstances[i];

                if (instItem.m_instId != -1)
                {
                    UniSoundFX sfxInfo = GetFXInfo(instItem.m_soundFXId);
                    if (sfxInfo != null)
                    {
                        LogFile.Instance.Log("SFX: {0}", sfxInfo.sfxName);
                    }
                    else if (string.IsNullOrEmpty(instItem.m_dynamicSfxFileName) == false)
                    {
                        LogFile.Instance.Log("DynamicSfxFileName: {0}", instItem.m_dynamicSfxFileName);
                    }

                    LogFile.Instance.Log("soundType: {0}", instItem.m_soundType);
                    LogFile.Instance.Log("loop: {0}", instItem.m_loop);
                    LogFile.Instance.Log("is3D: {0}", instItem.m_is3D);
                    LogFile.Instance.Log("channelNum: {0}", instItem.m_channelNum);
                    if (instItem.m_is3D)
                    {
                        LogFile.Instance.Log("x : {0}\n", instItem.m_x);
                        LogFile.Instance.Log("y : {0}\n", instItem.m_y);
                        LogFile.Instance.Log("maxDist: {0}\n", instItem.m_maxDist);
                        LogFile.Instance.Log("minDist: {0}\n", instItem.m_minDist);
                    }
                    // Used IDs are packed at the front by the play methods, so the first -1 ends
                    // the list.
                    for (int j = 0; j < instItem.m_channelNum; j++)
                    {
                        if (instItem.m_channelUsedGUID[j] == -1)
                        {
                            break;
                        }
                        UniSoundChannel channel = FindChannelByUsedID(instItem.m_channelUsedGUID[j]);
                        if (channel != null)
                        {
                            ChannelState state;
                            channel.GetState(out state);
                            LogFile.Instance.Log("channelIndex: {0}", state.channelIndex);
                            LogFile.Instance.Log("volume : {0}", state.volume);
                            LogFile.Instance.Log("pan : {0}", state.pan);
                            LogFile.Instance.Log("isPause : {0}", state.isPause);
                        }
                        else
                        {
                            LogFile.Instance.Log("[warning] channel not found: {0}", instItem.m_channelUsedGUID[j]);
                        }
                    }
                    LogFile.Instance.Log("\n");
                }
            }
            LogFile.Instance.Log("UniSoundSystemCore::dump end\n\n\n\n");
        }
    }
}
