/*
 * Stores a byte array or text in a file under the persistent data path, named by the MD5 string of
 * the given name, with a chosen range of bytes masked. Save clamps the range. SaveOfBinary then
 * gets one value per masked byte from the aeCRC32 object, writes a header of counts and those
 * values, and XORs each masked byte with its value. Load reads the header back and undoes the XOR,
 * so it needs the same start that was used when saving.
 */
namespace aeCryptography
{
  public class aeCRC32File
  {
    #region フィールド -------------------------------

    /// <summary>CRC番号の要素数</summary>
    private const int CRC_NUMNBER = 4;
    /// <summary>CRCのデータの長さ</summary>
    private const int CRC_LENGTH = 4;
    /// <summary>フッターのデータの長さ</summary>
    private const int FOOTER_LENGTH = 4;

    /// <summary>crcオブジェクト</summary>
    private aeCRC32 m_crc;
    #endregion

    #region パブリックメソッド ------------------------
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public aeCRC32File()
    {
      m_crc = new aeCRC32();
    }

    /// <summary>
    /// テキストから保存
    /// </summary>
    /// <param name="file_name">ファイル名（MD5化）</param>
    /// <param name="text">テキスト</param>
    public void Save( string file_name, string text, int start = 0, int length = -1 )
    {
      Save( file_name, aeBinary.ConvertToByte( text ), start, length );
    }

    /// <summary>
    /// バイト配列から保存
    /// </summary>
    /// <param name="file_name">ファイル名（MD5化）</param>
    /// <param name="buf">バイト配列</param>
    public void Save( string file_name, byte[] buf, int start = 0, int length = -1 )
    {
      // Keeps start within 0..buf.Length; for a 10-byte buffer, a start of 12 becomes 10, leaving
      // no bytes to mask.
      if ( start > buf.Length )
      {
        start = buf.Length;
      }
      else if ( start < 0 )
      {
        start = 0;
      }

      // Only one branch applies: -1 means the rest of the buffer, and a range that runs past the
      // end is cut to fit. For example, with 10 bytes, start 3 and length 20 give length 7.
      if ( length == -1 )
      {
        length = buf.Length - start;
      }
      else if ( start + length > buf.Length )
      {
        length = buf.Length - start;
      }
      else if ( length > 0xFFFF )
      {
        length = 0xFFFF;
      }
      else if ( length < 0 )
      {
        length = 0;
      }

      SaveOfBinary( file_name, buf, start, length );
    }

    /// <summary>
    /// バイナリから保存
    /// </summary>
    /// <param name="file_name">ファイル名（MD5化）</param>
    /// <param name="buf">byte配列</param>
    private void SaveOfBinary( string file_name, byte[] buf, int start = 0, int length = -1 )
    {
      // The clone keeps the XOR masking below from changing the caller's array.
      buf = (byte[])buf.Clone();
      uint[] crc32 = new uint[length];

      for ( int i = 0; i < length; i++ )
      {
        // Each value is written to the header and also serves as the mask for its byte.
        crc32[i] = m_crc.Update( buf[( start + i )] );
      }

      byte[] byte_crc_num = length > 0 ? aeBinary.GetEncodeData( length, CRC_NUMNBER, true ) : new byte[0];
      // The header stores the full buffer length, not just the masked range, so Load can size the
      // whole output.
      byte[] byte_data_num = length > 0 ? aeBinary.GetEncodeData( buf.Length, CRC_NUMNBER, true ) : new byte[0];
      byte[] byte_crc = new byte[0];
      for ( int i = 0; i < length; i++ )
      {
        byte_crc = aeBinary.AddByteList( byte_crc, aeBinary.GetEncodeData( (int)crc32[i], CRC_LENGTH, true ) );
      }

      // The layout is a 4-byte count, a 4-byte total length, and 4 bytes per value, followed by
      // the buffer.
      byte[] buf2 = aeBinary.AddByteList( byte_crc_num, byte_data_num );
      buf2 = aeBinary.AddByteList( buf2, byte_crc );

      for ( int i = 0; i < length; i++ )
      {
        int data = aeBinary.GetDecodeDataToInt( buf, i + start, 1, true );
        // Only the low 8 bits of the value affect the byte, because the result is masked with
        // 0xFF.
        data ^= (int)crc32[i];
        buf[i + start] = (byte)( aeBinary.GetEncodeData( (int)data & 0xFF, 1, true ) )[0];
      }

      aeFile.aeBinaryFile.Save( aeUnityEngine.aeApplication.GetPersistentDataPath() + "/" + aeHash.aeMD5.ConvertToString( file_name ), aeBinary.AddByteList( buf2, buf ), 0 );
    }

    /// <summary>
    /// 保存されている情報からバイト配列を取得
    /// </summary>
    /// <param name="file_name">ファイル名（MD5化）</param>
    /// <param name="start">保存時の開始位置</param>
    /// <returns>取得バイト配列</returns>
    public byte[] Load( string file_name, int start = 0 )
    {
      byte[] buf = aeFile.aeBinaryFile.Load( aeUnityEngine.aeApplication.GetPersistentDataPath() + "/" + aeHash.aeMD5.ConvertToString( file_name ) );

      if ( buf == null )
      {
        return null;
      }

      int i = 0;
      int crc_num = aeBinary.GetDecodeDataToInt( buf, i, CRC_NUMNBER, true );
      i += CRC_NUMNBER;
      int data_num = aeBinary.GetDecodeDataToInt( buf, i, CRC_NUMNBER, true );
      i += CRC_NUMNBER;
      uint[] crc32 = new uint[crc_num];

      for ( int j = 0; j < crc_num; j++ )
      {
        crc32[j] = (uint)aeBinary.GetDecodeDataToInt( buf, i, CRC_LENGTH, true );
        i += CRC_LENGTH;
      }

      byte[] data = new byte[data_num];

      for ( int j = 0; j < data.Length; j++ )
      {
        // Bytes from start up to start plus the stored count get the same XOR again, which
        // restores them. Other bytes are copied as stored.
        if ( j >= start && crc_num > j - start )
        {
          int d = aeBinary.GetDecodeDataToInt( buf, i, 1, true );
          d ^= (int)crc32[j - start];
          data[j] = (byte)( aeBinary.GetEncodeData( (int)d & 0xFF, 1, true ) )[0];
        }
        else
        {
          data[j] = buf[i];
        }
        i++;
      }

      return data;
    }
    #endregion
  }
}
