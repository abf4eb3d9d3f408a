// Stand-in for the Unity Thread Helper plug-in's UnityThreadHelper: the main-thread dispatcher that
// any thread (finalizers included) may post to, drained by Update on the main thread.
using UnityEngine;

public class UnityThreadHelper
{
    static readonly object s_lock = new object();
    static UnityThreadHelper s_instance;

    readonly UnityThreading.Dispatcher m_dispatcher = new UnityThreading.Dispatcher();
    GameObject m_host;

    // Creates the helper if needed. With autoUpdate a hidden object drains the queue every frame;
    // without it the owner calls Instance.Update() itself.
    public static void EnsureHelper(bool autoUpdate)
    {
        UnityThreadHelper helper;
        lock (s_lock)
        {
            if (s_instance == null) s_instance = new UnityThreadHelper();
            helper = s_instance;
        }
        if (autoUpdate && helper.m_host == null)
        {
            helper.m_host = new GameObject("[UnityThreadHelper]");
            Object.DontDestroyOnLoad(helper.m_host);
            helper.m_host.AddComponent<UnityThreadHelperDriver>().helper = helper;
        }
    }

    public static UnityThreadHelper Instance
    {
        get
        {
            lock (s_lock)
            {
                if (s_instance == null) s_instance = new UnityThreadHelper();
                return s_instance;
            }
        }
    }

    // The main thread's dispatcher (safe to reach from any thread).
    public static UnityThreading.Dispatcher Dispatcher
    {
        get { return Instance.m_dispatcher; }
    }

    // Runs the actions posted so far; call on the main thread.
    public void Update()
    {
        m_dispatcher.ProcessTasks();
    }

    // Drops the helper and its queue.
    public static void Destroy()
    {
        UnityThreadHelper helper;
        lock (s_lock)
        {
            helper = s_instance;
            s_instance = null;
        }
        if (helper == null) return;
        if (helper.m_host != null) Object.Destroy(helper.m_host);
        helper.m_host = null;
        helper.m_dispatcher.Dispose();
    }
}

public class UnityThreadHelperDriver : MonoBehaviour
{
    internal UnityThreadHelper helper;

    void Update()
    {
        if (helper != null) helper.Update();
    }
}
