/*
 * Keeps one costume setting for each weekday, made of an active flag and an AppGCVLocalSelectData
 * selection, in a singleton created on first use. Construction reads a binary file or, when it is
 * missing, fills all seven days with master-config defaults. The accessors index m_settings by
 * DayOfWeek and forward to that day's selection. Changes stay in memory until SaveSetting writes
 * them back in the record layout that LoadSetting reads. The class also checks whether a day's
 * chosen items are unlocked, shows a one-button error popup, resets a day to defaults, and
 * converts the settings to and from JSON keyed by day name.
 */
using aeJson;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// GetInstance caches a single instance in m_instance. Calling the public constructor directly
/// reads the file again and produces separate state that SaveSetting on the cached instance would
/// not see.
/// </summary>
public class AppWeeklyCostumeHelper : aeBase
{
	#region static fields

	/// <summary>
	/// 保存ファイル名
	/// </summary>
	private const string SETTING_FILE = "__WeeklyCostume";

	/// <summary>
	/// 初期値(有効無効判定)
	/// </summary>
	private const bool DEFAULT_IS_ACTIVE = false;

	/// <summary>曜日の表記</summary>
	public static readonly string[] WEEK_TYPE_NAMES = { "【日】", "【月】", "【火】", "【水】", "【木】", "【金】", "【土】", "全て", };

	/// <summary>
	/// エラー発生時のポップアップ表示の文字列.
	/// </summary>
	public const string SLOT_ERROT_TITLE_TEXT = "きせかえデータロード";							// アラートのタイトル.
	public const string SLOT_ERROT_DEFAULT_PLAY_MAIN_TEXT = "きせかえデータに\nエラーが発生しました。 \nデフォルト状態でプレイします。";// アラートのメイン文字列.
	public const string SLOT_ERROT_RESET_MAIN_TEXT = "きせかえデータに\nエラーが発生しました。 \nスロットをリセットします。";			// アラートのメイン文字列.

	/// <summary>装着アイテムIDのデフォルト値</summary>
	private static readonly int[] DEFAULT_ATTACHMENT_ID = null;

	#endregion  //static fields

	#region inner classes

	/// <summary>曜日別設定情報</summary>
	public class WeeklyCostumeData
	{
		#region 公開フィールド

		/// <summary>曜日別の起動状態</summary>
		public bool IS_ACTIVE;

		/// <summary>曜日別の選択データ</summary>
		public AppGCVLocalSelectData SELECT_DATA;

		#endregion  //公開フィールド

		#region コンストラクタ

		/// <summary>インスタンスを初期化します。</summary>
		/// <param name="is_active">起動状態</param>
		/// <param name="bg_id">背景ID</param>
		/// <param name="costume_id">服装ID</param>
		/// <param name="hair_style_id">髪型ID</param>
		/// <param name="chara_type_id">キャラタイプID</param>
		/// <param name="attachment_id">装着物ID</param>
		/// <param name="time_zone">時間帯</param>
		public WeeklyCostumeData( bool is_active, int bg_id, int costume_id, int hair_style_id, int chara_type_id, int[] attachment_id, eTimeZone time_zone )
		{
			this.IS_ACTIVE = is_active;
			// attachment_id can be null, since DEFAULT_ATTACHMENT_ID is null and is passed here
			// for every default day.
			this.SELECT_DATA = new AppGCVLocalSelectData( bg_id, costume_id, hair_style_id, chara_type_id, attachment_id, time_zone );
		}

		#endregion  //コンストラクタ
	}

	#endregion  //inner classes

	#region fields

	/// <summary>曜日別設定情報</summary>
	private Dictionary<DayOfWeek, WeeklyCostumeData> m_settings;

	#endregion  //fields

	#region static fields

	/// <summary>インスタンス</summary>
	private static AppWeeklyCostumeHelper m_instance;

	#endregion  //static fields

	#region コンストラクタ

	/// <summary>インスタンスを初期化します。</summary>
	public AppWeeklyCostumeHelper()
	{
		// Loading in the constructor means every accessor can index m_settings as soon as an
		// instance exists.
		this.LoadSetting();
	}

	#endregion  //コンストラクタ

	#region 公開メソッド

	/// <summary>インスタンスを取得します。</summary>
	/// <returns>インスタンス</returns>
	public static AppWeeklyCostumeHelper GetInstance()
	{
		// The instance is created on the first call and reused by every later call.
		if( m_instance == null ) { m_instance = new AppWeeklyCostumeHelper(); }
		return m_instance;
	}

