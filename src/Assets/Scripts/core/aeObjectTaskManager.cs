/// <summary>
/// biobike専用のタスクマネージャー
/// タスクを管理しています
/// </summary>
public class aeObjectTaskManager : aeBase
{
  /// <summary>エラーコード</summary>
  private const int ERROR = -1;
  /// <summary>登録解除情報 ※登録解除前の、一つ前のタスクがいない場合</summary>
  private const int PREV_TASK_NONE = -1;
  /// <summary>登録解除情報 ※登録解除後の、一つ後のタスクがいない場合</summary>
  private const int NEXT_TASK_NONE = -1;
  /// <summary>登録可能最大タスク数 デフォルト</summary>
  protected const int DEFAULT_TASK_MAX_COUNT = 400;

  /// <summary>先頭タスクの登録プライオリティ</summary>
  private const int FIRST_TASK_PRIORITY = 0;
  /// <summary>最終タスクの登録プライオリティ</summary>
  private const int LAST_TASK_PRIORITY = int.MaxValue;

  /// <summary>先頭タスクの登録ID</summary>
  private const int FIRST_TASK_ID = 0;
  /// <summary>最終タスクの登録ID</summary>
  private const int LAST_TASK_ID = 1;

  /// <summary>ポーズしていない ポーズレベル</summary>
  private const int NOT_PAUSE = 0;
  /// <summary>SetPauseに渡すポーズレベル これより低いポーズレベルのタスクが止まる</summary>
  public static class ePauseLevel
  {
    /// <summary>ポーズしない</summary>
    public const int Non = NOT_PAUSE;
    /// <summary>背景とゲームのUIを止める（カットイン、スキル以上は動く）</summary>
    public const int HigherThanBackGround = 12000;
    /// <summary>ポップアップより下を全部止める</summary>
    public const int HigherThanUI = 15000;
  }

  /// <summary>タスクリスト</summary>
  private aeObjectTask[] m_task_array = null;
  /// <summary>タスクリストに対して、登録されているか登録されていないか</summary>
  private eRegistInfo[] m_task_regist_info_array = null;
  /// <summary>これから削除するタスク</summary>
  private aeObjectTask m_delete_task = null;
  /// <summary>実行処理中のタスクの登録ID</summary>
  private int m_exec_task_id = ERROR;

  /// <summary>登録可能最大タスク数</summary>
  private int m_max_task_count = DEFAULT_TASK_MAX_COUNT;
  /// <summary>現在のタスク登録数</summary>
  protected int m_now_task_count;
  /// <summary>予約しているポーズレベル</summary>
  private int m_reserve_pause_level;
  /// <summary>現在のポーズレベル</summary>
  private int m_pause_level;

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public aeObjectTaskManager()
  {
  }

  /// <summary>
  /// This is created lazily on the first GetInstance. Initialize runs before the instance is
  /// returned, so the sentinel tasks exist before any RegistTask call.
  /// </summary>
  private static aeObjectTaskManager m_instance = null;
  public static aeObjectTaskManager GetInstance()
  {
    if ( m_instance == null )
    {
      m_instance = new aeObjectTaskManager();
      m_instance.Initialize();
    }
    return m_instance;
  }

