// Stand-in for the engine's device services:
// CrashReport and the Android bridge (AndroidJavaObject / AndroidJavaClass). There is no phone
// and no Java VM here: the Java calls do nothing and return default values, and the crash
// report list is empty.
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
