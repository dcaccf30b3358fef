// Stand-in for Unity: UnityEngine.Random, Unity's xorshift128 generator started from a fixed seed,
// so that every run draws the same numbers.
namespace UnityEngine
{
    public static class Random
    {
        private const uint START_SEED = 0;

        private static uint m_s0 = START_SEED;
        private static uint m_s1 = m_s0 * 1812433253u + 1u;
        private static uint m_s2 = m_s1 * 1812433253u + 1u;
        private static uint m_s3 = m_s2 * 1812433253u + 1u;

        // 0 to 1, both included.
        public static float value { get { return (NextUInt() & 0x007FFFFFu) / 8388607f; } }

        // min to max, both included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min included, max excluded (min when they are equal).
        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + (long)(NextUInt() % (uint)((long)max - min)));
            if (min > max) return (int)(min - (long)(NextUInt() % (uint)((long)min - max)));
            return min;
        }

        private static uint NextUInt()
        {
            uint t = m_s0 ^ (m_s0 << 11);
            m_s0 = m_s1;
            m_s1 = m_s2;
            m_s2 = m_s3;
            m_s3 = m_s3 ^ (m_s3 >> 19) ^ t ^ (t >> 8);
            return m_s3;
        }
    }
}
