/*
 * Keeps the player's owned cards in one shared list that can be built, replaced, extended, changed
 * or pruned from server JSON or card arrays, and re-sorts the whole list after every add. The
 * chosen sort type is stored as a single int in a settings file under the persistent data path;
 * the constructor reads that file or creates it. CreatePictureBookData builds a per-master
 * "recorded" flag table. Once that table exists, each add marks unseen masters as recorded and
 * appends their IDs to a second file, which GetNewMasters reads back and then deletes. The deck is
 * an array of user card IDs that other methods resolve through GetCardData.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

public class AppUserCardManager : aeBase
{
	/// <summary>
	/// Primary key used by SortDeck. Its int value is the only thing the settings file holds.
	/// </summary>
	public enum eSortType
	{
		Reality,
		Cost,
		Level,
		Type,
		Get,
	}
	
	//! Delegate
	private delegate int SortDelegate( AppUserCard a, AppUserCard b );

    private const string SETTING_FILE_NAME = "__CardSetting";
    private const string NEW_MASTERS = "__NewCards";

	public const int UPPER_LEVEL_FROM_EXPAND = 5;

	private List<AppUserCard>				m_user_card_list = new List<AppUserCard>();	// カードリスト
	private int[]							m_deck;										// デッキ
	/// <summary>
	/// Multiplies every comparison result in SortDeck: 1 keeps each comparer's own direction and -1
	/// reverses it. Unlike the sort type, it is not written to the settings file.
	/// </summary>
	private	int								m_order_mode = 1;							// 昇順降順モード
	private eSortType						m_sort_type;								// ソートモード
    /// <summary>
    /// Stays null until CreatePictureBookData runs. Until then, adds record no new masters and
    /// HasRecord cannot be used.
    /// </summary>
    private Dictionary<int, AppCardPictureBookData> m_card_picture_datas;

    private static AppUserCardManager m_instance = null;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AppUserCardManager()
    {
        // The settings file is created with the default sort type (Reality, value 0) on first run,
        // and loaded on later runs.
        string name = Application.persistentDataPath + "/" + SETTING_FILE_NAME;
        if (!System.IO.File.Exists( name ))
        {
            CreateSetting(name);
        }
        else
        {
            LoadSetting(name);
        }
    }

    public void CreatePictureBookData(aeJson.aeJsonData data)
    {
        // Rebuilt from scratch on each call. Dictionary.Add throws if two master cards share an
        // ID.
        m_card_picture_datas = new Dictionary<int, AppCardPictureBookData>();

        var master_cards = AppMaster.GetCard();
        for (int i = 0; i < master_cards.Length; ++i)
        {
            AppCardPictureBookData picture_book_data = new AppCardPictureBookData();
            // A master counts as recorded when the JSON has a property named by its ID as a
            // decimal string; for example, master 1203 is recorded if data has key "1203". A null
            // data marks every master unrecorded.
            picture_book_data.IS_RECORD = (data != null && data.IsExistProperty((master_cards[i].GetMasterID()).ToString()));

            m_card_picture_datas.Add(master_cards[i].GetMasterID(), picture_book_data);
        }
    }

    /// <summary>
    /// 設定ファイルを読み込む。
    /// </summary>
    private void LoadSetting( string path )
    {
        FileStream fs = new FileStream( path , FileMode.Open , FileAccess.Read );
        BinaryReader reader = new BinaryReader( fs );
        
        // Reads only the first four bytes as the sort type, with no range check on the value.
        m_sort_type = (eSortType)reader.ReadInt32();
        
        reader.Close();
        fs.Close();	
    }
    
    /// <summary>
    /// 設定ファイルを作成する。
    /// </summary>
    private void CreateSetting( string path )
    {
        // OpenOrCreate does not truncate, so the int overwrites the first four bytes of any
        // existing file.
        FileStream fs = new FileStream( path , FileMode.OpenOrCreate , FileAccess.Write );
        BinaryWriter writer = new BinaryWriter( fs );

		writer.Flush();
        writer.Write( (int)m_sort_type );
		
        writer.Close();
        fs.Close();
    }
    
	/// <summary>
	/// 設定ファイルを保存する。
	/// </summary>
	private void SaveSetting()
	{
	    string path = Application.persistentDataPath + "/" + SETTING_FILE_NAME;
	    // Rewrites the same file with the current m_sort_type.
	    CreateSetting( path );
	}

	/// <summary>
	/// インスタンスを得る
	/// </summary>
	public static AppUserCardManager GetInstance()
	{
	    if( m_instance == null )
	    {
	        // First request creates the instance, and that construction reads or creates the
	        // settings file.
	        m_instance = new AppUserCardManager();
	    }
	    return m_instance;
	}
	/// <summary>
    /// カードデータの配列を設定する
	/// </summary>
	public void SetCardData( aeJson.aeJsonData[] json_array )
	{
        // カードリストの更新
		SetCardData( Array.ConvertAll( json_array, ( data )=> {
            // Each element needs "master_id". Cards whose master is not found are dropped later by
            // AddCardData.
            var user_card_master = AppDeckHelper.GetMasterCard( (int)data[ "master_id" ] );
		 	return new AppUserCard( data, user_card_master );
		} ) );
	}

    /// <summary>
    /// カードを作成
    /// </summary>
    public void CreateCard( aeJson.aeJsonData data )
    {
		// カードリストの開放
		ReleaseCard();

        // カードリストの更新
        AppUserCard[] user_cards = new AppUserCard[ data.GetCount() ];
		for( int i = 0; i < user_cards.Length; ++i )
        {
           	// Entries are read by index 0..GetCount()-1, so data must be an indexed JSON array.
           	AppMasterCard user_card_master = AppDeckHelper.GetMasterCard( (int)data[i][ "master_id" ] );
           
			user_cards[i] = new AppUserCard( data[i], user_card_master );
        }

		// 管理カードの設定
		SetCardData( user_cards );
    }

	/// <summary>
    /// カードデータの配列を設定する
	/// </summary>
	public void SetCardData( AppUserCard[] card_array )
	{
		// カードリストの開放
		ReleaseCard();

        // カードリストの更新
        AddCardData( card_array );
    }

    /// <summary>
    ///	カードデータを追加
    /// </summary>
    public void AddCardData( aeJson.aeJsonData json )
    {
        var user_card_master = AppDeckHelper.GetMasterCard( (int)json[ "master_id" ] );
        AddCardData( new AppUserCard( json, user_card_master ) );
    }

    /// <summary>
    /// カードデータの配列を追加
    /// </summary>
    public void AddCardData( aeJson.aeJsonData[] json_array )
    {
        // カードリストの更新
        AddCardData( Array.ConvertAll( json_array, ( data )=> {
            var user_card_master = AppDeckHelper.GetMasterCard( (int)data[ "master_id" ] );
            return new AppUserCard( data, user_card_master );
        } ) );
    }

    /// <summary>
    /// カードデータを追加
    /// </summary>
    public void AddCardData( AppUserCard card_data )
    {
        // Cards without a master are silently ignored. Each single add re-sorts the whole list
        // before updating the picture book.
        if( card_data.GetMasterCard() != null )
        {
            m_user_card_list.Add( card_data );
            SortDeck( m_sort_type );
            OverWriteHaveHistry( card_data );
        }
    }

	/// <summary>
	/// カードデータの配列を追加
	/// </summary>
	public void AddCardData( AppUserCard[] card_array )
	{
		// マスターデータ参照できないカードは除外
		card_array = Array.FindAll<AppUserCard>( card_array, ( AppUserCard serch )=>{
			return ( serch.GetMasterCard() != null );
		});
			
        // Only cards that passed the master filter are added, sorted and recorded.
        m_user_card_list.AddRange( card_array );
        SortDeck( m_sort_type );
        OverWriteHaveHistry( card_array );
	}

    /// <summary>
    /// For each card whose master is known but not yet recorded, sets the flag and collects the ID.
    /// Because the flag flips on first sight, two cards of unrecorded master 50 in one batch yield
    /// [50] once. Does nothing before CreatePictureBookData.
    /// </summary>
    private void OverWriteHaveHistry(params AppUserCard[] card_datas)
    {
        if (m_card_picture_datas != null)
        {
            var new_masters = new List<int>();
            for (int i = 0; i < card_datas.Length; ++i)
            {
                int card_id = card_datas[i].GetMasterID();
                if (!m_card_picture_datas.ContainsKey(card_id))
                {
                    continue;
                }

                bool is_record = m_card_picture_datas[card_id].IS_RECORD;
                if (!is_record)
                {
                    new_masters.Add(card_id);
                    m_card_picture_datas[card_id].IS_RECORD = true;
                }
            }

            if (new_masters.Count > 0)
            {
                this.SaveNewMasters(new_masters);
            }
        }
    }

    public void SaveNewMasters(List<int> new_masters)
    {
        string path = Application.persistentDataPath + "/" + NEW_MASTERS;
        var fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write);
        BinaryWriter writer = new BinaryWriter(fs);

        // Seeking by the file length from the current position, which is 0 on a fresh stream,
        // moves to the end, so each call appends its IDs as 4-byte ints after earlier ones.
        writer.Seek((int)fs.Length, SeekOrigin.Current);
        for (int i = 0; i < new_masters.Count; ++i)
        {
            writer.Write(new_masters[i]);
        }
        
        writer.Close();
        fs.Close();
    }

    public bool HasNewCards()
    {
        string path = Application.persistentDataPath + "/" + NEW_MASTERS;
        // Existence alone signals pending IDs: the file is only created when at least one ID is
        // written, and it is deleted once read.
        return File.Exists(path);
    }

    public List<int> GetNewMasters()
    {
        string path = Application.persistentDataPath + "/" + NEW_MASTERS;
        var result = new List<int>();
        if (!File.Exists(path))
        {
            return result;
        }

        var fs = new FileStream(path, FileMode.Open, FileAccess.Read);
        BinaryReader reader = new BinaryReader(fs);

        // One ID per four bytes; for example, a 12-byte file yields 3 IDs.
        long max = fs.Length / sizeof(int);
        for (int i = 0; i < max; ++i)
        {
            result.Add(reader.ReadInt32());
        }

        reader.Close();
        fs.Close();

        // Reading consumes the list, so a second call returns an empty list until new masters are
        // recorded.
        DeleteNewCardStatus();
        return result;
    }

    public void DeleteNewCardStatus()
    {
        string path = Application.persistentDataPath + "/" + NEW_MASTERS;
        File.Delete(path);
    }

	/// <summary>
	/// カードデータを削除
	/// </summary>
	public void DeleteCardData( AppUserCard[] card_data_array )
	{
		for( int i = 0; i < card_data_array.Length; ++i )
		{
			DeleteCardData( card_data_array[i] );
		}
	}

    /// <summary>
    /// データを削除
    /// </summary>
    public void DeleteCardData( int id )
    {
        // GetCardData returns null for an unknown ID, and the AppUserCard overload ignores null.
        DeleteCardData( GetCardData( id ) );
    }

    /// <summary>
    /// 指定IDのカードデータ取得
    /// </summary>
    public AppUserCard GetCardData( int id )
    {
        // Linear search by user card ID, not master ID. Returns the first match, or null.
        AppUserCard user_card = m_user_card_list.Find( ( AppUserCard card )=>{
            return id == card.GetID();
        } );

		return user_card;
    }

	/// <summary>
	/// カードデータ削除
	/// </summary>	
	public void DeleteCardData(  aeJson.aeJsonData card_data )
	{
		int card_id = (int)card_data[ "id" ];
	
		// 合成対象の削除
		var user_card = GetCardData( card_id );
       	int index = m_user_card_list.IndexOf( user_card );
        // Also covers an unknown ID, because GetCardData then returns null and IndexOf finds no
        // null entry.
        if( index != -1 )
        {
			m_user_card_list.Remove( user_card );
			user_card.Dispose();
		}
	}

	/// <summary>
	/// カードデータ削除 指定更新
	/// </summary>	
	public void DeleteCardData(  AppUserCard card_data )
	{
		if( card_data != null )
		{
			// The card is disposed here, so callers must not use it afterwards.
			m_user_card_list.Remove( card_data );
			card_data.Dispose();
		}
	}
	
	/// <summary>
	/// カードデータ削除 配列指定
	/// </summary>	
	public void DeleteCardData(  aeJson.aeJsonData[] card_data_array )
	{
		for( var i = 0; i < card_data_array.Length; ++i )
		{
			DeleteCardData( card_data_array[i] );
		}
	}
	
	/// <summary>
	/// カードデータの入った配列を更新
	/// </summary>
	public void ChangeCardData( aeJson.aeJsonData card_data )
	{
		int card_id = (int)card_data[ "id" ];
        AppUserCard user_card = GetCardData( card_id );

        // Replaces the card at the same position without re-sorting and without touching the
        // picture book.
        int index = m_user_card_list.IndexOf( user_card );
        if( index != -1 )
        {
			user_card.Dispose();
        	var user_card_master = AppDeckHelper.GetMasterCard( (int)card_data[ "master_id" ] );           
          	m_user_card_list[ index ] = new AppUserCard( card_data, user_card_master );
        }
	}

    /// <summary>
    /// カードリスト取得
    /// </summary>
    public List<AppUserCard> GetCardList() 
    {
        // Returns the live list, so changes made by callers act on the manager's own data.
        return m_user_card_list; 
    }

    /// <summary>
    /// デッキの作成
    /// </summary>
    public void CreateDeck( aeJson.aeJsonData data )
    {
		// Takes the three user card IDs under key "1", in slot order deck_1 to deck_3.
		m_deck = new int[]
		{
			(int)data["1"]["deck_1"],
			(int)data["1"]["deck_2"],
			(int)data["1"]["deck_3"],
		};
	}

	/// <summary>
	/// カードリストの開放
	/// </summary>
	public void ReleaseCard()
	{
		// Every card is disposed before the list is cleared.
		for( int i = 0; i < m_user_card_list.Count; ++i )
		{
			m_user_card_list[i].Dispose();
		}
		m_user_card_list.Clear();		
	}

    /// <summary>
    /// デッキ取得
    /// </summary>
    public int[] GetDeck() 
    {
        return m_deck; 
    }

    /// <summary>
    /// デッキをセットする
    /// </summary>
    public void SetDeck( int[] deck ) 
    {
        m_deck = null;
        // Keeps the caller's array itself as the deck.
        m_deck = deck; 
    }

    /// <summary>
    /// 合成結果データを更新する
    /// </summary>
    public void SetSynthesisResult( aeJson.aeJsonData json )
    {
		// The card with base id must be in the list, or the first setter call throws.
		AppUserCard card = GetCardData( (int)json[ "base" ][ "id" ] );
		card.SetExp( (int)json[ "base" ][ "exp" ] );
		card.SetExpandabledCount( (int)json[ "base" ][ "expanded_count" ] );
		card.SetLevel( (int)json[ "base" ][ "level" ] );
    }

    /// <summary>
    /// デッキカードの更新
    /// </summary>
    public void UpdateDeckCards( aeJson.aeJsonData json )
    {
        // deck_cards[i] is matched to m_deck[i] by position, and every deck ID must resolve to a
        // card in the list.
        for( int i = 0; i < m_deck.Length; ++i )
        {
            AppUserCard data = GetCardData( m_deck[i] );
			data.SetExp( (int)json[ "deck_cards" ][i][ "exp" ] );
			data.SetExpandabledCount( (int)json[ "deck_cards" ][i][ "expanded_count" ] );
			data.SetLevel( (int)json[ "deck_cards" ][i][ "level" ] );
        }
    }

    /// <summary>
    /// 並べ替え
    /// </summary>
    public void SortDeck( eSortType sort_type )
    {
        // Compared before assigning, so the settings file is written only when the type actually
        // changes. AddCardData passes the current type, so it never writes.
        bool is_change = ( m_sort_type != sort_type );
        m_sort_type = sort_type;

        SortDelegate[] sorts = null;
        switch( sort_type )
        {
        case eSortType.Reality:
            sorts = new SortDelegate[] {
                SortByReality
                , SortByLevel
                , SortByType
                , SortByCost
                , SortByMasterID
            };
			break;

		case eSortType.Cost:
            sorts = new SortDelegate[] {
                SortByCost
                , SortByLevel
                , SortByReality
                , SortByType
                , SortByMasterID
            };
			break;
		
		case eSortType.Level:
            sorts = new SortDelegate[] {
                SortByLevel
                , SortByReality
                , SortByCost
                , SortByType
                , SortByMasterID
            };
			break;
		
		case eSortType.Type:
            sorts = new SortDelegate[] {
                SortByType
                , SortByReality
                , SortByLevel
                , SortByCost
                , SortByMasterID
            };
			break;
		
		case eSortType.Get:
            sorts = new SortDelegate[] {
                SortByGetDate
            };
			break;

        default:
            break;
        }

        // Comparers are tried in order and the first non-zero result wins. For example, in Cost
        // mode, two cost-5 cards at levels 10 and 8 give SortByLevel 8-10 = -2, so the level-10
        // card comes first; multiplying by -1 order mode flips it.
        m_user_card_list.Sort( (AppUserCard a, AppUserCard b)=> {
            int result = 0;
            for( int i = 0; i < sorts.Length; ++i )
            {
                result = sorts[ i ].Invoke( a, b );
                if( result != 0 )
                {
                    break; 
                }
            }            
            return result * m_order_mode;
        });

		if( is_change )
		{
			SaveSetting();
		}
    }
    
    /// <summary>
    /// 破棄
    /// </summary>
    override public void Dispose()
    {
		ReleaseCard();
        base.Dispose();
    }
    
    /// <summary>
    /// リストステータス取得
    /// </summary>
    public eSortType GetSortType() 
    {
        return m_sort_type; 
    }

    // カードデータインターフェイスソート用
    private int SortByReality( AppCardDataInterface a, AppCardDataInterface b )
    {
        // b minus a puts higher rarity first; cost and level below use the same pattern.
        return ( b.GetRarity() - a.GetRarity() );
    }

    // カードデータインターフェイスソート用
    private int SortByCost( AppCardDataInterface a, AppCardDataInterface b )
    {
        return ( b.GetCost() - a.GetCost() );
    }

    // カードデータインターフェイスソート用
    private int SortByLevel( AppUserCard a, AppUserCard b )
    {
        return ( b.GetLevel() - a.GetLevel() );
    }
    
    // カードデータインターフェイスソート用
    private int SortByType( AppCardDataInterface a, AppCardDataInterface b )
    {
        // a minus b, so lower attack type values come first.
        return ( (int)a.GetAttackType() - (int)b.GetAttackType() );
    }

    // カードデータ取得日ソート用
    private int SortByGetDate( AppUserCard a, AppUserCard b )
    {
        // Larger user card ID first.
        return ( b.GetID() - a.GetID() );
    }

	// マスター取得　カードデータインターフェイスソート用
	private int SortByMasterID( AppCardDataInterface a, AppCardDataInterface b )
	{
		// Final tiebreak, with ascending master ID.
		return ( a.GetMasterID() - b.GetMasterID() );
	}

	/// <summary>
	/// リストからマテリアルを除いた配列を得る
	/// </summary>
	public List<AppUserCard> GetNonMaterialCards() 
	{
		return m_user_card_list.FindAll( SerchNonMaterialCard );
	}

	/// <summary>
	/// マテリアルを除く関数
	/// </summary>
	static private bool SerchNonMaterialCard( AppUserCard card )
	{
		// Only a material flag of exactly 1 excludes a card; any other value keeps it.
		return ( card.GetMaterial() != 1 );
	}

    public int GetOrderMode()
    {
        return m_order_mode;
    }

    public void SetOrderMode( int order_mode )
    {
        m_order_mode = order_mode;
    }

    public bool HasRecord( int master_id )
    {
        // Requires CreatePictureBookData to have run. IDs absent from the master list return
        // false.
        return ( m_card_picture_datas.ContainsKey( master_id ) && m_card_picture_datas[ master_id ].IS_RECORD );
    }
}
