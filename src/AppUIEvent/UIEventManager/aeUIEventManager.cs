/*
 * Lazily creates a singleton that holds a fixed-size array of pending UI events. AddUiEvent puts
 * an event in the first free slot. CheckEventAction is given the clicked objects, runs the first
 * stored event whose REQUEST_OBJECT matches one of them, and frees that slot. SceneChange events
 * are never run here; they stay stored until deleted and are found through IsSceneChangeActive and
 * GetSceneChangeData. m_event_count tracks filled slots so that CheckEventAction can return early
 * when nothing is pending.
 */
using UnityEngine;

public class aeUIEventManager : aeBase
{
    /// <summary>
    /// Slot count used when the instance is created through GetInstance or the parameterless
    /// CreateInstance.
    /// </summary>
    private const int DEFAULT_MAX_EVENT_COUNT       = 3;    //!< デフォルトでは、同時実行イベント数は3つ

    /// <summary>
    /// Upper clamp for max_event_count in CreateInstance.
    /// </summary>
    private const int DEFAULT_MAX_SETTING_EVENT_COUNT = 32; //!< アプリケーション全体での、最大設定値

    //! 破棄されると、メモリリーク・・・
    protected static aeUIEventManager m_instance;           //!< 破棄されると、メモリリークするが、破棄すると使用できない
                                                            //!< メソッドを呼ばないようにすれば、大丈夫なので、残した

    /// <summary>
    /// イベント終了時のDelegate 現在は、下のイベントのみに使用
    /// //!< SceneChange終了時にスクリーンチェンジを削除など
    /// </summary>
    /// <param name="data">実行されるイベントの情報（登録したオブジェやイベント種類）</param>
    public delegate void        OnExcuteDelegate( aeUIEventData data );

    /// <summary>
    /// A null entry is a free slot; entries keep their positions, so matching order follows slot
    /// index rather than the time of adding.
    /// </summary>
    public aeUIEventData[]      m_event_list;

    /// <summary>
    /// Number of occupied slots, read only as the early exit in CheckEventAction.
    /// </summary>
    private int                 m_event_count;
    

    private void Create( int max_event_count )
    {
        //UIイベントのデータリストを作成
        m_event_list = new aeUIEventData[ max_event_count ];
    }

    /// <summary>
    /// UIイベントマネージャを取得
    /// </summary>
    /// <returns>UIイベントのマネージャクラス</returns>
    public static aeUIEventManager CreateInstance()
    {
        return CreateInstance( DEFAULT_MAX_EVENT_COUNT );
    }

    /// <summary>
    /// Clamps the size to the range 1 to 32, so 0 becomes 1 and 50 becomes 32. The size only
    /// matters on first creation; once an instance exists, the argument is ignored and the existing
    /// instance is returned.
    /// </summary>
    public static aeUIEventManager CreateInstance( int max_event_count )
    {
        if( max_event_count < 1 )
        {
            max_event_count = 1;
        }
        else if( max_event_count > DEFAULT_MAX_SETTING_EVENT_COUNT )
        {
            max_event_count = DEFAULT_MAX_SETTING_EVENT_COUNT;
        }

        if( m_instance == null )
        {
            m_instance = new aeUIEventManager();
            m_instance.Create( max_event_count );
        }


        return m_instance;

    }

    /// <summary>
    /// UIイベントマネージャのインスタンスを取得
    /// </summary>
    /// <returns>UIイベントマネージャのインスタンス</returns>
    public static aeUIEventManager GetInstance()
    {


        if( m_instance == null )
        {
            // On first access the instance is created with the default of 3 slots.
            return CreateInstance();
        }

        return m_instance;
    }

    /// <summary>
    /// 納入したイベントを追加する
    /// </summary>
    /// <param name="data">登録したイベントデータリスト</param>
    public void AddUiEvent( aeUIEventData data )
    {
 
        // Takes the first free slot; the same data object can be added again and then occupies two
        // slots.
        for ( int i = 0; i < m_event_list.Length; i++ )
        {
            if( m_event_list[i] == null )
            {
                m_event_list[i] = data;
                m_event_count++;
                return;
            }
        }

        // When every slot is full, the event is dropped and only a warning is logged.
        aeDebug.Warning( ToString(), ":", data.REQUEST_OBJECT.name, " からのイベント:" +
            data.EVENT_TYPE.ToString(), "を登録できませんでした"  );

    }

    /// <summary>
    /// 納入したイベントを削除する
    /// </summary>
    /// <param name="data">登録したイベントデータリスト</param>
    public void DeleteUiEvent( aeUIEventData data )
    {
        
        // Matches by reference and clears only the first matching slot.
        for( int i = 0; i < m_event_list.Length; i++ )
        {
            if( m_event_list[i] == data )
            {
                DeleteUiEvent( i );
                return;
            }
        }

    }

