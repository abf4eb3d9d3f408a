using System;
using System.Collections.Generic;
using UnityEngine;

namespace Program.Tests
{
    /// <summary>
    /// Collects the engine's log lines while alive (tests of 002_Common).
    /// </summary>
    sealed class CommonLog : IDisposable
    {
        public readonly List<string> lines = new List<string>();

        public CommonLog()
        {
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            lines.Add(condition);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
        }
    }
}
