/*
 * Binds the options screen's three volume sliders and its scenario-skip switch to AppOptionHelper.
 * Awake finds the widgets by key and loads the stored values into them. Update then pushes the
 * current widget state back through SetData every frame, so volume changes are heard at once.
 * OnDisable writes the settings to the file with Save.
 */
using UnityEngine;

public class AppOptionComponent : MonoBehaviour
{
    /// <summary>
    /// Holds the on/off state together with the widgets that show it. Because it is a struct it is
    /// copied by value, so each change goes through SetSwitch and the result is assigned back to
    /// m_scenario_skip.
    /// </summary>
    private struct SwitchData
    {
        public bool flag;
        public aeUIButtonComponent button;
        public UISprite sprite;
        public UILabel label;
    }

    private UISlider m_bgm_slider;
    private UISlider m_se_slider;
    private UISlider m_voice_slider;
    private SwitchData m_scenario_skip;


    private void Awake()
    {
        AppItemTableComponent table = GetComponent<AppItemTableComponent>();
        m_bgm_slider = table.GetObjectFromKey("BGM").GetComponent<UISlider>();
        m_se_slider = table.GetObjectFromKey("SE").GetComponent<UISlider>();
        m_voice_slider = table.GetObjectFromKey("Voice").GetComponent<UISlider>();
        m_scenario_skip = GetSwitch(table.GetObjectFromKey("ScenarioSwitch"), AppOptionHelper.GetSenarioSkip());

        m_bgm_slider.value = AppOptionHelper.GetBGMValue();
        m_se_slider.value = AppOptionHelper.GetSEValue();
        m_voice_slider.value = AppOptionHelper.GetVoiceValue();
        // GetSwitch only stores the flag; this call also sets the sprite and label to match it.
        m_scenario_skip = SetSwitch(m_scenario_skip, AppOptionHelper.GetSenarioSkip());

        m_scenario_skip.button.RegistrButtonActionEvent((aeUIButtonComponent button) =>
        {
            // The button flips the stored flag and repaints the switch.
            m_scenario_skip = SetSwitch(m_scenario_skip, ! m_scenario_skip.flag);
        });
    }

    private void OnDisable()
    {
        AppOptionHelper.Save();
    }
    private void Update()
    {
        AppOptionHelper.SetData(m_bgm_slider.value, m_se_slider.value, m_voice_slider.value, m_scenario_skip.flag);
    }


    private SwitchData GetSwitch(GameObject obj, bool flag)
    {
        var table = obj.GetComponent<AppItemTableComponent>();

        return new SwitchData()
        {
            flag = flag,
            sprite = table.GetObjectFromKey("Sprite").GetComponent<UISprite>(),
            label = table.GetObjectFromKey("Label").GetComponent<UILabel>(),
            button = table.GetObjectFromKey("Button").GetComponent<aeUIButtonComponent>(),
        };
    }
    private SwitchData SetSwitch(SwitchData data, bool flag)
    {
        data.flag = flag;
        if(flag == true)
        {
            data.sprite.spriteName = "Button_R";
            data.label.text = "ON";
        }
        else
        {
            data.sprite.spriteName = "Button_B";
            data.label.text = "OFF";
        }

        // The modified copy must be returned because data is a by-value parameter; a caller that
        // ignored the result would keep the old state.
        return data;
    }
}