  /// <summary>
  /// 初期化
  /// </summary>
  private void Initialize()
  {
    //先頭と最終で２つのタスク分だけ登録数を増やす
    int max_count = DEFAULT_TASK_MAX_COUNT;
    // Two extra slots hold the head and tail sentinels, giving 402 slots, with ids 0 and 1
    // reserved for them.
    max_count += 2;

    //配列領域確保
    m_task_array = new aeObjectTask[max_count];
    // A new enum array is filled with its zero value, NonRegist, so every slot starts free.
    m_task_regist_info_array = new eRegistInfo[max_count];
    //登録可能最大タスク数更新
    m_max_task_count = max_count;

    //先頭と最終のタスクを用意
    aeObjectTask first_task = new aeObjectTask();
    // The head sentinel has priority 0 and the tail has int.MaxValue, and together they bracket
    // every real task. Insertion therefore always finds a successor, and traversal stops on
    // reaching id 1.
    aeObjectTask last_task = new aeObjectTask();

    //先頭と最終を登録
    //先頭:プライオリティ０ 登録ID０をもつ最初のタスク 前も後もいないタスクとして登録
    int first_task_id = Regist( first_task, FIRST_TASK_PRIORITY, FIRST_TASK_ID, PREV_TASK_NONE, NEXT_TASK_NONE );
    // These calls skip CanRegist and leave m_now_task_count alone, so the sentinels are never
    // counted. Registering the tail with prev 0 makes Regist set the head's next to 1, forming
    // 0→1.
    if ( first_task_id == ERROR )
    {
      aeDebug.Error( "TaskManager FirstTask Regist Error" );
    }

    //最終:プライオリティMAX 登録ID１をもつ最後のタスク 前もいて、後はいないタスクとして登録
    int last_task_id = Regist( last_task, LAST_TASK_PRIORITY, LAST_TASK_ID, FIRST_TASK_ID, NEXT_TASK_NONE );
    if ( last_task_id == ERROR )
    {
      aeDebug.Error( "TaskManager LastTask Regist Error" );
    }
  }

  /// <summary>
  /// 指定のプライオリティでタスクを登録
  /// priorityに指定する値は１以上Int.maxValue未満の数字です
  /// 
  /// </summary>
  /// <param name="task">登録したいタスク</param>
  /// <param name="priority">処理する優先度 低い物から処理される</param>
  /// <returns>登録したタスクの登録ID</returns>
  public int RegistTask( aeObjectTask task, int priority = 100 )
  {
    // Priority defaults to 100.
    return RegistTask( task, priority, false );
  }

  /// <summary>
  /// 指定のプライオリティでタスクを登録
  /// priorityに指定する値は１以上Int.maxValue未満の数字です
  /// 
  /// </summary>
  /// <param name="task">登録したいタスク</param>
  /// <param name="priority">処理する優先度 低い物から処理される</param>
  /// <returns>登録したタスクの登録ID</returns>
  public int RegistTask( aeObjectTask task, int priority, bool has_load_process )
  {
    return RegistTask( task, priority, has_load_process, string.Empty );
  }

  /// <summary>
  /// 指定のプライオリティでタスクを登録
  /// プライオリティに指定する値は１以上Int.maxValue未満の数字です
  /// </summary>
  /// <param name="task">登録したいタスク</param>
  /// <param name="priority">処理する優先度 低い物から処理される</param>
  /// <returns>登録したタスクの登録ID</returns>
  public int RegistTask( aeObjectTask task, int priority, bool has_load_process, string task_name )
  {
    // CanRegist checks the task count against the capacity and requires a priority between 1 and
    // int.MaxValue-1.
    if ( CanRegist( task, priority ) == false )
    {
      return ERROR;
    }

    //登録idを取得
    //０番目は先頭（プライオリティ０）
    //１番目は最終（プライオリティMAX）
    //なので必ず後ろに二個つなげて登録を行う感じ
    int index = GetNonRegistIndex();
    // The lowest free slot becomes the task id. A slot in Deleting state is not free until
    // DeleteTaskExecution has run, so ids are reused only after that.
    if ( index == ERROR )
    {
      return ERROR;
    }
    task.SetTaskName( task_name );
    task.SetHasLoadProcess( has_load_process );

    //登録idを利用して、どのタスクの後に登録されるか、前に登録されるかを求める
    //先頭はFIRST_TASK_ID、最後は名LAST_TASK_PRIORITY
    int idx = index;
    int now_task_id = FIRST_TASK_ID;
    while ( true )
    {
      // The strict less-than puts a new task before the first task with a higher priority, so
      // equal priorities keep registration order. For example, with head 0, A at 100, B at 100 and
      // the tail, a new task at 100 passes the head, A and B, stops at the tail, and is linked
      // between B and the tail.
      if ( priority < m_task_array[now_task_id].GetPriority() )
      {
        //現在のタスクのプライオリティが大きい場合
        //指定のタスクの前に登録
        int prev_task_id = m_task_array[now_task_id].GetPrevTaskId();
        int next_task_id = now_task_id;

        //登録する当タスク数を更新
        m_now_task_count++;

        //リスト情報に登録
        return Regist( task, priority, idx, prev_task_id, next_task_id );
      }
      now_task_id = m_task_array[now_task_id].GetNextTaskId();

      // PREV_TASK_NONE has the same value as NEXT_TASK_NONE, so this is the end-of-list check. The
      // tail's int.MaxValue priority ends the walk before it is reached.
      if ( now_task_id == PREV_TASK_NONE )
      {
        //ここにくることはあり得ない　最終タスクが登録されているから、必ずここより大きいプライオリティが存在する
        return ERROR;
      }
    }
  }

