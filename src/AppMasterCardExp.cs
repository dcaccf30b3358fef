using UnityEngine;

/// <summary>
/// カードのレベルごとの必要経験値のマスター.
/// </summary>
public class AppMasterCardExp : aeBase
{
	private int m_level;		///< レベル
	private int m_exp;			///< このレベルを上げるのに必要な累計経験値

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">Json データ</param>
	public AppMasterCardExp( aeJson.aeJsonData json )
	{
		// Both values are read once here and never change afterwards, because the class has no
		// setters.
		m_level	= (int)json["level"];
		m_exp	= (int)json["exp"];
	}

	public int GetLevel()	{ return m_level; }
	public int GetExp()		{ return m_exp; }
};
