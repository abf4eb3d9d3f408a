/*
 * Watches a directory tree with a FileSystemWatcher and hands the full path of each created or
 * changed entry to a callback. The watcher's events arrive on other threads, so OnChanged only
 * appends paths to a locked list. LateUpdate is registered as a global update and delivers the
 * whole batch on the update thread, then empties the list. Start must succeed before anything is
 * reported. Stop drops pending paths and the callback and unregisters the update; Dispose calls
 * Stop.
 */
using System;
using System.Collections.Generic;

namespace IxriNix.ArcReactor
{
    using Common;

    /// <summary>
    /// 资源目录监控。用于在编辑器模式下，对资源目录的动态变化做出反应。
    /// </summary>
    /// <remarks>
    /// 此类用于在编辑器模式下的资源更新。当资源目录发生变化时，向外部输出变化的资源对象的路径。
    /// </remarks>
    public class AssetSystemMonitor : IDisposable
    {
        //
        // @ 构造函数 & 析构函数
        //
        ~AssetSystemMonitor()
        {
            // Runs only when Dispose has not suppressed finalization, and only turns off event
            // raising on the watcher.
            if (null != m_fileWatcher)
            {
                m_fileWatcher.EnableRaisingEvents = false;
            }
        }
        //
        // @ IDisposable 接口实现
        //
        /// <summary>
        /// 开始监测。
        /// </summary>
        /// <param name="path">要监测的资源目录</param>
        /// <param name="callback">监测到的每个改动的信息输出到该回调中</param>
        /// <returns>失败返回 false 。</returns>
        public bool Start(string path, Action<string> callback)
        {
            // Restarting stops first, which clears paths queued for the old directory and drops
            // the old callback.
            if (m_started)
            {
                Stop();
            }
            // A null path becomes empty, which Directory.Exists rejects, so Start returns false
            // and the monitor stays stopped.
            m_path = path ?? string.Empty;
            if (!System.IO.Directory.Exists(m_path))
            {
                return false;
            }
            // The watcher is reused across restarts. Handlers are removed before being added so
            // each is attached once, because removing a handler that was never attached does
            // nothing.
            if (null == m_fileWatcher)
            {
                m_fileWatcher = new System.IO.FileSystemWatcher();
            }
            m_fileWatcher.Path = m_path;
            m_fileWatcher.IncludeSubdirectories = true;
            m_fileWatcher.NotifyFilter = (System.IO.NotifyFilters.LastWrite
                | System.IO.NotifyFilters.FileName
                | System.IO.NotifyFilters.DirectoryName
                | System.IO.NotifyFilters.LastAccess);
            // An empty filter watches all files. Only Changed and Created are subscribed, so
            // deletions and renames are not reported.
            m_fileWatcher.Filter = string.Empty;
            m_fileWatcher.Changed -= OnChanged;
            m_fileWatcher.Created -= OnChanged;
            m_fileWatcher.Changed += OnChanged;
            m_fileWatcher.Created += OnChanged;
            // A null callback is allowed; LateUpdate then discards queued paths without calling
            // anything.
            m_notifier = callback;
            // Only the first Start since the last Stop registers LateUpdate, and Stop
            // unregisters it, so a stop-start cycle leaves one registration.
            if (!m_started)
            {
                UnityUtils.RegisterGlobalUpdate(LateUpdate);
                // Events are enabled only after LateUpdate is registered, so every queued path has
                // a consumer.
                m_fileWatcher.EnableRaisingEvents = true;
                m_started = true;
            }
            return true;
        }
        /// <summary>
        /// 停止监测。
        /// </summary>
        public void Stop()
        {
            if (m_started)
            {
                // This is the same lock OnChanged takes, so no watcher thread can add a path while
                // the list is being cleared.
                lock (m_notifyItemQueue)
                {
                    m_notifyItemQueue.Clear();
                    m_queueSize = 0;
                }
                m_notifier = null;
                if (null != m_fileWatcher)
                {
                    m_fileWatcher.EnableRaisingEvents = false;
                }
                UnityUtils.UnregisterGlobalUpdate(LateUpdate);
                m_started = false;
            }
        }
        /// <summary>
        /// 清理资源。
        /// </summary>
        public void Dispose()
        {
            // If no watcher was ever created, for example because Start got a missing directory,
            // nothing is stopped and finalization stays on.
            if (null != m_fileWatcher)
            {
                Stop();
                GC.SuppressFinalize(this);
            }
        }
        //
        // @ 非公开实现
        //
        private void LateUpdate()
        {
            // Reading the volatile count first lets frames with nothing queued skip the lock.
            var queueSize = m_queueSize;
            if (queueSize > 0)
            {
                lock (m_notifyItemQueue)
                {
                    if (null != m_notifier)
                    {
                        // Callbacks run while the lock is held, so watcher threads wait in
                        // OnChanged until delivery ends. Each path's exception is logged so one
                        // failure does not stop the rest.
                        for (var i = 0; i < m_notifyItemQueue.Count; ++i)
                        {
                            try
                            {
                                m_notifier(m_notifyItemQueue[i]);
                            }
                            catch (Exception ex)
                            {
                                LogFile.Instance.LogException(ex);
                            }
                        }
                    }
                    // The batch is cleared even when there was no callback to deliver it to.
                    m_queueSize = 0;
                    m_notifyItemQueue.Clear();
                }
            }
        }
        private void OnChanged(object source, System.IO.FileSystemEventArgs e)
        {
            lock (m_notifyItemQueue)
            {
                // Duplicates are kept: a file written twice before the next update is reported
                // twice.
                m_notifyItemQueue.Add(e.FullPath);
                m_queueSize = m_notifyItemQueue.Count;
            }
        }
        private string m_path = string.Empty;
        private System.IO.FileSystemWatcher m_fileWatcher = null;
        private Action<string> m_notifier = null;
        private List<string> m_notifyItemQueue = new List<string>(100);
        /// <summary>
        /// This is a volatile copy of the list count, so LateUpdate can test for work without
        /// locking.
        /// </summary>
        private volatile int m_queueSize = 0;
        private volatile bool m_started = false;
    }
}