  /// <summary>
  /// 登録
  /// </summary>
  /// <param name="task"></param>
  /// <param name="priority"></param>
  /// <param name="index"></param>
  /// <param name="prev_task_id"></param>
  /// <param name="next_task_id"></param>
  /// <returns></returns>
  private int Regist( aeObjectTask task, int priority, int index, int prev_task_id, int next_task_id )
  {
    //現在の登録情報を更新
    m_task_regist_info_array[index] = eRegistInfo.Regist;

    //プライオリティを格納
    task.SetPriority( priority );

    //登録IDを格納
    task.SetTaskId( index );

    //次のタスクをセット
    task.SetNextTaskId( next_task_id );

    //前のタスクをセット
    task.SetPrevTaskId( prev_task_id );

    //もし前のタスクがいるならば
    //後ろのタスク＝当タスクに設定する
    if ( prev_task_id != PREV_TASK_NONE )
    {
      // Both neighbours are relinked before the task is stored, so the new node is spliced in
      // between prev and next.
      m_task_array[prev_task_id].SetNextTaskId( index );
    }

    //もし次のタスクがいるならば
    //前のタスク＝当タスクに設定する
    if ( next_task_id != NEXT_TASK_NONE )
    {
      m_task_array[next_task_id].SetPrevTaskId( index );
    }

    //タスクを格納
    m_task_array[index] = task;

    return index;
  }

  /// <summary>
  /// 登録可能かどうか
  /// </summary>
  /// <param name="task">登録したいタスク</param>
  /// <param name="priority">処理する優先度 低い物から処理される</param>
  /// <returns>登録可能ならtrue</returns>
  private bool CanRegist( aeObjectTask task, int priority )
  {
    //もし登録する最大数を超えたとき
    if ( m_now_task_count >= m_max_task_count )
    {
      //登録失敗
      aeDebug.Error( "TaskRegistError TaskManager No Buffer" );
      // The count includes tasks awaiting deletion, because it only drops in Delete.
      return false;
    }

    //指定のプライオリティの範囲をチェック
    if ( RangeCheck( FIRST_TASK_PRIORITY + 1, LAST_TASK_PRIORITY - 1, priority ) == false )
    {
      //登録失敗
      aeDebug.Error( "TaskRegistError PriorityError : " + priority );
      // Priorities 0 and int.MaxValue are refused so that no task can sort before the head or
      // after the tail.
      return false;
    }

    return true;
  }

  /// <summary>
  /// 指定の値が範囲チェック内にあるかどうか
  /// </summary>
  /// <param name="start"></param>
  /// <param name="end"></param>
  /// <param name="value"></param>
  /// <returns></returns>
  private bool RangeCheck( int start, int end, int value )
  {
    if ( value < start )
    {
      return false;
    }
    else if ( value > end )
    {
      return false;
    }
    return true;
  }

