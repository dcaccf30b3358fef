/*
 * Creates the name-input window as a UI object on its own layer under the popup layer and wraps
 * its component. The constructor registers the layer, loads the prefab, parents the instance to
 * the layer's panel and leaves it active or inactive as asked. The setters pass callbacks and
 * banned words through to AppUserNameInputComponent. Show plays the opening animation with the
 * other UI cameras switched off until it ends.
 */
using UnityEngine;

/// <summary>
/// user名前入力用ポップアップ
/// </summary>
public class AppUserNameInputPopup
{
    private const string USER_NAME_POPUP_PATH = "2D/UI/Prefab/UIP_UserNameInput";

    protected const int DEFAULT_PAUSE_LEVEL = 15000;

    private AppUserNameInputComponent m_input;

    private long m_handle;

    aeUIAnimationComponent m_window_animation;


    public AppUserNameInputPopup(bool show)
    {
        // 背景用UIパネルを生成
        m_handle = aeLayerManager.Regist(
            "__aeUIRootUnderPopup",
            "__aeCamera2DUnderPopup",
            "__aeUIPanelUnderPopup");
        aeLayerManager.SetCameraDepth(m_handle, 84f);
        aeLayerManager.SetRootPosition(m_handle, AppLayerSetting.UNDER_POP_UP_ROOT_POSITION);

        // 生成
        GameObject obj = aeResource.Load<GameObject>(USER_NAME_POPUP_PATH);
        aeUIObject ui_object = aeUIManager.GetInstance().CreateUIObject<aeUIObject>(
            obj, DEFAULT_PAUSE_LEVEL);

        GameObject result = ui_object.GetGameObject();
        // アニメーションは手動で再生させる
        aeLayerManager.SetGameObjectToPanel(m_handle, result);
        // Reset after parenting so the window sits at the panel's origin at unit scale.
        result.transform.localScale = Vector3.one;
        result.transform.localPosition = Vector3.zero;

        m_input = aeGameObject.GetComponent<AppUserNameInputComponent>(result);
        m_window_animation = aeGameObject.GetComponent<aeUIAnimationComponent>(result);

        // Passing false leaves the window hidden, so OnEnable and Update do not run until it is
        // activated.
        m_input.gameObject.SetActive(show);
    }


    public void SetApplyCallback(AppUserNameInputComponent.Callback callback)
    {
        m_input.SetApplyCallback(callback);
    }
    public void SetCloseCallback(AppUserNameInputComponent.Callback callback)
    {
        m_input.SetCloseCallback(callback);
    }

    public void SetUnavailableWord(string[] word)
    {
        m_input.SetUnavailableWord(word);
    }

    public void Show()
    {
        // Turned back on only in the animation's end callback, so the other UI cameras stay off
        // while the window opens.
        aeLayerManager.SetOtherUICameraActive(m_handle, false);
        m_window_animation.SetActiveAnimation(true,
            (aeUIAnimationComponent anim) =>
            {
                aeLayerManager.SetOtherUICameraActive(m_handle, true);
            });
    }
}
