/*
 * XorShift128 generator with a fixed starting state, so every instance produces the same sequence.
 */
namespace aeUnityEngine
{
	/// <summary>
	/// XorShift(128bit)による乱数生成.
	/// </summary>
	public class aeXorShiftGenerator
	{
		private uint m_x = 123456789 ;
		private uint m_y = 362436069 ;
		private uint m_z = 521288629 ;
		private uint m_w = 88675123 ;

		public aeXorShiftGenerator()
		{
		}

		/// <summary>
		/// 32bitの乱数.
		/// </summary>
		public uint Next()
		{
			uint t = m_x ^ ( m_x << 11 ) ;
			m_x = m_y ;
			m_y = m_z ;
			m_z = m_w ;
			m_w = ( m_w ^ ( m_w >> 19 ) ) ^ ( t ^ ( t >> 8 ) ) ;
			return m_w ;
		}

		/// <summary>
		/// min以上max以下の乱数.
		/// </summary>
		public float Range( float min, float max )
		{
			// Dividing by uint.MaxValue maps the output to 0..1 inclusive, so both min and max can
			// occur.
			return min + ( max - min ) * (float)( Next() / (double)uint.MaxValue ) ;
		}
	}
}