	#endregion  //公開メソッド

	#region メソッド

	/// <summary>設定情報を読込みます。</summary>
	private void LoadSetting()
	{
		var file_path = Application.persistentDataPath + "/" + SETTING_FILE;

		//--- ファイルが存在しない場合は初期値をセット
		if( System.IO.File.Exists( file_path ) == false )
		{
			// Each day gets its own WeeklyCostumeData, so setting one day never alters another.
			// All days start inactive, with DayTime and null attachments.
			this.m_settings =
			new Dictionary<DayOfWeek, WeeklyCostumeData>
			{
				{ DayOfWeek.Sunday,		new WeeklyCostumeData( DEFAULT_IS_ACTIVE, AppMasterConfig.GetDefaultGalleryBG(), AppMasterConfig.GetDefaultGalleryCloth(), AppMasterConfig.GetDefaultGalleryHair(), AppMasterConfig.GetDefaultGalleryPossession(), DEFAULT_ATTACHMENT_ID, eTimeZone.DayTime ) },
				{ DayOfWeek.Monday,		new WeeklyCostumeData( DEFAULT_IS_ACTIVE, AppMasterConfig.GetDefaultGalleryBG(), AppMasterConfig.GetDefaultGalleryCloth(), AppMasterConfig.GetDefaultGalleryHair(), AppMasterConfig.GetDefaultGalleryPossession(), DEFAULT_ATTACHMENT_ID, eTimeZone.DayTime ) },
				{ DayOfWeek.Tuesday,	new WeeklyCostumeData( DEFAULT_IS_ACTIVE, AppMasterConfig.GetDefaultGalleryBG(), AppMasterConfig.GetDefaultGalleryCloth(), AppMasterConfig.GetDefaultGalleryHair(), AppMasterConfig.GetDefaultGalleryPossession(), DEFAULT_ATTACHMENT_ID, eTimeZone.DayTime ) },
				{ DayOfWeek.Wednesday,	new WeeklyCostumeData( DEFAULT_IS_ACTIVE, AppMasterConfig.GetDefaultGalleryBG(), AppMasterConfig.GetDefaultGalleryCloth(), AppMasterConfig.GetDefaultGalleryHair(), AppMasterConfig.GetDefaultGalleryPossession(), DEFAULT_ATTACHMENT_ID, eTimeZone.DayTime ) },
				{ DayOfWeek.Thursday,	new WeeklyCostumeData( DEFAULT_IS_ACTIVE, AppMasterConfig.GetDefaultGalleryBG(), AppMasterConfig.GetDefaultGalleryCloth(), AppMasterConfig.GetDefaultGalleryHair(), AppMasterConfig.GetDefaultGalleryPossession(), DEFAULT_ATTACHMENT_ID, eTimeZone.DayTime ) },
				{ DayOfWeek.Friday,		new WeeklyCostumeData( DEFAULT_IS_ACTIVE, AppMasterConfig.GetDefaultGalleryBG(), AppMasterConfig.GetDefaultGalleryCloth(), AppMasterConfig.GetDefaultGalleryHair(), AppMasterConfig.GetDefaultGalleryPossession(), DEFAULT_ATTACHMENT_ID, eTimeZone.DayTime ) },
				{ DayOfWeek.Saturday,	new WeeklyCostumeData( DEFAULT_IS_ACTIVE, AppMasterConfig.GetDefaultGalleryBG(), AppMasterConfig.GetDefaultGalleryCloth(), AppMasterConfig.GetDefaultGalleryHair(), AppMasterConfig.GetDefaultGalleryPossession(), DEFAULT_ATTACHMENT_ID, eTimeZone.DayTime ) },
			};
			return;
		}

		//--- ファイル読み込み＆ファイルから値を取得していく
		var file = new FileStream( file_path, FileMode.Open, FileAccess.Read );
		var reader = new BinaryReader( file );

		this.m_settings = new Dictionary<DayOfWeek, WeeklyCostumeData>();
		// The loop reads exactly seven records. Each record holds the day as an int, the active
		// bool, then the ints bg, costume, hair, chara type, time zone and attachment count,
		// followed by that many attachment ints. A repeated day makes Dictionary.Add throw, and a
		// short file makes the reader throw at end of stream.
		for( int i = 0; i < 7; i++ )
		{
			//--- 設定値読み込み
			var week = (DayOfWeek)reader.ReadInt32();
			var is_active = reader.ReadBoolean();
			var bg_id = reader.ReadInt32();
			var costume_id = reader.ReadInt32();
			var hair_style_id = reader.ReadInt32();
			var chara_type_id = reader.ReadInt32();
			var time_zone_num = reader.ReadInt32();
			var attachments_length = reader.ReadInt32();
			// A stored count of 0 yields an empty array, not null. So a day saved with null
			// attachments comes back with a zero-length array.
			var attachment_id = new int[attachments_length];
			for( int j = 0; j < attachments_length; j++ ) { attachment_id[j] = reader.ReadInt32(); }

			var datas = new WeeklyCostumeData( is_active, bg_id, costume_id, hair_style_id, chara_type_id, attachment_id, (eTimeZone)time_zone_num );
			this.m_settings.Add( week, datas );
		}

		reader.Close();
		file.Close();
	}

