// Stand-in for the GCloud Voice SDK's engine (IGCloudVoice, GCloudVoiceEngine, GCloudVoiceMode). There
// is no voice server and no microphone or speaker here: settings are kept, calls that need the server
// or a device answer with the SDK's error code for that, and the completion events never fire.
namespace GCloudVoice
{
    public enum GCloudVoiceMode
    {
        RealTime,
        Messages,
        RSTT,
        RSTS,
    }

    public interface IGCloudVoice
    {
        delegate void JoinRoomCompleteEventHandler(CompleteCode code, string roomName, int memberID);
        delegate void QuitRoomCompleteEventHandler(CompleteCode code, string roomName, int memberID);
        delegate void MemberVoiceEventHandler(int[] members, int count);
        delegate void ApplyMessageKeyCompleteEventHandler(CompleteCode code);
        delegate void UploadReccordFileCompleteEventHandler(CompleteCode code, string filepath, string fileid);
        delegate void DownloadRecordFileCompleteEventHandler(CompleteCode code, string filepath, string fileid);
        delegate void PlayRecordFilCompleteEventHandler(CompleteCode code, string filepath);
        delegate void SpeechToTextEventHandler(CompleteCode code, string fileID, string result);
        delegate void StatusUpdateEventHandler(CompleteCode code, string roomName, int memberID);

        event JoinRoomCompleteEventHandler OnJoinRoomCompleteEvent;
        event QuitRoomCompleteEventHandler OnQuitRoomCompleteEvent;
        event MemberVoiceEventHandler OnMemberVoiceEvent;
        event ApplyMessageKeyCompleteEventHandler OnApplyMessageKeyComplete;
        event UploadReccordFileCompleteEventHandler OnUploadReccordFileCompleteEvent;
        event DownloadRecordFileCompleteEventHandler OnDownloadRecordFileCompleteEvent;
        event PlayRecordFilCompleteEventHandler OnPlayRecordFilCompleteEvent;
        event SpeechToTextEventHandler OnSpeechToTextEvent;
        event StatusUpdateEventHandler OnStatusUpdateEvent;

        ErrorNo SetAppInfo(string appID, string appKey, string openID);
        ErrorNo Init();
        ErrorNo Poll();
        ErrorNo SetMode(GCloudVoiceMode mode);
        ErrorNo ApplyMessageKey(int msTimeout);
        ErrorNo JoinNationalRoom(string roomName, MemberRole role, int msTimeout);
        ErrorNo QuitRoom(string roomName, int msTimeout);
        ErrorNo OpenSpeaker();
        ErrorNo CloseSpeaker();
        ErrorNo SetMicVolume(int vol);
        ErrorNo SetSpeakerVolume(int vol);
        ErrorNo StartRecording(string filePath);
        ErrorNo StopRecording();
        ErrorNo DownloadRecordedFile(string fileID, string downloadFilePath, int msTimeout, bool permanent);
        ErrorNo PlayRecordedFile(string downloadFilePath);
        ErrorNo StopPlayFile();
        ErrorNo SpeechToText(string fileID, Language language, int msTimeout);
    }

    public class GCloudVoiceEngine : IGCloudVoice
    {
        public event IGCloudVoice.JoinRoomCompleteEventHandler OnJoinRoomCompleteEvent;
        public event IGCloudVoice.QuitRoomCompleteEventHandler OnQuitRoomCompleteEvent;
        public event IGCloudVoice.MemberVoiceEventHandler OnMemberVoiceEvent;
        public event IGCloudVoice.ApplyMessageKeyCompleteEventHandler OnApplyMessageKeyComplete;
        public event IGCloudVoice.UploadReccordFileCompleteEventHandler OnUploadReccordFileCompleteEvent;
        public event IGCloudVoice.DownloadRecordFileCompleteEventHandler OnDownloadRecordFileCompleteEvent;
        public event IGCloudVoice.PlayRecordFilCompleteEventHandler OnPlayRecordFilCompleteEvent;
        public event IGCloudVoice.SpeechToTextEventHandler OnSpeechToTextEvent;
        public event IGCloudVoice.StatusUpdateEventHandler OnStatusUpdateEvent;

        string m_appID;
        bool m_initialized;
        GCloudVoiceMode m_mode = GCloudVoiceMode.RealTime;
        int m_micVolume = 100;
        int m_speakerVolume = 100;

        /// <summary>
        /// The appKey and openID arguments are only checked for being empty and are then dropped in
        /// this stub, while the SDK passes all three values to its native engine.
        /// </summary>
        public ErrorNo SetAppInfo(string appID, string appKey, string openID)
        {
            if (string.IsNullOrEmpty(appID) || string.IsNullOrEmpty(appKey) || string.IsNullOrEmpty(openID))
                return ErrorNo.ParamNULL;
            m_appID = appID;
            return ErrorNo.Succ;
        }

        public ErrorNo Init()
        {
            if (m_appID == null)
                return ErrorNo.NeedSetAppInfo;
            m_initialized = true;
            return ErrorNo.Succ;
        }

        // Delivers the engine's callbacks; none ever comes, as no server answers.
        public ErrorNo Poll()
        {
            return m_initialized ? ErrorNo.Succ : ErrorNo.NeedInit;
        }

        public ErrorNo SetMode(GCloudVoiceMode mode)
        {
            if (!m_initialized)
                return ErrorNo.NeedInit;
            m_mode = mode;
            return ErrorNo.Succ;
        }

        public ErrorNo SetMicVolume(int vol)
        {
            m_micVolume = vol;
            return m_initialized ? ErrorNo.Succ : ErrorNo.NeedInit;
        }

        public ErrorNo SetSpeakerVolume(int vol)
        {
            m_speakerVolume = vol;
            return m_initialized ? ErrorNo.Succ : ErrorNo.NeedInit;
        }

        // Server calls: no voice server can be reached.
        public ErrorNo ApplyMessageKey(int msTimeout) { return ServerCall(); }
        public ErrorNo JoinNationalRoom(string roomName, MemberRole role, int msTimeout) { return ServerCall(); }
        public ErrorNo DownloadRecordedFile(string fileID, string downloadFilePath, int msTimeout, bool permanent) { return ServerCall(); }
        public ErrorNo SpeechToText(string fileID, Language language, int msTimeout) { return ServerCall(); }

        // No room was ever joined.
        public ErrorNo QuitRoom(string roomName, int msTimeout)
        {
            return m_initialized ? ErrorNo.NoRoom : ErrorNo.NeedInit;
        }

        // Device calls: there is no microphone or speaker.
        public ErrorNo StartRecording(string filePath)
        {
            return m_initialized ? ErrorNo.RecordingErr : ErrorNo.NeedInit;
        }

        public ErrorNo PlayRecordedFile(string downloadFilePath)
        {
            return m_initialized ? ErrorNo.SpeakerErr : ErrorNo.NeedInit;
        }

        public ErrorNo OpenSpeaker()
        {
            return m_initialized ? ErrorNo.SpeakerErr : ErrorNo.NeedInit;
        }

        // Stopping or closing what never started has nothing to do.
        public ErrorNo CloseSpeaker() { return m_initialized ? ErrorNo.Succ : ErrorNo.NeedInit; }
        public ErrorNo StopRecording() { return m_initialized ? ErrorNo.Succ : ErrorNo.NeedInit; }
        public ErrorNo StopPlayFile() { return m_initialized ? ErrorNo.Succ : ErrorNo.NeedInit; }

        ErrorNo ServerCall()
        {
            return m_initialized ? ErrorNo.BadServer : ErrorNo.NeedInit;
        }
    }
}