  /// <summary>
  /// 登録するための現在未登録のインデックス
  /// </summary>
  /// <returns>現在未登録のインデックス</returns>
  private int GetNonRegistIndex()
  {
    for ( int i = 0; i < m_max_task_count; i++ )
    {
      // The scan runs from slot 0, so ids 0 and 1 are never handed out while the sentinels hold
      // them.
      if ( (int)m_task_regist_info_array[i] == (int)eRegistInfo.NonRegist )
      {
        return i;
      }
    }
    aeDebug.Error( "TaskRegistError TaskManager No Buffer" );
    return ERROR;
  }

  /// <summary>
  /// タスクを登録解除
  /// ※登録解除はUnregistを呼ぶ前に型変換は行っておきましょう。
  /// 　先に行わなかった場合、タスク側の各処理に、ヌル設定アクセス違反のエラーがはかれます
  /// 
  /// task = m_task_array[task_id] as T;
  /// </summary>
  /// <param name="task_id">登録解除したいタスクの登録ID</param>
  /// <returns>登録解除に成功したかどうか true:成功 false:失敗</returns>
  public bool UnRegist( int task_id )
  {

    if ( task_id < 0 )
    {
      //エラーのindex
      return false;
    }

    // The sentinels are refused because every traversal depends on them.
    if ( task_id == FIRST_TASK_ID || task_id == LAST_TASK_ID )
    {
      //指定のタスクは削除しない
      return false;
    }

    // Requiring Regist state rejects a task that is already pending deletion, so each task enters
    // the delete list only once.
    if ( m_task_array[task_id] == null || m_task_regist_info_array[task_id] != eRegistInfo.Regist )
    {
      return false;
    }

    //登録解除予約
    RegistToDeleteList( task_id );

    // Removal is deferred: the task is unlinked now and released at the start of the next
    // Execution.
    return true;
  }

  /// <summary>
  /// 全タスクを登録解除
  /// </summary>
  /// <returns>登録解除に成功したかどうか true:成功 false:失敗</returns>
  public bool UnRegistAll()
  {
    int now_task_id = FIRST_TASK_ID;
    now_task_id = m_task_array[now_task_id].GetNextTaskId();
    while ( true )
    {
      if ( now_task_id == LAST_TASK_ID )
      {
        break;
      }

      aeObjectTask task = m_task_array[now_task_id];
      // The next id is read before RegistToDeleteList rewrites this task's links for the delete
      // list.
      now_task_id = task.GetNextTaskId();

      // Tasks whose auto-delete flag is off stay registered.
      if ( task.GetAutoDeleteFlg() == false )
      {
        continue;
      }

      //登録解除予約
      RegistToDeleteList( task.GetTaskId() );
    }

    return true;
  }

  /// <summary>
  /// 指定のタスクを登録解除予約に入れる
  /// </summary>
  /// <param name="task_id">登録解除する登録ID</param>
  private void RegistToDeleteList( int task_id )
  {
    //指定のタスクを登録解除予約リストに入れる
    //その登録解除予約レストのタスクの前と後ろのタスクをもっていた、
    //指定の登録解除するタスクはそのポインタをキャストできないので、
    //新たに、格納しておき、指定の登録解除するタスクの前と後ろのタスクを連結する
    aeObjectTask unregist_task = m_task_array[task_id];

    int prev_task_id = unregist_task.GetPrevTaskId();
    int next_task_id = unregist_task.GetNextTaskId();

    // Unlinking at once makes the remaining loops of the current pass skip the task.
    m_task_array[prev_task_id].SetNextTaskId( next_task_id );
    m_task_array[next_task_id].SetPrevTaskId( prev_task_id );
    m_task_regist_info_array[task_id] = eRegistInfo.Deleting;

    //実行処理中のタスクなら、実行位置を一つ前のタスクに戻す
    if ( task_id == m_exec_task_id )
    {
      // When the task being run is removed mid-pass, the cursor moves back to its predecessor, and
      // the pass continues with the successor. For example, with list 0→5→7→1, if task 5 is
      // unregistered while it runs, the cursor becomes 0, 0's next is now 7, and task 7 runs next.
      m_exec_task_id = prev_task_id;
    }

    //登録解除の最初のタスク
    if ( m_delete_task == null )
    {
      // Pending deletions reuse the tasks' own prev and next fields as a second list, and each new
      // entry is pushed on the front.
      m_delete_task = unregist_task;
      m_delete_task.SetNextTaskId( NEXT_TASK_NONE );
      m_delete_task.SetPrevTaskId( PREV_TASK_NONE );
      return;
    }

    //現在の登録解除予約しているタスクの前に、今追加する登録解除タスク
    m_delete_task.SetPrevTaskId( task_id );
    unregist_task.SetNextTaskId( m_delete_task.GetTaskId() );
    m_delete_task = unregist_task;

    return;
  }