	/// <summary>設定情報を保存します。</summary>
	public void SaveSetting()
	{
		//--- ファイル書き込み準備
		var file_path = Application.persistentDataPath + "/" + SETTING_FILE;
		// OpenOrCreate does not truncate, so bytes beyond the newly written data can remain.
		// LoadSetting reads only seven records and stops before such a tail.
		var file = new FileStream( file_path, FileMode.OpenOrCreate, FileAccess.Write );
		var writer = new BinaryWriter( file );

		writer.Flush();

		//--- パラメーターを書き込んでいく
		foreach( var data in this.m_settings )
		{
			// The day is written as its int value, so loading does not depend on the order in
			// which the dictionary enumerates its entries.
			writer.Write( (int)data.Key );
			writer.Write( data.Value.IS_ACTIVE );
			writer.Write( data.Value.SELECT_DATA.GetBGID() );
			writer.Write( data.Value.SELECT_DATA.GetClothID() );
			writer.Write( data.Value.SELECT_DATA.GetHairID() );
			writer.Write( data.Value.SELECT_DATA.GetPossessionID() );
			writer.Write( (int)data.Value.SELECT_DATA.GetTimeZone() );
			var attachmentID = data.Value.SELECT_DATA.GetAttachmentID();
			// A null attachment list is written as a count of 0, which keeps the record layout
			// LoadSetting expects.
			if( attachmentID != null )
			{
				writer.Write( attachmentID.Length );
				for( int i = 0; i < attachmentID.Length; i++ ) { writer.Write( attachmentID[i] ); }
			}
			else { writer.Write( 0 ); }
		}

		writer.Close();
		file.Close();
	}

	/// <summary>起動状態を取得します。</summary>
	/// <param name="week_type">曜日</param>
	/// <returns>起動状態</returns>
	public bool IsActive( DayOfWeek week_type )
	{
		// The indexer throws for a day that is not a key. After LoadSetting, all seven days are
		// present whenever the file held seven distinct days.
		return m_settings[week_type].IS_ACTIVE;
	}

	/// <summary>起動状態を設定します。</summary>
	/// <param name="week_type">曜日</param>
	/// <param name="active">起動状態</param>
	public void SetActive( DayOfWeek week_type, bool active )
	{
		m_settings[week_type].IS_ACTIVE = active;
	}

	/// <summary>背景IDを取得します。</summary>
	/// <param name="week_type">曜日</param>
	/// <returns>背景ID</returns>
	public int GetBGID( DayOfWeek week_type )
	{
		return this.m_settings[week_type].SELECT_DATA.GetBGID();
	}

	/// <summary>背景IDを設定します。</summary>
	/// <param name="week_type">曜日</param>
	/// <param name="bg_id">背景ID</param>
	public void SetBGID( DayOfWeek week_type, int bg_id )
	{
		// Like the other setters, this changes only the in-memory day until SaveSetting is called.
		this.m_settings[week_type].SELECT_DATA.SetBGID( bg_id );
	}

	/// <summary>服装IDを取得します。</summary>
	/// <param name="week_type">曜日</param>
	/// <returns>服装ID</returns>
	public int GetCostumeID( DayOfWeek week_type )
	{
		return this.m_settings[week_type].SELECT_DATA.GetClothID();
	}

	/// <summary>服装IDを設定します。</summary>
	/// <param name="week_type">曜日</param>
	/// <param name="costume_id">服装ID</param>
	public void SetCostumeID( DayOfWeek week_type, int costume_id )
	{
		this.m_settings[week_type].SELECT_DATA.SetClothID( costume_id );
	}

