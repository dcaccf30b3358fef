/*
 * Holds one login bonus read once from the JSON keys "title" and "text"; only the constructor sets
 * the fields.
 */
using UnityEngine;

/// <summary>
/// ログインボーナス1件(ポップアップに出すタイトルと本文).
/// </summary>
public class AppLoginBonusData
{
	private string m_title;			///< タイトル
	private string m_main_text;		///< 本文

	public AppLoginBonusData( aeJson.aeJsonData json )
	{
		m_title		= (string)json["title"];
		m_main_text	= (string)json["text"];
	}

	public string GetTitle()	{ return m_title; }
	public string GetMainText()	{ return m_main_text; }
};
