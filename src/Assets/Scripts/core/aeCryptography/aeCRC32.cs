namespace aeCryptography
{
  /// <summary>
  /// CRC32 を計算するクラス
  /// </summary>  
  public class aeCRC32
  {
    /// <summary>
    /// Starts at 0, so a fresh instance, or one after Reset, gives the standard CRC-32 of the bytes
    /// that follow.
    /// </summary>
    private uint m_crc;

    private static readonly uint[] m_table = InitializeCrcTable();

    /// <summary>
    /// 計算中の CRC_32 で更新します。
    /// バッファのデータが byte である場合は、off は 0、len はbuffer.Length です
    /// </summary>
    /// <param name="buf">入力データ</param>
    /// <param name="offset">入力データの初めのオフセット</param>
    /// <param name="length">チェックサムに含める入力の文字数。</param>
    /// <returns>計算した CRC_32</returns>
    public uint Update( byte[] buf, int offset, int length )
    {
      m_crc = Calculate( m_crc, buf, offset, length );
      return m_crc;
    }

    /// <summary>
    /// 指定したバイト配列のバイトで CRC_32 を更新します。
    /// </summary>
    /// <param name="buf">更新するデータ。 CRC_32 は、このバイト配列にある全
    /// データに基づいて更新されます。</param>
    /// <returns>計算した CRC_32</returns>
    public uint Update( byte[] buf )
    {
      return Update( buf, 0, buf.Length );
    }

    /// <summary>
    /// 指定したバイト値で CRC_32 を更新します。
    /// </summary>
    /// <param name="buf">更新するバイト値。このバイト値に付いて
    /// CRC_32 を更新します。</param>
    /// <returns>計算した CRC_32</returns>
    public uint Update( byte buf )
    {
      return Update( new byte[] { buf } );
    }

    /// <summary>
    /// CRC_32 をクリアします。
    /// </summary>
    public void Reset()
    {
      m_crc = 0;
    }

    /// <summary>
    /// CRCテーブルを初期化
    /// 0〜255までの値についてあらかじめ二進数での除算をしておいて、
    /// CRCテーブルに入れておくことで計算量を減らす。
    /// 
    /// CRC-32 テーブル
    /// 0x00000000, 0x77073096, 0xee0e612c, 0x990951ba, 0x076dc419, 0x706af48f, 0xe963a535, 0x9e6495a3, 
    /// 0x0edb8832, 0x79dcb8a4, 0xe0d5e91e, 0x97d2d988, 0x09b64c2b, 0x7eb17cbd, 0xe7b82d07, 0x90bf1d91, 
    /// ：
    /// </summary>
    /// <returns>CRCテーブル</returns>
    private static uint[] InitializeCrcTable()
    {
      uint[] table = new uint[256];
      for ( uint i = 0; i < 256; i++ )
      {
        uint crc = i;
        for ( uint j = 0; j < 8; j++ )
        {
          // One shift per bit with the reflected polynomial 0xEDB88320, which builds the standard
          // CRC-32 table.
          crc = ( ( crc & 1 ) != 0 ? 0xEDB88320 : 0 ) ^ ( crc >> 1 );
        }
        table[i] = crc;
      }
      return table;
    }

    /// <summary>
    /// 指定したバイト配列のバイト範囲で CRC_32 を更新します。
    /// </summary>
    /// <param name="crc">現在の CRC_32</param>
    /// <param name="buf">入力データ</param>
    /// <param name="offset">入力データの初めのオフセット</param>
    /// <param name="length">チェックサムに含める入力の文字数。</param>
    /// <returns>計算した CRC_32</returns>
    public static uint Calculate( uint crc, byte[] buf, int offset, int length )
    {
      // The inversion on entry and exit lets a result be fed back in: Calculate(Calculate(0, a),
      // b) equals the CRC of a followed by b. For example, "123456789" gives 0xCBF43926.
      uint tcrc = crc ^ 0xFFFFFFFF;
      int to = offset + length;
      // offset + length must stay within buf because the range is not clamped. A length of 0
      // returns crc unchanged.
      for ( int i = offset; i < to; i++ )
      {
        tcrc = m_table[( tcrc ^ buf[i] ) & 0xff] ^ ( tcrc >> 8 );
      }
      return tcrc ^ 0xFFFFFFFF;
    }
  }
}
