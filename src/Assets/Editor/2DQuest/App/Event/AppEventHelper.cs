/*
 * Filters the master event list to events whose start and end dates strictly bracket the server
 * time. The overload also keeps only one global type. Both bounds are exclusive, so an event is
 * not active at exactly its start or end time.
 */
using System;
using UnityEngine;

public class AppEventHelper : aeBase
{
	/// <summary>
	/// 現在有効なイベントを全部取得
	/// </summary>
	/// <returns>イベント集</returns>
	public static AppMasterEvent[] GetActiveEvents()
	{
		AppMasterEvent[] events = AppMaster.GetEvents();
		var today = AppMasterConfig.GetServerTime();
		return Array.FindAll<AppMasterEvent>(events, (serch)=>{return serch.GetStartDate() < today && today < serch.GetEndDate();});
	}
	
	/// <summary>
	/// 現在有効なイベントを全部取得
	/// </summary>
	/// <param name="type">イベント種類</param>
	/// <returns>イベント集</returns>
	public static AppMasterEvent[] GetActiveEvents(AppEventType.eGlobalEventType type)
	{
		AppMasterEvent[] events = GetActiveEvents();
		return Array.FindAll<AppMasterEvent>(events, (serch)=>{return serch.GetEventType() == type;});
	}
}
