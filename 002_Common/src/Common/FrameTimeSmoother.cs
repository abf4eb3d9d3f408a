namespace Common
{
    /// <summary>The mean of the last N samples (frame times, frame rates).</summary>
    public class FrameTimeSmoother
    {
        private readonly float[] m_samples;
        private int m_count;
        private int m_next;

        public FrameTimeSmoother(int size)
        {
            m_samples = new float[size > 0 ? size : 1];
        }

        public FrameTimeSmoother Add(float sample)
        {
            m_samples[m_next] = sample;
            m_next = (m_next + 1) % m_samples.Length;
            if (m_count < m_samples.Length)
                ++m_count;
            return this;
        }

        /// <summary>The mean of the samples held; 0 when there are none.</summary>
        public float Get()
        {
            if (m_count == 0)
                return 0f;
            float sum = 0f;
            for (int i = 0; i < m_count; ++i)
                sum += m_samples[i];
            return sum / m_count;
        }

        public void Clear()
        {
            m_count = 0;
            m_next = 0;
        }
    }
}
