/*
 * Collects one snapshot callback per registered pool and aggregates them into a filled list, a
 * live-object total, a spare total or a text dump. Every query invokes each callback afresh, so
 * results reflect the pools at call time.
 */
using Common;
using System.Text;
using System.Collections.Generic;

namespace Common
{
	public static class SimplePoolStatistics
	{
		[SLua.DoNotToLua]
		private static List<System.Func<SimplePoolStatisticsData>> statisticsActionList = new List<System.Func<SimplePoolStatisticsData>>();

		[SLua.DoNotToLua]
		public static void Register(System.Func<SimplePoolStatisticsData> statisticsAction)
		{
			statisticsActionList.Add(statisticsAction);
		}

		[SLua.DoNotToLua]
		public static void GetPoolStatisticsDataList(List<SimplePoolStatisticsData> list)
		{
			// A null list is ignored; otherwise it is cleared first, so it ends with one entry per
			// registered pool.
			if (list != null)
			{
				list.Clear();
				for (int i = 0; i < statisticsActionList.Count; i++)
				{
					list.Add(statisticsActionList[i]());
				}
			}
		}

		public static long GetTotalCount()
		{
			long totalCount = 0;
			for (int i = 0; i < statisticsActionList.Count; i++)
			{
				SimplePoolStatisticsData data = statisticsActionList[i]();
				// Live objects are created minus destroyed; a pool with 50 created and 20
				// destroyed adds 30.
				totalCount += (data.TotalCreate - data.TotalDestory);
			}

			return totalCount;
		}

		public static long GetTotalSpareCount()
		{
			long totalSpareCount = 0;
			for (int i = 0; i < statisticsActionList.Count; i++)
			{
				SimplePoolStatisticsData data = statisticsActionList[i]();
				totalSpareCount += data.SpareCurrent;
			}

			return totalSpareCount;
		}

		[SLua.DoNotToLua]
		public static string GetPoolsInfo()
		{
			StringBuilder sb = StringUtils.newStringBuilder;
			if (sb != null)
			{
				sb.AppendLine("Dump SimplePool begin:");

				for (int i = 0; i < statisticsActionList.Count; i++)
				{
					var data = statisticsActionList[i]();
					sb.Append(data.PoolName)
						.Append(" count = ").Append(data.TotalCreate - data.TotalDestory)
						.AppendLine();
				}

				sb.AppendLine("Dump SimplePool end.");
				return sb.ToString();
			}

			// Reached only when no builder is available.
			return string.Empty;
		}
	}
}
