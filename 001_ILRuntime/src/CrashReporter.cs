/*
 * Queues error and crash reports in memory and uploads them one at a time as form posts. Report
 * and AsyncCrash only append to the shared list. Tick must be called repeatedly to drain it, and
 * s_isUploading keeps a single request in flight.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System;


public class CrashReporter
{

    private static List<ReportData> s_reports = new List<ReportData>();

    private const string KReportURL = "http://log-host.example/areas_log_report__.php";


    /// <summary>
    /// Set when Tick starts a request and cleared in that request's completion callback.
    /// </summary>
    private static bool s_isUploading = false;


    protected class ReportData
    {  
        public string m_trace = string.Empty;
        public string m_type = "Unknown";
        public DateTime m_time;
        public object m_param;

        public ReportData()
        {

        }
        public ReportData(DateTime time,string trace,string type,object param)
        {
            m_time = time;
            m_trace = trace;
            // Every type is stored with the "fx2_" prefix, so a LogType of Error is sent as
            // "fx2_Error".
            m_type = "fx2_" + type;
            m_param = param ;
        }
    }
    /// <summary>
    /// 用户反馈测试
    /// </summary>  
    public static void Report(LogType logType, string stackTrace)
    {//为了防止出错，默认的log都先不上传
        s_reports.Add(new ReportData(System.DateTime.Now,stackTrace, logType.ToString() , ""));
   }

    public static void Report(string type , string report , string version_ex )
    {
        s_reports.Add(new ReportData(System.DateTime.Now, report, type , version_ex));
    }

    public static void AsyncCrash()
    {
        CheckCrashReport();
    }

    protected static void CheckCrashReport()
    {
        CrashReport[] reports = CrashReport.reports;
        for (int i = 0; i < reports.Length; i++)
        {
            s_reports.Add(new ReportData(DateTime.Now,reports[i].text,"Crash" , ""));
        }
        // Clearing Unity's stored crash reports keeps the next call from queuing the same reports
        // again.
        CrashReport.RemoveAll();
    }

    public static void Tick()
    {
        // Takes at most one report per call, oldest first, and posts it to KReportURL; the next
        // one is taken once that request ends, whether it succeeded or failed.
        if (!s_isUploading && s_reports.Count > 0)
        {
            s_isUploading = true;

            var data = s_reports[0];
            // The report leaves the queue before sending, so a failed upload is not sent again.
            s_reports.RemoveAt(0);

            WWWForm form = new WWWForm();
            form.AddField("time", data.m_time.ToString("yyyy-MM-dd HH:mm:ss"));
            form.AddField("trace", data.m_trace);
            form.AddField("type", data.m_type);
            // Convert.ToString turns a null param into an empty string.
            form.AddField("param", Convert.ToString(data.m_param));
            UnityWebRequest request = UnityWebRequest.Post(KReportURL, form);
            // The callback clears the flag, which lets the next Tick send, and it disposes the
            // request.
            request.SendWebRequest().completed += op => { s_isUploading = false; request.Dispose(); };

        }
    }   
}
