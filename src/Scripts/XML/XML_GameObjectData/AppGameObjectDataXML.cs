/*
 * Serializable record of one GameObject in a UI panel: its local transform, its name and, where
 * present, its sprite and scene-change button settings. CreateXML fills the record from a live
 * object. After deserialization CreateGameObject rebuilds the object and its components, and
 * SetLocalTransformValues applies the stored transform once the object hangs under its parent.
 * AppPanelDataXML assigns ID and PARENT_ID.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AppGameObjectDataXML : AppBaseXML
{
    //子データを見るためのIDとそれの親のID
    public int ID;
    public int PARENT_ID;
    
    //スケール
    public Vector3 LOCAL_SCALE;
    //回転
    public Vector3 LOCAL_ANGLE;
    //座標
    public Vector3 LOCAL_POSITION;
    //GameObject名
    public string OBJECT_NAME;

    //ここから固有

    //アトラス名
    public string ATLAS_NAME;
    public string SPRITE_NAME;
    public Vector2 SPRITE_SIZE;
    //設定しているシーン
    public string SCENE_CHANGE_NAME;
    //コライダー情報
    public Vector3 BUTTON_COLLIDER_SIZE;
    public Vector3 BUTTON_COLLIDER_CENTER;

    /// <summary>
    /// Private, so XmlSerializer leaves it out; it holds the object last captured or created.
    /// </summary>
    GameObject m_game_object;

    public void CreateXML( GameObject game_object )
    {
        m_game_object = game_object;
        Transform trans = game_object.transform;
        LOCAL_SCALE = trans.localScale;
        LOCAL_POSITION = trans.localPosition;
        LOCAL_ANGLE = trans.localRotation.eulerAngles;
        OBJECT_NAME = game_object.name;

        //UIを作る際に必要なデータ
        UISprite sprite = aeGameObject.GetComponent<UISprite>( game_object );
        if(sprite != null)
        {
            SPRITE_NAME = sprite.spriteName;
            ATLAS_NAME = sprite.atlas.name;
            SPRITE_SIZE = new Vector2(sprite.width,sprite.height);
        }//シーン切り替えをするのに必要なデータ
        aeUIEventButtonComponent uibutton = aeGameObject.GetComponent<aeUIEventButtonComponent>( game_object );
        if(uibutton != null)
        {
            SCENE_CHANGE_NAME = uibutton.EVENT_DATA.SCENE_NAME;
            // An event button requires a BoxCollider on the same object, because its size and
            // center are read without a null check.
            BoxCollider boxcollider = aeGameObject.GetComponent<BoxCollider>( game_object );
            BUTTON_COLLIDER_SIZE = boxcollider.size;
            BUTTON_COLLIDER_CENTER = boxcollider.center;
        }
    
    }
    public void CreateGameObject( UIAtlas[] atlas_list )
    {
            m_game_object = aeGameObject.Create(OBJECT_NAME);

            // A sprite is rebuilt only when both names are non-empty and atlas_list has an atlas
            // of that name; FindIndex gives -1 when none matches.
            if(ATLAS_NAME != null && ATLAS_NAME != string.Empty && SPRITE_NAME != null && SPRITE_NAME != string.Empty)
            {
            int index = System.Array.FindIndex( atlas_list, atr => atr.name == ATLAS_NAME);
                if(index < atlas_list.Length && 0 <= index )
                {
                    UISprite sp = aeGameObject.AddComponent<UISprite>( m_game_object );
                    sp.atlas =  atlas_list[index];
                    sp.spriteName = SPRITE_NAME;
                    // The casts truncate sizes to whole units.
                    sp.width = (int)SPRITE_SIZE.x;
                    sp.height = (int)SPRITE_SIZE.y;
                }
            }
            // A non-empty scene name marks a scene-change button, so the collider and both button
            // components are recreated.
            if(SCENE_CHANGE_NAME != null && SCENE_CHANGE_NAME != string.Empty)
            {
                BoxCollider boxcollider = aeGameObject.AddComponent<BoxCollider>( m_game_object );
                aeGameObject.AddComponent<aeUIButtonComponent>( m_game_object ); 
                boxcollider.center = BUTTON_COLLIDER_CENTER;
                boxcollider.size = BUTTON_COLLIDER_SIZE;
                aeUIEventButtonComponent button = aeGameObject.AddComponent<aeUIEventButtonComponent>( m_game_object ); 
                button.EVENT_DATA = new aeUIEventData();
                button.EVENT_DATA.SCENE_NAME = SCENE_CHANGE_NAME;
                button.EVENT_DATA.EVENT_TYPE = aeUIEventData.eUiEventType.SceneChange;
            }
    }

    public GameObject GetGameObject()
    {
        return m_game_object;
    }
    public void SetGameObject( GameObject game_object )
    {
        m_game_object = game_object;
    }

    /// <summary>
    /// The values are local, so this runs after the object is attached to its final parent.
    /// </summary>
    public void SetLocalTransformValues()
    {
        Transform trans = m_game_object.transform;
        trans.localPosition = LOCAL_POSITION;
        trans.localEulerAngles = LOCAL_ANGLE;
        trans.localScale = LOCAL_SCALE;
    }
}
