/*
 * Plays a UniSound entry by name when the sequencer fires the event, with the sound type from the
 * system choosing the route. Effects and speech play once, placed at m_owner's position when an
 * owner is set, though speech never uses a position. Music and ambient crossfade into their shared
 * channel and may set its global volume. The returned instance id and type are kept so stop and
 * end can fade music or ambient out or stop other sounds, and RefleshInfo sizes Duration to the
 * clip length minus the start offset.
 */
using UnityEngine;
using System;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;
using UniSound;
using PelroTo;
using UniLuax;
using JaltaVan;

namespace JaltaVanEx
{
    [USequencerEvent("UniSound/Play")]
    [USequencerFriendlyName("Play Sound")]
    public class USSoundEvent : USEventBase
    {
        [HideInInspector]
        public string m_sound = string.Empty;

        [HideInInspector]
        public Transform m_owner;

        [Range(-1, 10)]
        [Tooltip("Fade in time for Music / Ambiend, if < 0, default value will be used")]
        public float m_fadeIn = -1;

        [Range(-1, 10)]
        [Tooltip("Fade out time for Music / Ambient, if < 0, default value will be used")]
        public float m_fadeOut = -1;

        [Range(-1, 1)]
        [Tooltip("Volume for Music / Ambient, if < 0, default value will be used")]
        public float m_volume = -1;

        public float m_timeOffset = 0;

        /// <summary>
        /// -1 means no sound is held; StopEvent resets it to -1 whether or not it stopped anything.
        /// </summary>
        int m_soundInstId = -1;
        SoundType m_soundType = SoundType.UnDefine;

        public void RefleshInfo(bool force = false)
        {
            // Runs only for events with a negative Duration unless forced. For example, a 5-second
            // clip with m_timeOffset 7 clamps the offset to 4.99 and sets Duration to about 0.01,
            // while an offset of 1 gives a Duration of 4.
            if (Duration < 0.0f || force)
            {
                UniSoundFX info = GetSoundInfo();
                if (info != null)
                {
                    float length = info.GetLength();
                    m_timeOffset = Mathf.Clamp(m_timeOffset, 0.0f, length - 0.01f);
                    Duration = info.GetLength() - m_timeOffset;
                }
            }
        }

        public UniSoundFX GetSoundInfo()
        {
            UniSoundFX fx = null;
            UniSoundSystem sys = UniSoundSetup.system;
            if (sys != null)
            {
                // Returns null when there is no sound system or when the name maps to id -1.
                int sfxId = sys.GetSFXID(m_sound);
                if (sfxId != -1)
                    fx = sys.GetSFXInfo(sfxId);
            }
            return fx;
        }

        public override void FireEvent()
        {
            if (!string.IsNullOrEmpty(m_sound))
            {
                UniSoundSystem sys = UniSoundSetup.system;
                if (sys != null)
                {
                    int sfxId = sys.GetSFXID(m_sound);
                    UniSoundFX info = sys.GetSFXInfo(sfxId);
                    if (info != null)
                    {
                        m_soundType = info.soundType;

                        if (info.soundType != SoundType.Music && info.soundType != SoundType.Ambient)
                        {
                            // Speech ignores m_owner and plays without a position. Other non-music
                            // types pass the owner's current position only when an owner exists.
                            if (m_owner == null || info.soundType == SoundType.Speech)
                            {
                                m_soundInstId = sys.PlayByName(m_sound, info.soundType, null, false, 0, 0, 0, 0, 0, -1, null, 0, m_timeOffset);
                            }
                            else
                            {
                                Vector3 pos = m_owner.position;
                                m_soundInstId = sys.PlayByName(m_sound, info.soundType, null, true, pos.x, pos.y, pos.z, 0, 0, -1, null, 0, m_timeOffset);
                            }
                        }
                        else
                        {
                            if (m_volume >= 0) sys.SetGlobalVolume(info.soundType, m_volume);
                            if (info.soundType == SoundType.Music)
                            {
                                // A nonzero offset always restarts the track at that offset. At
                                // offset 0 the crossfade is skipped when the same name is already
                                // playing and not fading out, so repeated events do not restart
                                // running music or ambience. Default fade-in is 2 seconds for
                                // music and 0.5 seconds for ambient.
                                if (m_timeOffset != 0)
                                    m_soundInstId = sys.CrossFadeMusic(m_sound, m_timeOffset, m_fadeIn < 0 ? 2.0f : m_fadeIn, true);
                                else
                                {
                                    string currentPlayingName = sys.GetCurrentPlayingSFXName(sys.GetMusicHandle());
                                    if (currentPlayingName != m_sound || sys.IsMusicFadeOut())
                                        m_soundInstId = sys.CrossFadeMusic(m_sound, m_timeOffset, m_fadeIn < 0 ? 2.0f : m_fadeIn, true);
                                }
                            }
                            else if (info.soundType == SoundType.Ambient)
                            {
                                if (m_timeOffset != 0)
                                    m_soundInstId = sys.CrossFadeAmbient(m_sound, m_timeOffset, m_fadeIn < 0 ? 0.5f : m_fadeIn, true);
                                else
                                {
                                    string currentPlayingName = sys.GetCurrentPlayingSFXName(sys.GetAmbientHandle());
                                    if (currentPlayingName != m_sound || sys.IsAmbientFadeOut())
                                        m_soundInstId = sys.CrossFadeAmbient(m_sound, m_timeOffset, m_fadeIn < 0 ? 0.5f : m_fadeIn, true);
                                }
                            }
                        }
                    }
                }
            }
        }

        public override void ProcessEvent(float deltaTime)
        {
        }

        public override void StopEvent()
        {
            if (m_soundInstId != -1)
            {
                // Events without a positive Duration leave the sound playing past their end. Music
                // fades to zero over m_fadeOut (default 1 second) only when it started at a
                // positive offset. Ambient always fades (default 0.3 seconds), and other types are
                // stopped outright.
                if (Duration > 0)
                {
                    UniSoundSystem sys = UniSoundSetup.system;
                    switch (m_soundType)
                    {
                        case SoundType.Music:
                            if (m_timeOffset > 0)
                                sys.FadeMusicTo(0f, m_fadeOut < 0 ? 1f : m_fadeOut);
                            break;
                        case SoundType.Ambient:
                            sys.FadeAmbientTo(0f, m_fadeOut < 0 ? 0.3f : m_fadeOut);
                            break;
                        default:
                            sys.StopSound(m_soundInstId);
                            break;
                    }
                }
                m_soundInstId = -1;
            }
        }

        public override void EndEvent()
        {
            StopEvent();
        }
    }
}
