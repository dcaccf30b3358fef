using System.Collections;
using UnityEngine;

/// <summary>
/// Runs one IEnumerator on its own GameObject. The Run, Pause, Abort and AutoDelete flags let the
/// loop be stopped, and the object can be destroyed when the loop ends.
/// </summary>
public class aeCoroutine : aeMonoBehaviourBase
{
  #region フィールド -------------------------------

  /// <summary>ゲームオブジェクト</summary>
  private GameObject m_object;
  /// <summary>格納するコルーチン</summary>
  private IEnumerator m_coroutine;
  /// <summary>フラグ</summary>
  private aeFlag m_flag;

  #endregion

  #region フラグ -----

  /// <summary>
  /// These values are bit positions in aeFlag, so they must stay within 0 to 31.
  /// </summary>
  private enum eFlag
  {
    Run,        //実行情報
    Pause,      //ポーズ情報
    Abort,      //中止情報
    AutoDelete, //自動削除情報
  }
  #endregion

  #region パブリックメソッド -----------------------

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public aeCoroutine()
  {
    m_object = null;
    m_coroutine = null;
    m_flag = new aeFlag();
  }

  #region メイン -----

  /// <summary>
  /// ゲームオブジェクトターン式の作成
  /// </summary>
  /// <returns>作ったゲームオブジェクト</returns>
  private static aeCoroutine Create( string coroutine_name )
  {
    // Each call creates a separate GameObject, so every runner made through Execution is
    // independent.
    GameObject obj = aeGameObject.Create( coroutine_name );
    aeCoroutine coroutine = aeGameObject.AddComponent<aeCoroutine>( obj );
    coroutine.SetGameObject( obj );
    return coroutine;
  }

  /// <summary>
  /// コルーチン
  /// 引数に指定したコルーチンを実行する。
  /// 引数に指定したオブジェクトがヌルの場合、新規にオブジェクトを作成する。
  /// </summary>
  /// <param name="obj">コルーチン</param>
  /// <param name="routine">コルーチン</param>
  /// <returns>コルーチン</returns>
  public static aeCoroutine PlayCoroutine( aeCoroutine obj, IEnumerator routine )
  {
    // オブジェクトがnullの場合
    if ( !obj )
    {
      // コルーチンを新規に作成して実行する
      obj = Execution( routine, false );
    }
    else
    {
      // コルーチンの登録を行う
      obj.Regist( routine, false );
    }
    // コルーチンを返す
    return obj;
  }

  /// <summary>
  /// 指定したコルーチンを実行する。
  /// 実行と同時に自動削除を行う。
  /// </summary>
  /// <param name="routine">コルーチン</param>
  /// <returns>処理が終わり次第削除されるコルーチン</returns>
  public static aeCoroutine Execution( IEnumerator routine )
  {
    // コルーチン自動削除
    return Execution( routine, true );
  }

  /// <summary>
  /// 指定したコルーチンを実行する。
  /// 実行と同時に自動削除を行うかどうか選択できる。
  /// </summary>
  /// <param name="routine">コルーチン</param>
  /// <param name="auto_del">自動削除するかどうか</param>
  /// <returns>引数で指定した方法で削除されるコルーチン</returns>
  public static aeCoroutine Execution( IEnumerator routine, bool auto_del )
  {
    // This string becomes the name of the created GameObject.
    return Execution( routine, auto_del, "__aeCoroutine" );
  }

  /// <summary>
  /// 指定したコルーチンを実行する。
  /// 実行と同時に自動削除を行うかどうか選択できる。
  /// </summary>
  /// <param name="routine">コルーチン</param>
  /// <param name="auto_del">自動削除するかどうか</param>
  /// <returns>引数で指定した方法で削除されるコルーチン</returns>
  public static aeCoroutine Execution( IEnumerator routine, bool auto_del, string coroutine_name )
  {
    aeCoroutine coroutine = Create( coroutine_name );
    coroutine.SetCoroutine( routine, auto_del );
    return coroutine;
  }

  /// <summary>
  /// コルーチンを削除します。
  /// </summary>
  public void Delete()
  {
    if ( m_object != null )
    {
      aeGameObject.Delete( m_object );
      m_object = null;
    }
    m_coroutine = null;
    // After this, m_flag is null, so the state queries and Regist on this instance must not be
    // called again.
    m_flag = null;
  }

  /// <summary>
  /// 終了していると、コルーチンを登録する（自動的に削除される）
  /// </summary>
  /// <param name="routine">コルーチン</param>
  /// <returns></returns>
  public bool Regist( IEnumerator routine )
  {
    return Regist( routine, true );
  }

