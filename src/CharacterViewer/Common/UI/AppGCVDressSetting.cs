/*
 * Keeps the viewer's current dress selection (background, cloth, hair, possession, attachments and
 * time zone) in one static object and saves it as a single colon-separated line in the app's
 * persistent data folder. GetDressSetting builds that object on its first call: defaults come from
 * the master config, the time zone from the default background, and the saved file then overrides
 * them. Both SetDressSetting overloads replace or update the object and write the file at once.
 * AppGCVLocalSelectData holds the values, converts them to and from JSON, and checks that every id
 * names an unlocked item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using aeFile;
using aeJson;

/// <summary>
/// 着替え設定管理
/// </summary>
public class AppGCVDressSetting{
	/// <summary>
	/// 保存先ファイル名
	/// </summary>
	private const string LOCAL_SETTING_FILE_NAME = "GCVDressSetting";
	
	public AppGCVDressSetting(){
	}
	
	/// <summary>
	/// 現在選択している設定
	/// </summary>
	private static AppGCVLocalSelectData m_dress_setting = null;
	/// <summary>
	/// 次回起動時の反映用の保存情報を取得
	/// </summary>
	public static AppGCVLocalSelectData GetDressSetting()
	{
		// The object is built once; later calls return the same instance without rereading the
		// file.
		if( m_dress_setting == null){
			//初期値の読み込み
			int bg_id			= AppMasterConfig.GetDefaultGalleryBG();
			int cloth_id		= AppMasterConfig.GetDefaultGalleryCloth();
			int hair_id			= AppMasterConfig.GetDefaultGalleryHair();
			int possession_id	= AppMasterConfig.GetDefaultGalleryPossession();
			var attachment_id	= new List<int>();
			// DayTime stays in effect only if the default background has no master entry and the
			// file has no time zone field.
			eTimeZone time_zone	= eTimeZone.DayTime;

			AppGCVMasterBG bg_master = AppGCVMasterData.GetInstance().GetBGData( bg_id);
			if( bg_master != null){
				time_zone = bg_master.GetTimeZone();
			}

			//保存されているデータの読み込み
			string path = UnityEngine.Application.persistentDataPath + "/" + LOCAL_SETTING_FILE_NAME;
			var data = aeFile.brireZoFile.Load( path);
			if( data != null){
				// Only the first line is read, in the form "bg:cloth:hair:possession:a1|a2|:zone".
				// For example, "3:10:20:5:7|8|:1" gives background 3, cloth 10, hair 20,
				// possession 5, attachments [7, 8] and time zone 1.
				string[] block = data[ 0].Split( new char[]{ ':'});
				//リストの取得
				int value;
				if( block.Length > 0){
					// int.TryParse writes 0 to its out argument when it fails, so a malformed
					// field here becomes 0 rather than keeping the master default.
					int.TryParse( block[ 0], out bg_id);
				}
				if( block.Length > 1){
					int.TryParse( block[ 1], out cloth_id);
				}
				if( block.Length > 2){
					int.TryParse( block[ 2], out hair_id);
				}
				if( block.Length > 3){
					int.TryParse( block[ 3], out possession_id);
				}
				if( block.Length > 4){
					// The trailing '|' left by SaveDressSetting yields an empty piece, which fails
					// to parse and is skipped.
					var data2 = block[ 4].Split( new char[]{ '|'});
					foreach( var check in data2){
						if( int.TryParse( check, out value) == true){
							attachment_id.Add( value);
						}
					}
				}
				if( block.Length > 5){
					// Here the value is used only when parsing succeeds, so a bad time zone keeps
					// the one taken from the background.
					if( int.TryParse( block[ 5], out value) == true){
						time_zone = (eTimeZone) value;
					}
				}
			}
			
			//オブジェクト生成
			m_dress_setting = new AppGCVLocalSelectData( bg_id, cloth_id, hair_id, possession_id, attachment_id.ToArray(), time_zone);
		}
		
		return m_dress_setting;
	}
	/// <summary>
	/// 現在のユーザー情報を設定
	/// </summary>
	public static void SetDressSetting( int bg_id, int cloth_id, int hair_id, int possession_id, int[] attachment_id, eTimeZone time_zone){
		if( m_dress_setting == null){
			// The caller's array is stored as the same reference, so later edits to it show up in
			// the setting.
			m_dress_setting = new AppGCVLocalSelectData( bg_id, cloth_id, hair_id, possession_id, attachment_id, time_zone);
		}else{
			m_dress_setting.SetBGID(bg_id);
			m_dress_setting.SetClothID(cloth_id);
			m_dress_setting.SetHairID(hair_id);
			m_dress_setting.SetPossessionID(possession_id);
			m_dress_setting.SetAttachmentID( attachment_id);
			m_dress_setting.SetTimeZone(time_zone);
		}

		// Every change is written to disk immediately, so GetDressSetting on the next launch sees
		// it.
		SaveDressSetting();
	}
	public static void SetDressSetting( AppGCVLocalSelectData dress_setting){
		m_dress_setting = dress_setting;
		
		SaveDressSetting();
	}

	/// <summary>
	/// 現在のユーザー情報を保存
	/// </summary>
	private static void SaveDressSetting()
	{
		// Nothing is written before a setting exists.
		if( m_dress_setting == null){
			return;
		}

		string path = UnityEngine.Application.persistentDataPath + "/" + LOCAL_SETTING_FILE_NAME;
		string save = "";
		save += m_dress_setting.GetBGID() + ":";
		save += m_dress_setting.GetClothID() + ":";
		save += m_dress_setting.GetHairID() + ":";
		save += m_dress_setting.GetPossessionID() + ":";
		// Each attachment is followed by '|'. A null array leaves the field empty.
		if( m_dress_setting.GetAttachmentID() != null){
			for( int i = 0; i < m_dress_setting.GetAttachmentID().Length; ++i){
				save += m_dress_setting.GetAttachmentID()[ i] + "|";
			}
		}
		// The ':' before the time zone is always written, so the field positions stay fixed; with
		// no attachments the line reads, for example, "3:10:20:5::1".
		save += ":" + (int)m_dress_setting.GetTimeZone();
		aeFile.brireZoFile.Save( path, save);
	}
}

/// <summary>
/// ローカル保存用ユーザー情報
/// </summary>
public class AppGCVLocalSelectData{

	/// <summary>
	/// 施設ID
	/// </summary>
	private int m_bg_id;
	/// <summary>
	/// 服ID
	/// </summary>
	private int m_cloth_id;
	/// <summary>
	/// 髪型ID
	/// </summary>
	private int m_hair_id;
	/// <summary>
	/// 憑依ID
	/// </summary>
	private int m_possession_id;
	/// <summary>
	/// あたっちめんとID
	/// </summary>
	private int[] m_attachment_id;
	/// <summary>
	/// 時間帯
	/// </summary>
	private eTimeZone m_time_zone;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">保存データ</param>
	public AppGCVLocalSelectData( aeJson.aeJsonData json){
		// Reads the same keys that GetJson writes. When attachment_id is null, the array stays
		// null.
		m_bg_id = (int)json["bg_id"];
		m_cloth_id = (int)json["cloth_id"];
		m_hair_id = (int)json["hair_id"];
		m_possession_id = (int)json["possession_id"];
		if( json["attachment_id"] != null){
			int length = json["attachment_id"].GetCount();
			m_attachment_id = new int[ length];
			for( int i = 0; i < length; ++i){
				m_attachment_id[ i] = (int)json["attachment_id"][ i];
			}
		}
		m_time_zone = (eTimeZone)(int)json["time_zone"];
	}
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="bg_id">背景ID</param>
	/// <param name="cloth_id">服ID</param>
	/// <param name="hair_id">髪型ID</param>
	/// <param name="possession_id">憑依ID</param>
	public AppGCVLocalSelectData( int bg_id, int cloth_id, int hair_id, int possession_id, int[] attachment_id, eTimeZone time_zone){
		m_bg_id = bg_id;
		m_cloth_id = cloth_id;
		m_hair_id = hair_id;
		m_possession_id = possession_id;
		m_attachment_id = attachment_id;
		m_time_zone = time_zone;
	}

	/// <summary>
	/// 背景IDを取得
	/// </summary>
	public int GetBGID(){
		return m_bg_id;
	}
	/// <summary>
	/// 服IDを取得
	/// </summary>
	public int GetClothID(){
		return m_cloth_id;
	}
	/// <summary>
	/// 髪型IDを取得
	/// </summary>
	public int GetHairID(){
		return m_hair_id;
	}
	/// <summary>
	/// 憑依IDを取得
	/// </summary>
	public int GetPossessionID(){
		return m_possession_id;
	}
	/// <summary>
	/// 小物IDを取得
	/// </summary>
	public int[] GetAttachmentID(){
		return m_attachment_id;
	}
	/// <summary>
	/// 時間帯を取得
	/// </summary>
	public eTimeZone GetTimeZone(){
		return m_time_zone;
	}

	/// <summary>
	/// 背景IDを設定
	/// </summary>
	/// <param name="bg_id">背景ID</param>
	public void SetBGID( int bg_id){
		m_bg_id = bg_id;
	}
	/// <summary>
	/// 服IDを設定
	/// </summary>
	/// <param name="cloth_id">服ID</param>
	public void SetClothID( int cloth_id){
		m_cloth_id = cloth_id;
	}
	/// <summary>
	/// 髪型IDを設定
	/// </summary>
	/// <param name="hair_id">髪型ID</param>
	public void SetHairID( int hair_id){
		m_hair_id = hair_id;
	}
	/// <summary>
	/// 憑依IDを設定
	/// </summary>
	/// <param name="possession_id">憑依ID</param>
	public void SetPossessionID( int possession_id){
		m_possession_id = possession_id;
	}
	/// <summary>
	/// 小物ID(配列)の設定
	/// </summary>
	/// <param name="attachment_id">小物ID(配列)</param>
	public void SetAttachmentID( int[] attachment_id){
		m_attachment_id = attachment_id;
	}
	/// <summary>
	/// 時間帯を設定
	/// </summary>
	public void SetTimeZone( eTimeZone time_zone){
		m_time_zone = time_zone;
	}

	/// <summary>
	/// Jsonを取得
	/// </summary>
	/// <returns>The json.</returns>
	public aeJson.aeJsonData	GetJson(){
		aeJson.aeJsonData data = new aeJson.aeJsonData();
		data["bg_id"] = (aeJson.aeJsonData)m_bg_id;
		data["cloth_id"] = (aeJson.aeJsonData)m_cloth_id;
		data["hair_id"] = (aeJson.aeJsonData)m_hair_id;
		data["possession_id"] = (aeJson.aeJsonData)m_possession_id;
		// A null array and an empty array are both written as a JSON null, so each reads back as a
		// null array.
		if( m_attachment_id != null && m_attachment_id.Length > 0){
			data["attachment_id"] = new aeJson.aeJsonData();
			data["attachment_id"].SetJsonType( aeJson.aeJsonData.eType.Array);
			for( int i = 0; i < m_attachment_id.Length; ++i){
				data["attachment_id"].Add( m_attachment_id[ i]);
			}
		}else{
			data["attachment_id"] = (aeJson.aeJsonData)null;
		}
		data["time_zone"] = (aeJson.aeJsonData)(int)m_time_zone;
		
		return data;
	}

	/// <summary>
	/// 危険なデータが存在するかチェック
	/// </summary>
	/// <returns>The safe data.</returns>
	public bool	IsSafeData(){
		// Fails on the first id that has no master item or whose item is still locked. The four
		// single ids are checked in order, then each attachment. A null attachment array passes.
		var bg = AppGCVMasterData.GetInstance().GetItem( m_bg_id);
		if( bg == null){
			return false;
		}else if( bg.IsUnLock() == false){
			return false;
		}

		var cloth = AppGCVMasterData.GetInstance().GetItem( m_cloth_id);
		if( cloth == null){
			return false;
		}else if( cloth.IsUnLock() == false){
			return false;
		}

		var hair = AppGCVMasterData.GetInstance().GetItem( m_hair_id);
		if( hair == null){
			return false;
		}else if( hair.IsUnLock() == false){
			return false;
		}

		var possession = AppGCVMasterData.GetInstance().GetItem( m_possession_id);
		if( possession == null){
			return false;
		}else if( possession.IsUnLock() == false){
			return false;
		}

		if( m_attachment_id != null){
			for( int i = 0; i < m_attachment_id.Length; ++i){
				var attachment = AppGCVMasterData.GetInstance().GetItem( m_attachment_id[ i]);
				if( attachment == null){
					return false;
				}else if( attachment.IsUnLock() == false){
					return false;
				}
			}
		}

		return true;
	}
}
