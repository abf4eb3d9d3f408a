using UnityEngine;

namespace UniSound
{
    //SoundSettings.cs
    public enum SoundType
    {
        UnDefine = -1,

        Normal = 0,//通用音量
        Music,     //音乐音量
        Speech,    //语言音量
        Ambient,   //环境音量

        /// <summary>
        /// Num is 4, the count of real types from Normal onward, and UnDefine (-1) is left out of
        /// it.
        /// </summary>
        Num,
    }

    // SoundChannel.cs
    public enum ChannelPropertyChangeFlag
    {
        None                = 0x0,
        /// <summary>
        /// Each change is its own bit so several can be OR-ed into commitFlag. The enum has no
        /// Flags attribute, so ToString prints combined values as a number.
        /// </summary>
        VolumeChangedBit    = 1,
        PriorityChangedBit  = 2,
        PanChangedBit       = 4,
        PlayTypeChangedBit  = 8,
        GlobalVolumeChangedBit = 0x10,
        PositionChangedBit  = 0x20,
        /// <summary>
        /// AllChanged is 255, which also sets bits that no named change uses.
        /// </summary>
        AllChanged          = 255,

    }

    // SoundFX.cs
    public enum SoundPlayType
    {
        Once = 0,       //只播放一次
        Loop = 1,       //循环播放 
        Repeat = 2,     //重复播放,直到指定播放次数
    }

    public enum SoundSourceType
    {
        UnDefine = 0,
        MP3,                //"Mp3"
        Wave,               //"Wave"
        StreamingSound,
        Unknown = UnDefine,
    }

    public enum SEMsgType
    {
        Undefine = 0,

        Completed,
        LoopEnd,
        CuePoint,
        Stop,
        Pause,
        Resume,
    }

    public enum SFXCallbackMsgType
    {
        Undefine = 0,

        Start,
        Stop,
        Pause,
        Resume,
        Error,
    }

    public struct SoundFXNotifyInfo
    {
        public bool isManualNotify;
    }

    public enum SoundMixType
    {
        Default = 0,
        /// <summary>
        /// Random equals Default (both 0), so a switch cannot hold separate cases for the two.
        /// </summary>
        Random = Default,   //随机播放
        Blend = 1,      //混合型音频,如有两个音频播放
        Alternative = 2,
    }

    /// <summary>
    /// PART_OK is 1 and OK is 0, so a success test of "result &gt;= 0" accepts both and every
    /// failure is negative.
    /// </summary>
    public enum HSndErr
    {
        /// <summary>
        /// No errors
        /// </summary>
        PART_OK = 1,

        /// <summary>
        /// No errors
        /// </summary>
        OK = 0,

        /// <summary>
        /// Error value, but no error provided (e.g. out of any specific enum range)
        /// </summary>
        FAIL = -1,

        /// <summary>
        /// Some input parameter(s) is/are wrong
        /// </summary>
        EPARAMS = -2,

        /// <summary>
        /// Memory pointer passed is invalid (null?)
        /// </summary>
        EPOINTER = -3,

        /// <summary>
        /// No free channel to allocate
        /// </summary>
        NO_FREE_CHANNEL = -4,

        /// <summary>
        /// Operation can't be done with current object state
        /// </summary>
        INVALID_CALL = -5,

        /// <summary>
        /// Memory allocation is failed
        /// </summary>
        OUT_OF_MEMORY = -6,

    }

    // SoundSystem.cs
    public enum SystemStateType
    {
        NONE = 0x0,

        /// <summary>
        /// Sound-type bits follow SoundType order: Normal 0x1, Music 0x2, Speech 0x4, Ambient 0x8.
        /// </summary>
        SFX_Normal = 1,
        SFX_Music = 0x2,
        SFX_Speech = 0x4,
        SFX_Ambient = 0x8,
        Callback = 0x10,
        Volume = 0x20,
        All = 255,
    }

    public struct ChannelState
    {
        public int channelIndex;

        public int channelUsedGUID;

        public SoundPlayType playType;
        public float volume;
        public int priority;
        public float pan;
        public bool isPause;

        public ChannelPropertyChangeFlag commitFlag;
        /// <summary>
        /// Works with repeatTimes for SoundPlayType.Repeat playback.
        /// </summary>
        public int repeatCound;
        public int repeatTimes;
        public PlayParams initParams;
    }
}
