/*
 * Turns a button press into a queued UI event. While the component is enabled, SendUiEvent is
 * subscribed to the required aeUIButtonComponent. Each press stamps EVENT_DATA with this game
 * object and adds it to the aeUIEventManager singleton. OnDestroy removes the same data object
 * from the manager again.
 */
using UnityEngine;

[RequireComponent(typeof(aeUIButtonComponent))]
public class aeUIEventButtonComponent : aeMonoBehaviourBase 
{
    public aeUIEventData                                EVENT_DATA;                      //!< ボタンを押した時のイベントデータ

    public bool                                         NO_ACTION_ON_EVENT_END_FLAG = true;    //!< trueで、SCENE_CHANGEで画面遷移終了後にすべて削除
    
	

    protected void Awake()
    {
        // Awake ensures a collider exists so the object can receive clicks.
        if( this.collider == null )
        {
            //ボタンにColliderが無かったら追加
            aeGameObject.AddComponent<BoxCollider>( this.gameObject );
        }

        if ( EVENT_DATA != null )
        {
            //あり得ないが、データ制作時に消えたときの為に
            EVENT_DATA.REQUEST_OBJECT = gameObject;
        }
    }

    protected virtual void OnEnable()
    {
        //onclickで SendUiEvent関数を呼び出してもらうように設定
        aeUIButtonComponent button = aeGameObject.GetComponent<aeUIButtonComponent>( this.gameObject );
        // Subscribing in OnEnable and removing in OnDisable keeps one subscription for each
        // enabled period.
        button.RegistrButtonActionEvent( this.SendUiEvent );    
    }

    protected virtual void OnDisable()
    {
        aeUIButtonComponent button = aeGameObject.GetComponent<aeUIButtonComponent>( this.gameObject );
        button.DeleteButtonActionEvent( this.SendUiEvent );
    }

    protected void SendUiEvent( aeUIButtonComponent button )
    {
        if( EVENT_DATA != null )
        {
            // REQUEST_OBJECT is what aeUIEventManager.CheckEventAction compares against clicked
            // objects, so it is refreshed on every send.
            EVENT_DATA.REQUEST_OBJECT = gameObject;
        }

        aeUIEventManager.GetInstance().AddUiEvent( EVENT_DATA );

        /*SCREEN_CHANGEのように、シーンチェンジのアニメーションが終了後に、
         イベントを実行するのなら、UIイベントをAddUiEventしているメソッドを、
         アニメーションの終了時に呼ぶのが決まり*/
    }


    public override void OnDestroy()
    {
        // This runs before EVENT_DATA is nulled because the manager finds the queued entry by
        // reference.
        aeUIEventManager.GetInstance().DeleteUiEvent( EVENT_DATA );
        base.OnDestroy();
        
        EVENT_DATA = null;

    }

}
