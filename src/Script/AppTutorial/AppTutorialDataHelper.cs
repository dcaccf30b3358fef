/*
 * Records which tutorials the player has seen and how often each was shown, and supplies tutorial
 * titles, data entries and sorted textures. A lazily created singleton loads the "TutorialData"
 * resource and three binary files from the local user data path in its constructor, and every
 * public static method works through it. Ordinary tutorials are tracked by the enum's integer
 * value in a flag object. Enemy tutorials are tracked as a list of enemy ids. Each change rewrites
 * its whole file at once, and Delete clears memory and removes all three files.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.InteropServices;

public class AppTutorialDataHelper
{
	/// <summary>
	/// The integer value of each member (MyPage 0 through DressUpMode 29) is the index used on the
	/// flag and the key written to the count file. Reordering or inserting members would therefore
	/// attach saved progress and counts to different tutorials.
	/// </summary>
	public enum eTutorialType
	{
		// 起動時に見るチュートリアル
		MyPage,

		// カード一覧画面で見るチュートリアル
		CardTop,

		// カード編成画面で見るチュートリアル
		DeckEdit,

		// カード合成画面で見るチュートリアル
		CardSynthesis,

		// ガチャ画面で見るチュートリアル
		Gacha,

		// ショップ画面で見るチュートリアル
		Shop,

		// その他で見るチュートリアル
		Etc,

		// ログインを促すチュートリアル
		Login,

		// ゲーム開始時に見るチュートリアル
		Game,

		// 単射チュートリアル
		SingleShoot,

		// 連射チュートリアル
		ContinuouslyShoot,

		// ため射(弾発射)のチュートリアル
		ChargeShoot,

		// 射数100優先のチュートリアル
		Summary5,

		// スキルチュートリアル
		Skill,

		// 武器切り替えチュートリアル
		WeaponChange,

		// コンボチュートリアル
		Combo,

		// 弾が自然に戻ることのチュートリアル
		AmmoRecover,

		// 強制リロードのチュートリアル
		AmmoCarryOver,

		// カードレベルアップチュートリアル
		CardLevelUp,

		// カードランクアップチュートリアル
		RankUp,

		// チェストチュートリアル
		Chest,

		// ゲストから本登録するときに数値を再度打つチュートリアル
		TutorialReConfirmation,

		// チュートリアル完了
		Complete,

		// 敵モンスターチュートリアル
		Enemy,

		// ボスモンスターチュートリアル
		Boss,

		// 利用可能アイテム
		OwnItems,

		// ギャラリー1ページ目
		Gallery1,
		// ギャラリー2ページ目
		Gallery2,
		// ギャラリー3ページ目
		Gallery3,
		// 着せ替えモードチュートリアル
		DressUpMode,
	}
	
	/////////////////////////////////////////
	
	private const string FLAG_FILE_NAME = "TutorialFlag";
	/// <summary>
	/// File layout: an int count, then that many int enemy ids.
	/// </summary>
	private const string FLAG_ENEMY_FILE_NAME = "TutorialEnemyFlag";
	/// <summary>
	/// File layout: an int count, then for each entry an int enum value and an int show count.
	/// </summary>
	private const string COUNT_FILE_NAME = "TutorialShowCounts";
	
	/// <summary>
	/// Folder for non-enemy textures, loaded from Resources; the enum name is appended, so Gacha
	/// loads "2D/UI/Texture/Tutorial/Gacha".
	/// </summary>
	private const string LOCAL_TEXTURE_PATH = "2D/UI/Texture/Tutorial/";
	/// <summary>
	/// Enemy textures come from an asset bundle named by this prefix plus "E_" and the id, so enemy
	/// 12 uses "Tutorial/Enemy/E_12".
	/// </summary>
	private const string ASSET_BUNDLE_PATH = "Tutorial/Enemy/";
	
	//////////////////////////////////////////
	public delegate void CallbackGetTextureList(Texture[] texture_list);

	/// <summary>
	/// Holds only types that have been counted at least once, either through AddShowCount or by
	/// loading the count file.
	/// </summary>
	private Dictionary<eTutorialType, int> m_show_count_list;

	/////////////////////////////////////////
	
	private static AppTutorialDataHelper m_instance;

	/// <summary>
	/// Its Data entries are matched to enum members by name, and its Hidden_Data entries are
	/// matched by a Type string.
	/// </summary>
	private AppEntityTutorialData m_tutorial_data;
	/// <summary>
	/// Seen state for every type except Enemy, indexed by the enum's int value and saved as a
	/// single UInt32.
	/// </summary>
	private aeFlag		m_tutorial_flag;
	/// <summary>
	/// Holds boxed int enemy ids of seen enemy tutorials; the save code casts each element to int.
	/// </summary>
	private ArrayList	m_tutorial_enemy_list;

	/// <summary>
	/// The collections are created before Load because Load adds to them, so the first use of any
	/// static method reads resources and files.
	/// </summary>
	public AppTutorialDataHelper()
	{
		m_tutorial_flag = new aeFlag();
		m_show_count_list = new Dictionary<eTutorialType, int>();
		m_tutorial_enemy_list = new ArrayList();
		m_tutorial_data = aeResource.Load<AppEntityTutorialData>("TutorialData");

		Load();
	}
	
	/// <summary>
	/// Created on the first call, so whichever static method runs first pays for loading the
	/// resource and the saved files.
	/// </summary>
	private static AppTutorialDataHelper GetInstance()
	{
		if(m_instance == null){
			m_instance = new AppTutorialDataHelper();
		}
		
		return m_instance;
	}

	/// <summary>
	/// Enemy titles come from the enemy asset manager by id. Other types ignore enemy_id and return
	/// the matching entry's Title, or an empty string when no entry exists.
	/// </summary>
	public static string GetTutorialTitle( eTutorialType type ,int enemy_id )
	{
		if( type == eTutorialType.Enemy )
		{
			return AppEnemyAssetManager.GetInstance().GetEnemyTutorialTiltle(enemy_id);
		}

		AppEntityTutorialData.TutorialData data = GetTutorialData(type);
		return (data != null) ? data.Title : string.Empty;
	}

	/// <summary>
	/// Linear search comparing each entry's Type string with the enum name, so eTutorialType.Gacha
	/// matches "Gacha"; the first match wins, and null is returned when none matches.
	/// </summary>
	public static AppEntityTutorialData.TutorialData GetTutorialData( eTutorialType type )
	{
		List<AppEntityTutorialData.TutorialData> data_list = GetInstance().m_tutorial_data.Data;

		for( int i = 0; i < data_list.Count; ++i )
		{
			if( data_list[i].Type == type.ToString() )
			{
				return data_list[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Does nothing when callback is null. Non-enemy textures are delivered synchronously before
	/// this returns; enemy textures are delivered only after the bundle download calls back.
	/// </summary>
	public static void GetTextureList(eTutorialType type, int enemy_id, CallbackGetTextureList callback)
	{
		if( callback == null )
		{
			return;
		}

		if( type == eTutorialType.Enemy )
		{
			AppAssetBundleManager.StartDownloadAndCache(ASSET_BUNDLE_PATH + "E_" + enemy_id.ToString(), delegate(AssetBundle bundle) 
			{
				// Everything in the bundle is loaded, but only Texture objects are kept.
				UnityEngine.Object[] objs = bundle.LoadAll();
				List<Texture> list = new List<Texture>();
				foreach( UnityEngine.Object obj in objs )
				{
					if( obj is Texture )
					{
						list.Add(obj as Texture);
					}
				}

				callback(SortTexture(list.ToArray()));
			});
		}
		else
		{
			callback(SortTexture(Resources.LoadAll<Texture>(LOCAL_TEXTURE_PATH + type.ToString())));
		}
	}

	/// <summary>
	/// Enemy tutorials are checked by list membership of the id; every other type checks the flag
	/// at its int value and ignores enemy_id.
	/// </summary>
	public static bool IsShow( eTutorialType type ,int enemy_id )
	{
		if( type == eTutorialType.Enemy )
		{
			return GetInstance().m_tutorial_enemy_list.Contains(enemy_id);
		}

		return GetInstance().m_tutorial_flag.IsOn((int)type);
	}

	/// <summary>
	/// Writes the file only when the state actually changes, so repeat calls for a tutorial already
	/// seen cost no file I/O.
	/// </summary>
	public static void SetShowFlag( eTutorialType type ,int enemy_id )
	{
		AppTutorialDataHelper DataHelper = GetInstance();

		if( type == eTutorialType.Enemy )
		{
			if( !DataHelper.m_tutorial_enemy_list.Contains(enemy_id) )
			{
				DataHelper.m_tutorial_enemy_list.Add(enemy_id);
				DataHelper.SaveEnemyFlag();
			}
		}
		else
		{
			if( !DataHelper.m_tutorial_flag.IsOn((int)type) )
			{
				DataHelper.m_tutorial_flag.On((int)type);
				DataHelper.SaveFlag();
			}
		}
	}

	/// <summary>
	/// Sets every given type and saves once, even when the array is empty or nothing changed; Enemy
	/// here sets flag index 23 rather than touching the enemy list.
	/// </summary>
	public static void SetShowFlag(params eTutorialType[] types)
	{
		AppTutorialDataHelper DataHelper = GetInstance();
		for(int i=0; i<types.Length; i++){
			DataHelper.m_tutorial_flag.On((int)types[i]);
		}

		DataHelper.SaveFlag();
	}

	/// <summary>
	/// Replaces the whole flag with a raw value, such as one from GetTutorialFlag; enemy ids and
	/// counts are left unchanged.
	/// </summary>
	public static void SetShowFlag(UInt32 flag_value)
	{
		AppTutorialDataHelper DataHelper = GetInstance();
		DataHelper.m_tutorial_flag.SetEntity(flag_value);
		DataHelper.SaveFlag();
	}

	/// <summary>
	/// The singleton survives with empty state, so later calls see every tutorial as unseen and
	/// with no counts.
	/// </summary>
	public static void Delete()
	{
		AppTutorialDataHelper DataHelper = GetInstance();
		DataHelper.m_tutorial_flag.Clear();
		DataHelper.m_tutorial_enemy_list.Clear();
		DataHelper.m_show_count_list.Clear();

		if(File.Exists(AppLocalUserData.GetLocalPath() + COUNT_FILE_NAME)){
			File.Delete(AppLocalUserData.GetLocalPath() + COUNT_FILE_NAME);
		}

		if(File.Exists(AppLocalUserData.GetLocalPath() + FLAG_ENEMY_FILE_NAME)){
			File.Delete(AppLocalUserData.GetLocalPath() + FLAG_ENEMY_FILE_NAME);
		}

		if(File.Exists(AppLocalUserData.GetLocalPath() + FLAG_FILE_NAME)){
			File.Delete(AppLocalUserData.GetLocalPath() + FLAG_FILE_NAME);
		}
	}

	/// <summary>
	/// Sorts in place and returns the same array instance.
	/// </summary>
	private static Texture[] SortTexture(Texture[] texture_list)
	{
		Array.Sort(texture_list, SortTextureName);
		return texture_list;
	}

	/// <summary>
	/// Orders textures by the number after the last underscore, so "page_2" comes before "page_10"
	/// (2 - 10 = -8) where string order would reverse them. A name with no underscore is parsed
	/// whole. A suffix that is not an integer compares as 0, because TryParse overwrites the
	/// initial -1 on failure.
	/// </summary>
	private static int SortTextureName(Texture a, Texture b)
	{
		int serial_a = -1;
		int.TryParse(a.name.Substring(a.name.LastIndexOf("_") + 1), out serial_a);

		int serial_b = -1;
		int.TryParse(b.name.Substring(b.name.LastIndexOf("_") + 1), out serial_b);
		
		return serial_a - serial_b;
	}

	/// <summary>
	/// Produces a JSON object keyed by enum name, such as {"Gacha":3}, and an empty object when
	/// nothing has been counted.
	/// </summary>
	public static aeJson.aeJsonData GetShowCountData()
	{
		aeJson.aeJsonData res_data = new aeJson.aeJsonData();
		Dictionary<eTutorialType, int> show_count_data = GetInstance().m_show_count_list;

		string key_type = string.Empty;
		foreach (eTutorialType type in show_count_data.Keys) 
		{
			key_type = type.ToString();
			res_data[key_type] = show_count_data[type];
		}

		return res_data;
	}

	/// <summary>
	/// The first call for a type stores 1 and later calls add 1; the count file is rewritten on
	/// every call.
	/// </summary>
	public static void AddShowCount(AppTutorialDataHelper.eTutorialType type)
	{
		AppTutorialDataHelper DataHelper = GetInstance();
		if( !DataHelper.m_show_count_list.ContainsKey(type) )
		{
			DataHelper.m_show_count_list.Add(type, 1);
		}
		else
		{
			DataHelper.m_show_count_list[type] ++;
		}

		DataHelper.SaveShowCounts();
	}

	/// <summary>
	/// Clears only the counts and their file; seen flags and enemy ids stay.
	/// </summary>
	public static void ClearShowCountData()
	{
		GetInstance().m_show_count_list.Clear();
		if(File.Exists(AppLocalUserData.GetLocalPath() + COUNT_FILE_NAME)){
			File.Delete(AppLocalUserData.GetLocalPath() + COUNT_FILE_NAME);
		}
	}
	
	/////////////////////////////////////////
	
	private void SaveFlag()
	{
		// FileMode.Create truncates any existing file, so the file holds only the current flag
		// value, which Load reads back with ReadUInt32.
		FileStream fs = new FileStream(AppLocalUserData.GetLocalPath() + FLAG_FILE_NAME, FileMode.Create, FileAccess.ReadWrite);
		BinaryWriter bw = new BinaryWriter(fs);
		
		bw.Flush();
		bw.Write(m_tutorial_flag.GetEntity());
		
		bw.Close();
		
		fs.Close();
	}

	private void SaveEnemyFlag()
	{
		FileStream fs = new FileStream(AppLocalUserData.GetLocalPath() + FLAG_ENEMY_FILE_NAME, FileMode.Create, FileAccess.ReadWrite);
		BinaryWriter bw = new BinaryWriter(fs);
		
		bw.Flush();
		// The count comes first so Load knows how many ints follow; the (int) unboxing throws if
		// any element is not a boxed int.
		bw.Write(m_tutorial_enemy_list.Count);
		for( int i = 0; i < m_tutorial_enemy_list.Count; ++i )
		{
			bw.Write((int)m_tutorial_enemy_list[i]);
		}
		
		bw.Close();
		
		fs.Close();
	}

	private void SaveShowCounts()
	{
		FileStream fs = new FileStream(AppLocalUserData.GetLocalPath() + COUNT_FILE_NAME, FileMode.Create, FileAccess.ReadWrite);
		BinaryWriter bw = new BinaryWriter(fs);
		
		bw.Flush();
		// Entries are written in dictionary order; Load does not depend on that order.
		bw.Write(m_show_count_list.Keys.Count);
		foreach( eTutorialType type in m_show_count_list.Keys )
		{
			bw.Write((int)type);
			bw.Write(m_show_count_list[type]);
		}
		
		bw.Close();
		
		fs.Close();
	}

	private void Load()
	{
		// Each file is optional, and a missing file leaves that part of the state empty.
		if (File.Exists(AppLocalUserData.GetLocalPath() + FLAG_FILE_NAME)) {
			FileStream fs = new FileStream(AppLocalUserData.GetLocalPath() + FLAG_FILE_NAME, FileMode.Open, FileAccess.Read );
			
			BinaryReader br = new BinaryReader(fs);
			
			UInt32 s_flag = br.ReadUInt32();

			m_tutorial_flag.SetEntity(s_flag);
			
			br.Close();
			
			fs.Close();
		}
		
		if( File.Exists(AppLocalUserData.GetLocalPath() + FLAG_ENEMY_FILE_NAME) )
		{
			FileStream fs = new FileStream(AppLocalUserData.GetLocalPath() + FLAG_ENEMY_FILE_NAME, FileMode.Open, FileAccess.Read );
			
			BinaryReader br = new BinaryReader(fs);
			
			int count = br.ReadInt32();
			for( int i = 0; i < count; ++i )
			{
				// Ids are stored boxed in the ArrayList, matching the (int) casts used when
				// reading it.
				m_tutorial_enemy_list.Add(br.ReadInt32());
			}
			
			br.Close();
			
			fs.Close();
		}

		if( File.Exists(AppLocalUserData.GetLocalPath() + COUNT_FILE_NAME) )
		{
			FileStream fs = new FileStream(AppLocalUserData.GetLocalPath() + COUNT_FILE_NAME, FileMode.Open, FileAccess.Read );
			
			BinaryReader br = new BinaryReader(fs);
			
			int count = br.ReadInt32();
			for( int i = 0; i < count; ++i )
			{
				// The stored int is cast back to the enum without a range check.
				eTutorialType type = (eTutorialType)br.ReadInt32();

				int show_count = br.ReadInt32();

				// Add throws on a repeated type; files written by SaveShowCounts come from a
				// dictionary and hold each type once.
				m_show_count_list.Add(type, show_count);
			}
			
			br.Close();
			
			fs.Close();
		}
	}

	/// <summary>
	/// Lists seen non-Enemy tutorials in enum order, skipping those in exclusion_list, followed by
	/// one entry per seen enemy in list order. exclusion_list must not be null, because the List
	/// constructor throws on null.
	/// </summary>
	public static List<AppTutorialListComponent.TutorialData> GetTutorialDataList( eTutorialType[] exclusion_list )
	{
		AppTutorialDataHelper DataHelper = GetInstance();

		List<AppTutorialListComponent.TutorialData> res_list = new List<AppTutorialListComponent.TutorialData>();

		eTutorialType[] data_list = Enum.GetValues(typeof(eTutorialType)) as eTutorialType[];
		List<eTutorialType> exclusion_data_list = new List<eTutorialType>(exclusion_list);

		for( int i = 0; i < data_list.Length; ++i )
		{
			// Enemy is skipped here because enemy entries come from the id list in the second
			// loop.
			if( exclusion_data_list.Contains(data_list[i]) || data_list[i] == eTutorialType.Enemy )
			{
				continue;
			}

			if( DataHelper.m_tutorial_flag.IsOn((int)data_list[i]) )
			{
				AppTutorialListComponent.TutorialData tutorial_data = new AppTutorialListComponent.TutorialData();
				tutorial_data.title = GetTutorialTitle(data_list[i] ,0);
				tutorial_data.enemy_id = 0;
				tutorial_data.type = data_list[i];

				res_list.Add(tutorial_data);
			}
		}

		for( int i = 0; i < DataHelper.m_tutorial_enemy_list.Count; ++i )
		{
			AppTutorialListComponent.TutorialData tutorial_data = new AppTutorialListComponent.TutorialData();
			tutorial_data.title = GetTutorialTitle(eTutorialType.Enemy ,(int)DataHelper.m_tutorial_enemy_list[i]);
			tutorial_data.enemy_id = (int)DataHelper.m_tutorial_enemy_list[i];
			tutorial_data.type = eTutorialType.Enemy;

			res_list.Add(tutorial_data);
		}

		return res_list;
	}
	/// <summary>
	/// Linear search of Hidden_Data by Type string, returning null when no entry matches.
	/// </summary>
	public static AppEntityTutorialData.EtcHiddenData GetEtcHiddenData(string type)
	{
		AppEntityTutorialData data = GetInstance().m_tutorial_data;
		for(int i=0; i<data.Hidden_Data.Length; i++){
			if( data.Hidden_Data[i].Type == type ){
				return data.Hidden_Data[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the live list rather than a copy, so changes made by the caller alter the state
	/// without saving it.
	/// </summary>
	public static ArrayList GetShowedEnemyList()
	{
		return GetInstance().m_tutorial_enemy_list;
	}

	/// <summary>
	/// Keeps the caller's list by reference and saves it; every element must be a boxed int for the
	/// save to succeed.
	/// </summary>
	public static void SetShowedEnemyList(ArrayList list)
	{
		AppTutorialDataHelper DataHelper = GetInstance();
		DataHelper.m_tutorial_enemy_list = list;
		DataHelper.SaveEnemyFlag();
	}

	/// <summary>
	/// Returns the same raw value that is written to the flag file and that SetShowFlag(UInt32)
	/// accepts.
	/// </summary>
	public static UInt32 GetTutorialFlag()
	{
		return GetInstance().m_tutorial_flag.GetEntity();
	}

}
