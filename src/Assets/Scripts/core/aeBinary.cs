/*
 * Converts between ints and fixed-length byte arrays in either byte order, and between strings and
 * UTF-8 bytes. Encoding takes the low bytes of the int eight bits at a time. Decoding ORs bytes
 * back into an int and skips indices outside the array, so a range that runs off either end gives
 * a partial value instead of throwing. GetEncodeData and GetDecodeDataToInt pick the byte order
 * from a flag and hand off to the private pair for that order.
 */
using UnityEngine;

public class aeBinary
{
  #region パブリックメソッド ------------------------

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public aeBinary()
  {
  }

  #region Byteへのエンコード　ビッグとリトル

  /// <summary>
  /// リトルエンディアンでBYTE配列に変換
  /// </summary>
  private static byte[] GetEncodeByLittleEndian( int data, int lenght )
  {
    byte[] byte_data = new byte[lenght];

    for ( int i = 0; i < lenght; i++ )
    {
      // Byte i takes bits 8i to 8i+7, so 0x12345678 with length 4 becomes {0x78,0x56,0x34,0x12}.
      // C# masks an int shift count to 5 bits, so a length above 4 wraps: i=4 shifts by 32, which
      // is 0, and repeats the low byte.
      int shift_data = data >> ( i << 3 );
      byte_data[i] = (byte)( shift_data & 0xFF );
    }

    return byte_data;
  }

  /// <summary>
  /// ビッグエンディアンでBYTE配列に変換
  /// </summary>
  private static byte[] GetEncodeByBigEndian( int data, int lenght )
  {
    byte[] byte_data = new byte[lenght];

    for ( int i = 0; i < lenght; i++ )
    {
      // The most significant requested byte comes first: 0x1234 with length 2 shifts by 8 for i=0,
      // giving 0x12, then by 0 for i=1, giving 0x34.
      int shift_data = data >> ( ( lenght - i - 1 ) << 3 );
      byte_data[i] = (byte)( shift_data & 0xFF );
    }

    return byte_data;
  }

  /// <summary>
  /// BYTEに変換
  /// </summary>
  public static byte[] GetEncodeData( int data, int lenght, bool is_little_endian )
  {
    if ( is_little_endian == true )
    {
      return GetEncodeByLittleEndian( data, lenght );
    }
    return GetEncodeByBigEndian( data, lenght );
  }
  #endregion

  #region Byteからのデコード　ビッグとリトル

  /// <summary>
  /// リトルエンディアンの場合はInt型に戻す
  /// </summary>
  private static int GetDecodeByLittleEndianToInt( byte[] data, int offset, int lenght )
  {
    int int_data = 0;
    // Byte i of the range lands in bits 8i upward, and any index outside the array adds nothing.
    // For example, offset 3 and length 4 on a 4-byte array reads only data[3], into the low byte.
    for ( int i = 0; i < lenght; i++ )
    {
      //もしデータが配列内の範囲内にいる場合
      if ( offset + i >= 0 && offset + i < data.Length )
      {
        //データを格納
        int_data |= data[offset + i] << ( ( 8 * i ) & 31 );
      }
    }

    // A fourth byte with its top bit set lands in the sign bit, so {0xFF,0xFF,0xFF,0xFF} decodes
    // to -1.
    return int_data;
  }

  /// <summary>
  /// ビッグエンディアンの場合はInt型に戻す
  /// </summary>
  private static int GetDecodeByBigEndianToInt( byte[] data, int offset, int lenght )
  {
    int int_data = 0;
    // Indices are read in reverse, so the last byte of the range goes to the lowest bits:
    // {0x12,0x34} with length 2 decodes to 0x1234.
    for ( int i = 0; i < lenght; i++ )
    {
      //もしデータが配列内の範囲内にいる場合
      if ( offset + ( lenght - i - 1 ) >= 0 && offset + ( lenght - i - 1 ) < data.Length )
      {
        //データを格納
        int_data |= data[offset + ( lenght - i - 1 )] << ( ( 8 * i ) & 31 );
      }
    }

    return int_data;
  }

  /// <summary>
  /// Bytesからデータを取得しInt型に戻す
  /// </summary>
  /// <param name="data">Bytes</param>
  /// <param name="offset"></param>
  /// <param name="lenght"></param>
  /// <param name="is_little_endian">リトルエンディアンならtrue ビッグエンディアンならfalse</param>
  /// <returns>復号されたデータ</returns>
  public static int GetDecodeDataToInt( byte[] data, int offset, int lenght, bool is_little_endian )
  {
    if ( is_little_endian == true )
    {
      return GetDecodeByLittleEndianToInt( data, offset, lenght );
    }
    return GetDecodeByBigEndianToInt( data, offset, lenght );
  }
  #endregion

  /// <summary>
  /// バイト配列を結合する
  /// </summary>
  /// <returns>連結したBytelist</returns>
  public static byte[] AddByteList( byte[] src, byte[] copy )
  {
    return aeUtillity.ArrayMerge( src, copy );
  }
  /// <summary>
  /// テキストをUTF8のbyte配列に変換する
  /// </summary>
  /// <param name="text">変換するテキスト</param>
  /// <returns>byte配列</returns>
  public static byte[] ConvertToByte( string text )
  {
    return System.Text.Encoding.UTF8.GetBytes( text );
  }

  /// <summary>
  /// UTF8のbyte配列を文字列に変換する
  /// </summary>
  /// <param name="buf">変換するbyte配列</param>
  /// <returns>文字列</returns>
  public static string ConvertToString( byte[] buf )
  {
    // A null buffer gives null rather than reaching GetString.
    return buf == null ? null : System.Text.Encoding.UTF8.GetString( buf );
  }

  #endregion
}
