/*
 * Tracks the timing of an asset load request: when it was created, when it first began waiting,
 * and its thread priority. ItsTimeToAsyncLoad uses these times and the frame budget to decide
 * whether an async load may start now. CompareTo puts older requests first. _Ctor resets every
 * field so an instance can be reused.
 */
using System;
using Common;
using UnityEngine;
using SolriTra;

namespace IxriNix.ArcReactor
{
	public class BaseLoadReq : IComparable<BaseLoadReq>
	{
		internal int startTime;
		/// <summary>
		/// -1 means the request has not started waiting yet.
		/// </summary>
		internal int waitStartTime = -1;
        internal ThreadPriority priority = ThreadPriority.Normal;
        internal string stackInfo;

		public BaseLoadReq()
		{
			startTime = Utils.GetSystemTicksMS();
		}

		public int livePeriod
		{
			get
			{
				return Utils.GetSystemTicksMS()-startTime;
			}
		}

		public void Wait()
		{
			if (waitStartTime == -1)
			{
				waitStartTime = Utils.GetSystemTicksMS();
			}
		}

		public int waitPeriod
		{
			get
			{
				if (waitStartTime == -1)
				{
					return 0;
				}

				return Utils.GetSystemTicksMS()-waitStartTime;
			}
		}

		public bool ItsTimeToAsyncLoad()
		{
			// Starts the wait clock on the first call only.
			Wait();
			int maxFrameTime = AssetBundleManager.GetMaxAsyncLoadingBlockTime(priority);
			// With a 20 ms block time, a request that has waited 25 ms, or has lived 40 ms, starts
			// even if the frame budget is used up.
			if (waitPeriod > maxFrameTime || FrameTimeStat.GetBudgetRemainMS() > 0 
			    || livePeriod >= maxFrameTime * 2 || !Application.isPlaying)
			{
				return true;
			}
			return false;
		}
		
		public int CompareTo(BaseLoadReq other)
		{
			if (startTime != other.startTime)
			{
				return startTime.CompareTo(other.startTime);
			}

			// On equal start times, the request that has waited longer sorts first.
			return other.waitPeriod.CompareTo(waitPeriod);
		}
		
		protected virtual void _Ctor()
		{
			waitStartTime = -1;
			priority = ThreadPriority.Normal;
			startTime = Utils.GetSystemTicksMS();
            stackInfo = null;
		}
		
		protected virtual void _Dtor()
		{

		}
	}
}
