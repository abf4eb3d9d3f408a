/*
 * Gives each byte block allocator with a power-of-two size from 1 to 32768 its own frame-timed
 * sweeper, and throttles a combined pool sweep by frame count. The static constructor installs the
 * sweepers, and it runs before the first use of any member, such as Sweep. When more than 600
 * frames have passed since the last sweep, Sweep sweeps the simple pools and the Path2dPool shared
 * instance and logs their total sizes.
 */
using UnityEngine;
using Common;

namespace Game
{
    public static class MemoryPoolSettings
    {
        // sweep every 600 frames (about 10 sec)
        const int SweepIntervalFrame = 600;
        static int m_lastSweepFrame = 0;

        static MemoryPoolSettings()
        {
            var blockAllocator = BlockPool<byte>.sharedInstance;
            // Tries sizes 1 << 0 through 1 << 15 and skips any size that has no allocator.
            for (int i = 0; i < 16; ++i)
            {
                int size = 1 << i;
                var allocator = blockAllocator.TryGet(size);
                if (allocator != null)
                {
                    // <= 256, sweep as 120 sec
                    if (size <= 256)
                    {
                        // The outer lambda is invoked at once, so each allocator's sweeper closes
                        // over its own lastSweepFrame counter.
                        allocator.sweeper = new System.Func<BlockAllocator<byte>.SweepAction>(() => {
                            int lastSweepFrame = 0;
                            return () =>
                            {
                            	// The counter starts at 0, so the first call after frame 7200
                            	// acts, and later calls act at most once per 7201 frames; larger
                            	// blocks are cleared once per 3601 frames instead.
                            	if ((Time.frameCount - lastSweepFrame) > 7200)
                            	{
                            		lastSweepFrame = Time.frameCount;
                                    allocator.TrimExcess();
                            	}
                            };
                        })();
                    }
                    // sweep as 60 sec
                    else
                    {
                        allocator.sweeper = new System.Func<BlockAllocator<byte>.SweepAction>(() => {
                            int lastSweepFrame = 0;
                            return () =>
                            {
                            	if ((Time.frameCount - lastSweepFrame) > 3600)
                            	{
                            		lastSweepFrame = Time.frameCount;
                                    allocator.Clear();
                            	}
                            };
                        })();
                    }
                }
            }
        }

        public static void Sweep()
        {
            int cur = Time.frameCount;
            if ((cur - m_lastSweepFrame) > SweepIntervalFrame)
            {
            	m_lastSweepFrame = cur;
                SimplePoolSweeper.Sweep();
                PelroTo.Path2dPool.sharedInstance.Sweep();

                LogFile.Instance.Log("BlockPool use memory: {0}", SimplePoolSweeper.GetTotalSize());
                LogFile.Instance.Log("PathPool use memory: {0}", PelroTo.Path2dPool.sharedInstance.GetTotalSize());
            }
        }
    }
}
