/*
 * Builds and controls the objects of the synthesis result screen. On construction it registers as
 * a task and looks up the result object, back button, effect and status objects from a keyed
 * table. Loading creates the result cards from the new card and the shared material list, and
 * reports completion once they exist. The scene reads these objects to build its production and
 * supplies the back and skip callbacks; the helper builds a screen-sized skip button and later
 * swaps it for the back button. Release deletes the material card objects and the skip button.
 */
using UnityEngine;

//==============================================================================
/**
 @file    AppUICardSynthesisResultHelper.cs
 */
//==============================================================================
//==============================================================================
/**
 @brief 合成結果シーンのヘルパー
 */
//==============================================================================
public class AppUICardSynthesisResultHelper : AppBaseUISceneHelper
{

    //==========================================================================
    /**
     @name Define
     @{
     */
    //==========================================================================
    protected const string CONTENTS_OBJECT_NAME = "UIP_SynthesisContents";

    //==========================================================================
    /**
     @brief コンテンツに含まれるオブジェクト情報
     */
    //==========================================================================
    protected enum eContentsID
    {
        /// < 素材オブジェクト
        MaterialsObject = 0,
        /// <summary>
        /// Enum names serve as lookup keys through ToString, so each name must match a key in the
        /// contents table exactly, for example "BackButton".
        /// </summary>
        BackButton,
        Effect,
        Infomation
    }

    //==========================================================================
    /**
     @}
     */
    //==========================================================================
    //==========================================================================
    /**
     @name 傳んフ
     @{
     */
    //==========================================================================
    // 結果オブジェクトのコンポーネント
    protected AppCardSynthesisResultObjectComponent m_result_object;

    // 戻るボタン
    protected GameObject m_back_button_object;

    //戻るボタンが出るまでのボタン
    protected GameObject m_skip_button;

    // 戻るボタンを指定した時のdelegate
    protected AppCardSynthesisResultScene.OnBackButtonDelegate m_on_back_button;

    // スキップのdelegate
    protected aeUIButtonComponent.OnButtonAction m_on_skip_button;
    
    // エフェクト用のオブジェクト
    protected GameObject m_effect_object;

    // 文字用のオブジェクト
    protected GameObject m_new_status_object;

    // 文字の表示用
    private static readonly Vector3 NEW_STATUS_STANDBY_POS = new Vector3(0.0f, -666.0f, 0.0f);
    //==========================================================================
    /**
     @}
     */
    //==========================================================================
    //==========================================================================
    /**
     @brief コンストラクタ
     */
    public AppUICardSynthesisResultHelper()
    {
        // Registers with the task manager and initializes at once, so all object lookups happen
        // inside the constructor.
        aeObjectTaskManager.GetInstance().RegistTask(this, 100, true);
        Initialize();
    }

    //==========================================================================
    /**
     @brief 初期化
     */
    public override void Initialize()
    {
        base.Initialize();

        // Every later object comes from this one contents table, found under the panel by name.
        GameObject contents_object = FindUnderPanelObject(CONTENTS_OBJECT_NAME);
        AppItemTableComponent table_component = aeGameObject.GetComponent<AppItemTableComponent>(contents_object);

        m_result_object = aeGameObject.GetComponent<AppCardSynthesisResultObjectComponent>(table_component.GetObjectFromKey(eContentsID.MaterialsObject.ToString()));

        // 戻るボタンの設定
        m_back_button_object = table_component.GetObjectFromKey(eContentsID.BackButton.ToString());
        aeUIButtonComponent back_button_component = aeGameObject.GetComponent<aeUIButtonComponent>(m_back_button_object);
        // The button's tap is routed through this helper's OnBackButton, which calls the scene's
        // delegate.
        back_button_component.RegistrButtonActionEvent(this.OnBackButton);

        // 変更ステータス表示のオブジェクト
        m_effect_object = table_component.GetObjectFromKey(eContentsID.Effect.ToString());

        m_new_status_object = table_component.GetObjectFromKey(eContentsID.Infomation.ToString());
        // The status object waits at the standby position until it is moved elsewhere.
        m_new_status_object.transform.localPosition = NEW_STATUS_STANDBY_POS;

        // Hidden until ShowBackButton, after the production or a skip.
        m_back_button_object.SetActive(false);
    }

    //==========================================================================
    /**
     @brief 読み込んでいる処理
     */
    public override void LoadInitializeProcess()
    {
        base.LoadInitializeProcess();

        // Result cards are created only when the shared synthesis helper holds a material list.
        AppUserCard[] user_cards = AppCardSynthesisHelper.GetInstance().GetCardList();
        if (user_cards != null)
        {
            m_result_object.Create(AppCardSynthesisResultScene.GetNewCard(), user_cards);
        }
    }

