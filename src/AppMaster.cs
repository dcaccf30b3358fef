/*
 * Holds the game's master tables in static fields, built from parsed JSON and read back through
 * getters. CreateMaster downloads the master-data asset bundle and parses its text. It then fills
 * the card, weapon, player-exp, card-exp and card-skill tables, plus gallery data when present,
 * and builds the user card list before invoking the caller's callback. The other tables are filled
 * by separate Create calls with JSON the caller supplies, and each Create first disposes and drops
 * the table it replaces. Stage progress is keyed by area ID and is derived from m_stages, so
 * CreateStage must run before CreateStageProgress or UpdateStageProgress. A stage whose
 * prerequisite stage is Clear or Complete is moved from Lock to New.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アプリ側で使用する各種マスタデータ.
/// </summary>
public class AppMaster : aeBase {

	/// <summary>
	/// マスタデータ作成時のコールバック用デリゲート.
	/// </summary>
	public delegate void OnMasterDataCreatedDelegate();

	/// <summary>
	/// マスタデータのあるパス.
	/// </summary>
	public const string MATHTER_DATA_PATH = "Master/MasterData";
	/// <summary>
	/// マスタデータのファイル名.
	/// </summary>
	public const string MASTER_DATA_FILE_NAME = "MasterData";
	/// <summary>
	/// Each static table below is shared by every caller and stays null until its Create method
	/// runs; its Release method sets it back to null, so a getter called before loading or after
	/// release returns null.
	/// </summary>
	private static AppMasterExp[]						m_exp;												/// <summary>プレイヤー経験値データ</summary>
	private static AppMasterCardExp[]					m_card_exp;											/// <summary>カードレベルデータ</summary>
	private static AppMasterArea[]						m_areas;											/// <summary>エリアデータ</summary>
	private static AppMasterStage[]						m_stages;											/// <summary>ステージデータ</summary>
	/// <summary>
	/// Key is an area ID and value is the progress entries of that area's stages. Entries are added
	/// in m_stages order, so within one area they follow the stage master order.
	/// </summary>
	private static Dictionary<int, List<AppMasterStageProgress> > m_stage_progresses;	/// <summary>ステージ進捗データ</summary>
	private static AppMasterGacha[]						m_gacha;											/// <summary>プレイヤーガチャデータ</summary>
	private static AppMasterWeapon[]					m_weapon;											/// <summary>ガチャ武器データ</summary>
	private static AppMasterCardSkill[]					m_card_skill;										/// <summary>カードのスキルデータ</summary>
	private static AppMasterInfomation[]				m_infomation;										/// <summary>インフォメーションデータ</summary>
	private static AppMasterBanner[] 					m_banner;											/// <summary>バナーマスタ</summary>
	private static AppMasterLoginBonus					m_login_bonus;										/// <summary>ログインボーナスマスター</summary>
	private static AppMasterCard[]						m_cards;											/// <summary>カード一覧</summary>
	private static AppMasterAreaBonusInfo[]				m_area_bonus_infos;									/// <summary>エリアボーナス情報</summary>
	private static AppMasterEvent[]						m_events;											/// <summary>イベントマスター</summary>

	/// <summary>
	/// マスタデータデータ生成.
	/// </summary>
	/// <param name="cards">ユーザーカードリスト.</param>
	/// <param name="stage_progress">ユーザーステージ進行度.</param>
	/// <param name="master_data_created">生成完了コールバック.</param>
	public static void CreateMaster( aeJson.aeJsonData cards, aeJson.aeJsonData stage_progress, AppMaster.OnMasterDataCreatedDelegate master_data_created )
	{
		// Captured by the download callback and passed by ref to the JSON parser.
		bool error = false;
		// AssetBundleの読み込み
		AppAssetBundleManager.StartDownload( MATHTER_DATA_PATH + '/' + MASTER_DATA_FILE_NAME, ( AssetBundle asset_bundle ) =>
		{
			// The bundle's main asset is expected to be a TextAsset whose text is the master JSON.
			TextAsset text = asset_bundle.mainAsset as TextAsset;
			aeJson.aeJsonData data = aeJson.aeJsonMapper.UnSerialize( text.text, ref error );
			aeDebug.Log( text.text );
			// All five tables are built from the same parsed object, each from its own top-level
			// key, before the user card list is created further down in this callback.
			CreateCard( data );
			CreateWeapon( data );
			CreateExp( data );
			CreateCardExp( data );
			CreateCardSKill( data );
			// ギャラリー
			if( data.IsExistProperty( "gallery_item" ) )
			{
				AppGCVMasterData.GetInstance().SetData( data );
			}
			// カードリストをマスタデータから作る
			AppUserCardManager.GetInstance().CreateCard( cards );
			// The callback runs last, after the master tables and the user card list are built; a
			// null delegate is simply skipped.
			if( master_data_created != null )
			{
				master_data_created();
			}
		});
	}

#region Exp
	/// <summary>
	/// プレイヤー経験値テーブル生成.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void CreateExp( aeJson.aeJsonData data )
	{
		// Disposes the previous table first, so a repeated call rebuilds it instead of leaving old
		// entries alive.
		ReleaseExp();
		// One entry per element of the exp array; entry i is built from element i, so source order
		// is kept.
		m_exp = new AppMasterExp[ data["exp"].GetCount() ];
		for( int i = 0; i < m_exp.Length; i++ )
		{
			m_exp[i] = new AppMasterExp( data["exp"][i] );
		}
	}
	/// <summary>
	/// Exp Data Release.
	/// </summary>
	private static void ReleaseExp()
	{
		if( m_exp != null )
		{
			for( int i = 0; i < m_exp.Length; i++ )
			{
				m_exp[i].Dispose();
				m_exp[i] = null;
			}
			m_exp = null;
		}
	}
	/// <summary>
	/// Returns the shared array itself, so changes a caller makes to its elements affect every
	/// other reader.
	/// </summary>
	public static AppMasterExp[] GetExp()
	{
		return m_exp;
	}
#endregion


#region CardExp
	/// <summary>
	/// プレイヤーカード経験値テーブル生成.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void CreateCardExp( aeJson.aeJsonData data )
	{
		ReleaseCardExp();
		// Same rebuild pattern as CreateExp, read from the card_exp array.
		m_card_exp = new AppMasterCardExp[ data["card_exp"].GetCount() ];
		for( int i = 0; i < m_card_exp.Length; i++ )
		{
			m_card_exp[i] = new AppMasterCardExp( data["card_exp"][i] );
		}
	}
	
	
	/// <summary>
	/// Exp Data Release.
	/// </summary>
	private static void ReleaseCardExp()
	{
		if( m_card_exp != null )
		{
			for( int i = 0; i < m_card_exp.Length; i++ )
			{
				m_card_exp[i].Dispose();
				m_card_exp[i] = null;
			}
			m_card_exp = null;
		}
	}
	

	public static AppMasterCardExp[] GetCardExp()
	{
		return m_card_exp;
	}
#endregion


#region Area
	/// <summary>
	/// ルートステージテーブル生成.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void CreateArea( aeJson.aeJsonData data )
	{
		ReleaseArea();
		// Same rebuild pattern, read from the area array.
		m_areas = new AppMasterArea[ data["area"].GetCount() ];
		for( int i = 0; i < m_areas.Length; i++ )
		{
			m_areas[i] = new AppMasterArea( data["area"][i] );
		}
	}
	private static void ReleaseArea()
	{
		if( m_areas != null )
		{
			for( int i = 0; i < m_areas.Length; i++ )
			{
				m_areas[i].Dispose();
				m_areas[i] = null;
			}
			m_areas = null;
		}
	}
	public static AppMasterArea[] GetAreas()
	{
		return m_areas;
	}
#endregion


#region Stage
	/// <summary>
	/// ステージテーブル生成.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void CreateStage( aeJson.aeJsonData data, aeJson.aeJsonData wave_data )
	{
		ReleaseStage();
		// Every stage receives the same wave_data object alongside its own stage element.
		m_stages = new AppMasterStage[ data["stage"].GetCount() ];
		for( int i = 0; i < m_stages.Length; i++ )
		{
			m_stages[i] = new AppMasterStage( data["stage"][i], wave_data );
		}
	}
	/// <summary>
	/// ステージ進捗生成.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void CreateStageProgress( aeJson.aeJsonData data )
	{
		// Any earlier progress dictionary is disposed and replaced, so this call rebuilds progress
		// from scratch rather than merging.
		ReleaseStageProgress();
		m_stage_progresses = new Dictionary<int, List<AppMasterStageProgress> >();

		// A null or empty progress object takes the else branch, which gives every stage default
		// progress.
		if( data != null && data.GetCount() > 0 )
		{
			string key = string.Empty;
			// 進捗があるとき
			for( int i = 0; i < m_stages.Length; i++ )
			{
				// Progress is looked up by the stage ID as a string, e.g. stage 1203 is read from
				// property "1203".
				key = m_stages[i].GetId().ToString();
				// 存在する
				if( data.IsExistProperty( key ) )
				{
					// The area key comes from the progress record's own area_id, not from the
					// stage master.
					int area_id = (int)data[key]["area_id"];
					if( ! m_stage_progresses.ContainsKey( area_id ) )
					{
						List<AppMasterStageProgress> _progress = new List<AppMasterStageProgress>();
						m_stage_progresses.Add( area_id, _progress );
					}
					m_stage_progresses[ area_id ].Add( new AppMasterStageProgress( data[ key ] ) );
				}
				// 存在しない
				else
				{
					// A stage with no stored progress gets a default entry with all counters 0.
					// Its status is New when its release ID is 0 (no prerequisite stage) and Lock
					// otherwise.
					int area_id = m_stages[i].GetAreaId();
					if( ! m_stage_progresses.ContainsKey( area_id ) )
					{
						List<AppMasterStageProgress> _progress = new List<AppMasterStageProgress>();
						m_stage_progresses.Add( area_id, _progress );
					}
					m_stage_progresses[ area_id ].Add( new AppMasterStageProgress( m_stages[i].GetAreaId(), m_stages[i].GetId(), 0, 0, 0, 0, 0,
					                                                               ( m_stages[i].GetReleaseId() == 0 ) ? AppMasterStageProgress.eStageClearStatus.New : AppMasterStageProgress.eStageClearStatus.Lock ) );
				}
			}
		}
		else
		{
			// 進捗がないとき
			for( int i = 0; i < m_stages.Length; i++ )
			{
				// With no progress at all, every stage is grouped by its master area ID and given
				// the same default entry as above.
				int area_id = m_stages[i].GetAreaId();
				if( ! m_stage_progresses.ContainsKey( area_id ) )
				{
					List<AppMasterStageProgress> _progress = new List<AppMasterStageProgress>();
					m_stage_progresses.Add( area_id, _progress );
				}
				m_stage_progresses[ area_id ].Add( new AppMasterStageProgress( m_stages[i].GetAreaId(), m_stages[i].GetId(), 0, 0, 0, 0, 0,
				                                                                    ( m_stages[i].GetReleaseId() == 0 ) ? AppMasterStageProgress.eStageClearStatus.New : AppMasterStageProgress.eStageClearStatus.Lock ) );
			}
		}
		// 解放条件からステージロック状態を解除する
		CheckStageRelease();
	}
	/// <summary>
	/// ステージ進捗更新.
	/// 新しく実装されたステージを、ステージ進捗に追加する.
	/// </summary>
	public static void UpdateStageProgress()
	{
		// Selects stages with no progress entry: either their area has no key yet, or no entry in
		// that area's list has a matching stage ID.
		AppMasterStage[] new_stages = System.Array.FindAll( m_stages, ( AppMasterStage serch ) =>
		    {
				int _area_id = serch.GetAreaId();
				int _stage_id = serch.GetId();

				if( ! m_stage_progresses.ContainsKey( _area_id ) )
					return true;
				return ( ( m_stage_progresses[ _area_id ].Find( ( AppMasterStageProgress serch_progress ) => 
				                                                {	return ( serch_progress.GetStageID() == _stage_id ); } ) == null ) );
			} );

		if( new_stages != null && new_stages.Length > 0 )
		{
			for( int i = 0; i < new_stages.Length; i++ )
			{
				// New stages get the same default entry as in CreateStageProgress: zero counters,
				// and New or Lock depending on whether they have a release stage.
				AppMasterStageProgress temp_stage_progress = new AppMasterStageProgress( new_stages[i].GetAreaId(), new_stages[i].GetId(), 0, 0, 0, 0, 0,
				                                                            ( new_stages[i].GetReleaseId() == 0 ) ? AppMasterStageProgress.eStageClearStatus.New : AppMasterStageProgress.eStageClearStatus.Lock );
				// ステージ進捗辞書にkeyがあるか.
				if( ! m_stage_progresses.ContainsKey( temp_stage_progress.GetAreaID() ) )
				{
					m_stage_progresses.Add( temp_stage_progress.GetAreaID(), new List<AppMasterStageProgress>(){ temp_stage_progress } );
				}
				else
				{
					m_stage_progresses[ temp_stage_progress.GetAreaID() ].Add( temp_stage_progress );
				}
			}
		}

		// 解放条件からステージロック状態を解除する
		CheckStageRelease();
	}
	/// <summary>
	/// ステージ解放チェック.
	/// </summary>
	private static void CheckStageRelease()
	{
		// Makes a single pass over every Lock entry. An entry becomes New when the progress of its
		// release stage is Clear or Complete. Example: stage 3 needs 2 and 2 needs 1, and only 1
		// is cleared; 2 becomes New, but 3 stays Lock because 2 is New rather than Clear.
		foreach( int key in m_stage_progresses.Keys )
		{
			List<AppMasterStageProgress> lock_stages = m_stage_progresses[ key ].FindAll( ( AppMasterStageProgress prog ) => { return ( prog.GetClearStatus() == AppMasterStageProgress.eStageClearStatus.Lock ); } );

			if( lock_stages != null && lock_stages.Count > 0 )
			{
				for( int i = 0; i < lock_stages.Count; i++ )
				{
					AppMasterStage stage = GetStageByID( lock_stages[i].GetStageID() );

					// A progress entry whose stage is absent from m_stages is left locked.
					if( stage == null ) continue;

					AppMasterStageProgress relese_stage = GetStageProgressByID( stage.GetReleaseId() );

					// When no progress entry has the release stage's ID, the stage stays locked.
					if( relese_stage == null ) continue;

					if( relese_stage.GetClearStatus() == AppMasterStageProgress.eStageClearStatus.Clear ||
                        relese_stage.GetClearStatus() == AppMasterStageProgress.eStageClearStatus.Complete )
					{
						lock_stages[i].SetClearStatus( AppMasterStageProgress.eStageClearStatus.New );
					}
				}
			}
		}
	}
	/// <summary>
	/// Get Stage By ID.
	/// </summary>
	/// <returns>The ID.</returns>
	/// <param name="id">Identifier.</param>
	private static AppMasterStage GetStageByID( int id )
	{
		// Linear search returning the first stage with a matching ID, or null when none matches.
		for( int i = 0; i < m_stages.Length; i++ )
		{
			if( m_stages[i].GetId() == id ) return m_stages[i];
		}

		return null;
	}
	/// <summary>
	/// ステージの状況取得.
	/// </summary>
	/// <returns>The stage progress by I.</returns>
	/// <param name="id">Identifier.</param>
	private static AppMasterStageProgress GetStageProgressByID( int id )
	{
		// Searches every area's list because the caller only knows a stage ID, not its area. It
		// returns the first match in dictionary enumeration order, or null.
		foreach( int key in m_stage_progresses.Keys )
		{
			for( int i = 0; i < m_stage_progresses[ key ].Count; i++ )
			{
				if( m_stage_progresses[ key ][ i ].GetStageID() == id ) return m_stage_progresses[ key ][ i ];
			}
		}
		return null;
	}
	/// <summary>
	/// ステージ進捗情報を上書きする.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void OverWriteStageProgress( aeJson.aeJsonData data )
	{
		// Expects data to hold a stage_progress object with stage_id, status and area_id, and a
		// drop_items object.
		int stage_id = (int)data["stage_progress"]["stage_id"];
		int status = (int)data["stage_progress"]["status"];
		int area_id = (int)data["stage_progress"]["area_id"];

		// Dictionary indexer: an area_id with no key throws KeyNotFoundException, so the area must
		// already be in the progress table.
		AppMasterStageProgress progress = m_stage_progresses[ area_id ].Find( ( AppMasterStageProgress st_prog ) => { return ( st_prog.GetStageID() == stage_id ); } );
		if( progress != null )
		{
			List<int> new_drop_item = new List<int>();

			// Each drop item whose key is present in drop_items is marked as obtained (set to 1).
			// Its ID goes into new_drop_item only when its flag was 0 before, so a repeat drop is
			// not reported again.
			for( int i = (int)AppMasterStageProgress.eDropItemProcessID.ONE; i <= (int)AppMasterStageProgress.eDropItemProcessID.FOUR; i++ )
			{
				string key = i.ToString();
				if( data["drop_items"].IsExistProperty( key ) )
				{
					switch( key )
					{
					case "1":
						if( progress.GetDropItem1() == 0 ) new_drop_item.Add( (int)AppMasterStageProgress.eDropItemProcessID.ONE );
						progress.SetDropItem1( 1 );
						break;
					case "2":
						if( progress.GetDropItem2() == 0 ) new_drop_item.Add( (int)AppMasterStageProgress.eDropItemProcessID.TWO );
						progress.SetDropItem2( 1 );
						break;
					case "3":
						if( progress.GetDropItem3() == 0 ) new_drop_item.Add( (int)AppMasterStageProgress.eDropItemProcessID.THREE );
						progress.SetDropItem3( 1 );
						break;
					case "4":
						if( progress.GetDropItem4() == 0 ) new_drop_item.Add( (int)AppMasterStageProgress.eDropItemProcessID.FOUR );
						progress.SetDropItem4( 1 );
						break;
					}
				}
			}

			// The scene is told about new drops only when at least one flag changed from 0.
			if( new_drop_item.Count > 0 ) AppStageSelectScene.SetNewDropItems( progress.GetStageID(), new_drop_item );

			// ステージクリア
			if( status == 1 )
			{
				// Status 1 means the stage was cleared. SetNewClearStage is called only on a first
				// clear, i.e. when the entry was neither Clear nor Complete before this update.
				AppStageSelectScene.SetClearStage( progress.GetStageID() );

				// クリア情報が変わっていたら
				if( ( progress.GetClearStatus() != AppMasterStageProgress.eStageClearStatus.Clear ) &&
                    ( progress.GetClearStatus() != AppMasterStageProgress.eStageClearStatus.Complete ) )
					AppStageSelectScene.SetNewClearStage( progress.GetStageID() );

				// Set to Clear even if the entry was Complete; SetIsComleted then runs for every
				// found entry, whatever the status.
				progress.SetClearStatus( AppMasterStageProgress.eStageClearStatus.Clear );
			}
			// コンプリートフラグ
			progress.SetIsComleted();
		}

		// ステージ解禁フラグがあるとき
		if( status == 1 )
		{
			// Unlocked area IDs taken before any stage is opened, so an area missing from this
			// list is reported as newly opened.
			int[] before_ids = AppAreaDataHelper.GetInstance().GetUnLockIDList();

			// The loop body is the single if statement below: it visits each stage whose release
			// stage is the one just cleared.
			for( int index = 0; index < m_stages.Length; index++ )
			if( m_stages[ index ].GetReleaseId() == stage_id )
			{
				foreach( int key in m_stage_progresses.Keys )
				{
					for( int i = 0; i < m_stage_progresses[ key ].Count; i++ )
					{
						// Only entries still at Lock are opened, so a stage that was already New
						// or cleared is not announced again.
						if( m_stage_progresses[key][i].GetStageID() == m_stages[ index ].GetId() && m_stage_progresses[ key ][ i ].GetClearStatus() == AppMasterStageProgress.eStageClearStatus.Lock )
						{
							AppStageSelectScene.SetNewOpenStage( m_stage_progresses[ key ][ i ].GetStageID() );
							int new_area = m_stage_progresses[ key ][ i ].GetAreaID();

							// 既に解放されていたエリアになければ
							int find_index = System.Array.FindIndex( before_ids, ( int serch ) => { return ( serch == new_area ); } );
							// FindIndex returns -1 when the area is not in the earlier unlock
							// list, which triggers the new-area popup.
							if( find_index == -1 )
							{
								AppStageSelectScene.SetNewAreaOpenPopup( new_area );
							}

							m_stage_progresses[ key ][ i ].SetClearStatus( AppMasterStageProgress.eStageClearStatus.New );
							// Re-read after each opening, so later stages in this loop are
							// compared against the helper's current unlock list.
							before_ids = AppAreaDataHelper.GetInstance().GetUnLockIDList();
						}
					}
				}
			}
		}
	}
#endregion


#region Weapon
	/// <summary>
	/// 武器テーブル生成.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void CreateWeapon( aeJson.aeJsonData data )
	{
		ReleaseWeapon();
		// Weapon entries are read from the card_status array.
		m_weapon = new AppMasterWeapon[ data["card_status"].GetCount() ];
		for( int i = 0; i < m_weapon.Length; i++ )
		{
			m_weapon[i] = new AppMasterWeapon( data["card_status"][i] );
		}
	}
	/// <summary>
	/// Get the weapon.
	/// </summary>
	/// <returns>The weapon.</returns>
	public static AppMasterWeapon[] GetWeapon()
	{
		return m_weapon;
	}
	/// <summary>
	/// Release the weapon.
	/// </summary>
	public static void ReleaseWeapon()
	{
		if( m_weapon != null )
		{
			for( int i = 0; i < m_weapon.Length; i++ )
			{
				m_weapon[i].Dispose();
				m_weapon[i] = null;
			}
			m_weapon = null;
		}
	}
#endregion
	
	
	/// <summary>
	/// ステージデータの削除.
	/// </summary>
	private static void ReleaseStage()
	{
		if( m_stages != null )
		{
			for( int i = 0; i < m_stages.Length; i++ )
			{
				m_stages[i].Dispose();
				m_stages[i] = null;
			}
			m_stages = null;
		}
	}
	/// <summary>
	/// Get the stages.
	/// </summary>
	/// <returns>The stages.</returns>
	public static AppMasterStage[] GetStages()
	{
		return m_stages;
	}


	/// <summary>
	/// ステージ進捗データの削除.
	/// </summary>
	private static void ReleaseStageProgress()
	{
		if( m_stage_progresses != null )
		{
			foreach( int key in m_stage_progresses.Keys )
			{
				for( int i = 0; i < m_stage_progresses[ key ].Count; i++ )
				{
					m_stage_progresses[ key ][i].Dispose();
					m_stage_progresses[ key ][i] = null;
				}
				m_stage_progresses[ key ].Clear();
			}
			m_stage_progresses = null;
		}
	}
	/// <summary>
	/// ステージ進捗データの取得.
	/// キー：エリアID
	/// </summary>
	/// <returns>The stages progress.</returns>
	public static Dictionary<int, List<AppMasterStageProgress> > GetStagesProgress()
	{
		return m_stage_progresses;
	}


	/// <summary>
	/// ガチャマスターデータ生成.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void CreateGacha( aeJson.aeJsonData data )
	{
		ReleaseGacha();
		m_gacha = new AppMasterGacha[ data["gacha"].GetCount() ];
		
		for( int i = 0; i < m_gacha.Length; i++ )
		{
			m_gacha[i] = new AppMasterGacha( data["gacha"][i] );
		}
		
		// Sorts by ID, highest first, because the comparer subtracts a from b; e.g. IDs 3, 7, 5
		// become 7, 5, 3.
		System.Array.Sort( m_gacha, ( AppMasterGacha a, AppMasterGacha b ) => { return b.GetID() - a.GetID(); } );
	}
	/// <summary>
	/// Get gacha data.
	/// </summary>
	/// <returns>The gacha data.</returns>
	public static AppMasterGacha[] GetGachaData()
	{
		return m_gacha;
	}
	/// <summary>
	/// Release the gacha.
	/// </summary>
	public static void ReleaseGacha()
	{
		// Returns early on null, so calling it twice, or before CreateGacha, does nothing.
		if( m_gacha == null ) return;

		for( int i = 0; i < m_gacha.Length; i++ )
		{
			m_gacha[ i ].Dispose();
		}
		
		m_gacha = null;
	}

	/// <summary>
	/// Create event.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void CreateEvents( aeJson.aeJsonData data )
	{
		ReleaseEvents();
		// Same rebuild pattern, read from the event array.
		m_events = new AppMasterEvent[ data["event"].GetCount() ];
		for( int i = 0; i < m_events.Length; i++ )
		{
			m_events[ i ] = new AppMasterEvent( data["event"][ i ] );
		}
	}
	/// <summary>
	/// Events the get.
	/// </summary>
	/// <returns>The get.</returns>
	public static AppMasterEvent[] GetEvents()
	{
		return m_events;
	}
	/// <summary>
	/// Release the events.
	/// </summary>
	public static void ReleaseEvents()
	{
		if( m_events == null ) return;

		for( int i = 0; i < m_events.Length; i++ )
		{
			m_events[ i ].Dispose();
		}
		
		m_events = null;
	}
	/// <summary>
	/// ログインボーナス生成.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void CreateLoginBonus( aeJson.aeJsonData data )
	{
		ReleaseLoginBonus();
		// Unlike the array tables, one object is built from the whole data object passed in.
		m_login_bonus = new AppMasterLoginBonus( data );
	}
	/// <summary>
	/// ログインボーナスの追加.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void AddLoginBonus( aeJson.aeJsonData data )
	{
		// Creates the login-bonus holder on first use; later calls append data to the existing
		// one.
		if( m_login_bonus == null ) CreateLoginBonus( data );
		else m_login_bonus.AddLoginBonusData( data );
	}
	/// <summary>
	/// Get loginbonus data
	/// </summary>
	/// <returns>The login bonus data.</returns>
	public static List<AppLoginBonusData> GetLoginBonusData()
	{
		// m_login_bonus is dereferenced directly, so CreateLoginBonus or AddLoginBonus must have
		// run first.
		return m_login_bonus.GetLoginBonusData();
	}
	/// <summary>
	/// Clear the login bonus data.
	///	ログインボーナスデータのクリア
	/// </summary>
	public static void ClearLoginBonusData()
	{
		// Same precondition as GetLoginBonusData: m_login_bonus must already exist.
		m_login_bonus.ClearData();
	}
	/// <summary>
	/// Releases the login bonus.
	/// </summary>
	public static void ReleaseLoginBonus()
	{
		if( m_login_bonus == null ) return;
		
		m_login_bonus.Dispose();
		m_login_bonus = null;
	}

	/// <summary>
	/// Create information
	/// </summary>
	/// <param name="data">Data.</param>
	public static void CreateInfomation( aeJson.aeJsonData data )
	{
		ReleaseInfomation();
		// A missing infomation property yields an empty array, so the loop and sort below do
		// nothing.
		int information_count = ( data["infomation"] != null ) ? data["infomation"].GetCount() : 0;
		m_infomation = new AppMasterInfomation[ information_count ];
		
		for( int i = 0; i < m_infomation.Length; i++ )
		{
			m_infomation[i] = new AppMasterInfomation( data["infomation"][i] );
		}

		System.Array.Sort( m_infomation, SortInfomation );
	}
	/// <summary>
	/// Sorts the infomation.
	/// </summary>
	/// <returns>The infomation.</returns>
	/// <param name="a">The alpha component.</param>
	/// <param name="b">The blue component.</param>
	private static int SortInfomation( AppMasterInfomation a, AppMasterInfomation b )
	{
		// Higher IDs come first; e.g. IDs 4 and 9 return 9 - 4 = 5 > 0, so 9 sorts ahead of 4.
		return b.GetID() - a.GetID();
	}
	/// <summary>
	/// Get the infomation data.
	/// </summary>
	/// <returns>The infomation data.</returns>
	public static AppMasterInfomation[] GetInfomationData()
	{
		return m_infomation;
	}
	/// <summary>
	/// Release the infomation.
	/// </summary>
	public static void ReleaseInfomation()
	{
		if( m_infomation == null ) return;

		for( int i = 0; i < m_infomation.Length; i++ )
		{
			m_infomation[ i ].Dispose();
		}
		
		m_infomation = null;
	}
	
#region CardSkill
	/// <summary>
	/// カードのスキルテーブルの生成.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void CreateCardSKill( aeJson.aeJsonData data )
	{
		ReleaseCardSKill();
		m_card_skill = new AppMasterCardSkill[ data["card_skill"].GetCount() ];
		
		for( int i = 0; i < m_card_skill.Length; i++ )
		{
			m_card_skill[i] = new AppMasterCardSkill( data["card_skill"][i] );
		}
	}
	/// <summary>
	/// カードスキルマスターデータの削除.
	/// </summary>
	private static void ReleaseCardSKill()
	{
		if( m_card_skill != null )
		{
			for( int i = 0; i < m_card_skill.Length; i++ )
			{
				m_card_skill[i].Dispose();
				m_card_skill[i] = null;
			}
			m_card_skill = null;
		}
	}
	/// <summary>
	/// カードスキルマスターデータの取得.
	/// </summary>
	/// <returns>The card S kill.</returns>
	public static AppMasterCardSkill[] GetCardSKill()
	{
		return m_card_skill;
	}
#endregion


#region Banner
	/// <summary>
	/// バナーテーブルの生成.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void CreateBanner( aeJson.aeJsonData data )
	{
		ReleaseBanner();
		m_banner = new AppMasterBanner[ data["banner"].GetCount() ];
		
		for( int i = 0; i < m_banner.Length; i++ )
		{
			m_banner[i] = new AppMasterBanner( data["banner"][i] );
		}
		
		// Banners are ordered by ID, highest first, through SortBanner.
		System.Array.Sort( m_banner, SortBanner );
	}
	/// <summary>
	/// バナーマスターデータの削除.
	/// </summary>
	private static void ReleaseBanner()
	{
		if( m_banner != null )
		{
			for( int i = 0; i < m_banner.Length; i++ )
			{
				m_banner[i].Dispose();
				m_banner[i] = null;
			}
			m_banner = null;
		}
	}
	/// <summary>
	/// バナーマスターデータの取得.
	/// </summary>
	/// <returns>The banner.</returns>
	public static AppMasterBanner[] GetBanner()
	{
		return m_banner;
	}


	public static int SortBanner( AppMasterBanner a, AppMasterBanner b )
	{
		return b.GetID() - a.GetID();
	}
#endregion
	

#region Cards
	/// <summary>
	/// カード一覧マスターの作成.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void CreateCard( aeJson.aeJsonData data )
	{
		ReleaseCard();
		m_cards = new AppMasterCard[ data["cards"].GetCount() ];
		
		for( int i = 0; i < m_cards.Length; i++ )
		{
			m_cards[i] = new AppMasterCard( data["cards"][i] );
		}

		// Sorted by gallery priority, lowest first; e.g. priorities 10, 2, 5 become 2, 5, 10.
		System.Array.Sort( m_cards, SortByGalleryPriority );
	}
	/// <summary>
	/// カード一覧マスターの削除.
	/// </summary>
	private static void ReleaseCard()
	{
		if( m_cards != null )
		{
			for( int i = 0; i < m_cards.Length; i++ )
			{
				m_cards[i].Dispose();
				m_cards[i] = null;
			}
			m_cards = null;
		}
	}
	/// <summary>
	/// カード一覧マスターを取得.
	/// </summary>
	/// <returns>The card.</returns>
	public static AppMasterCard[] GetCard()
	{
		return m_cards;
	}


	/// <summary>
	/// Sorts the by gallery priority.
	/// </summary>
	/// <returns>The by gallery priority.</returns>
	/// <param name="a">The alpha component.</param>
	/// <param name="b">The blue component.</param>
	private static int SortByGalleryPriority( AppCardDataInterface a, AppCardDataInterface b )
	{
		// The comparer takes AppCardDataInterface, so it works for AppMasterCard elements through
		// that type.
		return a.GetGalleryPriority() - b.GetGalleryPriority();
	}
#endregion


#region AreaBonusInfos
	/// <summary>
	/// エリアボーナス情報を生成する.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void CreateAreaBonusInfo( aeJson.aeJsonData data )
	{
		ReleaseAreaBonusInfo();
		// A missing area_bonus_info property gives an empty array rather than a failure.
		int information_count = ( data["area_bonus_info"] != null ) ? data["area_bonus_info"].GetCount() : 0;
		m_area_bonus_infos = new AppMasterAreaBonusInfo[ information_count ];
		
		for( int i = 0; i < m_area_bonus_infos.Length; i++ )
		{
			m_area_bonus_infos[i] = new AppMasterAreaBonusInfo( data["area_bonus_info"][i] );
		}
	}
	/// <summary>
	/// エリアボーナス情報を削除する.
	/// </summary>
	private static void ReleaseAreaBonusInfo()
	{
		if( m_area_bonus_infos != null )
		{
			for( int i = 0; i < m_area_bonus_infos.Length; i++ )
			{
				m_area_bonus_infos[i].Dispose();
				m_area_bonus_infos[i] = null;
			}
			m_area_bonus_infos = null;
		}
	}
	/// <summary>
	/// エリアボーナス情報を取得する.
	/// </summary>
	/// <returns>The area bonus infos.</returns>
	public static AppMasterAreaBonusInfo[] GetAreaBonusInfos()
	{
		return m_area_bonus_infos;
	}
#endregion


#region Dipose
	/// <summary>
	/// Releases the stage table before stage progress; each Release tolerates an already-null
	/// table, so repeated calls do nothing.
	/// </summary>
	public static void Dispose()
	{
		ReleaseExp();
		ReleaseGacha();
		ReleaseArea();
		ReleaseStage();
		// ReleaseStageProgress disposes each entry, empties each list and then drops the
		// dictionary.
		ReleaseStageProgress();
		ReleaseCardExp();
		ReleaseCardSKill();
		ReleaseInfomation();
		ReleaseBanner();
		ReleaseAreaBonusInfo();
		ReleaseCard();
		ReleaseEvents();
	}
#endregion
}