  /// <summary>
  /// 登録解除実行
  /// </summary>
  private void DeleteTaskExecution()
  {
    if ( m_delete_task == null )
    {
      return;
    }

    while ( true )
    {
      // The next pending id is read before Delete nulls the slot.
      int delete_task_id = m_delete_task.GetNextTaskId();
      Delete( m_delete_task.GetTaskId() );

      if ( delete_task_id == NEXT_TASK_NONE )
      {
        m_delete_task = null;
        break;
      }
      m_delete_task = m_task_array[delete_task_id];
    }

    return;
  }

  /// <summary>
  /// 指定のタスクを登録解除
  /// </summary>
  /// <param name="task_id">登録解除する登録ID</param>
  private void Delete( int task_id )
  {
    //登録状況をクリア
    m_task_regist_info_array[task_id] = eRegistInfo.NonRegist;

    //タスクを削除
    m_task_array[task_id].Release();
    // After Release and Clean, the slot is nulled and marked NonRegist so GetNonRegistIndex can
    // reuse it.
    m_task_array[task_id].Clean();
    m_task_array[task_id] = null;

    //登録数を更新
    m_now_task_count--;
  }

  /// <summary>
  /// This counts registered tasks, including those pending deletion, but never the sentinels.
  /// </summary>
  public int GetNowTaskCount()
  {
    return m_now_task_count;
  }

  /// <summary>
  /// ポーズレベルを設定
  /// </summary>
  /// <param name="pause_level"></param>
  public void SetPause( int pause_level )
  {
    // Only the requested level is stored here. It takes effect at the start of the next Execution.
    m_reserve_pause_level = pause_level;
    return;
  }

  /// <summary>ゲットポーズ</summary>
  public int GetPause()
  {
    // This returns the level last applied, so a value passed to SetPause shows up here only after
    // the next Execution.
    return m_pause_level;
  }

  /// <summary>
  /// ポーズレベルが前回と違うかどうか
  /// </summary>
  /// <returns></returns>
  private bool HasPauseLvChanged()
  {
    if ( m_pause_level == m_reserve_pause_level )
    {
      return false;
    }

    // Copying the requested level makes the change apply once, so it is seen only on the tick
    // where it differs.
    m_pause_level = m_reserve_pause_level;
    return true;
  }

  /// <summary>
  /// ポーズレベル変更に伴う実行処理
  /// </summary>
  private void PauseLevelChangeExecution()
  {
    int now_task_id = FIRST_TASK_ID;

    while ( true )
    {
      now_task_id = m_task_array[now_task_id].GetNextTaskId();
      if ( now_task_id == LAST_TASK_ID )
      {
        break;
      }
      // A task whose pause level is below the current level is paused. For example, at
      // HigherThanBackGround, 12000, a task at 15000 keeps running and one at 0 is paused. A task
      // at or above the level resumes only if its status is Pause.
      aeObjectTask task = m_task_array[now_task_id];

      //ポーズレベルが違う場合
      if ( task.GetPauseLv() < m_pause_level )
      {
        //ポーズ
        task.Pause();
      }
      //ポーズレベルが同じ場合
      else if ( task.GetNowStatus() == aeObjectTask.eTaskStatus.Pause )
      {
        //ポーズから解除
        task.Resume();
      }
    }

    return;
  }

