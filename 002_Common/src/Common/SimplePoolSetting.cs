/*
 * Holds the global pool tuning values, period, percent and minimum count, and lets callers set
 * them directly or from the Root.SimplePool section of a config file.
 */
using Common;
using System;
using UnityEngine;

namespace Common
{
	public static class SimplePoolSetting
	{
		private static float m_dequeuePeriod = 60.0f;
		[SLua.DoNotToLua]
		public static float dequeuePeriod { get { return m_dequeuePeriod; } }

		private static float m_dequeuePercent = 0.1f;
		[SLua.DoNotToLua]
		public static float dequeuePercent { get { return m_dequeuePercent; } }

		private static int m_poolMinCount = 10;
		[SLua.DoNotToLua]
		public static int poolMinCount { get { return m_poolMinCount; } }

		/// <summary>
		/// Called with no arguments, this sets the period to 30, not the initial 60.
		/// </summary>
		public static void Setting(float dequeuePeriod = 30.0f, float dequeuePercent = 0.1f, int minLeftCount = 10)
		{
			m_dequeuePeriod = dequeuePeriod;
			m_dequeuePercent = dequeuePercent;
			m_poolMinCount = minLeftCount;
		}

		/// <summary>
		/// 从配置文件的Root.SimplePool节点读取设置
		/// </summary>
		public static void Setting(ConfigFile cf)
		{
			if (cf == null)
			{ return; }

			try
			{
				cf.PushPath("Root.SimplePool");

				m_dequeuePeriod = cf.GetFloat("DequeuePeriod", false);
				m_dequeuePercent = cf.GetFloat("DequeuePercent", false);
				m_poolMinCount = cf.GetInt("PoolMinCount", false);
			}
			catch (Exception ex)
			{
				LogFile.Instance.LogError(ex);
			}
			finally
			{
				// Runs even after a read failure, so the pushed path is popped; values read before
				// the failure stay set.
				cf.PopPath();
			}
		}

	}
}
