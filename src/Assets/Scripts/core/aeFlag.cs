/// <summary>
/// フラグ処理を簡略化するクラス
/// </summary>
public class aeFlag
{
  #region フィールド -------------------------------
 
  /// <summary>フラグ情報を格納する</summary>
  private uint m_data;
 
  #endregion
 
  #region パブリックメソッド -----------------------
 
  /// <summary>
  /// コンストラクタ
  /// </summary>
  public aeFlag()
  {
    Clear();
  }
 
  /// <summary>
  /// コンストラクタ
  /// </summary>
  /// <param name="data">セットしたいデータ</param>
  public aeFlag( uint data )
  {
    SetEntity( data );
  }
 
  #region セットメソッド -----
 
  /// <summary>
  /// 引数に指定したフラグにセットする。
  /// trueをセットすると引数に指定したフラグがONに、
  /// falseをセットすると引数に指定したフラグがOFFになる。
  /// </summary>
  /// <param name="flag">指定したフラグ</param>
  /// <param name="is_set">ON OR OFF</param>
  /// <returns></returns>
  public uint Set( int flag, bool is_set )
  {
    if ( is_set == true )
    {
      return On( flag );
    }
 
    return Off( flag );
  }
 
  /// <summary>
  /// フラグをONにする。
  /// 指定したフラグが存在しない場合は、0が返される。
  /// </summary>
  /// <param name="flag">ONにしたいフラグ</param>
  /// <returns></returns>
  public uint On( int flag )
  {
    // フラグが指定した範囲を超えている場合は、処理を抜ける
    if ( ErrorArrayCheck( flag ) )
    {
      // Returning 0 for a bad index looks the same as a state with every flag off.
      return 0;
    }
    // For flag 31, 1 << 31 is negative as an int. The uint cast keeps it as bit 0x80000000.
    m_data |= (uint)( 1 << ( flag & 31 ) );
    return m_data;
  }
 
  /// <summary>
  /// フラグをOFFにする。
  /// </summary>
  /// <param name="flag">OFFにしたいフラグ</param>
  /// <returns></returns>
  public uint Off( int flag )
  {
    // フラグが指定した範囲を超えている場合は、処理を抜ける
    if ( ErrorArrayCheck( flag ) )
    {
      return 0;
    }
    // For flag 2 the mask is 0xFFFFFFFB, so only that bit is cleared.
    m_data &= (uint)~( 1 << ( flag & 31 ));
    return m_data;
  }
 
  #endregion
 
  #region 判定 -----

  /// <summary>
  /// フラグがONかどうかを判定する。
  /// 指定したフラグが存在しない場合はfalseが返される。
  /// </summary>
  /// <param name="flag">判定したいフラグ</param>
  /// <returns>true:ON false:OFF</returns>
  public bool IsOn( int flag )
  {
    // フラグが指定した範囲を超えている場合は、処理を抜ける
    if ( ErrorArrayCheck( flag ) )
    {
      return false;
    }
    // No shift mask is needed here because the check above limits flag to 0 to 31.
    return ( ( m_data & (uint)( 1 << flag ) ) != 0 );
  }
 
  /// <summary>
  /// 引数に指定したフラグが、任意の状態かどうか判定する。
  /// </summary>
  /// <param name="flag">調べたいフラグ</param>
  /// <param name="check">ONかOFFの状態を入れる</param>
  /// <returns>true:OK false:NG</returns>
  public bool Check( int flag, bool check )
  {
    // フラグが指定した範囲を超えている場合は、処理を抜ける
    if ( ErrorArrayCheck( flag ) )
    {
      return false;
    }
    // A flag out of range gives false whichever state is asked for.
    return ( ( IsOn( flag ) ) == check );
  }
 
  /// <summary>
  /// 指定したフラグがONなのかどうかを返す。
  /// </summary>
  /// <param name="flag">調べたいフラグ</param>
  /// <returns>true:ON false:OFF</returns>
  public bool Check( int flag )
  {
    bool check = true;
    // フラグが指定した範囲を超えている場合は、処理を抜ける
    if ( ErrorArrayCheck( flag ) )
    {
      return false;
    }
    return ( ( IsOn( flag ) ) == check );
  }
 
  #endregion
 
  /// <summary>
  /// フラグを逆転する。
  /// ONだったら、OFFに。
  /// OFFだったら、ONに。
  /// </summary>
  /// <param name="flag">フラグ</param>
  /// <returns>指定したフラグ</returns>
  public uint Reverse( int flag )
  {
    // フラグが指定した範囲を超えている場合は、処理を抜ける
    if ( ErrorArrayCheck( flag ) )
    {
      return 0;
    }
    // Toggles a single bit. Reversing flag 0 twice returns m_data to its starting value.
    m_data ^= (uint)( 1 << ( flag & 31 ) );
    return m_data;
  }

  #region ゲッターセッター -----
 
  /// <summary>
  /// フラグ情報を全てクリアする。
  /// </summary>
  public uint Clear()
  {
    m_data = 0;
    return m_data;
  }
 
  /// <summary>
  /// フラグ情報をセットする。
  /// </summary>
  /// <param name="data">セットする情報</param>
  public uint SetEntity( uint data )
  {
    m_data = data;
    return m_data;
  }
 
  /// <summary>
  /// フラグ情報を取得する。
  /// </summary>
  /// <returns>フラグ情報</returns>
  public uint GetEntity()
  {
    return m_data;
  }
 
  /// <summary>
  /// 引数に指定した値と、フラグ情報で論理演算AND演算を行う。
  /// </summary>
  /// <param name="data">指定した値</param>
  /// <returns>AND演算した結果</returns>
  public uint GetAND( uint data )
  {
    return ( m_data & data );
  }
 
  /// <summary>
  /// 引数に指定した値と、フラグ情報で論理演算XOR演算を行う。
  /// </summary>
  /// <param name="data">指定した値</param>
  /// <returns>XOR演算した結果</returns>
  public uint GetXOR( uint data )
  {
    return ( m_data ^ data );
  }
 
  /// <summary>
  /// 引数に指定した値と、フラグ情報で論理演算OR演算を行う。
  /// </summary>
  /// <param name="data">指定した値</param>
  /// <returns>OR演算した結果</returns>
  public uint GetOR( uint data )
  {
    return ( m_data | data );
  }
 
  #endregion
 
  #endregion
 
  #region プライベートメソッド ---------------------
   
  /// <summary>
  /// 何番目のフラグを参照するかエラーチェックをする。
  /// フラグの存在しないところを指定するとエラーを返すように処理してます。
  /// </summary>
  /// <returns>エラーが発生した場合はtrue</returns>
  private bool ErrorArrayCheck( int flag )
  {
    // Valid indexes are 0 to 31, one for each bit of the uint.
    return ( flag < 0 || flag > 31 );
  }
 
  #endregion
}