    private void DeleteUiEvent( int index )
    {
        // Out-of-range indices are ignored and leave the count unchanged.
        if( index < 0 || index >= m_event_list.Length )
        {
            return;
        }

        m_event_list[ index ] = null;
        m_event_count--;
    }
    /// <summary>
    /// 今押されたボタンをチェックし、適合するイベントを実行する
    /// </summary>
    /// <param name="objects">今クリックされたボタンのオブジェクト</param>
    public void CheckEventAction( GameObject[] objects )
    {
        if( m_event_count <= 0 )
        {
            return;
        }

        for ( int i = 0; i < m_event_list.Length; i++ )
        {
            if( m_event_list[i] == null )
            {
                continue;
            }

            // Each stored event is compared, in slot order, against every clicked object. The
            // first match runs the event, frees its slot and returns, so at most one event fires
            // per call.
            for( int j = 0; j < objects.Length; j++ )
            {
                // SceneChange entries are never triggered by a click and remain stored.
                if( m_event_list[i].EVENT_TYPE == aeUIEventData.eUiEventType.SceneChange )
                {
                    continue;
                }

                // Null clicked objects and events without a requester cannot match.
                if (null == objects[j] || null == m_event_list[i].REQUEST_OBJECT )
                {
                    continue;
                }


                if( m_event_list[i].REQUEST_OBJECT == objects[j] )
                {
                    EventAction( m_event_list[i] );
                    DeleteUiEvent( i );
                    return;
                }
            }
        }

    }

    protected void EventAction( aeUIEventData event_data )
    {


        // Event types without a case, such as SceneChange, do nothing here.
        switch( event_data.EVENT_TYPE )
        {
            //SetActiveで指定したActiveフラグを反映させる
            case aeUIEventData.eUiEventType.SetObjectActive:
                SetObjectActive( event_data.TARGET_OBJECT_LIST, event_data.FLAG );
                break;

            //SetActiveのActiveフラグを反転
            case aeUIEventData.eUiEventType.SwitchObjectActive:
                SwitchObjectActive( event_data.TARGET_OBJECT_LIST );
                break;


            case aeUIEventData.eUiEventType.OtherObjectAnimationStart:
                StartOtherObjectAnimation( event_data.TARGET_OBJECT_LIST, event_data.CLIP_NAME_LIST );
                break;
                
            
        }
    }


    
    /// <summary>
    /// Targets with an aeUIAnimationComponent get an animated activation instead of a direct
    /// SetActive, and any running animation first gets ChangeStateImidate.
    /// </summary>
    protected void SetObjectActive( GameObject[] targets, bool active )
    {
        for ( int i = 0; i < targets.Length; i++ )
        {
            if( targets[i] == null )
            {
                continue;
            }

            aeUIAnimationComponent anim = aeGameObject.GetComponent<aeUIAnimationComponent>( targets[i] );
            if( anim != null )
            {
                if( anim.IsPlaying() )
                {
                    anim.ChangeStateImidate();
                }

                // The change is requested only when the state differs; for example, an already
                // active target with active true is left alone.
                if( targets[i].activeSelf != active )
                {
                    anim.SetActiveAnimation( active, null );
                }
            }

            else if( targets[i].activeSelf != active )
            {
                targets[i].SetActive( active );
            }

        }
    }

    protected void SwitchObjectActive( GameObject[] targets ) 
    {
        for ( int i = 0; i < targets.Length; i++ )
        {
            if( targets[i] == null )
            {
                continue;
            }

            aeUIAnimationComponent anim = aeGameObject.GetComponent<aeUIAnimationComponent>( targets[i] );
            if( anim != null )
            {
                if( anim.IsPlaying() )
                {
                    anim.ChangeStateImidate();
                }

                // The target flips from its current activeSelf, animated when the component
                // exists.
                anim.SetActiveAnimation( !targets[i].activeSelf, null );
            }
            else
            {
                targets[i].SetActive( !targets[i].activeSelf );
            }
            
        }
    }

    protected void StartOtherObjectAnimation( GameObject[] targets, string[] clip_name_list )
    {
        
        for ( int i = 0; i < targets.Length; i++ )
        {
          

            if( targets[i] == null || targets[i].animation == null )
            {
                continue;
            }

            // Clip names are paired with targets by index, so clip_name_list must be at least as
            // long as targets. PlayNow starts the clip immediately.
            targets[i].animation.PlayQueued( clip_name_list[i], QueueMode.PlayNow );

        }
       
    }


    public bool IsSceneChangeActive()
    {
        // Reports whether any stored slot holds a SceneChange event.
        foreach ( aeUIEventData data in m_event_list )
        {
            if( data == null )
            {
                continue;
            }

            if( data.EVENT_TYPE == aeUIEventData.eUiEventType.SceneChange )
            {
                return true;
            }
        }

        return false;
    }

    public aeUIEventData GetSceneChangeData()
    {
        // Returns the SceneChange event in the lowest slot, or null if there is none.
        foreach ( aeUIEventData data in m_event_list )
        {
            if( data == null )
            {
                continue;
            }

            if( data.EVENT_TYPE == aeUIEventData.eUiEventType.SceneChange )
            {
                return data;
            }
        }

        return null;
    }


    public override void Dispose()
    {
        base.Dispose();

        m_event_list        = null;
        // Clearing the static reference lets the next GetInstance build a fresh manager with empty
        // slots.
        m_instance          = null;
    }
}