    //==========================================================================
    /**
     @brief ロード中の処理
     */
    public override void LoadExecution()
    {
        base.LoadExecution();
        // Polled during loading; LoadCompleted is called once the result object reports its cards
        // created.
        if (m_result_object.IsCreated())
        {
            LoadCompleted();
        }
    }

    //==========================================================================
    /**
     @brief 開放
     */
    public override void Release()
    {
        base.Release();

        if (m_result_object != null)
        {
            // Material card objects are deleted here, so the scene's objects from
            // GetMaterialCardObjects are gone after Release.
            GameObject[] material_objects = m_result_object.GetMaterialCardObjects();
            for (int i = 0; i < material_objects.Length; i++)
            {
                aeGameObject.Delete(material_objects[i]);
            }

        }
        m_result_object = null;
        m_new_status_object = null;
        m_effect_object = null;
        // The skip button is deleted and nulled, so a second Release skips this step.
        if (m_skip_button != null)
        {
            aeGameObject.Delete(m_skip_button);
            m_skip_button = null;
        }
        m_on_skip_button = null;
    }

    //==========================================================================
    /**
     @brief 戻るボタン
     */
    protected void OnBackButton(aeUIButtonComponent button)
    {
        // Disabled first, so further taps do nothing while the scene reacts.
        button.SetButtonEnabled(false);
        if(m_on_back_button != null)
        {
            m_on_back_button();
        }
    }
    //==========================================================================
    /**
     @brief スキップボタン
     */
    protected void OnSkipButton(aeUIButtonComponent button)
    {
        if (m_on_skip_button != null)
        {
            m_on_skip_button(button);
        }
    }

    //==========================================================================
    /**
     @brief スキップボタンを作成する
     */
    public void CreateSkipButton()
    {
        float width = aeViewPort.GetScreenWidth();
        float height= aeViewPort.GetScreenHeight();

        // A bare object is made into an invisible button by adding a collider, a widget and a
        // button component.
        m_skip_button = aeGameObject.Create("__AppSkipButton");
        Transform skip_transform = m_skip_button.transform;
        // Placed under the back button's grandparent, at its local origin with unit scale.
        skip_transform.parent = m_back_button_object.transform.parent.parent;
        skip_transform.localPosition = Vector3.zero;
        skip_transform.localScale = Vector3.one;

        BoxCollider collider = aeGameObject.AddComponent<BoxCollider>(m_skip_button);
        // The collider and widget both take the screen size, so a tap anywhere hits it; a 640 by
        // 1136 screen gives a 640 x 1136 x 1 collider and a 640 by 1136 widget.
        collider.size = new Vector3(width,height,1);

        UIWidget widget = aeGameObject.AddComponent<UIWidget>(m_skip_button);
        widget.width = (int)width;
        widget.height= (int)height;

        aeUIButtonComponent button_component = aeGameObject.AddComponent<aeUIButtonComponent>(m_skip_button);
        button_component.SetButtonEnabled(true);

        // Taps go through this helper's OnSkipButton to the delegate set by SetOnSkipButton.
        button_component.RegistrButtonActionEvent(OnSkipButton);
   }


    //==========================================================================
    /**
     @brief 戻るボタンを表示する
     */
    public void ShowBackButton()
    {
        // The skip button is removed as the back button appears, so only one of the two takes taps
        // at a time.
        aeGameObject.Delete(m_skip_button);
        m_back_button_object.SetActive(true);
    }

    //==========================================================================
    /**
     @brief OnBACKButton関数のセット
     */
    public void SetOnBackButton(AppCardSynthesisResultScene.OnBackButtonDelegate on_back_button)
    {
        m_on_back_button = on_back_button;
    }

    //==========================================================================
    /**
     @brief OnSkipButton関数のセット
     */
    public void SetOnSkipButton(aeUIButtonComponent.OnButtonAction on_skip_button)
    {
        m_on_skip_button = on_skip_button;
    }

    //==========================================================================
    /**
     @brief ベースカードを取得する
     */
    public GameObject GetBaseCardObject()
    {
        // These getters forward to the result object, so they only work between Initialize and
        // Release.
        return m_result_object.GetBaseCardObject();
    }

    public Animation GetBaseCardAnimation()
    {
        return m_result_object.GetBaseCardAnimation();
    }

    //==========================================================================
    /**
     @brief 素材を取得する
     */
    public GameObject[] GetMaterialCardObjects()
    {
        return m_result_object.GetMaterialCardObjects();
    }

    //==========================================================================
    /**
     @brief エフェクトオブジェクト
     */
    public GameObject GetEffectObject()
    {
        return m_effect_object;
    }

    //==========================================================================
    /**
     @brief 情報オブジェクト
     */
    public GameObject GetNewStatusObject()
    {
        return m_new_status_object;
    }

}