	/// <summary>髪型IDを取得します。</summary>
	/// <param name="week_type">曜日</param>
	/// <returns>髪型ID</returns>
	public int GetHairStyleID( DayOfWeek week_type )
	{
		return this.m_settings[week_type].SELECT_DATA.GetHairID();
	}

	/// <summary>髪型IDを設定します。</summary>
	/// <param name="week_type">曜日</param>
	/// <param name="hair_style_id">髪型ID</param>
	public void SetHairStyleID( DayOfWeek week_type, int hair_style_id )
	{
		this.m_settings[week_type].SELECT_DATA.SetHairID( hair_style_id );
	}

	/// <summary>キャラタイプIDを取得します。</summary>
	/// <param name="week_type">曜日</param>
	/// <returns>キャラタイプID</returns>
	public int GetCharaTypeID( DayOfWeek week_type )
	{
		// The chara type value lives in the selection's possession slot, which matches the
		// position in which LoadSetting passes it to the constructor.
		return this.m_settings[week_type].SELECT_DATA.GetPossessionID();
	}

	/// <summary>キャラタイプIDを設定します。</summary>
	/// <param name="week_type">曜日</param>
	/// <param name="chara_type_id">キャラタイプID</param>
	public void SetCharaTypeID( DayOfWeek week_type, int chara_type_id )
	{
		this.m_settings[week_type].SELECT_DATA.SetPossessionID( chara_type_id );
	}

	/// <summary>装着物IDを取得します。</summary>
	/// <param name="week_type">曜日</param>
	/// <returns>装着物ID</returns>
	public int[] GetAttachmentList( DayOfWeek week_type )
	{
		return this.m_settings[week_type].SELECT_DATA.GetAttachmentID();
	}

	/// <summary>装着物IDを設定します。</summary>
	/// <param name="week_type">曜日</param>
	/// <param name="attachment_id">装着物ID</param>
	public void SetAttachmentList( DayOfWeek week_type, int[] attachment_id )
	{
		this.m_settings[week_type].SELECT_DATA.SetAttachmentID( attachment_id );
	}

	/// <summary>時間帯を取得します。</summary>
	/// <param name="week_type">曜日</param>
	/// <returns>時間帯</returns>
	public eTimeZone GetTimeZone( DayOfWeek week_type )
	{
		return this.m_settings[week_type].SELECT_DATA.GetTimeZone();
	}

	/// <summary>時間帯を設定します。</summary>
	/// <param name="week_type">曜日</param>
	/// <param name="time_zone">時間帯</param>
	public void SetTimeZone( DayOfWeek week_type, eTimeZone time_zone )
	{
		this.m_settings[week_type].SELECT_DATA.SetTimeZone( time_zone );
	}

	/// <summary>きせかえデータを取得します。</summary>
	/// <param name="week_type">曜日</param>
	/// <returns>きせかえデータ</returns>
	public AppGCVLocalSelectData GetLocalSelectData( DayOfWeek week_type )
	{
		var select_data	= this.m_settings[week_type].SELECT_DATA;
		// A new selection object is returned, so setting ids on the result leaves the stored day
		// unchanged. The attachment array is passed through exactly as GetAttachmentID returns it.
		var set_data		= new AppGCVLocalSelectData( select_data.GetBGID(), select_data.GetClothID(), select_data.GetHairID(), select_data.GetPossessionID(), select_data.GetAttachmentID(), select_data.GetTimeZone() );
		return set_data;
	}

