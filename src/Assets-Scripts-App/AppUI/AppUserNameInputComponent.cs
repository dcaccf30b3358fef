/*
 * Drives the window in which the player enters a first and last name. Awake creates a one-button
 * message popup and, through Setting, finds the inputs and buttons, fills in any stored name and
 * wires up the buttons. While the window is enabled, Update greys out the apply button unless both
 * fields hold text. Pressing apply checks the names against the optional banned-word list and
 * saves them with AppLocalUserData. Once the confirmation popup closes, it runs the apply callback
 * and deactivates the window. The close button plays the window's closing animation and then runs
 * the close callback.
 */
using UnityEngine;

/// <summary>
/// userの名前を入力するポップアップ
/// </summary>
public class AppUserNameInputComponent : MonoBehaviour
{
    /// <summary>
    /// Signature shared by the apply and close callbacks, which owners set through the setters
    /// below; either may stay null and is then skipped.
    /// </summary>
    public delegate void Callback();

    /// <summary>
    /// Banned substrings; null means every name is accepted.
    /// </summary>
    private string[] m_unavailable_words;

    private UIInput m_first_name;
    private UIInput m_last_name;

    private aeUIButtonComponent m_apply_button;
    private aeUIButtonComponent m_close_button;

    private Callback m_apply_callback;
    private Callback m_close_callback;

    private AppPopUpWindow m_popup;

    private aeUIAnimationComponent m_window_animation;


    private void Awake()
    {
        // ポップアップ
        m_popup = new AppPopUpWindow();
        // The only button is Close, which just hides the popup; each message shown later replaces
        // this delegate again.
        m_popup.SetButtonCount(1);
        m_popup.SetButtonCollor(new AppPopUpWindow.eButtonCollor[1]);
        m_popup.SetButtonType( new AppPopUpWindow.eButtonType[] {AppPopUpWindow.eButtonType.Close} );
        m_popup.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]
        {
            ( (AppPopUpWindow popup_window, aeUIButtonComponent popup_button)=> { popup_window.Hidden(); } ),
        } );
        m_popup.Create();

        m_window_animation = aeGameObject.GetComponent<aeUIAnimationComponent>(gameObject);

        // リストにそれぞれのUIパーツを追加
        Setting();
    }

    private void OnEnable()
    {
        // The buttons stay unclickable until the window's opening animation ends. Awake runs
        // before OnEnable, so Setting has already filled these fields.
        m_apply_button.collider.enabled = false;
        m_close_button.collider.enabled = false;

        AppAnimationHelper.GetInstance().SetCallBackOnAnimationEnd(m_window_animation.gameObject, (GameObject window_object) =>
        {
            m_apply_button.collider.enabled = true;
            m_close_button.collider.enabled = true;
        });
    }

    private void Update()
    {
        // Guards against frames before Setting has found the widgets.
        if (m_apply_button == null || m_first_name == null || m_last_name == null)
        {
            return;
        }

        string first_name = m_first_name.value;
        string last_name = m_last_name.value;

        if(first_name == string.Empty || last_name == string.Empty)
        {
            SetButtonEnable(m_apply_button, false);
        }
        else
        {
            SetButtonEnable(m_apply_button, true);
        }
    }

    public void SetApplyCallback(Callback callback)
    {
        m_apply_callback = callback;
    }
    public void SetCloseCallback(Callback callback)
    {
        m_close_callback = callback;
    }

    public void SetUnavailableWord(string[] word)
    {
        m_unavailable_words = word;
    }

    private void Setting()
    {
        AppItemTableComponent table = GetComponent<AppItemTableComponent>();

        m_first_name = table.GetObjectFromKey("FirstName").GetComponent<UIInput>();
        m_last_name = table.GetObjectFromKey("LastName").GetComponent<UIInput>();

        m_apply_button = table.GetObjectFromKey("ApplyButton").GetComponent<aeUIButtonComponent>();
        m_close_button = table.GetObjectFromKey("CloseButton").GetComponent<aeUIButtonComponent>();

        // 名前がデフォルトで設定されていればそれを有効化
        if (AppUser.GetUser() != null)
        {
            // Pre-fills the fields from local data only when a user object exists.
            m_first_name.value = AppLocalUserData.GetFirstName();
            m_last_name.value = AppLocalUserData.GetLastName();
        }

        // 適用ボタンイベント登録
        m_apply_button.RegistrButtonActionEvent((aeUIButtonComponent button) =>
            {
                string first_name = m_first_name.value;
                string last_name = m_last_name.value;

                // 入力判定
                if( first_name == string.Empty || last_name == string.Empty)
                {
                    // The apply button is also disabled for empty fields in Update, but the check
                    // is repeated here at press time.
                    m_popup.SetMainText("未入力です");
                    m_popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[]
                    {
                        ( (AppPopUpWindow popup_window, aeUIButtonComponent popup_button)=> { popup_window.Hidden(); } ),
                    });
                    m_popup.Show();
                    
                    return;
                }

                // 使用不可能な単語を使用しているかどうか
                if (IsAvailableName(first_name) == false || IsAvailableName(last_name) == false)
                {
                    m_popup.SetMainText("使用禁止ワードが含まれています");
                    m_popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[]
                    {
                        ( (AppPopUpWindow popup_window, aeUIButtonComponent popup_button)=> { popup_window.Hidden(); } ),
                    });
                    m_popup.Show();

                    return;
                }

                // 保存
                AppLocalUserData.SetUserName(first_name, last_name);

                m_popup.SetMainText("主人公の名称を保存しました");
                m_popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[]
                {
                    ( (AppPopUpWindow popup_window, aeUIButtonComponent popup_button)=>
                    {
                        popup_window.Hidden( (AppPopUpWindow window)=> {
                            // Runs only after the confirmation popup has finished hiding. The
                            // window is then deactivated, which also stops Update.
                            if (m_apply_callback != null)
                            {
                                m_apply_callback();
                            }
                            gameObject.SetActive(false);

                        } );
                    }),
                });
                m_popup.Show();
            });

        // キャンセルボタンのイベント登録
        m_close_button.RegistrButtonActionEvent(OnCloseButton);
    }

    private void OnCloseButton(aeUIButtonComponent button)
    {
        // Disabled while the closing animation plays so that a second tap cannot start it again;
        // it is enabled again in the completion callback.
        SetButtonEnable(button, false);

        m_window_animation.SetActiveAnimation(false,
            (aeUIAnimationComponent anim) =>
            {
                SetButtonEnable(button, true);
                if (m_close_callback != null)
                {
                    m_close_callback( );
                }
            });
    }


    private bool IsAvailableName(string name)
    {
        if (m_unavailable_words == null)
        {
            return true;
        }

        for (int i = 0; i < m_unavailable_words.Length; ++i)
        {
            // Matches substrings: with the banned word "ab", the name "xaby" gives index 1 and is
            // rejected.
            if (name.IndexOf(m_unavailable_words[i]) >= 0)
            {
                return false;
            }
        }

        return true;
    }

    private void SetButtonEnable(aeUIButtonComponent button, bool enable)
    {
        button.SetButtonEnabled(enable);
        // The child named "Tex" is dimmed to half alpha to show the disabled state; a button
        // without it only changes its enabled flag.
        GameObject tex = aeGameObject.GetObjectChild(button.gameObject, "Tex");
        if (tex != null)
        {
            if (enable == true)
            {
                tex.GetComponent<UIWidget>().alpha = 1.0f;
            }
            else
            {
                tex.GetComponent<UIWidget>().alpha = 0.5f;
            }
        }
    }
}
