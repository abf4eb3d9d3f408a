/*
 * Rate limit for sweeps: Sweepable turns true once more than the interval (8000 ms when zero or a
 * negative value is given) has passed since construction or the last MarkSweepStep, which restarts
 * the timer.
 */
using System;

namespace Common
{
    public class GcSweepingStrategy : IGcSweepingStrategy
	{
		private int _past;
		
		private int _interval;
        internal const int DefaultInterval = 8000;

		public GcSweepingStrategy(int intervalMS = 0)
		{
		    if (intervalMS <= 0)
		    {
                intervalMS = DefaultInterval;
		    }

            this._interval = intervalMS;
            this._past = Utils.GetSystemTicksMS();
		}
		
		public virtual bool Sweepable() 
		{
            bool result = false;

            if (Math.Abs(Utils.GetSystemTicksMS() - _past) > _interval)
            {
                result = true;
            }

            return result;
		}
		
		public void MarkSweepStep()
		{
            _past = Utils.GetSystemTicksMS();
		}
	}
}
