/*
 * Serializable description of one UI event. EVENT_TYPE selects which of the remaining fields
 * aeUIEventManager reads. REQUEST_OBJECT identifies the object whose click will fire the event.
 */
using UnityEngine;

[System.Serializable]
public class aeUIEventData : aeBase 
{
    //! イベントの種類
    public enum eUiEventType
    {
        SetObjectActive,             //!< TARGET_OBJECTに指定した名前のオブジェクトのSetActiveに
                                     //! FLAG で指定して値を反映　trueでActive、falseでNonActive
                                    //! SCENE_CHANGEなどの後にイベントがある場合、SCENE_CHANGEのイベント終了時に
                                    //! SCENE_CHANGEが追加したDelegateにイベントを登録すれば実行される
                                    //! あまりイベント終了時にやることは無いが。例えばパスのメニューができた後にパックメニュー


        SwitchObjectActive,          //!< TARGET_OBJECTに指定した名前のオブジェクトのSetActiveのActiveを反転する
        /// <summary>
        /// The manager never runs this type on a click; it is only looked up through
        /// IsSceneChangeActive and GetSceneChangeData.
        /// </summary>
        SceneChange,                 //!< TARGET_OBJECTに指定した名前のオブジェクトのシーンを消去してFader画面に移行

        /// <summary>
        /// Each TARGET_OBJECT_LIST entry plays the clip at the same index in CLIP_NAME_LIST.
        /// </summary>
        OtherObjectAnimationStart    //!< TARGET_OBJECT_LISTのアニメーションをCLIP_NAME_LISTのクリップで再生する
    }

   

    public eUiEventType         EVENT_TYPE;             //!< UIイベントの種類

    public GameObject           REQUEST_OBJECT;         //!< イベントを登録したオブジェクトのgameObject

    public bool                 FLAG;                   //!< SetActiveで ActiveかNonActiveを選ぶ時に使用

    /// <summary>
    /// Starts with one empty slot; the manager's target loops skip null entries.
    /// </summary>
    public GameObject[]         TARGET_OBJECT_LIST = new GameObject[1];//!< イベントを実行したら影響を受けるオブジェクトのリスト

    public string               SCENE_NAME;             //!< SCREEN_CHANGE時に使用

    public string[]             CLIP_NAME_LIST;         //!< 他のオブジェのアニメーションを再生する場合の指定

    public string               SCENE_CHANGE_PREFAB_NAME; //!< 画面を遷移する場合のプレハブ名
}
