/*
 * 64-bit Mersenne Twister. The constructor seeds a 312-word state from an array. Next regenerates
 * the whole state once every word has been used, and tempers one word per call. Range maps a
 * result into a float interval.
 */
namespace aeUnityEngine
{
	/// <summary>
	/// メルセンヌ・ツイスタ(MT19937-64)による乱数生成.
	/// </summary>
	public class aeMTRandGenerator
	{
		private const int NN = 312 ;
		private const int MM = 156 ;
		private const ulong MATRIX_A = 0xB5026F5AA96619E9UL ;
		private const ulong UPPER_MASK = 0xFFFFFFFF80000000UL ;
		private const ulong LOWER_MASK = 0x7FFFFFFFUL ;

		private ulong[] m_mt = new ulong[ NN ] ;
		/// <summary>
		/// Starts past the state size. InitGenRand leaves it at NN, so the first Next call
		/// regenerates the state.
		/// </summary>
		private int m_mti = NN + 1 ;

		/// <summary>
		/// 配列の値で初期化.
		/// </summary>
		public aeMTRandGenerator( ulong[] seed )
		{
			InitGenRand( 19650218UL ) ;
			int i = 1 ;
			int j = 0 ;
			// Mixes in at least NN words and cycles through the seed array when it is shorter.
			int k = ( NN > seed.Length ? NN : seed.Length ) ;
			for( ; k > 0 ; k-- )
			{
				m_mt[ i ] = ( m_mt[ i ] ^ ( ( m_mt[ i - 1 ] ^ ( m_mt[ i - 1 ] >> 62 ) ) * 3935559000370003845UL ) ) + seed[ j ] + (ulong)j ;
				i++ ;
				j++ ;
				// When i reaches the end, the last word is copied to index 0 and filling restarts
				// at 1, so the state wraps like a ring.
				if( i >= NN ) { m_mt[ 0 ] = m_mt[ NN - 1 ] ; i = 1 ; }
				if( j >= seed.Length ) j = 0 ;
			}
			for( k = NN - 1 ; k > 0 ; k-- )
			{
				m_mt[ i ] = ( m_mt[ i ] ^ ( ( m_mt[ i - 1 ] ^ ( m_mt[ i - 1 ] >> 62 ) ) * 2862933555777941757UL ) ) - (ulong)i ;
				i++ ;
				if( i >= NN ) { m_mt[ 0 ] = m_mt[ NN - 1 ] ; i = 1 ; }
			}
			// The top bit is set so the state can never be all zero.
			m_mt[ 0 ] = 1UL << 63 ;
		}

		private void InitGenRand( ulong seed )
		{
			m_mt[ 0 ] = seed ;
			for( m_mti = 1 ; m_mti < NN ; m_mti++ )
			{
				m_mt[ m_mti ] = 6364136223846793005UL * ( m_mt[ m_mti - 1 ] ^ ( m_mt[ m_mti - 1 ] >> 62 ) ) + (ulong)m_mti ;
			}
		}

		/// <summary>
		/// 64bitの乱数.
		/// </summary>
		public ulong Next()
		{
			// All words have been used, so the full block is regenerated before more values are
			// returned.
			if( m_mti >= NN )
			{
				int i ;
				ulong x ;
				for( i = 0 ; i < NN - MM ; i++ )
				{
					x = ( m_mt[ i ] & UPPER_MASK ) | ( m_mt[ i + 1 ] & LOWER_MASK ) ;
					m_mt[ i ] = m_mt[ i + MM ] ^ ( x >> 1 ) ^ ( ( x & 1UL ) == 0 ? 0UL : MATRIX_A ) ;
				}
				for( ; i < NN - 1 ; i++ )
				{
					x = ( m_mt[ i ] & UPPER_MASK ) | ( m_mt[ i + 1 ] & LOWER_MASK ) ;
					m_mt[ i ] = m_mt[ i + ( MM - NN ) ] ^ ( x >> 1 ) ^ ( ( x & 1UL ) == 0 ? 0UL : MATRIX_A ) ;
				}
				x = ( m_mt[ NN - 1 ] & UPPER_MASK ) | ( m_mt[ 0 ] & LOWER_MASK ) ;
				m_mt[ NN - 1 ] = m_mt[ MM - 1 ] ^ ( x >> 1 ) ^ ( ( x & 1UL ) == 0 ? 0UL : MATRIX_A ) ;
				m_mti = 0 ;
			}
			// Tempering scrambles the raw state word before it is returned.
			ulong y = m_mt[ m_mti++ ] ;
			y ^= ( y >> 29 ) & 0x5555555555555555UL ;
			y ^= ( y << 17 ) & 0x71D67FFFEDA60000UL ;
			y ^= ( y << 37 ) & 0xFFF7EEE000000000UL ;
			y ^= ( y >> 43 ) ;
			return y ;
		}

		/// <summary>
		/// min以上max以下の乱数.
		/// </summary>
		public float Range( float min, float max )
		{
			// Shifting right by 11 keeps 53 bits, giving 0 to 2^53−1. Dividing by 2^53−1 yields
			// 0..1 inclusive, so the top value returns exactly max.
			return min + ( max - min ) * (float)( ( Next() >> 11 ) * ( 1.0 / 9007199254740991.0 ) ) ;
		}
	}
}
