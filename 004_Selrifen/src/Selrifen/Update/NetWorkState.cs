/*
 * Tracks the device's network type from Unity's reachability value and offers a limited ping
 * check. InitNetWork stores the current type as both the current and the previous state and
 * records start times. CurNetWorkState returns the stored value, while GetCurNetWorkState reads
 * Unity on each call.
 */
using System;
using UnityEngine.Networking;
using UnityEngine;
using System.Net.NetworkInformation;

namespace Selrifen.Update
{
    public class NetWorkState
    {
        #region -- 字段

        public static Action<E_NetWorkState> NoticeNetChange = null;
        private const int NETWORK_NOENABLE = 0;
        private const int NETWORK_WIFI = 1;
        private const int NETWORK_DATA = 2;
        private static E_NetWorkState curNetWorkState = E_NetWorkState.Net_WiFi;
        private static E_NetWorkState preNetWorkState = E_NetWorkState.Net_WiFi;

        static float checkNetDelta = 0f;

        static float startTime = 0f;
        static float teststartTime = 0f;

        /// <summary>
        /// Remaining ping attempts for the whole process; each real attempt in GetNetStatusByPing
        /// uses one up.
        /// </summary>
        private static int _netCheckCount = 3;

        #endregion

        #region -- 函数

        #region ==网络监测
        /// <summary>
        /// 初始化网络状态
        /// </summary>
        public static void InitNetWork()
        {
            curNetWorkState = GetCurNetWorkState();
            preNetWorkState = curNetWorkState;
            startTime = Time.realtimeSinceStartup;
            teststartTime = startTime;
        }

        public static E_NetWorkState CurNetWorkState
        {
            get
            {
                return curNetWorkState;
            }
        }

        public static E_NetWorkState GetCurNetWorkState()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return E_NetWorkState.No_Enable;
            }
            else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                return E_NetWorkState.Net_WiFi;
            }
            else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                return E_NetWorkState.Net_4G;
            }

            // Any other reachability value also counts as Wi-Fi.
            return E_NetWorkState.Net_WiFi;
        }

        private static bool GetNetStatusByPing()
        {
            // After three attempts every call returns false without pinging.
            if (_netCheckCount <= 0) return false;

            bool isNetOK = false;
            // Ping.Send is synchronous, so the calling thread blocks until a reply or a timeout.
            System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();

            try
            {
                if (ping.Send("www.baidu.com").Status == IPStatus.Success)
                {
                    isNetOK = true;
                }
                else
                {
                    isNetOK = false;
                }
            }
            catch (Exception e)
            {
                // Any exception counts as no network and still uses up an attempt.
                Debug.LogError("网络异常，请检查网络连接!" + e.Message);
                isNetOK = false;

            }

            _netCheckCount--;

            return isNetOK;
        }
        #endregion
        #endregion
    }
}