  /// <summary>
  /// 実行処理
  /// </summary>
  public void Execution()
  {
    //プライオリティ順に登録されているので、先頭から順に実行していく
    //更新されている（pauseされている場合は更新されない）

    //登録解除予約されているタスクの登録解除を実行する
    DeleteTaskExecution();

    //ポーズレベルに変更があった場合
    if ( HasPauseLvChanged() )
    {
      //ポーズレベル切り替え時の処理
      PauseLevelChangeExecution();
    }

    // Each tick flushes pending deletions, applies any pause change, then makes three passes over
    // the whole list in priority order: Pre, Main and Post. The Debug execution types are not run
    // from here.
    Execution( eExectionType.Pre );
    Execution( eExectionType.Main );
    Execution( eExectionType.Post );
  }

  /// <summary>
  /// 実行処理
  /// </summary>
  /// <param name="exe_type">実行種類</param>
  private void Execution( eExectionType exe_type )
  {
    //プライオリティ順に登録されているので、先頭から順に実行していく
    int now_task_id = FIRST_TASK_ID;
    // The cursor is kept in a field so that RegistToDeleteList can move it when the task being run
    // is removed.
    m_exec_task_id = FIRST_TASK_ID;

    while ( true )
    {
      // The next task is read from the cursor at each step, so a task registered after the
      // cursor's position runs in this same pass.
      now_task_id = m_task_array[m_exec_task_id].GetNextTaskId();
      if ( now_task_id == LAST_TASK_ID )
      {
        break;
      }
      m_exec_task_id = now_task_id;
      aeObjectTask task = m_task_array[now_task_id];

      //初期化していない場合
      if ( task.HasInitialized() == false )
      {
        //初期化処理
        task.Initialize();
      }

      //ステータスが変更されている場合
      if ( task.HasStatusChanged() == true )
      {
        //ステータス変更時の処理
        StatusChangeProcess( task );
      }

      //ロード処理を行っていない場合
      if ( task.HasLoaded() == false )
      {
        //ロード中の実行処理
        LoadExecution( task, exe_type );
        // A task that has not finished loading runs only its load callbacks and skips the pause
        // and normal handling.
        continue;
      }

      //ポーズ中の場合
      if ( task.IsPause() )
      {
        // A paused task gets its pause callbacks instead of the normal ones.
        PauseExecution( task, exe_type );
        continue;
      }

      NormalExecution( task, exe_type );
    }
  }

  /// <summary>
  /// ステータス変更時の処理
  /// </summary>
  /// <param name="task">タスク</param>
  private void StatusChangeProcess( aeObjectTask task )
  {
    //前のタスク状態を受け取る
    aeObjectTask.eTaskStatus old_status = task.GetOldStatus();

    //行っていた処理の終了処理
    switch ( old_status )
    {
      case aeObjectTask.eTaskStatus.Load:
        {
          // The callback chosen is the ending step of the status the task is leaving.
          // StatusChangeProcessFinished is then called whatever that status was.
          task.LoadTerminateProcess();
          break;
        }
      case aeObjectTask.eTaskStatus.Normal:
        {
          task.TerminateProcess();
          break;
        }
      case aeObjectTask.eTaskStatus.Pause:
        {
          task.PauseTerminateProcess();
          break;
        }
    }

    //終了処理完了通知
    task.StatusChangeProcessFinished();

    return;
  }

