/*
 * Checks the pool helpers. The sweeper adds up time into one-second ticks and sums the registered
 * sizes. The statistics count objects created, not allocations. The time-based strategies decide
 * when pools sweep and when objects age or are collected.
 */
using System.Collections.Generic;
using System.Threading;
using Common;
using Xunit;

namespace Program.Tests
{
    public class CommonPoolTests
    {
        public class Pooled
        {
            public bool live;
        }

        [Fact]
        public void SweeperTicksOncePerSecondAndSumsSizes()
        {
            SimplePoolSweeper.Tick(1f);
            var ticks = new List<float>();
            int swept = 0;
            int before = SimplePoolSweeper.GetTotalSize();
            SimplePoolSweeper.Register(() => ++swept, () => 100, dt => ticks.Add(dt));

            // Two half-second ticks add up to one tick callback with dt 1, as the assert below
            // expects.
            SimplePoolSweeper.Tick(0.5f);
            SimplePoolSweeper.Tick(0.5f);
            SimplePoolSweeper.Sweep();

            Assert.Equal(new[] { 1f }, ticks);
            Assert.Equal(1, swept);
            Assert.Equal(before + 100, SimplePoolSweeper.GetTotalSize());
        }

        [Fact]
        public void StatisticsCountLivePooledObjects()
        {
            SimplePool<Pooled>.CtorFunc = p => p.live = true;
            SimplePool<Pooled>.DtorFunc = p => p.live = false;
            var pool = SimplePool<Pooled>.sharedInstance;
            long before = SimplePoolStatistics.GetTotalCount();

            var a = pool.Allocate();
            var b = pool.Allocate();
            pool.Free(ref a);
            Assert.Null(a);
            // This reuses the freed object, so only two objects are ever created: the count rises
            // by 2, not 3.
            var c = pool.Allocate();

            Assert.True(c.live);
            Assert.Equal(before + 2, SimplePoolStatistics.GetTotalCount());
            Assert.Contains("Pooled count = 2", SimplePoolStatistics.GetPoolsInfo());
            var list = new List<SimplePoolStatisticsData>();
            SimplePoolStatistics.GetPoolStatisticsDataList(list);
            Assert.Contains(list, d => d.PoolName == "Pooled" && d.TotalCreate == 2);
        }

        [Fact]
        public void SweepingStrategyWaitsForItsInterval()
        {
            var s = new GcSweepingStrategy(100);
            Assert.False(s.Sweepable());
            // Sleeping 150 ms passes the 100 ms interval, and MarkSweepStep then starts the wait
            // again.
            Thread.Sleep(150);
            Assert.True(s.Sweepable());
            s.MarkSweepStep();
            Assert.False(s.Sweepable());
        }

        [Fact]
        public void GenerationStrategyLengthensLifePerGeneration()
        {
            var g = GcGenerationStrategy.sharedInstance;
            Assert.Equal(32, g.GetMaxGenerationCount());
            // With generation 2, 120000 does not advance but 120001 does. At an age of 61000
            // before Now(), generation 1 is collectable and generation 2 is not.
            Assert.False(g.NextGeneration(2, 120000));
            Assert.True(g.NextGeneration(2, 120001));
            int now = GcGenerationStrategy.Now();
            Assert.True(g.Collectable(1, now - 61000));
            Assert.False(g.Collectable(2, now - 61000));
        }
    }
}
