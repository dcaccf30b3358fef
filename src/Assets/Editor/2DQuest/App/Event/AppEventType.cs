/*
 * Holds the event enums and computes a weekly event's end date. The end is the server date at
 * midnight plus one day, or plus two when today is Saturday. For example, a Friday gives Saturday
 * 00:00, and a Saturday gives Monday 00:00.
 */
using System;
using UnityEngine;

public class AppEventType : aeBase {
	
	/// <summary>
	/// イベントの種類.
	/// 週替わりとはきせかえ切り替え用 曜日設定
	/// </summary>
	public enum eEventType
	{
		Normal = 1,
		WeeklyEvent,
		NormalEvent,
	}
	
	/// <summary>
	/// 週替わりイベントの曜日.
	/// </summary>
    public enum eWeeklyEventType
    {
        Monday = 1,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        SaturdayAndSunday
    }
    
	/// <summary>
	/// グローバルのイベントタイプ.
	/// </summary>
    public enum eGlobalEventType
    {
       CardSyntsisUp = 1
    }

    public static System.DateTime GetWeeklyEventEndDateFromToday(eWeeklyEventType week)
    {
        DateTime the_date = AppMasterConfig.GetServerTime().Date;
        var day_of_week = the_date.DayOfWeek;
        if (day_of_week == DayOfWeek.Saturday)
        {
            the_date = the_date.AddDays(2);
        }
        else
        {
            the_date = the_date.AddDays(1);
        }
        
        return the_date;
    }
}