  /// <summary>
  /// ロード中の実行処理
  /// </summary>
  /// <param name="task">ロード処理を実行するタスク</param>
  private void LoadExecution( aeObjectTask task, eExectionType exe_type )
  {
    // The load initialisation runs only while HasLoadInitialized reports false, before the first
    // load callback.
    if ( task.HasLoadInitialized() == false )
    {
      //ロード前の初期化処理
      task.LoadInitializeProcess();
    }

    //前と後の実行処理
    switch ( exe_type )
    {
      case eExectionType.Pre:
        {
          task.PreLoadExecution();
          break;
        }
      case eExectionType.Main:
        {
          task.LoadExecution();
          break;
        }
      case eExectionType.Post:
        {
          task.PostLoadExecution();
          break;
        }
      case eExectionType.DebugPre:
        {
          task.DebugPreLoadExecution();
          break;
        }
      case eExectionType.DebugMain:
        {
          task.DebugLoadExecution();
          break;
        }
      case eExectionType.DebugPost:
        {
          task.DebugPostLoadExecution();
          break;
        }
    }
    return;
  }

  /// <summary>
  /// 通常中の実行処理
  /// </summary>
  /// <param name="task">通常処理を実行するタスク</param>
  private void NormalExecution( aeObjectTask task, eExectionType exe_type )
  {
    // The normal initialisation runs only while HasNormalInitialized reports false, before the
    // first normal callback.
    if ( task.HasNormalInitialized() == false )
    {
      //通常処理前の初期化処理
      task.InitializeProcess();
    }

    switch ( exe_type )
    {
      case eExectionType.Pre:
        {
          task.PreExecution();
          break;
        }
      case eExectionType.Main:
        {
          task.Execution();
          break;
        }
      case eExectionType.Post:
        {
          task.PostExecution();
          break;
        }
      case eExectionType.DebugPre:
        {
          task.DebugPreExecution();
          break;
        }
      case eExectionType.DebugMain:
        {
          task.DebugExecution();
          break;
        }
      case eExectionType.DebugPost:
        {
          task.DebugPostExecution();
          break;
        }
    }
    return;
  }

  /// <summary>
  /// ポーズ中の実行処理
  /// </summary>
  /// <param name="task">ポーズ処理を実行するタスク</param>
  private void PauseExecution( aeObjectTask task, eExectionType exe_type )
  {
    // The pause initialisation runs only while HasPauseInitialized reports false, before the first
    // pause callback.
    if ( task.HasPauseInitialized() == false )
    {
      //ポーズ前の初期化処理
      task.PauseInitializeProcess();
    }

    switch ( exe_type )
    {
      case eExectionType.Pre:
        {
          task.PrePauseExecution();
          break;
        }
      case eExectionType.Main:
        {
          task.PauseExecution();
          break;
        }
      case eExectionType.Post:
        {
          task.PostPauseExecution();
          break;
        }
      case eExectionType.DebugPre:
        {
          task.DebugPrePauseExecution();
          break;
        }
      case eExectionType.DebugMain:
        {
          task.DebugPauseExecution();
          break;
        }
      case eExectionType.DebugPost:
        {
          task.DebugPostPauseExecution();
          break;
        }
    }

    return;
  }

  /// <summary>
  /// 実行デバッグ種類
  /// </summary>
  private enum eExectionType
  {
    /// <summary>前処理</summary>
    Pre,
    /// <summary>メイン</summary>
    Main,
    /// <summary>後処理</summary>
    Post,
    /// <summary>デバッグ前情報</summary>
    DebugPre,
    /// <summary>デバッグメイン</summary>
    DebugMain,
    /// <summary>デバッグ後情報</summary>
    DebugPost,
  }
  /// <summary>
  /// 登録情報
  /// </summary>
  private enum eRegistInfo
  {
    /// <summary>
    /// NonRegist is the zero value, so a freshly allocated array marks every slot as free.
    /// </summary>
    NonRegist,  //空いている
    Regist,     //使われている
    /// <summary>
    /// A Deleting slot is already unlinked from the run list but still holds its task until
    /// DeleteTaskExecution clears it.
    /// </summary>
    Deleting,   //登録解除予約中
  }
}
