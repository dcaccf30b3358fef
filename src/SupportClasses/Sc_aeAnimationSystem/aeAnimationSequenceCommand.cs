using UnityEngine;

/// <summary>
/// アニメーションシーケンス用命令.
/// </summary>
[System.Serializable]
public class aeAnimationSequenceCommand
{
	/// <summary>
	/// 振動方向.
	/// </summary>
	public enum eShakeType
	{
		/// <summary>
		/// None is the default, and a shake with None sets no power in Execution.
		/// </summary>
		None		= 0,

		Horizon		,	// 水平.
		Vertical	,	// 垂直.
		Both		,	// 両方.
	} ;

	/// <summary>
	/// 生成情報.
	/// </summary>
	[System.Serializable]
	public class Born
	{
		/// <summary>
		/// 生成オブジェクト名.
		/// </summary>
		public string			NAME ;
		/// <summary>
		/// 位置座標.
		/// </summary>
		public Vector3			POSITION	= Vector3.zero ;
		/// <summary>
		/// 回転座標.
		/// </summary>
		public Vector3			ROTATION	= Vector3.zero ;
		/// <summary>
		/// 拡大座標.
		/// </summary>
		public Vector3			SCALE		= Vector3.one ;
		/// <summary>
		/// アタッチするか？.
		/// </summary>
		public bool				ATTACH ;

		/// <summary>
		/// コピー.
		/// </summary>
		/// <param name="src">Source.</param>
		public void Copy( aeAnimationSequenceCommand.Born src )
		{
			// Copy writes this instance's fields into the argument, while Clone reads the argument
			// into this one.
			src.NAME	= NAME ;
			src.POSITION= POSITION ;
			src.ROTATION= ROTATION ;
			src.SCALE	= SCALE ;
			src.ATTACH	= ATTACH ;
		}

		/// <summary>
		/// クローンの作成.
		/// </summary>
		/// <param name="src">Source.</param>
		public void Clone( aeAnimationSequenceCommand.Born src )
		{
			NAME		= src.NAME ;
			POSITION	= src.POSITION ;
			ROTATION	= src.ROTATION ;
			SCALE		= src.SCALE ;
			ATTACH		= src.ATTACH ;
		}
	}

	/// <summary>
	/// 命令の開始時間.
	/// </summary>
	public float				BEGIN_TIME ;

	/// <summary>
	/// サウンドファイル.
	/// </summary>
	public string				SOUND_FILE ;
	
	/// <summary>
	/// フェードタイム.
	/// </summary>
	public float				FADE_TIME ;
	
	/// <summary>
	/// アトラスファイル.
	/// </summary>
	public string				ATLAS_FILE ;
	
	/// <summary>
	/// スプライトファイル.
	/// </summary>
	public string				SPRITE_FILE ;

	/// <summary>
	/// シェイク方向.
	/// </summary>
	public eShakeType			SHAKE_TYPE ;
	
	/// <summary>
	/// シェイク秒数.
	/// </summary>
	public float				SHAKE_TIME ;

	/// <summary>
	/// シェイク振動強さ.
	/// </summary>
	public float				SHAKE_POWER ;

	/// <summary>
	/// シェイクの減衰.
	/// </summary>
	public bool					SHAKE_ATTENUATION ;

	/// <summary>
	/// 生成する情報.
	/// </summary>
	public Born					BORN ;

	/// <summary>
	/// アクティブ状態.
	/// </summary>
	public bool					ACTIVE_FLAG ;

	public aeAnimationSequenceCommand()
	{
	}

	/// <summary>
	/// コピー.
	/// </summary>
	/// <param name="src">Source.</param>
	public void BaseCopy( aeAnimationSequenceCommand src )
	{
		// BaseCopy fills the argument from this instance. BaseClone fills this instance from its
		// argument.
		src.BEGIN_TIME				= BEGIN_TIME ;
		src.SOUND_FILE				= SOUND_FILE ;
		src.FADE_TIME				= FADE_TIME ;
		src.ATLAS_FILE				= ATLAS_FILE ;
		src.SPRITE_FILE				= SPRITE_FILE ;
		src.SHAKE_TYPE				= SHAKE_TYPE ;
		src.SHAKE_TIME				= SHAKE_TIME ;
		src.SHAKE_POWER				= SHAKE_POWER ;
		src.SHAKE_ATTENUATION		= SHAKE_ATTENUATION ;
		src.ACTIVE_FLAG				= ACTIVE_FLAG ;

		// The receiver always gets a fresh Born, so two commands never share one. BORN on this
		// instance must not be null.
		src.BORN					= new Born() ;
		BORN.Copy( src.BORN ) ;
	}

	/// <summary>
	/// ディープコピー.
	/// </summary>
	/// <param name="src">Source.</param>
	public void BaseClone( aeAnimationSequenceCommand src )
	{
		BEGIN_TIME				= src.BEGIN_TIME ;
		SOUND_FILE				= src.SOUND_FILE ;
		FADE_TIME				= src.FADE_TIME ;
		ATLAS_FILE				= src.ATLAS_FILE ;
		SPRITE_FILE				= src.SPRITE_FILE ;
		SHAKE_TYPE				= src.SHAKE_TYPE ;
		SHAKE_TIME				= src.SHAKE_TIME ;
		SHAKE_POWER				= src.SHAKE_POWER ;
		SHAKE_ATTENUATION		= src.SHAKE_ATTENUATION ;
		ACTIVE_FLAG				= src.ACTIVE_FLAG ;

		// src.BORN must not be null, because its fields are read into the new Born.
		BORN					= new Born() ;
		BORN.Clone( src.BORN ) ;
	}
}
