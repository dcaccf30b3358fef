/*
 * Immutable skill master row built from one JSON object; each field is read once in the
 * constructor and only read back through getters.
 */
using UnityEngine;

/// <summary>
/// カードのスキルのマスター.
/// </summary>
public class AppMasterCardSkill : aeBase
{
	private int							m_id;			///< スキルID
	private AppSkillDataHelper.eSkillType	m_type_id;		///< スキルの種類
	private int							m_times;		///< 発動回数
	private int							m_value;		///< 効果量
	private string						m_title;		///< スキル名
	private string						m_desc;			///< 説明
	private bool						m_is_all;		///< 全体にかかるか
	private int							m_voice_id;		///< 発動時のボイスID

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">Json データ</param>
	public AppMasterCardSkill( aeJson.aeJsonData json )
	{
		m_id		= (int)json["id"];
		// The stored int is cast straight to eSkillType; C# does not check that the number names a
		// defined member.
		m_type_id	= (AppSkillDataHelper.eSkillType)(int)json["type_id"];
		m_times		= (int)json["times"];
		m_value		= (int)json["value"];
		m_title		= (string)json["title"];
		m_desc		= (string)json["desc"];
		// Only the value 1 counts as true: 1 gives true, while 0, 2 or -1 all give false.
		m_is_all	= (int)json["is_all"] == 1;
		m_voice_id	= (int)json["voice_id"];
	}

	public int GetID()								{ return m_id; }
	public AppSkillDataHelper.eSkillType GetTypeID()	{ return m_type_id; }
	public int GetTimes()							{ return m_times; }
	public int GetValue()							{ return m_value; }
	public string GetTitle()						{ return m_title; }
	public string GetDesc()							{ return m_desc; }
	public bool GetIsAll()							{ return m_is_all; }
	public int GetVoiceID()							{ return m_voice_id; }
};
