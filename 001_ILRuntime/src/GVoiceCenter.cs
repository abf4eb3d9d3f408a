/*
 * Runs a voice-chat engine as a queue of multi-step tasks: join or leave a shared listening room,
 * record a voice message and convert it to text, and download and play a recorded message. Engine
 * callbacks, raised while Update polls the engine, become EventParam records on a shared queue and
 * are also forwarded to the public events. Update starts one queued Task at a time as a coroutine.
 * Run feeds queued events to that task's EventProcesser steps until all succeed, one fails, the
 * task is flagged terminal, or its timeout passes. Public calls drop pending tasks and may flag
 * the running one to stop, with StartRecording and PlayRecord queuing a room quit ahead of their
 * own task when needed, while Restore rejoins the room afterward if listening mode is still on.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;



public class GVoiceCenter
{
    public enum ERoomType
    {
        None,
        Team,
        Nation
    }

    public enum EGEvent
    {
        JoinRoomComplete,
        QuitRoomComplete,
        MemberVoice,
        ApplyMessageKeyComplete,
        StopRecording,
        UploadReccordFileComplete,
        DownloadRecordFileComplete,
        PlayRecordFileComplete,
        SpeechToText,
        StatusUpdate
    }

    public enum ETaskType
    {
        None,
        Recording,
        Playing,
        JoinRoom,
        QuitRoom,

        End,
    }

    /// <summary>
    /// An engine callback stored as queue data. m_param1 and m_param2 hold the callback's values in
    /// order, such as room name and member id, file path and file id, or file id and recognized
    /// text, with empty strings where a callback has fewer.
    /// </summary>
    public class EventParam
    {
        public GCloudVoice.CompleteCode m_code;
        public EGEvent m_event;
        public string m_param1;
        public string m_param2;

        public EventParam(EGEvent ev, GCloudVoice.CompleteCode code, string param1, string param2)
        {
            m_code = code;
            m_event = ev;
            m_param1 = param1;
            m_param2 = param2;

        }

        /// <summary>
        /// Used for callbacks whose second value is an int member id, which is stored as its
        /// decimal text, so member 7 becomes "7".
        /// </summary>
        public EventParam(EGEvent ev, GCloudVoice.CompleteCode code, string param1, int param2)
        {
            m_code = code;
            m_event = ev;
            m_param1 = param1;
            m_param2 = param2.ToString();

        }
    }

    /// <summary>
    /// One step of a task. Run removes it once an event of type m_event is dequeued and calls
    /// m_processor with that event's code and two parameters; returning false ends the task through
    /// its terminal callback.
    /// </summary>
    public class EventProcesser
    {
        public EGEvent m_event;
        public System.Func<GCloudVoice.CompleteCode, string, string, bool> m_processor;

        public EventProcesser(EGEvent evt, Func<GCloudVoice.CompleteCode, string, string, bool> processor)
        {
            m_event = evt;
            m_processor = processor;
        }
    }

    /// <summary>
    /// Unit of work driven by Run. m_task holds the steps still waiting and m_onStart issues the
    /// first engine call and reports success. m_onFinish runs when every step succeeded and
    /// m_onTerminal on failure, stop request or timeout. m_tick receives progress text, and
    /// m_timeout is seconds of unscaled time for the whole task.
    /// </summary>
    class Task
    {
        public int m_id;
        public ETaskType m_type;
        public List<EventProcesser> m_task;
        public Func<bool> m_onStart;
        public Action m_onFinish;
        public Action<EventParam> m_onTerminal;
        public Action<string> m_tick;
        public float m_timeout;
        
        /// <summary>
        /// Set from outside by QuitRoom, JoinRoom, StartRecording, PlayRecord, StopRecording and
        /// OnApplicationPause to ask the running task to stop; Run and the step processors read it
        /// through the terminal property.
        /// </summary>
        public bool m_terminal;

        public Task(int id, ETaskType type, List<EventProcesser> task, Func<bool> onStart, Action onFinish, Action<EventParam> onTerminal, Action<string> tick, float timeout)
        {
            m_id = id;
            m_type = type;
            m_task = task;
            m_onStart = onStart;
            m_onFinish = onFinish;
            m_onTerminal = onTerminal;
            m_tick = tick;
            m_timeout = timeout;
            m_terminal = false;
        }
    }


    private static GVoiceCenter s_instance = null;
    /// <summary>
    /// Static and only incremented, so each new task gets the next id, which appears in the log
    /// lines.
    /// </summary>
    private static int s_idcounter = 0;
    private GCloudVoice.IGCloudVoice m_gvoice = null;

    /// <summary>
    /// The same name is passed to JoinNationalRoom and to both QuitRoom calls, so joining and
    /// leaving address one room.
    /// </summary>
    string m_roomName = "BCNEBkR4_1503469091039";
    /// <summary>
    /// Set true only by a finished join task and cleared on quit success or pause; JoinRoom,
    /// QuitRoom, StartRecording and PlayRecord use it to decide whether to queue room tasks.
    /// </summary>
    private bool m_isInRoom = false;
    /// <summary>
    /// Whether listening is wanted; Restore rejoins only while this is true, so a quit done for
    /// recording or playback is undone afterward.
    /// </summary>
    private bool m_isOpenFM = false;
    /// <summary>
    /// The task whose coroutine is running, or null. Update starts the next task only while this is
    /// null, and Run clears it as its final step.
    /// </summary>
    private Task m_curTask = null;
    /// <summary>
    /// Pending tasks in start order; ClearCache empties it whenever a new request replaces the
    /// queue.
    /// </summary>
    private List<Task> m_taskes = new List<Task>();
    /// <summary>
    /// Events waiting for the running task. Update clears it before starting each task, so events
    /// that arrived while idle or for an earlier task are dropped.
    /// </summary>
    private Queue<EventParam> m_event = new Queue<EventParam>();

    public event GCloudVoice.IGCloudVoice.JoinRoomCompleteEventHandler OnJoinRoomComplete;
    public event GCloudVoice.IGCloudVoice.QuitRoomCompleteEventHandler OnQuitRoomComplete;
    public event GCloudVoice.IGCloudVoice.MemberVoiceEventHandler OnMemberVoice;
    public event GCloudVoice.IGCloudVoice.ApplyMessageKeyCompleteEventHandler OnApplyMessageKeyComplete;
    public event GCloudVoice.IGCloudVoice.UploadReccordFileCompleteEventHandler OnUploadReccordFileComplete;
    public event GCloudVoice.IGCloudVoice.DownloadRecordFileCompleteEventHandler OnDownloadRecordFileComplete;
    public event GCloudVoice.IGCloudVoice.PlayRecordFilCompleteEventHandler OnPlayRecordFilComplete;
    public event GCloudVoice.IGCloudVoice.SpeechToTextEventHandler OnSpeechToText;
    public event GCloudVoice.IGCloudVoice.StatusUpdateEventHandler OnStatusUpdate;

    /// <summary>
    /// Lazy singleton: the first access creates the object and runs Init, which builds the engine
    /// and attaches the callbacks.
    /// </summary>
    public static GVoiceCenter Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new GVoiceCenter();
                s_instance.Init();
            }
            return s_instance;
        }
    }

    private string[] permissions =
   {
        "android.permission.RECORD_AUDIO"
    };

    bool isHasPermission = false;
    /// <summary>
    /// Counts permission requests made while permission is missing. The check requestCount &lt;= 2
    /// lets counts 0, 1 and 2 through, so at most three requests are made; after that
    /// StartRecording just returns false.
    /// </summary>
    int requestCount = 0;
    
    /// <summary>
    /// The null check on m_gvoice makes repeat calls do nothing until Uninit has cleared the
    /// engine. Every callback attached here is detached in Uninit with the same handler.
    /// </summary>
    public void Init()
    {
        isHasPermission = true;
       
        if (m_gvoice == null)
        {
            m_gvoice = GCloudVoice.GCloudVoice.GetEngine();
            
            // A new GUID is passed as the third argument, so that value differs from one launch to
            // another.
            m_gvoice.SetAppInfo("YOUR_GVOICE_APP_ID", "YOUR_GVOICE_APP_KEY", System.Guid.NewGuid().ToString());
            m_gvoice.SetMicVolume(150);

            m_gvoice.Init();

            // These subscriptions are the only way events reach m_event, so a handler missing here
            // would leave tasks waiting until their timeout.
            m_gvoice.OnJoinRoomCompleteEvent += JoinRoomCompleteHandler;
            m_gvoice.OnQuitRoomCompleteEvent += QuitRoomCompleteHandler;
            m_gvoice.OnMemberVoiceEvent += MemberVoiceHandler;
            m_gvoice.OnApplyMessageKeyComplete += ApplyMessageKeyCompleteHandler;
            m_gvoice.OnUploadReccordFileCompleteEvent += UploadReccordFileCompleteHandler;
            m_gvoice.OnDownloadRecordFileCompleteEvent += DownloadRecordFileCompleteHandler;
            m_gvoice.OnPlayRecordFilCompleteEvent += PlayRecordFileCompleteHandler;
            m_gvoice.OnSpeechToTextEvent += SpeechToTextHandler;
            m_gvoice.OnStatusUpdateEvent += StatusUpdateHandler;
        }
    }

    /// <summary>
    /// Stops playback, recording and the speaker, detaches every handler Init attached and drops
    /// the engine. Afterwards Update no longer polls, gvoice returns null and Init can build a new
    /// engine; s_instance itself is kept.
    /// </summary>
    public void Uninit()
    {
        if (m_gvoice != null)
        {
            m_gvoice.StopPlayFile();
            m_gvoice.StopRecording();
            m_gvoice.CloseSpeaker();


            m_gvoice.OnJoinRoomCompleteEvent -= JoinRoomCompleteHandler;
            m_gvoice.OnQuitRoomCompleteEvent -= QuitRoomCompleteHandler;
            m_gvoice.OnMemberVoiceEvent -= MemberVoiceHandler;
            m_gvoice.OnApplyMessageKeyComplete -= ApplyMessageKeyCompleteHandler;
            m_gvoice.OnUploadReccordFileCompleteEvent -= UploadReccordFileCompleteHandler;
            m_gvoice.OnDownloadRecordFileCompleteEvent -= DownloadRecordFileCompleteHandler;
            m_gvoice.OnPlayRecordFilCompleteEvent -= PlayRecordFileCompleteHandler;
            m_gvoice.OnSpeechToTextEvent -= SpeechToTextHandler;
            m_gvoice.OnStatusUpdateEvent -= StatusUpdateHandler;

            m_gvoice = null;
        }
    }

    public GCloudVoice.IGCloudVoice gvoice
    {
        get
        {
            return m_gvoice;
        }
    }

    /// <summary>
    /// Must be called repeatedly: Poll lets the engine raise its callbacks, and the task queue only
    /// advances here. The event queue is cleared just before a task starts, so that task only sees
    /// events from later polls.
    /// </summary>
    public void Update()
    {
        if (m_gvoice != null)
        {
            m_gvoice.Poll();
        }

        if (m_taskes.Count > 0 && m_curTask == null)
        {
            m_curTask = m_taskes[0];
            m_taskes.RemoveAt(0);
            m_event.Clear();
            // Run clears m_curTask when it ends, which is what lets a later Update start the
            // following task.
            Common.Root.coro.RunCoroutine(Run(m_curTask));
        }
    }

    /// <summary>
    /// Each completion handler below, except MemberVoiceHandler, logs, enqueues an EventParam and
    /// then forwards to the public event. Enqueuing comes first, so the running task still gets the
    /// event when a listener throws. Listener exceptions are caught and logged rather than
    /// propagated out of the handler.
    /// </summary>
    private void JoinRoomCompleteHandler(GCloudVoice.CompleteCode code, string roomName, int memberID)
    {
        DebugLog("JoinRoomCompleteHandler code:{0}, room:{1}, memberid:{2} ", code, roomName, memberID);
        m_event.Enqueue(new EventParam(EGEvent.JoinRoomComplete, code, roomName, memberID));
        try
        {
            if (OnJoinRoomComplete != null)
            {
                OnJoinRoomComplete(code, roomName, memberID);
            }
        }
        catch (Exception ex)
        {
            DebugLog(ex.ToString());
        }
    }

    private void QuitRoomCompleteHandler(GCloudVoice.CompleteCode code, string roomName, int memberID) 
    {
        DebugLog("QuitRoomCompleteHandler code:{0}, room:{1}, memberid:{2} ", code, roomName, memberID);
        m_event.Enqueue(new EventParam(EGEvent.QuitRoomComplete, code, roomName, memberID));
        try
        {
            if (OnQuitRoomComplete != null)
            {
                OnQuitRoomComplete(code, roomName, memberID);
            }
        }
        catch (Exception ex)
        {
            DebugLog(ex.ToString());
        }
    }

    /// <summary>
    /// Member voice reports are only forwarded and never queued, so no task step can wait on them.
    /// </summary>
    private void MemberVoiceHandler(int[] members, int count)
    {
        try
        {
            if (OnMemberVoice != null)
            {
                OnMemberVoice(members, count);
            }
        }
        catch (Exception ex)
        {
            DebugLog(ex.ToString());
        }
    }

    /// <summary>
    /// This callback carries no values besides the code, so both parameters are empty strings.
    /// </summary>
    private void ApplyMessageKeyCompleteHandler(GCloudVoice.CompleteCode code)
    {
        DebugLog("ApplyMessageKeyCompleteHandler code:{0}", code);
        m_event.Enqueue(new EventParam(EGEvent.ApplyMessageKeyComplete, code, "", ""));
        try
        {
            if (OnApplyMessageKeyComplete != null)
            {
                OnApplyMessageKeyComplete(code);
            }
        }
        catch (Exception ex)
        {
            DebugLog(ex.ToString());
        }
    }

    /// <summary>
    /// fileid becomes m_param2, so a step processor sees it as p2; the recording task passes it on
    /// to SpeechToText.
    /// </summary>
    private void UploadReccordFileCompleteHandler(GCloudVoice.CompleteCode code, string filepath, string fileid)
    {
        DebugLog("UploadReccordFileCompleteHandler code:{0}, filepath:{1}, fileid:{2} ", code, filepath, fileid);
        m_event.Enqueue(new EventParam(EGEvent.UploadReccordFileComplete, code, filepath, fileid));
        try
        {
            if (OnUploadReccordFileComplete != null)
            {
                OnUploadReccordFileComplete(code, filepath, fileid);
            }
        }
        catch (Exception ex)
        {
            DebugLog(ex.ToString());
        }
    }

    private void DownloadRecordFileCompleteHandler(GCloudVoice.CompleteCode code, string filepath, string fileid)
    {
        DebugLog("DownloadRecordFileCompleteHandler code:{0}, filepath:{1}, fileid:{2} ", code, filepath, fileid);
        m_event.Enqueue(new EventParam(EGEvent.DownloadRecordFileComplete, code, filepath, fileid));
        try
        {
            if (OnDownloadRecordFileComplete != null)
            {
                OnDownloadRecordFileComplete(code, filepath, fileid);
            }
        }
        catch (Exception ex)
        {
            DebugLog(ex.ToString());
        }
    }

    private void PlayRecordFileCompleteHandler(GCloudVoice.CompleteCode code, string filepath)
    {
        DebugLog("PlayRecordFileCompleteHandler code:{0}, filepath:{1}", code, filepath);
        m_event.Enqueue(new EventParam(EGEvent.PlayRecordFileComplete, code, filepath, ""));
        try
        {
            if (OnPlayRecordFilComplete != null)
            {
                OnPlayRecordFilComplete(code, filepath);
            }
        }
        catch (Exception ex)
        {
            DebugLog(ex.ToString());
        }
    }

    /// <summary>
    /// Queued with the file id as m_param1 and the recognized text as m_param2.
    /// </summary>
    private void SpeechToTextHandler(GCloudVoice.CompleteCode code, string fileID, string result)
    {
        DebugLog("SpeechToTextHandler code:{0}, fileid:{1}, result:{2} ", code, fileID, result);
        m_event.Enqueue(new EventParam(EGEvent.SpeechToText, code, fileID, result));
        try
        {
            if (OnSpeechToText != null)
            {
                OnSpeechToText(code, fileID, result);
            }
        }
        catch (Exception ex)
        {
            DebugLog(ex.ToString());
        }
    }

    private void StatusUpdateHandler(GCloudVoice.CompleteCode code, string roomName, int memberID)
    {
        DebugLog("StatusUpdateHandler code:{0}, roomName:{1}, memberID:{2} ", code, roomName, memberID);
        m_event.Enqueue(new EventParam(EGEvent.StatusUpdate, code, roomName, memberID));
        try
        {
            if (OnStatusUpdate != null)
            {
                OnStatusUpdate(code, roomName, memberID);
            }
        }
        catch (Exception ex)
        {
            DebugLog(ex.ToString());
        }
    }


    /// <summary>
    /// Only builds the task; it runs after PushTask queues it and Update reaches it.
    /// </summary>
    Task NewTask(ETaskType type, List<EventProcesser> task, Func<bool> onStart, Action onFinish, Action<EventParam> onTerminal, Action<string> tick, float timeout)
    {
        return new Task(s_idcounter++, type, task, onStart, onFinish, onTerminal, tick, timeout);
    }

    void PushTask(Task t)
    {
        DebugLog("Add task,{0} -> {1}", t.m_id, t.m_type);
        m_taskes.Add(t);
    }

    /// <summary>
    /// Coroutine that drives one task. It runs the start callback and, if that returns true, loops:
    /// each pass dequeues at most one event and looks for any remaining step of that event type,
    /// not just the first, so steps can complete out of order. A matching step is removed and its
    /// processor called; events matching no remaining step are discarded. The loop ends when no
    /// steps remain, a processor fails, the task is flagged terminal, or the deadline passes.
    /// </summary>
    IEnumerator<float> Run(Task t)
    {
        List<EventProcesser> task = t.m_task;
        Func<bool> start_task = t.m_onStart;
        Action onFinish = t.m_onFinish;
        Action<EventParam> onTerminal = t.m_onTerminal;
        Action<string> tick = t.m_tick;
        float timeout = t.m_timeout;

        // tick is called without a null check, so every task must supply one; each task built here
        // passes a logging lambda.
        tick(string.Format("task start. {0} ->{1}", t.m_type, t.m_id));

        bool rbl = true;
        if (start_task != null)
        {
            // With no start callback the task goes straight to waiting for events.
            rbl = start_task();
        }

        if (rbl)
        {
            // The deadline is set once for the whole task, not per step. With timeout 10 and a
            // start at unscaled time 100.0, the task gives up after 110.0 however many steps are
            // done. Unscaled time keeps it independent of the game's time scale.
            float endtime = Time.unscaledTime + timeout;
            bool terminated = false;
            while (task.Count>0)
            {
                EventParam evt = null;
                if (m_event.Count > 0)
                {
                    evt = m_event.Dequeue();
                }

                bool inTask = false;
                if (evt != null)
                {
                    // Matching is by event type against every remaining step; with two steps of
                    // different types, either may complete first.
                    EventProcesser tmp = task.Find(w => w.m_event == evt.m_event);
                    if (tmp != null)
                    {
                        task.Remove(tmp);
                        inTask = true;
                        // If onTerminal were null, a failed step would only be removed and the
                        // loop would go on with the rest.
                        if (!tmp.m_processor(evt.m_code, evt.m_param1, evt.m_param2))
                        {
                            if (onTerminal != null)
                            {
                                tick(string.Format("{3} Terminate with processor : task.Count={0}, m_event.Count={1} , task = {2}", task.Count, m_event.Count, task.Count > 0 ? task[0].m_event.ToString() : "None", t.m_id));
                                // Needed because the failed step was already removed. In a
                                // one-step quit task whose QuitRoomComplete code is not
                                // QuitRoomSucc, task.Count drops to 0, and without this flag
                                // onFinish would run after the failure.
                                terminated = true;
                                onTerminal(evt);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // The stop flag is only looked at on passes with no waiting event, so queued
                    // events are drained first. The recording and playing steps check terminal
                    // themselves, so those events fail instead of moving the task on.
                    if (m_curTask.m_terminal)
                    {
                        if(m_curTask.m_type == ETaskType.Playing)
                        {
                            // Playback is the one task type stopped in the engine here; recording
                            // is stopped by StopRecording or by the recording task's callbacks.
                            m_gvoice.StopPlayFile();
                        }
                        tick(string.Format("{3} -> {4} Terminate with user opt : task.Count={0}, m_event.Count={1} , task = {2}", task.Count, m_event.Count, task.Count > 0 ? task[0].m_event.ToString() : "None", t.m_id, m_curTask.m_type));
                        if (onTerminal != null)
                        {
                            // Passes null because this pass found no event. terminated stays
                            // false, but a step is still pending, so onFinish is skipped anyway.
                            onTerminal(evt);
                            break;
                        }
                    }
                }

                // The deadline is only checked on passes that consumed no step, so a pass that
                // handled an event never times out.
                if (!inTask)
                {
                    if (Time.unscaledTime > endtime)
                    {
                        if(task.Count <= 0)
                        {
                            break;
                        }
                        
                        tick(string.Format("{3} Terminate with timeout : task.Count={0}, m_event.Count={1} , task = {2}", task.Count, m_event.Count, task.Count > 0 ? task[0].m_event.ToString() : "None", t.m_id));
                        // onTerminal receives null here too and is called without a null check;
                        // each task built here passes one.
                        onTerminal(evt);
                        break;
                    }
                }

                // One pass per yield, so at most one queued event is handled per yield.
                yield return 0.1f;
            }

            // Completion needs every step removed and no processor failure.
            if (task.Count == 0 && !terminated && onFinish != null)
            {
                onFinish();
            }

        }
        else
        {
            // A failed start passes null since no event exists yet, and onFinish is not called.
            if (onTerminal != null)
            {
                onTerminal(null);
            }
        }



        tick(string.Format("task done.{0} ->{1}", t.m_type, t.m_id));

        // Must stay last: clearing m_curTask lets Update start the next task, and callbacks run
        // above still see this task as current.
        m_curTask = null;
    }

    public bool isInRoom
    {
        get
        {
            return m_isInRoom;
        }
    }

    public bool isOpenFM
    {
        get
        {
            return m_isOpenFM;
        }
    }

    /// <summary>
    /// True only while the running task is flagged to stop; a queued task's flag is not seen here.
    /// </summary>
    protected bool terminal
    {
        get
        {
            return m_curTask != null && m_curTask.m_terminal;
        }
    }

    /// <summary>
    /// Set when the engine reports that recording started, and cleared when the recording task
    /// finishes or is terminated.
    /// </summary>
    protected bool isRecording { get; set; }


    /// <summary>
    /// Type of the running task, or None when idle; queued tasks are not considered here, see
    /// HasTask.
    /// </summary>
    protected ETaskType runningTask
    {
        get
        {
            if (m_curTask != null)
            {
                return m_curTask.m_type;
            }
            return ETaskType.None;
        }
    }

    /// <summary>
    /// Looks only at queued tasks, not the one running.
    /// </summary>
    protected bool HasTask(ETaskType type)
    {
        return m_taskes.Exists(t => t.m_type == type);
    }

    /// <summary>
    /// Does nothing unless in the room and not already quitting. Otherwise it drops pending tasks,
    /// flags the running task to stop and queues a quit, which starts after the running task ends.
    /// </summary>
    void QuitRoom()
    {
        DebugLog("QuitRoom:runningTask : {0}, m_isOpenFM: {1}, m_isInRoom:{2}", runningTask, m_isOpenFM, m_isInRoom);
        

        if (m_isInRoom)
        {
            if (runningTask != ETaskType.QuitRoom)
            {
                ClearCache();
                if (m_curTask != null)
                {
                    m_curTask.m_terminal = true;
                }
                PushTask(QuitRoomTask());
            }
        }
        
    }

    /// <summary>
    /// One-step task. The start callback closes the speaker and asks the engine to leave
    /// m_roomName; both calls must succeed. The task then waits up to 10 seconds for
    /// QuitRoomComplete with QuitRoomSucc.
    /// </summary>
    Task QuitRoomTask()
    {
        List<EventProcesser> tasklst = new List<EventProcesser>();
        //1.QuitRoomComplete
        tasklst.Add(new EventProcesser(EGEvent.QuitRoomComplete, (code, p1, p2) =>
        {
            DebugLog("FM QuitRoomComplete:{0}, {1}, {2}", code, p1, p2);
            if (code == GCloudVoice.CompleteCode.QuitRoomSucc)
            {
                m_isInRoom = false;
                return true;
            }
            return false;
        }));



        return NewTask(ETaskType.QuitRoom, tasklst, () =>
        {
            // terminal reads this quit task's own flag, since Run only starts after Update made it
            // current; it is true only if a stop request reached it before this callback ran.
            if (Instance.terminal)
            {
                DebugLog("FM quit room failed. terminal");
                return false;
            }


            DebugLog("FM quit started");
            GCloudVoice.ErrorNo ret2 = Instance.gvoice.CloseSpeaker();
            GCloudVoice.ErrorNo ret = Instance.gvoice.QuitRoom(m_roomName, 6000);

            DebugLog("FM QuitRoom: BCNEBkR4_1503469091039 \n{0}->{1}", ret, ret2);

            return ret2 == GCloudVoice.ErrorNo.Succ && ret == GCloudVoice.ErrorNo.Succ;
        }, () =>
        {
            DebugLog("FM quit on finished");
            m_isInRoom = false;
        }, (p) =>
        {
            DebugLog("FM Terminated");
        }, (s) =>
        {
            DebugLog(s);
        }, 10);
    }

    /// <summary>
    /// Mirror of QuitRoom: does nothing while in the room or while a join is running. Otherwise it
    /// drops pending tasks, flags the running task and queues a join.
    /// </summary>
    void JoinRoom()
    {
        DebugLog("JoinRoom:runningTask : {0}, m_isOpenFM: {1}, m_isInRoom:{2}", runningTask, m_isOpenFM, m_isInRoom);
        if (!m_isInRoom)
        {
            if (runningTask != ETaskType.JoinRoom)
            {
                ClearCache();
                if (m_curTask != null)
                {
                    m_curTask.m_terminal = true;
                }
                PushTask(JoinRoomTask());
            }
        }
    }

    /// <summary>
    /// The start callback switches to RealTime mode and applies for a message key. The key's
    /// completion joins the national room as AUDIENCE, and the join completion opens the speaker.
    /// m_isInRoom becomes true only in onFinish, after both steps succeed within 10 seconds.
    /// </summary>
    Task JoinRoomTask()
    {
        List<EventProcesser> tasklst = new List<EventProcesser>();
        //1.ApplyMessageKey
        tasklst.Add(new EventProcesser(EGEvent.ApplyMessageKeyComplete, (code, p1, p2) =>
        {
            DebugLog("Apply Message Key:{0}, {1}, {2}", code, p1, p2);
            if (code == GCloudVoice.CompleteCode.MessageKeyAppliedSucc)
            {
                GCloudVoice.ErrorNo ret1 = Instance.gvoice.JoinNationalRoom(m_roomName, GCloudVoice.MemberRole.AUDIENCE, 6000);
                DebugLog("Join room :{0}", ret1);
                return ret1 == GCloudVoice.ErrorNo.Succ;
            }
            return false;
        }));
        //2.JoinRoomCompleteHandler
        tasklst.Add(new EventProcesser(EGEvent.JoinRoomComplete, (code, p1, p2) =>
        {
            DebugLog("FM JoinRoomComplete:{0}, {1}, {2}", code, p1, p2);
            if (code == GCloudVoice.CompleteCode.JoinRoomSucc)
            {
                Instance.gvoice.OpenSpeaker();
                return true;
            }
            return false;
        }));



        return NewTask(ETaskType.JoinRoom, tasklst, () =>
        {
            if (Instance.terminal)
            {
                DebugLog("FM join room failed. terminal");
                return false;
            }


            DebugLog("FM join room On started");
            GCloudVoice.ErrorNo ret = Instance.gvoice.SetMode(GCloudVoice.GCloudVoiceMode.RealTime);
            GCloudVoice.ErrorNo ret1 = Instance.gvoice.ApplyMessageKey(5000);
            DebugLog("{0}- > {1}", ret, ret1);
            return ret == GCloudVoice.ErrorNo.Succ && ret1 == GCloudVoice.ErrorNo.Succ;
        }, () =>
        {
            DebugLog("FM  join room on finished");
            m_isInRoom = true;
        }, (p) =>
        {
            DebugLog("FM Terminated");
        }, (s) =>
        {
            DebugLog(s);
        }, 10);
    }

    /// <summary>
    /// Rejoins only when listening is on and nothing is queued. Recording and playback call it
    /// while their task is still current, so the resulting JoinRoom flags that task terminal, which
    /// Run no longer reads by then. The empty-queue check makes a second call find the queued join
    /// and do nothing; playback calls Restore twice on success.
    /// </summary>
    void Restore()
    {
        DebugLog("Restore:runningTask :{0}, m_isOpenFM: {1}, m_isInRoom:{2}", runningTask, m_isOpenFM, m_isInRoom);
        if (m_isOpenFM && m_taskes.Count == 0)
        {
            JoinRoom();
        }
    }

    /// <summary>
    /// Only drops queued tasks, logging each; the running task is left to its stop flag.
    /// </summary>
    void ClearCache()
    {
        for (int i = 0, max = m_taskes.Count; i < max; i++)
        {
            Task rm = m_taskes[i];
            DebugLog("Remove task:{0} ->{1}", rm.m_type, rm.m_id);
        }
        m_taskes.Clear();
    }

    /// <summary>
    /// Records that listening is wanted, then joins; Restore later uses the flag to rejoin after
    /// recording or playback.
    /// </summary>
    public void OpenFM()
    {
        m_isOpenFM = true;
        JoinRoom();
    }

    /// <summary>
    /// Clearing the flag first keeps later Restore calls from rejoining.
    /// </summary>
    public void CloseFM()
    {
        m_isOpenFM = false;

        QuitRoom();
    }

    /// <summary>
    /// Sets the running task's stop flag to the given value whatever the task's type, so false also
    /// clears an earlier stop request. With false, a recording task keeps waiting for its upload
    /// and speech-to-text steps; with true, its next step fails and its terminal callback runs.
    /// </summary>
    public void StopRecording(bool terminate)
    {
        DebugLog("StopRecording:{0}  ", terminate);
        
        if (m_curTask != null)
        {
            m_curTask.m_terminal = terminate;
        }

        Instance.gvoice.StopRecording();
        
    }

    /// <summary>
    /// 录音
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public bool StartRecording(string path,Action onStartRecording, Action onFinishRecording)
    {

        if (!isHasPermission)
        {
            if (requestCount <= 2)
            {
                PlatformInterface.RequestPermissions(permissions);
                requestCount++;
            }
            return false;
        }
        
        DebugLog("StartRecording:runningTask : {0}, m_isOpenFM: {1}, m_isInRoom:{2}", runningTask, m_isOpenFM, m_isInRoom);

        // Only one recording at a time: a running recording makes this return false without
        // queuing anything.
        if (runningTask == ETaskType.Recording)
        {
            return false;
        }
        // Pending tasks, including any queued join, are replaced by the tasks queued below.
        ClearCache();

        //立即停止当前正在播放任务
        if (runningTask == ETaskType.Playing)
        {
            m_curTask.m_terminal = true;
        }

        //立即停止当前正在加入聊天室任务
        if (runningTask == ETaskType.JoinRoom || (m_isInRoom && runningTask != ETaskType.QuitRoom))
        {
            // Queued before the recording task, so the room is left before recording starts.
            PushTask(QuitRoomTask());
        }


        List<EventProcesser> tasklst = new List<EventProcesser>();
        //1.ApplyMessageKey
        tasklst.Add(new EventProcesser(EGEvent.ApplyMessageKeyComplete, (code,p1, p2) =>
        {
            DebugLog("Chat ApplyMessageKeyComplete:{0}, {1}, {2}", code, p1, p2);
            // Each recording step checks terminal first, so after a stop request any further event
            // ends the task through its terminal callback.
            if (Instance.terminal)
            {
                DebugLog("ApplyMessageKeyComplete_________");
                return false;
            }

            DebugLog("MessageKeyAppliedSucc______code ： {0}", code);
            if (code == GCloudVoice.CompleteCode.MessageKeyAppliedSucc)
            {
                // Recording starts only after the key is granted; the caller's onStartRecording
                // runs only when the engine call succeeds.
                GCloudVoice.ErrorNo ret = Instance.gvoice.StartRecording(path);
                DebugLog("StartRecording______ret ： {0}", ret);
                DebugLog("______path : {0}", path);
                isRecording = ret == GCloudVoice.ErrorNo.Succ;
                if (ret == GCloudVoice.ErrorNo.Succ)
                {
                    if (onStartRecording != null)
                       {
                        DebugLog("GCloud   onStartRecording 1111");
                        onStartRecording();
                       }
                }

                return ret == GCloudVoice.ErrorNo.Succ;
            }
            return false;
        }));
        //2.UploadReccordFileComplete
        tasklst.Add(new EventProcesser(EGEvent.UploadReccordFileComplete, (code, p1, p2) =>
        {
            DebugLog("Chat UploadReccordFileComplete:{0}, {1}, {2}", code, p1, p2);
            if (Instance.terminal)
            {
                DebugLog("UploadReccordFileComplete ______________");
                return false;
            }

            DebugLog("UploadReccordFileComplete______code ： {0}", code);
            if (code == GCloudVoice.CompleteCode.UploadRecordDone)
            {
                // p2 is the file id from UploadReccordFileCompleteHandler, so the uploaded file is
                // what gets converted, after switching the mode to RSTT.
                GCloudVoice.Language lan = GCloudVoice.Language.China;
                GCloudVoice.ErrorNo ret = Instance.gvoice.SetMode(GCloudVoice.GCloudVoiceMode.RSTT);
                GCloudVoice.ErrorNo ret1 = Instance.gvoice.SpeechToText(p2, lan, 6000);
                DebugLog("SpeechToText______ret1 ： {0}    ret2 ： {0}", ret, ret1);
                
                return ret1 == GCloudVoice.ErrorNo.Succ && ret == GCloudVoice.ErrorNo.Succ;
            }
            return false;
        }));
        //3.SpeechToText
        tasklst.Add(new EventProcesser(EGEvent.SpeechToText, (code, p1, p2) =>
        {
            DebugLog("Chat SpeechToText:{0}, {1}, {2}", code, p1, p2);
            if (Instance.terminal)
            {
                DebugLog("SpeechToText ______________");
                return false;
            }

            DebugLog("SpeechToText code : {0}", code);
            if (code == GCloudVoice.CompleteCode.StSucc)
            {
                // The recognized text reaches listeners through OnSpeechToText; this step only
                // confirms success.
                return true;
            }

            return false;
        }));


        // The 20-second deadline covers key, recording, upload and conversion together.
        PushTask(NewTask(ETaskType.Recording, tasklst, () =>
        {
            if (Instance.terminal)
            {
                DebugLog("Started recording failed, terminated.");
                return false;
            }

            DebugLog("Started recording....");
            GCloudVoice.ErrorNo ret = Instance.gvoice.SetMode(GCloudVoice.GCloudVoiceMode.Messages);
            GCloudVoice.ErrorNo ret1 = Instance.gvoice.ApplyMessageKey(6000);
            DebugLog("{0}- > {1}", ret, ret1);
            return ret == GCloudVoice.ErrorNo.Succ && ret1 == GCloudVoice.ErrorNo.Succ;
        }, () =>
        {
            DebugLog("Finished recording....");
            // The finish and terminal paths do the same cleanup, so the caller's onFinishRecording
            // runs either way and Restore may then queue a rejoin.
            Instance.gvoice.StopRecording();
            isRecording = false;
            if (onFinishRecording != null)
            {
                onFinishRecording();
            }
            Restore();
        }, (p) =>
        {
            DebugLog("recording Terminated");
            Instance.gvoice.StopRecording();
            isRecording = false;
            if (onFinishRecording != null)
            {
                onFinishRecording();
            }
            Restore();
        }, (s) =>
        {
            DebugLog(s);
        }, 20));

        return true;
    }

    /// <summary>
    /// 播放录音
    /// </summary>
    /// <param name="path"></param>
    /// <param name="fileid"></param>
    public void PlayRecord(string path, string fileid, bool autoplay, Action onStartPlaying, Action onFinishPlaying)
    {
        DebugLog("PlayRecord:runningTask : {0}, m_isOpenFM: {1}, m_isInRoom:{2}, isPlaying:{3}", runningTask, m_isOpenFM, m_isInRoom, (m_curTask != null && m_curTask.m_type == ETaskType.Playing));
        
        // Pending tasks are dropped. With autoplay a running playback is left to finish and the
        // new one waits behind it; otherwise the running playback is flagged to stop.
        ClearCache();
        //断开当前正在播放的录音
        if (!autoplay && runningTask == ETaskType.Playing)
        {
            m_curTask.m_terminal = true;
        }

        //断开即将加入聊天室任务，将转为退出聊天室任务
        if (runningTask == ETaskType.JoinRoom || (m_isInRoom && runningTask != ETaskType.QuitRoom))
        {
            if (!HasTask(ETaskType.QuitRoom))
            {
                PushTask(QuitRoomTask());
            }
        }


        List<EventProcesser> tasklst = new List<EventProcesser>();

        // With no local path or no file at it, the task gets a key, downloads fileid to path and
        // plays it; with an existing file the download is skipped.
        if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
        {
            //1.ApplyMessageKey
            tasklst.Add(new EventProcesser(EGEvent.ApplyMessageKeyComplete, (code, p1, p2) =>
            {
                DebugLog("Apply Message Key:{0}, {1}, {2}, terminal:{3}", code, p1, p2, Instance.terminal);

                // terminal is checked with the code, so a stop request makes this step fail.
                if (!Instance.terminal && code == GCloudVoice.CompleteCode.MessageKeyAppliedSucc)
                {
                    GCloudVoice.ErrorNo ret1 = Instance.gvoice.DownloadRecordedFile(fileid, path, 6000,false);
                    DebugLog("DownloadRecordedFile :{0}", ret1);
                    return ret1 == GCloudVoice.ErrorNo.Succ;
                }
                return false;
            }));
            //2.DownloadRecordFileComplete
            tasklst.Add(new EventProcesser(EGEvent.DownloadRecordFileComplete, (code, p1, p2) =>
            {
                DebugLog("Chat DownloadRecordFileComplete:{0}, {1}, {2}, terminal:{3}", code, p1, p2, Instance.terminal);
                if (!Instance.terminal && code == GCloudVoice.CompleteCode.DownloadRecordDone)
                {
                    // Plays from the same path the download wrote to.
                    GCloudVoice.ErrorNo ret = Instance.gvoice.PlayRecordedFile(path);
                    if (ret == GCloudVoice.ErrorNo.Succ)
                    {
                        if (onStartPlaying != null)
                        {
                            onStartPlaying();
                        }
                            
                    }
                    DebugLog("PlayRecordedFile 2:{0}", ret);
                    return ret == GCloudVoice.ErrorNo.Succ;
                }
                return false;
            }));
        }
        else
        {
            //1.ApplyMessageKey
            tasklst.Add(new EventProcesser(EGEvent.ApplyMessageKeyComplete, (code, p1, p2) =>
            {
                DebugLog("Apply Message Key:{0}, {1}, {2}, terminal:{3}", code, p1, p2, Instance.terminal);
                if (!Instance.terminal && code == GCloudVoice.CompleteCode.MessageKeyAppliedSucc)
                {
                    GCloudVoice.ErrorNo ret = Instance.gvoice.PlayRecordedFile(path);
                    if (ret == GCloudVoice.ErrorNo.Succ)
                    {
                        if (onStartPlaying != null)
                        {
                            onStartPlaying();
                        }
                    }
                        
                    DebugLog("PlayRecordedFile 1 :{0}", ret);
                    return ret == GCloudVoice.ErrorNo.Succ;
                }
                return false;
            }));
        }
        
        //3.PlayRecordFileComplete
        tasklst.Add(new EventProcesser(EGEvent.PlayRecordFileComplete, (code, p1, p2) =>
        {
            DebugLog("Chat play Complete:{0}, {1}, {2}", code, p1, p2);
            if (code == GCloudVoice.CompleteCode.PlayFileDone)
            {
                Restore();
                return true;
            }
            return false;
        }));


        // The start callback sets RSTS mode, applies for a key and closes the speaker; only the
        // mode and key results decide success.
        PushTask(NewTask(ETaskType.Playing, tasklst, () =>
        {
            if (Instance.terminal)
            {
                DebugLog("Started playing failed, terminated.");
                return false;
            }

            DebugLog("Started playing");
            GCloudVoice.ErrorNo ret = Instance.gvoice.SetMode(GCloudVoice.GCloudVoiceMode.RSTS);
            GCloudVoice.ErrorNo ret2 = Instance.gvoice.ApplyMessageKey(6000);

            Instance.gvoice.CloseSpeaker();


            DebugLog("Chat set mode to GCloudVoiceMode.Translation \n{0}- > {1}", ret, ret2);
            return ret == GCloudVoice.ErrorNo.Succ && ret2 == GCloudVoice.ErrorNo.Succ;
        }, () =>
        {
            DebugLog("Finished playing");
            if (onFinishPlaying != null)
            {
                onFinishPlaying();
            }
            Restore();
        }, (p) =>
        {
            DebugLog("Play record terminated");
            if (onFinishPlaying != null)
            {
                onFinishPlaying();
            }
            Restore();
        }, (s) =>
        {
            DebugLog(s);
        }, 20));

    }

    /// <summary>
    /// On pause the room is left directly, without a task or waiting for QuitRoomComplete, and
    /// m_isInRoom is cleared at once, after pending tasks are dropped and the running one flagged.
    /// On resume Restore rejoins if listening is still on and nothing is queued.
    /// </summary>
    public void OnApplicationPause(bool status)
    {
        DebugLog("OnApplicationPause:{0}", status);
        if (status)
        {
            ClearCache();

            if (m_curTask != null)
            {
                m_curTask.m_terminal = true;
            }
            if (m_isInRoom)
            {
                GCloudVoice.ErrorNo ret2 = Instance.gvoice.CloseSpeaker();
                GCloudVoice.ErrorNo ret = Instance.gvoice.QuitRoom(m_roomName, 6000);
                DebugLog("FM QuitRoom: BCNEBkR4_1503469091039 \n{0}->{1}", ret, ret2);
                m_isInRoom = false;
            }
        }
        else
        {
            Restore();
        }
    }

    /// <summary>
    /// 写语音系统log
    /// </summary>
    /// <param name="formate"></param>
    /// <param name="args"></param>
    public void DebugLog(string formate, params object[] args)
    {
        // Passes the format and arguments on under the GVoiceLog name.
        LogFile.Instance.Log("GVoiceLog", formate, args);
    }

    /// <summary>
    /// Static and null-checked, so it does nothing before the singleton exists or after Uninit, and
    /// it never creates the instance.
    /// </summary>
    public static void OnVolumeChanged(int musicVol)
    {
        if(s_instance != null)
        {
            if(s_instance.gvoice != null)
            {
                s_instance.gvoice.SetSpeakerVolume(musicVol);
            }
        }
    }

}