  /// <summary>
  /// 終了していると、コルーチンを実行する。
  /// 引数で指定した方法によって、自動削除が行われる。
  /// </summary>
  /// <param name="routine">コルーチン</param>
  /// <param name="auto_del">自動削除をするならtrue</param>
  /// <returns></returns>
  public bool Regist( IEnumerator routine, bool auto_del )
  {
    bool is_run = false;
    // A routine is only accepted once the previous one has stopped running. A null routine is
    // refused, and the method returns false.
    if ( !m_flag.IsOn( (int)eFlag.Run ) && routine != null )
    {
      // オブジェクトがnullの場合、新しいオブジェクトを作成する
      if ( m_object == null )
      {
        // Without an object, SetCoroutine would return before storing or starting anything.
        SetGameObject( aeGameObject.Create( "__aeCoroutine" ) );
      }
      SetCoroutine( routine, auto_del );
      is_run = true;
    }
    return is_run;
  }

  #endregion

  #region 状態 -----

  /// <summary>
  /// 状態が「終了中」かどうか
  /// </summary>
  /// <returns>終了している場合はtrue</returns>
  public bool IsEnd()
  {
    // Also true before any routine has been set, because Run starts off.
    return !m_flag.IsOn( (int)eFlag.Run );
  }

  /// <summary>
  /// 状態が「実行中」かどうか
  /// </summary>
  /// <returns>実行中の場合はtrue</returns>
  public bool IsRunning()
  {
    return m_flag.IsOn( (int)eFlag.Run );
  }

  /// <summary>
  /// 状態が「中止中」かどうか
  /// </summary>
  /// <returns>中止されている場合はtrue</returns>
  public bool IsAbort()
  {
    return m_flag.IsOn( (int)eFlag.Abort );
  }

  /// <summary>
  /// 状態が「一時停止中」かどうか
  /// </summary>
  /// <returns>一時停止中の場合はtrue</returns>
  public bool IsPause()
  {
    return m_flag.IsOn( (int)eFlag.Pause );
  }

  #endregion

  /// <summary>
  /// コルーチンの処理を中断する。
  /// </summary>
  /// <returns></returns>
  public bool Abort()
  {
    bool is_ret = false;
    if ( IsRunning() == true )
    {
      // 中止情報をオン
      m_flag.On( (int)eFlag.Abort );
      // Clearing Run makes the Execution loop break on its next pass, so the wrapped routine is
      // not advanced again.
      m_flag.Off( (int)eFlag.Run );
      is_ret = true;
    }
    return is_ret;
  }

  #endregion

  #region プライベートメソッド ---------------------

  /// <summary>
  /// ゲームオブジェクトのセット
  /// </summary>
  /// <param name="obj">ゲームオブジェクト</param>
  private void SetGameObject( GameObject obj )
  {
    m_object = obj;
  }

  /// <summary>
  /// 自動削除フラグのセット
  /// </summary>
  /// <param name="flag">自動削除フラグ</param>
  private void SetAutoDelete( bool flag )
  {
    if ( flag == true )
    {
      // 自動削除フラグをオン
      m_flag.On( (int)eFlag.AutoDelete );
    }
    else
    {
      // 自動削除フラグをオフ
      m_flag.Off( (int)eFlag.AutoDelete );
    }
  }

  /// <summary>
  /// コルーチンを格納、実行を行う
  /// </summary>
  /// <param name="routine">コルーチン</param>
  private void SetCoroutine( IEnumerator routine, bool auto_del )
  {
    // With no object, nothing is stored and the flags are left as they were.
    if ( m_object == null )
    {
      return;
    }
    m_coroutine = routine;
    // The flags are reset before starting, so a Pause or Abort left over from an earlier routine
    // cannot stop the new one.
    m_flag.On( (int)eFlag.Run );
    m_flag.Off( (int)eFlag.Pause );
    m_flag.Off( (int)eFlag.Abort );
    SetAutoDelete( auto_del );
    StartCoroutine( Execution() );
  }

  /// <summary>
  /// 実行処理
  /// </summary>
  /// <returns></returns>
  private IEnumerator Execution()
  {
    // The first step is deferred by one frame, so the routine begins on the frame after it is set.
    yield return null;
    // The routine is captured once, so later writes to m_coroutine do not change what this loop
    // runs.
    IEnumerator routine = m_coroutine;
    while ( true )
    {
      // コルーチンをnullに変更したとき
      if ( routine == null || m_flag == null )
      {
        // 処理を終了する
        yield break;
      }

      // コルーチンが終了していたら
      if ( !m_flag.IsOn( (int)eFlag.Run ) )
      {
        // 実行を終了する
        break;
      }
      else if ( m_flag.IsOn( (int)eFlag.Pause ) )
      {
        // 一時停止中なので
        // 処理を通らない
        yield return null;
      }
      else if ( !m_flag.IsOn( (int)eFlag.Abort ) && routine != null
        && routine.MoveNext() )
      {
        // 指定のコルーチンの実行終了まで
        // 処理を通過する
        yield return routine.Current;
      }
      else
      {
        // 中断を行ったので終了
        m_flag.Off( (int)eFlag.Run );
      }
    }

    // 自動削除が設定されていたら
    if ( m_flag.IsOn( (int)eFlag.AutoDelete ) )
    {
      // Only reached through the break. The yield break paths, taken for a null routine or after
      // Delete cleared the flags, skip this step.
      Delete();
    }
  }

  #endregion
}
