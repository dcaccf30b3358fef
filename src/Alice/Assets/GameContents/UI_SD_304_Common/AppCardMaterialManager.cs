/*
 * Builds and caches shared card materials for each card size and assigns UV-mapped textures to UI
 * elements. Two paths feed the cache. CreateMaterials and AddCardMaterial start asset loads and
 * queue the size; Execution switches from Loading to Creating once loading ends, and
 * CreateExecution then packs that size's image cache into partly filled or new materials.
 * StartLoadListAndCreateMaterial instead streams ids through at most three concurrent loads, and
 * OnTextureLoadEnd queues each finished one. Each Execution call places one finished texture and
 * notifies the registered callback. Both paths depend on Execution being called repeatedly.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// AppCardを描画するマテリアルを一括で作成するクラス
/// </summary>
public class AppCardMaterialManager : aeObjectTask
{
	// サイズごとの1マテリアルに入る最大枚数
	public static readonly int[] MAX_COUNT_IN_MATERIAL = new int[]{1, 25, 16, 1, 8};

	private const int APPRY_COUNT_ONE_FRAME = 3;		// 1フレームで適用する最大個数
	private const int REAL_TIME_LOAD_MAX_COUNT = 3;		// 同時に読み込む最大個数
	/// <summary>
	/// One material list per size; every size used here needs an entry, because lookups index the
	/// dictionary directly.
	/// </summary>
	private Dictionary<AppCardAssetManager.eCardSize, List<AppCardMaterial>> m_chache;

	private static AppCardMaterialManager m_instance;
	/// <summary>
	/// Sizes waiting for CreateExecution, each listed at most once.
	/// </summary>
	private List<AppCardAssetManager.eCardSize> m_create_list;

	private eStatus m_status;

	private List<int> m_real_time_load_list;			// 逐次読込待ちのID
	/// <summary>
	/// Raised when each real-time load starts and lowered in OnTextureLoadEnd.
	/// </summary>
	private int m_loading_count;						// 読込中の数
	/// <summary>
	/// Finished real-time loads, drained one entry per Execution call.
	/// </summary>
	private List<KeyValuePair<AppCardAssetManager.eCardSize, int>> m_load_ended_texture_id;	// 読込が終わったテクスチャ
	/// <summary>
	/// Called with a material after its atlas has been uploaded, or when it already holds the
	/// requested texture.
	/// </summary>
	private OnMaterialTextureAppryDelegate m_on_main_texture_appry;


	/// <summary>
	/// このクラスが持つナビゲータ処理
	/// </summary>
	private enum eStatus
	{
		None,		// 何もしていない
		Loading,	// 画像の取得中
		Creating,	// マテリアルを作っている
	}

	public AppCardMaterialManager()
	{
		m_chache = new Dictionary<AppCardAssetManager.eCardSize, List<AppCardMaterial>>(){
			{ AppCardAssetManager.eCardSize.Full, new List<AppCardMaterial>() },
			{ AppCardAssetManager.eCardSize.Icon, new List<AppCardMaterial>() },
			{ AppCardAssetManager.eCardSize.List, new List<AppCardMaterial>() },
			{ AppCardAssetManager.eCardSize.Normal, new List<AppCardMaterial>() },
			{ AppCardAssetManager.eCardSize.Weapon, new List<AppCardMaterial>() },
		};
		m_create_list = new List<AppCardAssetManager.eCardSize>();
		m_status = eStatus.None;

		m_real_time_load_list = new List<int>();
		m_load_ended_texture_id = new List<KeyValuePair<AppCardAssetManager.eCardSize, int>>();
	}


	public static AppCardMaterialManager GetInstance()
	{
		// Created on first use; Release clears it, so the next call builds a fresh manager.
		if(m_instance == null)
		{
			m_instance = new AppCardMaterialManager();
		}
		return m_instance;
	}

	public void CreateMaterials(List<int> list, AppCardAssetManager.eCardSize size)
	{
		// すでにマテリアルが作られているものを除く
		for(int i = list.Count - 1 ; i >= 0 ; --i)
		{
			if(HasMaterial(list[i], size))
			{
				list.RemoveAt(i);
			}
		}

		// リストからカードを取得
		if(list.Count > 0)
		{
			AppCardAssetManager.GetInstance().StartLoadList(list.ToArray(), size);
			m_status = eStatus.Loading;
		}
		else
		{
			// Nothing is left to load, so the status stays as it was and the size is not queued.
			return;
		}
			
		// 作成リストに未登録のときのみ追加する
		if(!m_create_list.Contains(size))
		{
			m_create_list.Add(size);
		}
	}

	/// <summary>
	/// マテリアルを作る
	/// </summary>
	public void Execution()
	{
		// ナビゲータ走査
		switch(m_status)
		{
		case eStatus.None:
			break;
	
		case eStatus.Loading:
			if(AppCardAssetManager.GetInstance().IsLoadEnd())
			{
				m_status = eStatus.Creating;
			}
			break;
	
		case eStatus.Creating:
			CreateExecution();
			break;
		}


		// Handles at most one finished real-time texture per call, so a burst of loads is spread
		// over several calls.
		if(m_load_ended_texture_id.Count > 0)
		{
			var tmp = m_load_ended_texture_id[0];
			var size = tmp.Key;
			var id = tmp.Value;
			Texture tex = AppCardAssetManager.GetInstance().GetImageCache(id, size);
			m_load_ended_texture_id.RemoveAt(0);

			// A null image means the asset manager no longer holds it, and the entry is simply
			// dropped.
			if(tex != null)
			{
				AppCardMaterial material = null;
				for(int i = 0; i < m_chache[size].Count; ++i)
				{
					// Each material is checked for the id first and then for a free slot; the
					// first match in list order decides.
					if(m_chache[size][i].HasMaterial(id))
					{
						material = m_chache[size][i];
						if(m_on_main_texture_appry != null)
						{
							m_on_main_texture_appry(material);
						}
						//　もう既に存在している
						return;
					}
					else if(m_chache[size][i].GetTotalCount() < MAX_COUNT_IN_MATERIAL[(int)size])
					{
						// 空きが合ったらそこに書き込む
						m_chache[size][i].AddTexture(tex, id); ;
						material = m_chache[size][i];

						// １クラスで何回も Apply を呼ぶと重いので、一定回数たまったら書き込む
						int count = m_chache[size][i].GetTotalCount();
						// Apply is costly, so the upload waits until the count is a multiple of 4,
						// the material is full, or no load is pending or running; e.g. with
						// capacity 25, uploads happen at 4, 8 ... 24 and 25.
						if( count % 4 == 0 || count == MAX_COUNT_IN_MATERIAL[(int)size] 
							|| (m_real_time_load_list.Count == 0 && m_loading_count <= 0))
						{
							material.MainTextureApply();
							if(m_on_main_texture_appry != null)
							{
								m_on_main_texture_appry(material);
							}
						}
						break;
					}
				}
					
				// 新規マテリアルを作るしか無い場合
				if(material == null)
				{
					// A new material starts with one image; its grid is already sized for the full
					// capacity, so later AddTexture calls fit.
					material = new AppCardMaterial();
					material.CreateMaterial(new Dictionary<int, Texture>(){ { id, tex } },  size);
					m_chache[size].Add(material);

					if(m_on_main_texture_appry != null)
					{
						m_on_main_texture_appry(material);
					}
				}

				// The texture now lives in a material, so the asset manager is asked to clear its
				// cache entry.
				AppCardAssetManager.GetInstance().ClearImageCache(id, size);
			}
		}
	}

	/// <summary>
	/// このクラスが持っているテクスチャの総数を取得
	/// </summary>
	private int GetTotalMaterialCount(AppCardAssetManager.eCardSize size)
	{
		int ret = 0;
		for(int i = 0; i < m_chache[size].Count; ++i)
		{
			ret += m_chache[size][i].GetTotalCount();
		}
		return ret;
	}

	// マテリアルを作るexecution
	private void CreateExecution()
	{
		// もう何も作るもの無し
		if(m_create_list.Count == 0)
		{
			m_status = eStatus.None;
			return;
		}

		// CreateListから作成するものを一つ取得
		var size = m_create_list[0]; 
		var image_cache = AppCardAssetManager.GetInstance().GetImageCache(size);
		m_create_list.RemoveAt(0);

		// 作成するマテリアルのうちを作る
		var card_cache = new Dictionary<int, Texture>();
		int count = 0;

		// まずは途中まで作られたマテリアルがないか探す
		for(int i = 0; i < m_chache[size].Count; ++i)
		{
			// Partly filled materials are topped up first, taking images in dictionary order until
			// the material is full or the images run out, and are then uploaded once.
			if(m_chache[size][i].GetTotalCount() < MAX_COUNT_IN_MATERIAL[(int)size] && image_cache.Keys.Count > 0)
			{
				// 追加できなくなるか、持っているパーツがタリなくなるまで
				do
				{
					// イメージ取得
					var tmp = image_cache.First();
					// 取得したイメージをキャッシュから削除
					image_cache.Remove(tmp.Key);
					// マテリアルに追加
					m_chache[size][i].AddTexture(tmp.Value, tmp.Key);
				}
				while(m_chache[size][i].GetTotalCount() < MAX_COUNT_IN_MATERIAL[(int)size] && image_cache.Keys.Count > 0);
		
				//　1クラスで MAX を超えなかったらApply
				m_chache[size][i].MainTextureApply();
			}
		}

		// 取得さり忘れた画像テクスチャがあるか確認
		while(image_cache.Keys.Count != 0)
		{
			// Collects up to one material's capacity; keys are removed in the next loop because
			// changing a dictionary while enumerating it throws. For example, capacity 16 with 40
			// leftovers yields materials of 16, 16 and 8.
			foreach(var key in image_cache.Keys)
			{
				card_cache.Add(key, image_cache[key]);

				++count;
				if(count >= MAX_COUNT_IN_MATERIAL[(int)size])
				{
					count = 0;
					break;
				}
			}
			// 新規マテリアルに書き足す
			// 取得した分をキャッシュから消す
			foreach(var key in card_cache.Keys)
			{
				image_cache.Remove(key);
			}

			// 外画像リストからマテリアルに貼りこんで
			var card_material = new AppCardMaterial();
			card_material.CreateMaterial(card_cache, size);

			// マテリアルリストに書き込んで
			m_chache[size].Add(card_material);

			// キャッシュ用リストをClear
			card_cache.Clear();
			card_cache = null;		// いったんnullにして再度newする
			card_cache = new Dictionary<int, Texture>();
		}

		// Keyに登録のあるキャッシュを削除
		image_cache.Clear();
	}

	/// <summary>
	/// 指定のテクスチャを設定する
	/// </summary>
	public void SetCardTexture(UITexture texture, int id, AppCardAssetManager.eCardSize card_size)
	{
		// Uses the first material that holds the id; if none does, the UI texture is left
		// unchanged.
		for(int i = 0; i < m_chache[card_size].Count; ++i)
		{
			if(m_chache[card_size][i].HasMaterial(id))
			{
				m_chache[card_size][i].SetCardTexture(texture, id);
				return;
			}
		}
	}

	/// <summary>
	/// すでに取得済みかどうか調べる
	/// </summary>
	public bool HasMaterial(int id, AppCardAssetManager.eCardSize card_size)
	{
		for(int i = 0; i < m_chache[card_size].Count; ++i)
		{
			if(m_chache[card_size][i].HasMaterial(id))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ひとつ新しいカード情報をマテリアルに詰め込む
	/// create execution は1回1回終わるので、このメソッドを何回実行しても良い
	/// </summary>
	public void AddCardMaterial(int id, AppCardAssetManager.eCardSize size)
	{
		// カード用のテクスチャを外部読込して、終わったら登録しようって処理
		AppCardAssetManager.GetInstance().StartLoad(id, size);
		// Unlike CreateMaterials, this does not skip ids that already have a material.
		m_status = eStatus.Loading;
		if(!m_create_list.Contains(size))
		{
			m_create_list.Add(size);
		}
	}

	/// <summary>
	/// マテリアルを生成し終わったかどうか
	/// </summary>
	public bool IsCreateEnd()
	{
		return m_status == eStatus.None;
	}
	


	/// <summary>
	/// リリースのワンブロック
	/// </summary>
	public void ReleaseMaterial(AppCardAssetManager.eCardSize size)
	{
		// Disposes each material, destroying its texture and material, then empties the list and
		// clears that size's image cache.
		for(int i = 0 ; i < m_chache[size].Count ; ++i)
		{
			if(m_chache[size][i] != null)
			{
				m_chache[size][i].Dispose();
				m_chache[size][i] = null;
			}
		}
		m_chache[size].Clear();
		AppCardAssetManager.GetInstance().ClearImageCache(size);
	}

	/// <summary>
	/// オールリリース処理
	/// </summary>
	public void ReleaseAllMaterial()
	{
		foreach(var size in m_chache.Keys)
		{
			ReleaseMaterial(size);
		}
		// Also empties the real-time queues and resets the running-load counter.
		ClearLoading();
		AppCardAssetManager.GetInstance().ClearLoadingStatus();
	}

	/// <summary>
	///  シーンが動き始めたタイミングで指定のシーン名のときにReleaseを行う
	/// </summary>
	public void ReleaseOnSceneStart(string scene_name)
	{
		// Only these scene names trigger a full release; any other name keeps the caches.
		switch(scene_name)
		{
		case "UI_StageSelectScene":
		case "UI_EtcScene":
		case "UI_ShopScene":
		case "UI_GachaScene":
		case "TestAdventureScene":
		case "UI_MyPageScene":
		case "UI_GalleryCharacterViewer":
			ReleaseAllMaterial();
			break;
		}
	}

	/// <summary>
	/// IDリストを逐次読み込んでマテリアルに詰め込む
	/// </summary>
	public void StartLoadListAndCreateMaterial(int[] id_list, AppCardAssetManager.eCardSize size)
	{
		// Ids that already have a material are skipped, but duplicates within the pending queue
		// are not filtered.
		for(int i = 0 ; i < id_list.Length ; ++i)
		{
			// すでにマテリアルがあるものは読み込まない
			if(HasMaterial(id_list[i], size))
			{
				continue;
			}
			m_real_time_load_list.Add(id_list[i]);
		}
		RealTimeLoadOneBlock(size);
	}

	// 同時読込数の上限まで読込を開始する
	private void RealTimeLoadOneBlock(AppCardAssetManager.eCardSize size)
	{
		// Starts loads until REAL_TIME_LOAD_MAX_COUNT are running or the queue is empty.
		while(m_loading_count < REAL_TIME_LOAD_MAX_COUNT && m_real_time_load_list.Count > 0)
		{
			int id = m_real_time_load_list[0];
			m_real_time_load_list.RemoveAt(0);
			AppCardAssetManager.GetInstance().StartLoadCallBackOnEnd(size, id, new AppCardAssetManager.OnLoadEndDelegate(OnTextureLoadEnd));
			++m_loading_count;
		}
	}

	// テクスチャの読込が終わったとき
	private void OnTextureLoadEnd(Texture tex, AppCardAssetManager.eCardSize size, int loading_id)
	{
		--m_loading_count;
		// Refills only after every running load has finished, so loads go in batches of up to
		// three rather than one for one.
		if(m_loading_count <= 0)
		{
			RealTimeLoadOneBlock(size);
		}

		// Keeps the same size and id pair from being queued twice.
		if(!IsContaisLoadedTexture(size, loading_id))
		{
			m_load_ended_texture_id.Add(new KeyValuePair<AppCardAssetManager.eCardSize, int>(size, loading_id));
		}
	}

	// 読込済みリストに登録されているかどうか
	private bool IsContaisLoadedTexture(AppCardAssetManager.eCardSize size, int id)
	{
		for(int i = 0 ; i < m_load_ended_texture_id.Count ; ++i)
		{
			if(m_load_ended_texture_id[i].Key == size)
			{
				if(m_load_ended_texture_id[i].Value == id)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// マテリアルがあればすぐにテクスチャを設定する
	/// なければ必要に応じて読込順を先頭に回す
	/// </summary>
	public bool SetCardTextureImmidate(AppUITextureComponent ui_tex, int id, AppCardAssetManager.eCardSize size, bool sort_flg)
	{
		if(HasMaterial(id, size))
		{
			SetCardTexture(ui_tex, id, size);
			return true;
		}

		// With sort_flg set, a pending id moves to the front of the queue, so it is in the next
		// batch of loads.
		if(sort_flg && m_real_time_load_list.Contains(id))
		{
			m_real_time_load_list.Remove(id);
			m_real_time_load_list.Insert(0, id);
		}
		return false;
	}

	public void SetOnMaterialTextureAppryDelegate(OnMaterialTextureAppryDelegate on_main_texture_appry)
	{
		m_on_main_texture_appry = on_main_texture_appry;
	}

	public void ClearLoading()
	{
		m_load_ended_texture_id.Clear();
		m_real_time_load_list.Clear();
		m_loading_count = 0;
	}

	public override void Release ()
	{
		base.Release ();
		m_chache = null;
		// Clears the singleton, so GetInstance creates a new manager afterwards.
		m_instance = null;
		m_create_list = null;

		m_real_time_load_list = null;
		m_loading_count = 0;
		m_load_ended_texture_id = null;

		m_on_main_texture_appry = null;
	}

	public delegate void OnMaterialTextureAppryDelegate(AppCardMaterial material);
}
