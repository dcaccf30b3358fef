/*
 * Shows a countdown to an end time in a UILabel, measured against the server time.
 * StartTimeLimitCountDown attaches or reuses the component and label, sets the deadline and
 * callback, and enables it. Each Update writes the remaining time in its largest nonzero unit.
 * When no time is left, it shows the end text, fires the callback and disables itself, so the
 * callback runs once per start.
 */
using System;
using UnityEngine;

public class AppUITimeLimitLabelComponent : aeMonoBehaviourBase {

    public delegate void OnTimeLimitEndDelegate(AppUITimeLimitLabelComponent limited);

    private DateTime m_end_date;
    private OnTimeLimitEndDelegate m_on_timelimited;

    private UILabel m_label;

    /// <summary>
    /// Default prefix and finish text; SetCountDownStr and SetCountDownEndStr replace them.
    /// </summary>
    private string m_count_down_str = "あと";
    private string m_count_down_end_str = "終了";

    public static AppUITimeLimitLabelComponent StartTimeLimitCountDown(GameObject game_object, DateTime end_date, OnTimeLimitEndDelegate on_limited)
    {
        AppUITimeLimitLabelComponent limit_com = aeGameObject.GetComponent<AppUITimeLimitLabelComponent>(game_object);

        if(limit_com == null)
        {
            limit_com = aeGameObject.AddComponent<AppUITimeLimitLabelComponent>(game_object);
        }

        limit_com.m_label = aeGameObject.GetComponent<UILabel>(game_object);
        if (limit_com.m_label == null)
        {
            limit_com.m_label = aeGameObject.AddComponent<UILabel>(game_object);
        }

        // Re-enabling lets a countdown that has already finished restart with the new deadline.
        limit_com.enabled = true;
        limit_com.m_end_date = end_date;
        limit_com.m_on_timelimited = on_limited;

        return limit_com;
    }

    private void Update()
    {
        // Examples: 2 days 5 hours shows days only; 0 days 3 hours shows hours; 12 minutes shows
        // minutes only; 9 minutes 59 seconds shows minutes and seconds, since 9 is not above 9. A
        // span at or past zero falls through to the end branch.
        TimeSpan span = m_end_date - AppMasterConfig.GetServerTime();
        if(span.Days > 0)
        {
            m_label.text = m_count_down_str + span.Days + "日";
        }
        else if(span.Hours > 0)
        {
            m_label.text = m_count_down_str + span.Hours + "時間";
        }
        else if (span.Minutes > 9)
        {
            m_label.text = m_count_down_str + span.Minutes + "分";
        }
        else if (span.Minutes > 0)
        {
            m_label.text = m_count_down_str + span.Minutes + "分" + span.Seconds + "秒";
        }
        else if (span.Seconds > 0)
        {
            m_label.text = m_count_down_str + span.Seconds + "秒";
        }
        else
        {
            m_label.text = m_count_down_end_str;

            if(m_on_timelimited != null)
            {
                m_on_timelimited(this);
            }
            // Disabling stops further Updates, so the callback does not repeat.
            enabled = false;
        }
    }

    public void SetCountDownStr(string count_down_str)
    {
        m_count_down_str = count_down_str;
    }

    public void SetCountDownEndStr(string count_down_end_str)
    {
        m_count_down_end_str = count_down_end_str;
    }
}
