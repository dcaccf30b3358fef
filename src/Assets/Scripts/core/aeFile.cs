/*
 * Static helpers for whole-file I/O. aeBinaryFile reads and writes raw bytes, optionally starting
 * at an offset. brireZoFile reads UTF-8 text as a list of lines and writes a string. Both loaders
 * return null for a missing file, and each method opens and closes its own stream per call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Collections.Specialized;

namespace aeFile
{
  public class aeBinaryFile
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public aeBinaryFile()
    {
      //なし
    }

    /// <summary>
    /// バイナリーファイルを読み込む
    /// </summary>
    /// <param name="file_name">ファイルパス</param>
    /// <returns>読み込んだデータ</returns>
    public static byte[] Load( string file_name )
    {
      // A missing path returns null instead of letting FileStream throw.
      if ( File.Exists( file_name ) == false )
      {
        return null;
      }

      //読み込む配列
      List<byte> buf = new List<byte>();

      //IO系
      FileStream fs = new FileStream( file_name, FileMode.Open, FileAccess.Read );
      BinaryReader br = new BinaryReader( fs );

      // The file is read in one call of fs.Length bytes, cast to int.
      fs.Seek( 0, SeekOrigin.Begin );

      //読み込む配列を全て読み込む
      buf.AddRange( br.ReadBytes( (int)fs.Length ) );

      fs.Close();

      return buf.ToArray();
    }

    /// <summary>
    /// Byte配列をバイナリーファイルに保存
    /// </summary>
    /// <param name="file_name">ファイルパス</param>
    /// <param name="data">保存するByteデータ</param>
    /// <param name="address">保存を行うときの最初のアドレス</param>
    public static void Save( string file_name, byte[] data, int address )
    {
      //IO系
      FileStream fs = new FileStream( file_name, address == 0 ? FileMode.Create : FileMode.OpenOrCreate, FileAccess.ReadWrite );
      // Address 0 truncates the file through FileMode.Create. Any other address opens or creates
      // the file and writes from that offset, which keeps existing bytes beyond the written range.
      BinaryWriter bw = new BinaryWriter( fs );
      fs.Seek( address, SeekOrigin.Begin );

      //byteをそのまま書き込む
      bw.Write( data );
      fs.Close();
    }
  }

  /// <summary>
  /// The text counterpart of aeBinaryFile, working in whole lines on load and a whole string on
  /// save.
  /// </summary>
  public class brireZoFile
  {

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public brireZoFile()
    {
      //なし
    }

    /// <summary>
    /// テキストファイルを読み込む
    /// </summary>
    /// <param name="file_name">ファイルパス</param>
    /// <returns>読み込んだデータ</returns>
    public static string[] Load( string file_name )
    {
      if ( File.Exists( file_name ) == false )
      {
        return null;
      }

      //一行を挿入していく配列
      StreamReader sr = new StreamReader( file_name, Encoding.UTF8 );
      string line;

      StringCollection buf = new StringCollection();

      while ( ( line = sr.ReadLine() ) != null )
      {
        buf.Add( line );
      }

      //読み終わったので終了
      sr.Close();

      // An empty file also returns null, so callers cannot tell it apart from a missing one.
      if ( buf.Count == 0 )
      {
        return null;
      }

      string[] read_date = new string[buf.Count];
      buf.CopyTo( read_date, 0 );

      return read_date;
    }

    /// <summary>
    /// テキストファイルを作る
    /// </summary>
    /// <param name="file_name">ファイルパス</param>
    /// <param name="data">保存するテキスト</param>
    public static void Save( string file_name, string data )
    {
      //書き込み
      StreamWriter sw = new StreamWriter( file_name, false, Encoding.UTF8 );
      // The writer was opened with append set to false, so the file is replaced. Encoding.UTF8
      // makes StreamWriter write a byte order mark first.
      sw.Write( data );
      sw.Close();
    }
  }
}
