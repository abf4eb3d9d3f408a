/*
 * Numeric result and event codes for voice chat, plus member role and language choices. Each block
 * of related codes starts at an explicitly given value, and the members after it count up by one,
 * because C# gives an unvalued member the previous value plus one. Inserting or reordering a
 * member inside a block therefore shifts every later code in that block.
 */
namespace GCloudVoice
{
    /// <summary>
    /// Succ is 0, and each error block starts at its given base. For example, ParamNULL follows
    /// ParseJSON as 4097, and ModeErr ends the first block at 4109.
    /// </summary>
    public enum ErrorNo
    {
        Succ = 0,
        ParseJSON = 4096,
        ParamNULL,
        NeedSetAppInfo,
        InitErr,
        RecordingErr,
        PollBuffErr,
        ModeStateErr,
        ParamInvalid,
        OpenFileErr,
        NeedInit,
        EngineErr,
        PollMsgParseErr,
        PollMsgNo,
        ModeErr,
        /// <summary>
        /// Numbering restarts here: JoinErr is 8194 and AlreadyInTheRoom is 8200.
        /// </summary>
        RealtimeStateErr = 8193,
        JoinErr,
        QuitRoomNameErr,
        OpenMicNotAnchorErr,
        CreateRoomErr,
        NoRoom,
        QuitRoomErr,
        AlreadyInTheRoom,
        AuthKeyErr = 12289,
        PathAccessErr,
        PermissionMicErr,
        NeedAuthKey,
        UploadErr,
        HttpBusy,
        DownloadErr,
        SpeakerErr,
        TVEPlaySoundErr,
        Authing,
        Limit,
        NothingToReport,
        InternalTVEErr = 20481,
        InternalVisitErr,
        InternalUsed,
        BadServer = 24577,
        STTing = 28673,
        ChangeRole = 32769,
        ChangingRole,
        NotInRoom,
        Coordinate = 36865,
        SmallRoomName,
        CoordinateRoomNameErr,
        SaveDataDownloading = 40961,
        SaveDataIndexNotFound
    }

    public enum CompleteCode
    {
        NetErr = 4097,
        Unknown,
        InternalErr,
        BusinessNotFound,
        JoinRoomSucc = 8193,
        JoinRoomTimeout,
        JoinRoomSVRErr,
        JoinRoomUnknown,
        JoinRoomRetryFail,
        QuitRoomSucc,
        RoomOffline,
        RoleSucc,
        RoleTimeout,
        /// <summary>
        /// RoleTimeout ends the run at 8201, so no member is valued 8202 to 8207.
        /// </summary>
        RoleMaxAnchor = 8208,
        RoleNoChange,
        RoleSvrErr,
        MessageKeyAppliedSucc = 12289,
        MessageKeyAppliedTimeout,
        MessageKeyAppliedSVRErr,
        MessageKeyAppliedUnknown,
        UploadRecordDone,
        UploadRecordError,
        DownloadRecordDone,
        DownloadRecordError,
        PlayFileDone,
        STTSucc = 16385,
        STTTimeout,
        STTAPIErr,
        RSTTSucc = 20481,
        RSTTTimeout,
        RSTTAPIErr,
        RSTTRetry,
        ReportSucc = 24577,
        DataError,
        Punished,
        NotPunished,
        KeyDeleted,
        SaveDataSucc = 28673,
        RoomMemberInRoom = 32769,
        RoomMemberOutRoom,
        UploadReportInfoErr = 36865,
        UploadReportInfoTimeout,
        StSucc = 40961,
        StHttpErr,
        StServerErr,
        StInvalidJson,
        RtTranslateSucc = 49153,
        RtTranslateServerErr,
        MagicVoiceSucc = 53249,
        MagicVoiceServerErr
    }

    public enum MemberRole
    {
        ANCHOR = 1,
        AUDIENCE = 2
    }

    /// <summary>
    /// China is 0, which is also the default value of a Language field.
    /// </summary>
    public enum Language
    {
        China = 0,
        Korean = 1,
        English = 2,
        Japanese = 3
    }
}
