using UnityEngine;
using System;

/// <summary>
/// バナー一覧のマスター.
/// </summary>
public class AppMasterBanner : aeBase
{
	private int 				m_id;							/// ID
	private int					m_image_id;						/// 画像ID.
	private string				m_image_id_string;				/// 配置画像ID(文字列).
	private string				m_command_string;				/// command命令.
	private string				m_command_argument;				/// command引数.
	private DateTime			m_start_date;					/// 開始時刻.
	private DateTime			m_end_date;						/// 終了時刻.

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">Json データ</param>
	public AppMasterBanner( aeJson.aeJsonData json )
	{
		m_id						= (int)json["id"];
		m_image_id					= (int)json["image_id"];

		m_start_date				= AppDateTime.DateParse( (string)json["start_date"] );
		m_end_date					= AppDateTime.DateParse( (string)json["end_date"] );


		string command = (string)json["command"];
		// Splits "EVENT(12)" into command "EVENT" and argument "12"; without a '(' the whole
		// string is the command and the argument ends up empty.
		int	 index = command.IndexOf( '(' );
		m_command_string = index < 0 ? command : command.Substring(0, index );
		m_command_argument = command.Replace(m_command_string,string.Empty).Replace("(",string.Empty).Replace(")",string.Empty).Trim();

		// Server time is read only once here, so the weekday suffix is fixed at construction and
		// does not change if the day rolls over later.
		DateTime server_time		= AppMasterConfig.GetServerTime();
		m_image_id_string			= m_image_id.ToString();
		// Only WEEKLY_EVENT banners get a weekday suffix, e.g. image 105 on a Wednesday becomes
		// "105_3".
		if( GetCommandString() == "WEEKLY_EVENT" )
		{
			// 定義された画像形式で取得させる
			m_image_id_string += "_" + GetWeeKID( server_time.DayOfWeek );
		}
	}

	/// <summary>
	/// IDの取得.
	/// </summary>
	/// <returns>The I.</returns>
	public int GetID()
	{
		return m_id;
	}

	/// <summary>
	/// 配置画像のIDを取得.
	/// </summary>
	/// <returns>The image I.</returns>
	public int GetImageID()
	{
		return m_image_id;
	}

	/// <summary>
	/// Get the command string.
	/// </summary>
	/// <returns>The command string.</returns>
	public string GetCommandString()
	{
		return m_command_string;
	}

	/// <summary>
	/// Get the command argument.
	/// </summary>
	/// <returns>The command argument.</returns>
	public string GetCommandArgument()
	{
		return m_command_argument;
	}

	/// <summary>
	/// Get the start date.
	/// </summary>
	/// <returns>The start date.</returns>
	public DateTime GetStartDate()
	{
		return m_start_date;
	}

	/// <summary>
	/// Get the end date.
	/// </summary>
	/// <returns>The end date.</returns>
	public DateTime GetEndDate()
	{
		return m_end_date;
	}

	/// <summary>
	/// Get the image I.
	/// </summary>
	/// <returns>The image I.</returns>
	public string GetImageIDString()
	{
		return m_image_id_string;
	}

	/// <summary>
	/// Gets the WeeK I.
	/// </summary>
	/// <returns>The WeeK I.</returns>
	/// <param name="week">Week.</param>
	private string GetWeeKID( DayOfWeek week )
	{
		// Weekdays use their DayOfWeek number (Monday 1 to Friday 5); Saturday and Sunday both map
		// to 6 and share one image.
		switch( week )
		{
		case DayOfWeek.Sunday:
		case DayOfWeek.Saturday:
			return ( 6 ).ToString();

		default:
			return ( (int)week ).ToString();
		}
	}
};
