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
    public static class Handheld
    {
        public static bool use32BitDisplayBuffer { get; set; } = true;
        public static void Vibrate() { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
        public static bool PlayFullScreenMovie(string path) { return false; }
    }

    public enum TouchScreenKeyboardType
    {
        Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5,
        NamePhonePad = 6, EmailAddress = 7, NintendoNetworkAccount = 8, Social = 9, Search = 10, DecimalPad = 11, OneTimeCode = 12,
    }

    public class TouchScreenKeyboard
    {
        public enum Status { Visible = 0, Done = 1, Canceled = 2, LostFocus = 3 }

        public static bool isSupported { get { return false; } }
        public static bool hideInput { get; set; }
        public static bool visible { get; private set; }
        public static Rect area { get { return new Rect(0f, 0f, 0f, 0f); } }

        public string text { get; set; }
        public bool active { get { return status == Status.Visible; } set { if (!value && status == Status.Visible) { status = Status.LostFocus; visible = false; } } }
        public Status status { get; set; } = Status.Visible;
        public bool done { get { return status == Status.Done; } }
        public bool wasCanceled { get { return status == Status.Canceled; } }
        public int characterLimit { get; set; }
        public TouchScreenKeyboardType type { get; private set; }

        TouchScreenKeyboard(string text, TouchScreenKeyboardType type) { this.text = text; this.type = type; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
            bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "", int characterLimit = 0)
        {
            visible = true;
            return new TouchScreenKeyboard(text ?? "", keyboardType) { characterLimit = characterLimit };
        }
    }

    public static class Microphone
    {
        public static string[] devices { get { return new string[0]; } }
        // no recording device: nothing starts
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            Debug.LogError("Microphone.Start: no recording device");
            return null;
        }
        public static void End(string deviceName) { }
        public static bool IsRecording(string deviceName) { return false; }
        public static int GetPosition(string deviceName) { return 0; }
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) { minFreq = 0; maxFreq = 0; }
    }

    public sealed class Ping
    {
        public Ping(string address)
        {
            ip = address;
            time = IPAddress.TryParse(address, out IPAddress a) && IPAddress.IsLoopback(a) ? 0 : -1;
        }
        public string ip { get; private set; }
        public bool isDone { get { return true; } }
        public int time { get; private set; }
        public void DestroyPing() { }
    }

    public sealed class CrashReport
    {
        static readonly List<CrashReport> s_reports = new List<CrashReport>();

        public readonly DateTime time;
        public readonly string text;

        CrashReport(DateTime time, string text) { this.time = time; this.text = text; }

        public static CrashReport[] reports { get { return s_reports.ToArray(); } }
        public static CrashReport lastReport { get { return s_reports.Count > 0 ? s_reports[s_reports.Count - 1] : null; } }
        public static void RemoveAll() { s_reports.Clear(); }
        public void Remove() { s_reports.Remove(this); }
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        internal AndroidJavaObject() { }

        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public void CallStatic(string methodName, params object[] args) { }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public FieldType Get<FieldType>(string fieldName) { return default(FieldType); }
        public void Set<FieldType>(string fieldName, FieldType val) { }
        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
        public void SetStatic<FieldType>(string fieldName, FieldType val) { }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
