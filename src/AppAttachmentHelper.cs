/*
 * Static registry that loads named equipment and attaches it inside a target object's hierarchy.
 * SetAttachment registers the name with an empty model list and starts a coroutine. That coroutine
 * downloads the name's setting bundle, whose AppAttachmentSO lists parts by parent object name.
 * For each part, the first object in the target hierarchy with that name receives a downloaded,
 * instantiated and positioned model, and the model is added to the name's list. Download ids are
 * kept per name for DeleteAllAttachment. A name counts as loaded once the bundle manager stops
 * running, and time zone and alpha changes are sent to every model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 装備品生成補助ヘルパ
/// </summary>
public class AppAttachmentHelper
{
	/// <summary>
	/// The entry exists from SetAttachment onward, even while its list is still empty, and its
	/// presence blocks attaching the same name again.
	/// </summary>
	private static Dictionary<string, List<AppAttachmentModel>>	m_using_attachment_list = new Dictionary<string, List<AppAttachmentModel>>();	// 装備品リスト
	
	/// <summary>
	/// Holds both setting and model bundle ids; only DeleteAllAttachment reads them to delete
	/// cached bundles.
	/// </summary>
	private static Dictionary<string, List<long>>				m_download_list = new Dictionary<string, List<long>>();	// ダウンロード中のリスト dictionary[装備品名] = list
	
	/// <summary>
	/// Names whose coroutine finished waiting; IsAllLoaded compares it with the keys above.
	/// </summary>
	private static List<string> m_download_complete_list = new List<string>();	// ロード完了リスト

	/// <summary>
	/// For example, the name "X" downloads "Model/Attachment/X_setting".
	/// </summary>
	private const string BASE_PATH = "Model/Attachment/";

	/// <summary>
	/// 指定した装備品を取り外す
	/// </summary>
	/// <param name="attachment_name">装備品名</param>
	public static void DeleteAttachment( string attachment_name )
	{
		// An unknown name does nothing. A known one loses its models and both list entries, but
		// its ids stay in m_download_list and its bundles are not deleted here.
		if (m_using_attachment_list.ContainsKey(attachment_name))
		{
			AppAttachmentModel[] temp = m_using_attachment_list[attachment_name].ToArray();
			foreach (AppAttachmentModel v in temp)
			{
				v.Delete();
			}
			
			// Once the entry is removed, SetAttachment can attach the same name again.
			m_using_attachment_list.Remove(attachment_name);
			if (m_download_complete_list.Contains(attachment_name))
			{
				m_download_complete_list.Remove(attachment_name);
			}
		}
	}
	
	/// <summary>
	/// すべての装備品の取り外し
	/// </summary>
	public static void DeleteAllAttachment()
	{
		foreach (KeyValuePair<string, List<AppAttachmentModel>> ite in m_using_attachment_list)
		{
			for (int i = 0; i < ite.Value.Count; i++)
			{
				ite.Value[i].Delete();
			}
			// Cached bundles are deleted only here, once for each recorded id.
			if (m_download_list.ContainsKey( ite.Key))
			{
				List<long> download = m_download_list[ite.Key];
				for (int i = 0; i < download.Count; i++)
				{
					AppAssetBundleCache.DeleteAssetBundle(download[i]);
				}
			}
		}
		m_using_attachment_list.Clear();
		m_download_complete_list.Clear();
	}
	
	/// <summary>
	/// すべての装備品のテクスチャの変更
	/// </summary>
	/// <param name="time_zone">時間帯</param>
	public static void SetTimeZone( eTimeZone time_zone )
	{
		foreach (KeyValuePair<string, List<AppAttachmentModel>> ite in m_using_attachment_list)
		{
			for (int i = 0; i < ite.Value.Count; i++)
			{
				ite.Value[i].SetTimeZone(time_zone);
			}
		}
	}
	
	/// <summary>
	/// アタッチメントのアルファ値を変更
	/// </summary>
	/// <param name="alpha">アルファ値</param>
	public static void SetAttachmentAlpha( float alpha )
	{
		foreach (KeyValuePair<string, List<AppAttachmentModel>> ite in m_using_attachment_list)
		{
			for (int i = 0; i < ite.Value.Count; i++)
			{
				ite.Value[i].SetMaterialAlpha( alpha );
			}
		}
	}
	
	/// <summary>
	/// Returns true when no names are registered; one registered name still loading makes it false.
	/// </summary>
	public static bool IsAllLoaded()
	{
		foreach( string name in m_using_attachment_list.Keys )
		{
			if(!m_download_complete_list.Contains( name ))
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// 指定した装備品の装備
	/// </summary>
	/// <param name="time_zone">時間帯</param>
	/// <param name="name">装備品名</param>
	/// <param name="target">追従するキャラタイプ</param>
	public static void SetAttachment( eTimeZone time_zone, string name, GameObject target )
	{
		// A name already registered is ignored even while loading; call DeleteAttachment first to
		// attach it again.
		if (m_using_attachment_list.ContainsKey(name))
		{
			return;
		}
		
		// 管理リスト登録（ロード中も未完了として扱う）
		m_using_attachment_list.Add(name, new List<AppAttachmentModel>());
		
		aeCoroutine.Execution(
			CallCreateAttachment(
				time_zone, name, target ));
	}

	private static IEnumerator CallCreateAttachment(eTimeZone time_zone, string name, GameObject target)
	{
		// ダウンロード
		long data_id = DownloadAttachmentData( name,
			delegate( AppAttachmentSO data )
			{
				// Data is null when the bundle entry is not an AppAttachmentSO, and then nothing
				// is attached.
				if (data)
				{
					// ターゲットに設定されているオブジェクトを取得
					GameObject[] childs = aeGameObject.GetAllObjects( target ).ToArray();
					
					// アタッチメントの設定を繰り返す
					foreach( AppAttachmentSO.Param param in data.param )
					{
						// アタッチ
						foreach (GameObject key in childs)
						{
							// Only the first object whose name equals param.Parent is used,
							// because of the break; parts with no match are skipped.
							if (key.name == param.Parent)
							{// 親オブジェクト発見
								long temp_id = CreateAttachmentModel(
									name,
									param,						// SOパラメータ
									key,						// 親オブジェクト
									time_zone );				// 時間帯
								
								// Negative ids are not recorded, and duplicates are not added
								// again.
								if (temp_id >= 0)
								{
									// 生成モデルの管理リスト登録
									if (!m_download_list.ContainsKey(name))
									{
										m_download_list.Add(name, new List<long>());
									}
									if (!m_download_list[name].Contains(temp_id)) {
										m_download_list[name].Add(temp_id);
									}
								}
								break;
							}
						}
					}
				}
			});

		if (data_id >= 0)
		{
			if (!m_download_list.ContainsKey(name))
			{
				m_download_list.Add(name, new List<long>());
			}
			
			if (!m_download_list[name].Contains(data_id))
			{
				m_download_list[name].Add(data_id);
			}
		}

		// Waits for the manager as a whole to stop running, not for this name alone, one frame per
		// yield.
		while ( AppAssetBundleManager.IsRun() )
		{
			yield return null;
		}
		
		// The name is marked complete even if no data loaded or no parent matched, so IsAllLoaded
		// can be true with no models attached.
		if (!m_download_complete_list.Contains(name))
		{
			m_download_complete_list.Add(name);
		}
	}
	
	/// <summary>
	/// 装備品のプレファブ作成
	/// </summary>
	private static long CreateAttachmentModel(
		string name,
		AppAttachmentSO.Param param,
		GameObject target,
		eTimeZone time_zone)
	{
		// Returns the download id; the model is built later, inside the download callback.
		return AppModelAsset.DownloadAndCacheModel( eModelAssetType.Attachment, param.Name,
			delegate( AssetBundle bundle ){
				AppModelAssetData data = AppModelAsset.GetModel( param.Name, bundle );
				
				AppAttachmentModel obj = new AppAttachmentModel();
				
				// データ生成
				obj.Initialize(data.PREFAB);
				
				// プレファブセット
				AppAssetPrefabSetting.PrefabSetting(data.SETTING_TEXT, obj.GetGameObject(), null);
				
				obj.SetAttachmentData(data, target.transform,
				                      param.LocalPosition, param.LocalAngle, param.LocalScale);
				
				
				// 時間帯の設定
				obj.SetTimeZone(time_zone);
				
				// 管理リスト登録
				if (!m_using_attachment_list.ContainsKey(name))
				{
					m_using_attachment_list.Add(name, new List<AppAttachmentModel>());
				}
				m_using_attachment_list[name].Add(obj);
			} );
	}
	
	/// <summary>
	/// 指定した装備品の設定ダウンロード
	/// </summary>
	/// <param name="name">装備品ネーム</param>
	/// <param name="callback">コールバック</param>
	private static long DownloadAttachmentData( string name, System.Action<AppAttachmentSO> callback )
	{
		return AppAssetBundleManager.StartDownloadAndCache(
			BASE_PATH+name+"_setting", new AppAssetBundleLoader.EndDownloadDelegate( delegate( AssetBundle bundle ) {
			// 設定ファイルのロード
			AppAttachmentSO data = bundle.Load( name ) as AppAttachmentSO;
			// The callback gets null when the loaded object is not an AppAttachmentSO.
			if (callback != null) {
				callback( data );
			}
		} ) );
	}

	/// <summary>
	/// 指定した装備品の装備品をキャッシュする
	/// </summary>
	/// <param name="name">装備品ネーム</param>
	public static void DownloadAttachment( string name )
	{
		// Only warms the cache: no model is created, nothing is registered, and the ids are
		// discarded.
		DownloadAttachmentData( name, delegate( AppAttachmentSO data ) {
			if (data)
			{
				// アタッチメントの設定を繰り返す
				foreach( AppAttachmentSO.Param param in data.param )
				{
					// モデルのキャッシュ
					AppModelAsset.DownloadAndCacheModel( eModelAssetType.Attachment, param.Name, null );
				}
			}
		} );	
	}
}
