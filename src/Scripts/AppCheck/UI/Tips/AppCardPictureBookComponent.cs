/*
 * A card-details component that opens the picture-book window when a card is long-pressed. Update
 * ignores click-triggered cards and skips while the window is already open. While the pressing
 * flag is set, it adds frame time. It clears the flag when no touches remain, or opens the window
 * once the time passes LONG_PUSH_TIME.
 */
using UnityEngine;

public class AppCardPictureBookComponent : AppCardDetailsComponent
{
    protected override void Update()
    {
        if (m_trigger == eTrigger.Click)
        {
            return;
        }

        if (AppCardPictureBookWindow.GetInstance().IsActive())
        {
            return;
        }

        if (m_flag.IsOn((int)eFlag.Pressing))
        {
            if (aeInput.aeTouch.GetCount() == 0)
            {
                m_flag.Off((int)eFlag.Pressing);
                return;
            }

            // Example: with LONG_PUSH_TIME 0.5, about 31 frames at 60 fps open the window, and the
            // timer resets to 0.
            m_press_timer += aeUnityEngine.aeTime.GetDeltaTime();
            if (m_press_timer > LONG_PUSH_TIME)
            {
                m_press_timer = 0;
                ShowWindow();
                m_flag.Off((int)eFlag.Pressing);
            }
        }
        else
        {
            m_press_timer = 0;
        }
    }

    protected override void ShowWindow()
    {
        // The window opens only if m_can_show_window allows it. The m_on_show hook gets the id
        // first, and the enter sound plays only for click-triggered cards.
        if (m_can_show_window())
        {
            if (m_on_show != null)
            {
                m_on_show(m_id);
            }
            if (m_trigger == eTrigger.Click)
            {
                aeSoundManager.GetSE().Play(aeSoundFileName.eList.SeEnter);
            }
            AppCardPictureBookWindow.GetInstance().Show(m_card, OnOkButton, true);
        }
    }
}
