using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace aeCryptography
{
  /// <summary>
  /// A thin wrapper around RijndaelManaged. Key and IV are passed on every call, and nothing is
  /// kept between calls.
  /// </summary>
  public class aeAES
  {
    #region パブリックメソッド ------------------------

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public aeAES()
    {
    }

    /// <summary>
    /// 暗号化
    /// </summary>
    /// <param name="data">暗号化するデータ・事前に暗号化したいデータをバイト型配列に変換しておきます</param>
    /// <param name="key">暗号化するキー</param>
    /// <param name="iv">暗号化する初期化ベクトル</param>
    /// <param name="key_size">暗号化するキーのサイズ</param>
    /// <param name="block_size">暗号化するブロックのサイズ</param>
    /// <param name="padding">暗号化するパディング。 ただし暗号化したいデータがまだ上のsize情報に達していない場合、穴埋めするデータ</param>
    /// <param name="mode">暗号化のモード</param>
    /// <returns>暗号化完了のデータ</returns>
    public static byte[] Encrypt( byte[] data, string key, byte[] iv, int key_size = 128, int block_size = 128, PaddingMode padding = PaddingMode.Zeros, CipherMode mode = CipherMode.CBC )
    {
      // The UTF-8 bytes of key are the raw key, so their count must equal key_size / 8, for
      // example 16 bytes for 128. A multi-byte character counts as several bytes. iv must be
      // block_size / 8 bytes long.
      RijndaelManaged aes = getRijndaelObject( System.Text.Encoding.UTF8.GetBytes( key ), iv, key_size, block_size, padding, mode );
      return Execution( data, aes.CreateEncryptor( aes.Key, aes.IV ) );
    }

    /// <summary>
    /// 復号
    /// </summary>
    /// <param name="data">復号するデータ・実行前にバイト型配列に変換しておきます</param>
    /// <param name="key">復号するキー</param>
    /// <param name="iv">復号する初期化ベクトル</param>
    /// <param name="key_size">復号するキーのサイズ</param>
    /// <param name="block_size">復号するブロックのサイズ</param>
    /// <param name="padding">復号するパディング</param>
    /// <param name="mode">復号のモード</param>
    /// <returns>復号完了のデータ</returns>
    public static byte[] Decrypt( byte[] data, string key, byte[] iv, int key_size = 128, int block_size = 128, PaddingMode padding = PaddingMode.Zeros, CipherMode mode = CipherMode.CBC )
    {
      RijndaelManaged aes = getRijndaelObject( System.Text.Encoding.UTF8.GetBytes( key ), iv, key_size, block_size, padding, mode );
      // padding and mode must match those used by Encrypt. With the Zeros default, padding is not
      // stripped, so 20 encrypted bytes decrypt to 32.
      return Execution( data, aes.CreateDecryptor( aes.Key, aes.IV ) );
    }

    #endregion

    #region プライベートメソッド ----------------------

    /// <summary>
    /// ストリーム処理
    /// </summary>
    /// <param name="data">暗号化、復号化するデータ</param>
    /// <param name="crypt">メインのオブジェクト・暗号化、復号化を行う</param>
    /// <returns>処理が終了したデータ</returns>
    private static byte[] Execution( byte[] data, ICryptoTransform crypt )
    {
      byte[] buf;
      using ( MemoryStream ms = new MemoryStream() )
      {
        using ( CryptoStream cs = new CryptoStream( ms, crypt, CryptoStreamMode.Write ) )
        {
          cs.Write( data, 0, data.Length );
          // FlushFinalBlock writes the padded last block, so ms must be read after it.
          cs.FlushFinalBlock();
          buf = ms.ToArray();
        }
      }
      return buf;
    }

    /// <summary>
    /// RijndaelManagedのインスタンスを作成
    /// </summary>
    /// <param name="key">暗号化、復号化するキー</param>
    /// <param name="iv">暗号化、復号化する初期化ベクトル</param>
    /// <param name="key_size">キーのサイズ</param>
    /// <param name="block_size">ブロックのサイズ</param>
    /// <param name="padding">パディング</param>
    /// <param name="mode">モード</param>
    /// <returns>RijndaelManagedのインスタンス</returns>
    private static RijndaelManaged getRijndaelObject( byte[] key, byte[] iv, int key_size, int block_size, PaddingMode padding, CipherMode mode )
    {
      RijndaelManaged aes = new RijndaelManaged();
      aes.KeySize = key_size;
      // BlockSize is set before IV because changing the block size discards the current IV.
      aes.BlockSize = block_size;
      aes.Padding = padding;
      aes.Key = key;
      aes.Mode = mode;
      aes.IV = iv;
      return aes;
    }

    #endregion
  }
}