	/// <summary>選択中のきせかえデータの解放状態をチェックします。</summary>
	/// <param name="week_type">曜日</param>
	public bool CheckUnlockStatus( DayOfWeek week_type )
	{
		var items = AppGCVMasterData.GetInstance().GetItemList();
		var local_data = m_settings[week_type].SELECT_DATA;
		// Array.Find returns null when no master item has the id. Such an entry is later treated
		// as locked, so a selection that points at a removed item fails the check.
		var set_items = new List<AppGCVMasterItem>()
		{
			Array.Find( items, ( serch ) => { return local_data.GetBGID() == serch.GetItemID(); } ),
			Array.Find( items, ( serch ) => { return local_data.GetClothID() == serch.GetItemID(); } ),
			Array.Find( items, ( serch ) => { return local_data.GetHairID() == serch.GetItemID(); } ),
			Array.Find( items, ( serch ) => { return local_data.GetPossessionID() == serch.GetItemID(); } ),
		};
		set_items.AddRange( Array.FindAll( items, ( serch ) => { return local_data.GetBGID() == serch.GetItemID(); } ) );

		// The list always holds at least four entries. The check returns false at the first
		// missing or locked item and true only if every entry is unlocked.
		for( int i = 0; i < set_items.Count; i++ )
		{
			// 実行時にいなくなっていたら解放されていない扱い.
			if( set_items[i] == null || set_items[i].IsUnLock() == false )
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>きせかえデータのロードエラーを通知します。</summary>
	/// <param name="main_text">エラーの詳細説明文</param>
	/// <param name="close_action">ポップアップを閉じた後に実行するアクション</param>
	public void ShowLoadErrorPopup( string main_text, Action close_action )
	{
		// The popup has one red confirmation button. Pressing it hides the window, disposes it
		// once hiding finishes, and then runs close_action if one was given.
		var error_popup = new AppPopUpWindow();
		error_popup.SetButtonCount	( 1 );
		error_popup.SetButtonCollor	( new AppPopUpWindow.eButtonCollor[]{ AppPopUpWindow.eButtonCollor.Red } );
		error_popup.SetButtonType	( new AppPopUpWindow.eButtonType[]{ AppPopUpWindow.eButtonType.Confirmation } );
		error_popup.SetWindowSize	( AppPopUpWindow.eWindowSize.S );
		error_popup.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[] { ( window, button ) =>
		{
			// Dispose and close_action run in the hide-completion callback, so the action runs
			// only after the window has finished hiding.
			window.Hidden( ( hidden ) =>
			{
				hidden.Dispose();
				if( close_action != null ) { close_action(); }
			} );
		}
		} );
		error_popup.SetTitleText( SLOT_ERROT_TITLE_TEXT );
		error_popup.SetMainText	( main_text );
		error_popup.Create( true );
	}

	/// <summary>きせかえデータをデフォルトのデータにリセットします。</summary>
	/// <param name="week_type">曜日</param>
	public void ResetData( DayOfWeek week_type )
	{
		// The day is reset in place to the same defaults used when no file exists. Nothing is
		// written until SaveSetting runs.
		m_settings[week_type].IS_ACTIVE = DEFAULT_IS_ACTIVE;

		var local_data = m_settings[week_type].SELECT_DATA;
		local_data.SetBGID( AppMasterConfig.GetDefaultGalleryBG() );
		local_data.SetClothID( AppMasterConfig.GetDefaultGalleryCloth() );
		local_data.SetHairID( AppMasterConfig.GetDefaultGalleryHair() );
		local_data.SetPossessionID( AppMasterConfig.GetDefaultGalleryPossession() );
		local_data.SetAttachmentID( DEFAULT_ATTACHMENT_ID );
		local_data.SetTimeZone( eTimeZone.DayTime );
	}

	public aeJson.aeJsonData GetTransferJson()
	{
		var result = new aeJson.aeJsonData();
		// Keys are DayOfWeek.ToString() names such as "Monday", each holding is_active and
		// local_param. SetTransferJson reads back the same keys.
		foreach( var setting in m_settings )
		{
			var week_type = setting.Key.ToString();
			result[week_type] = new aeJson.aeJsonData();
			result[week_type]["is_active"] = (aeJson.aeJsonData)m_settings[setting.Key].IS_ACTIVE;
			result[week_type]["local_param"] = m_settings[setting.Key].SELECT_DATA.GetJson();
		}

		return result;
	}

	public void SetTransferJson( aeJson.aeJsonData json )
	{
		// Only days already in m_settings are read, and the JSON needs each of those day names.
		// Assigning fields of the stored WeeklyCostumeData, rather than replacing dictionary
		// entries, keeps the foreach enumeration valid.
		foreach( var setting in m_settings )
		{
			var week_type = setting.Key.ToString();
			m_settings[setting.Key].IS_ACTIVE = (bool)json[week_type]["is_active"];
			// The day's selection is replaced by a new object built from the JSON, so references
			// obtained earlier from SELECT_DATA no longer reflect this day.
			m_settings[setting.Key].SELECT_DATA = new AppGCVLocalSelectData( json[week_type]["local_param"] );
		}
	}

	#endregion  //メソッド
}
