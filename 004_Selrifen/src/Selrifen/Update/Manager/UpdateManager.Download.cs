using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Selrifen.Update.Manager
{
    /// <summary>
    /// Downloads after the update flows, all by the map file: the base resources in the background
    /// (the ones neither in the app nor stored), the current scene's resources ahead of them, and
    /// single resources on request. One worker thread fetches the queued ones; callbacks are handed
    /// back on the main thread in Update.
    /// </summary>
    public partial class UpdateManager
    {
        readonly object m_lock = new object();
        readonly List<ResEntry> m_baseList = new List<ResEntry>();
        readonly List<ResEntry> m_baseQueue = new List<ResEntry>();
        readonly List<ResEntry> m_sceneList = new List<ResEntry>();
        readonly Dictionary<ResEntry, List<KeyValuePair<Action<string, bool, object>, object>>> m_requests = new Dictionary<ResEntry, List<KeyValuePair<Action<string, bool, object>, object>>>();
        readonly List<ResEntry> m_requestQueue = new List<ResEntry>();
        readonly List<Action> m_mainThreadCallbacks = new List<Action>();
        long m_baseTotal;
        bool m_basePaused;
        bool m_scenePaused;

        Thread m_worker;
        volatile bool m_stopWorker;
        readonly AutoResetEvent m_wake = new AutoResetEvent(false);

        long m_downloadedBytes;
        long m_speedBytes;
        long m_speed;
        readonly Stopwatch m_speedClock = Stopwatch.StartNew();

        void ResetDownloads()
        {
            StopWorker();
            lock (m_lock)
            {
                m_baseList.Clear();
                m_baseQueue.Clear();
                m_sceneList.Clear();
                m_requests.Clear();
                m_requestQueue.Clear();
                m_mainThreadCallbacks.Clear();
                m_baseTotal = 0;
                m_basePaused = m_scenePaused = false;
                m_downloadedBytes = m_speedBytes = m_speed = 0;
            }
        }

        void StopWorker()
        {
            Thread worker = m_worker;
            if (worker == null) return;
            m_stopWorker = true;
            m_wake.Set();
            if (worker != Thread.CurrentThread) worker.Join(5000);
            m_worker = null;
            m_stopWorker = false;
        }

        void WakeWorker()
        {
            if (map == null) return;
            if (m_worker == null)
            {
                m_worker = new Thread(WorkerLoop) { IsBackground = true, Name = "UpdateManager downloads" };
                m_worker.Start();
            }
            m_wake.Set();
        }

        void WorkerLoop()
        {
            while (!m_stopWorker)
            {
                ResEntry next = null;
                lock (m_lock)
                {
                    // single requests first, then the current scene, then the base resources
                    next = Take(m_requestQueue, false) ?? Take(m_sceneList, m_scenePaused) ?? Take(m_baseQueue, m_basePaused);
                }
                if (next == null)
                {
                    m_wake.WaitOne(200);
                    continue;
                }
                Fetch(next);
            }
        }

        static ResEntry Take(List<ResEntry> list, bool paused)
        {
            if (paused) return null;
            foreach (ResEntry e in list)
                if (!e.available && e.state != ResEntry.Failed && e.busy == 0) return e;
            return null;
        }

        /// <summary>
        /// Fetches one resource into the store (MD5-checked), unless another thread is already
        /// at it, in which case this waits for that one. True when it is available afterwards.
        /// </summary>
        bool Fetch(ResEntry e)
        {
            if (e.available) return true;
            if (Interlocked.CompareExchange(ref e.busy, 1, 0) != 0)
            {
                while (Volatile.Read(ref e.busy) != 0 && !m_stopWorker) Thread.Sleep(2);
                return e.available;
            }
            bool ok = false;
            try
            {
                var d = new FileDownload(FileDownload.Urls(e.path, assetsCdn), StoredPath(e), e.md5);
                d.Wait(() => m_stopWorker);
                ok = d.error == FileDownload.Error.None;
                if (ok) AddDownloaded(d.received);
                else LogError(string.Format("download {0} failed: {1} {2}", e.path, d.error, d.message));
                e.state = ok ? ResEntry.Stored : ResEntry.Failed;
            }
            finally
            {
                e.busy = 0;
            }
            CallBack(e, ok);
            return ok;
        }

        void CallBack(ResEntry e, bool ok)
        {
            lock (m_lock)
            {
                List<KeyValuePair<Action<string, bool, object>, object>> list;
                if (!m_requests.TryGetValue(e, out list)) return;
                m_requests.Remove(e);
                m_requestQueue.Remove(e);
                string path = StoredPath(e);
                foreach (var kv in list)
                {
                    var cb = kv;
                    m_mainThreadCallbacks.Add(() => cb.Key(path, ok, cb.Value));
                }
            }
        }

        void RunMainThreadCallbacks()
        {
            Action[] calls;
            lock (m_lock)
            {
                if (m_mainThreadCallbacks.Count == 0) return;
                calls = m_mainThreadCallbacks.ToArray();
                m_mainThreadCallbacks.Clear();
            }
            foreach (Action call in calls)
            {
                try
                {
                    call();
                }
                catch (Exception e)
                {
                    LogError("download callback failed: " + e);
                }
            }
        }

        internal void AddDownloaded(long bytes)
        {
            lock (m_lock)
            {
                m_downloadedBytes += bytes;
                m_speedBytes += bytes;
            }
        }

        ResEntry Find(string path)
        {
            return map != null ? map.Find(path, storeRoot) : null;
        }

        #region single resources
        /// <summary>
        /// Queues one resource (path: its map path, a path in the store, or any path whose file
        /// name is its bundle id). The callback gets the stored path and the result on the main
        /// thread; a request for a resource already being fetched joins it. False when nothing was
        /// queued: the resource is unknown (callback with false) or already there (callback with
        /// true).
        /// </summary>
        public bool DownloadResource(string path, Action<string, bool, object> callback, object obj)
        {
            ResEntry e = Find(path);
            if (e == null || e.available)
            {
                string result = e != null ? StoredPath(e) : path;
                bool ok = e != null;
                if (callback != null)
                    lock (m_lock) m_mainThreadCallbacks.Add(() => callback(result, ok, obj));
                return false;
            }
            lock (m_lock)
            {
                List<KeyValuePair<Action<string, bool, object>, object>> list;
                if (!m_requests.TryGetValue(e, out list))
                {
                    m_requests[e] = list = new List<KeyValuePair<Action<string, bool, object>, object>>();
                    m_requestQueue.Add(e);
                }
                if (callback != null) list.Add(new KeyValuePair<Action<string, bool, object>, object>(callback, obj));
                if (e.state == ResEntry.Failed) e.state = ResEntry.Missing;
            }
            WakeWorker();
            return true;
        }

        /// <summary>
        /// Fetches one resource now, on the calling thread: (true, stored path) or (false, why).
        /// </summary>
        public KeyValuePair<bool, string> DownloadResourceSynEx(string path)
        {
            ResEntry e = Find(path);
            if (e == null)
                return new KeyValuePair<bool, string>(false, "not in the map: " + path);
            if (e.state == ResEntry.InApp)
                return new KeyValuePair<bool, string>(false, "the app's own copy is current: " + path);
            if (e.state == ResEntry.Failed) e.state = ResEntry.Missing;
            if (Fetch(e))
                return new KeyValuePair<bool, string>(true, StoredPath(e));
            return new KeyValuePair<bool, string>(false, "download failed: " + e.path);
        }
        #endregion

        #region base resources in the background
        /// <summary>
        /// Takes as base resources the map's resources that are neither in the app nor stored.
        /// </summary>
        public void SetBackDownloadTotalSize()
        {
            lock (m_lock)
            {
                m_baseList.Clear();
                m_baseTotal = 0;
                if (map == null) return;
                foreach (ResEntry e in map.entries)
                {
                    if (e.state == ResEntry.InApp) continue;
                    if (e.state != ResEntry.Stored && File.Exists(StoredPath(e)) && new FileInfo(StoredPath(e)).Length == e.size)
                        e.state = ResEntry.Stored;
                    if (e.state == ResEntry.Stored) continue;
                    m_baseList.Add(e);
                    m_baseTotal += e.size;
                }
            }
        }

        public long GetTotalBaseResSize()
        {
            return m_baseTotal;
        }

        /// <summary>
        /// Queues the base resources: those whose bundle ids are listed first, in the list's order,
        /// then the rest.
        /// </summary>
        public void BackDownloadTotalData(string[] order)
        {
            lock (m_lock)
            {
                m_baseQueue.Clear();
                if (order != null)
                {
                    foreach (string line in order)
                    {
                        string id = line.Trim();
                        ResEntry e = id.Length > 0 ? m_baseList.Find(x => string.Equals(x.id, id, StringComparison.OrdinalIgnoreCase)) : null;
                        if (e != null && !m_baseQueue.Contains(e)) m_baseQueue.Add(e);
                    }
                }
                foreach (ResEntry e in m_baseList)
                    if (!m_baseQueue.Contains(e)) m_baseQueue.Add(e);
            }
            WakeWorker();
        }

        /// <summary>
        /// Bytes of the base resources that are in the store now.
        /// </summary>
        public long GetTotalDownloadedSize()
        {
            long done = 0;
            lock (m_lock)
                foreach (ResEntry e in m_baseList)
                    if (e.available) done += e.size;
            return done;
        }

        /// <summary>
        /// True when every base resource was fetched or failed.
        /// </summary>
        public bool IsBaseResDownloadFinish()
        {
            lock (m_lock)
                return m_baseList.TrueForAll(e => e.available || e.state == ResEntry.Failed);
        }

        /// <summary>
        /// Bytes per second fetched over the last second or so.
        /// </summary>
        public long GetDownloadSpeed()
        {
            lock (m_lock)
            {
                double sec = m_speedClock.Elapsed.TotalSeconds;
                if (sec >= 1)
                {
                    m_speed = (long)(m_speedBytes / sec);
                    m_speedBytes = 0;
                    m_speedClock.Restart();
                }
                return m_speed;
            }
        }
        #endregion

        #region the current scene
        /// <summary>
        /// The resources of the scene about to load (bundle ids or paths), fetched ahead of the
        /// base resources; clear drops the previous scene's list, resume lets them start now.
        /// </summary>
        public void BackDownloadSceneDataByResList(List<string> resList, bool clear, bool resume)
        {
            lock (m_lock)
            {
                if (clear) m_sceneList.Clear();
                if (resList != null)
                {
                    foreach (string res in resList)
                    {
                        ResEntry e = Find(res);
                        if (e == null || m_sceneList.Contains(e)) continue;
                        if (e.state == ResEntry.Failed) e.state = ResEntry.Missing;
                        m_sceneList.Add(e);
                    }
                }
                if (resume) m_scenePaused = false;
            }
            WakeWorker();
        }

        /// <summary>
        /// Bytes of the scene's resources, and how many of them are there already.
        /// </summary>
        public void GetCurSceneTotalResSize(out long total, out long downloaded)
        {
            total = downloaded = 0;
            lock (m_lock)
            {
                foreach (ResEntry e in m_sceneList)
                {
                    total += e.size;
                    if (e.available) downloaded += e.size;
                }
            }
        }

        /// <summary>
        /// True when every resource of the scene was fetched or failed.
        /// </summary>
        public bool IsCurSceneDownloadFinish()
        {
            lock (m_lock)
                return m_sceneList.TrueForAll(e => e.available || e.state == ResEntry.Failed);
        }
        #endregion

        #region pause and resume
        public void PauseAll() { lock (m_lock) m_basePaused = m_scenePaused = true; }
        public void ResumeAll() { lock (m_lock) m_basePaused = m_scenePaused = false; WakeWorker(); }
        public void PauseBaseDownload() { lock (m_lock) m_basePaused = true; }
        public void ResumeBaseDownload() { lock (m_lock) m_basePaused = false; WakeWorker(); }
        public void PauseCurSceneDownload() { lock (m_lock) m_scenePaused = true; }
        public void ResumeCurSceneDownload() { lock (m_lock) m_scenePaused = false; WakeWorker(); }
        public bool IsPaused() { lock (m_lock) return m_basePaused && m_scenePaused; }
        public bool IsBaseResPaused() { lock (m_lock) return m_basePaused; }
        public bool IsCurScenePaused() { lock (m_lock) return m_scenePaused; }
        #endregion

        /// <summary>
        /// Deletes the files in the store that the map no longer names.
        /// </summary>
        public void DeleteAllObsoleteBundle()
        {
            if (map == null || !Directory.Exists(storeRoot)) return;
            foreach (string file in Directory.GetFiles(storeRoot, "*", SearchOption.AllDirectories))
            {
                ResEntry e = map.Find(file, storeRoot);
                if (e != null && string.Equals(Path.GetFullPath(StoredPath(e)), Path.GetFullPath(file), StringComparison.Ordinal)) continue;
                try
                {
                    File.Delete(file);
                    Log("obsolete {0} deleted", file);
                }
                catch (IOException ex)
                {
                    LogError("delete " + file + " failed: " + ex.Message);
                }
            }
        }
    }
}
