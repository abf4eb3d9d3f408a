// Stand-in for the engine's device services: Handheld, TouchScreenKeyboard, Microphone, Ping,
// CrashReport and the Android bridge (AndroidJavaObject / AndroidJavaClass). There is no phone, no
// microphone and no Java VM here: the keyboard opens and keeps the text it is given, the
// microphone has no devices, the Java calls do nothing and return default values, and the crash
// report list is empty. Ping answers for loopback addresses only; any other address fails
// (time -1) without sending anything.
using System;
using System.Collections.Generic;
using System.Net;

namespace UnityEngine
{
    public sealed class CrashReport
    {
        static readonly List<CrashReport> s_reports = new List<CrashReport>();

        public readonly DateTime time;
        public readonly string text;

        public static CrashReport[] reports { get { return s_reports.ToArray(); } }
        public static void RemoveAll() { s_reports.Clear(); }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal AndroidJavaObject() { }

        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
