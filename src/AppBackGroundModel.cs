/*
 * Manages a background model together with a sky dome object parented to it. CreateBG builds
 * either at once from given data or, by name, through a coroutine. The coroutine downloads the BG,
 * waits, rebuilds the model, can delete the previous bundle, and then calls SetTimeZone.
 * SetTimeZone downloads the sky dome for that time zone. Its callback replaces the old sky copy,
 * parents it, applies the BG's time-zone material data and runs the caller's callback. Sky
 * download ids are kept so Release can delete them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 背景クラス
/// BG + SKYDOM を管理します
/// </summary>
public class AppBackGroundModel : AppTimeZoneModel
{
	// デリゲートを定義
	public delegate void Callback();

	/// <summary>
	/// Set by either CreateBG; SetTimeZone reads its TIMEZONE table only when it is non-null.
	/// </summary>
	private AppModelAssetData m_bg_data;
	/// <summary>
	/// A copy of the sky dome asset, replaced on every successful SetTimeZone.
	/// </summary>
	private GameObject m_sky;
	
	/// <summary>
	/// Set by the data overload at once, and by the name overloads only at the end of the
	/// coroutine.
	/// </summary>
	private bool m_id_create = false;		// BGロード完了フラグ
	
	// 再生成時に、以前のアセットをどうするか
	private long m_old_download_id = -1;
	/// <summary>
	/// Id of the latest BG download; m_old_download_id holds the id still in use, and -1 means no
	/// download yet.
	/// </summary>
	private long m_new_download_id;
	/// <summary>
	/// When true, the coroutine deletes the previous BG bundle after a download with a different
	/// id.
	/// </summary>
	private bool m_auto_delete_asset = false;
	
	/// <summary>
	/// Every distinct sky dome download id, deleted together in Release.
	/// </summary>
	private List<long> m_sky_download_list = new List<long>();
	
	public AppBackGroundModel()
	{
	}
	
	/// <summary>
	/// BGの生成
	/// </summary>
	/// <param name="bg_data">BGデータ</param>
	/// <param name="pos">位置</param>
	/// <param name="angle">角度</param>
	public void CreateBG( AppModelAssetData bg_data,
	                     Vector3 pos,
	                     Vector3 angle)
	{
		// Delete removes the current sky and model before the prefab is set up again.
		this.Delete();
		m_bg_data = bg_data;
		this.Initialize(m_bg_data.PREFAB);
		
		// BGオブジェクトのトランスフォーム
		m_game_object.transform.position = pos;
		m_game_object.transform.eulerAngles = angle;
		
		m_id_create = true;
	}
	
	/// <summary>
	/// BGの生成
	/// </summary>
	/// <param name="name">BGネーム</param>
	/// <param name="time_zone">時間帯</param>
	/// <param name="pos">位置</param>
	/// <param name="angle">角度</param>
	public void CreateBG(string name,
	                     eTimeZone time_zone,
	                     Vector3 pos,
	                     Vector3 angle)
	{
		CreateBG(name, time_zone, pos, angle, null);
	}
	
	/// <summary>
	/// BGの生成
	/// </summary>
	/// <param name="name">BGネーム</param>
	/// <param name="time_zone">時間帯</param>
	/// <param name="pos">位置</param>
	/// <param name="angle">角度</param>
	/// <param name="callback">コールバック</param>
	public void CreateBG(string name,
	                     eTimeZone time_zone,
	                     Vector3 pos,
	                     Vector3 angle,
	                     System.Action callback)
	{
		// Cleared at once, so IsCreate reads false until the coroutine finishes.
		m_id_create = false;
		aeCoroutine.Execution(CallCreateBG(name, time_zone, pos, angle, callback));
	}
	
	/// <summary>
	/// 時間帯に応じて
	/// テクスチャを変更する
	/// </summary>
	/// <param name="time_zone">時間帯</param>
	public void SetTimeZone( eTimeZone time_zone )
	{
		this.SetTimeZone( time_zone, null );
	}

	/// <summary>
	/// 時間帯に応じて
	/// テクスチャを変更する
	/// </summary>
	/// <param name="callback">処理終了後に呼ばれるコールバック関数</param>
	public void SetTimeZone( eTimeZone time_zone, System.Action callback )
	{
		long temp_id = AppBackgroundAsset.DownloadSkyDome( 
			time_zone,
			new AppAssetBundleLoader.EndDownloadDelegate( delegate( AssetBundle bundle) {
			// Loads the asset named for this time zone from the downloaded bundle.
			GameObject asset = bundle.Load(AppBackgroundAsset.GetSkyDomename(time_zone)) as GameObject;
			if (asset)
			{
				// The old sky is deleted only once a new asset loaded; otherwise the old sky stays
				// and the callback is not called.
				if (m_sky)
				{
					aeGameObject.Delete(m_sky);
				}
				m_sky = aeGameObject.Copy<GameObject>(asset);
				AppAssetPrefabSetting.ResetShader( m_sky );
				m_sky.name = asset.name;
				
				if (m_game_object)
				{
					// Without a BG object the sky has no parent, so the zero local position places
					// it at the world origin.
					m_sky.transform.parent = m_game_object.transform;
				}
				m_sky.transform.localPosition = Vector3.zero;
				
				if (m_bg_data != null) {
					this.SetTimeZoneData(m_bg_data.TIMEZONE[time_zone]);
				}
				
				// Runs only when the sky asset loaded.
				if (callback != null) {
					callback();
				}
			}
		} ) );
		
		if (temp_id >= 0) {
			if (!m_sky_download_list.Contains(temp_id)) {
				m_sky_download_list.Add (temp_id);
			}
		}
	}
	
	/// <summary>
	/// 位置設定
	/// </summary>
	/// <param name="pos">位置</param>
	public void SetPos(Vector3 pos)
	{
		m_game_object.transform.position = pos;
	}

	/// <summary>
	/// 角度設定
	/// </summary>
	/// <param name="angle">角度</param>
	public void SetAngle(Vector3 angle)
	{
		m_game_object.transform.eulerAngles = angle;
	}
	
	/// <summary>
	/// BGの生成コルーチン
	/// </summary>
	/// <param name="name">BGネーム</param>
	/// <param name="time_zone">時間帯</param>
	/// <param name="pos">位置</param>
	/// <param name="angle">角度</param>
	/// <param name="callback">コールバック</param>
	private IEnumerator CallCreateBG(string name,
	                     eTimeZone time_zone,
	                     Vector3 pos,
	                     Vector3 angle,
	                     System.Action callback)
	{
		// ダウンロード
		long id = AppBackgroundAsset.DownloadAndCacheBG(name, null);
		// The first download id becomes the old id too, so the first build never deletes anything.
		if (m_old_download_id == -1) {
			m_old_download_id = id;
		}
		m_new_download_id = id;

		while ( !AppAssetBundleManager.IsLoadComplete() ) {
			yield return null;
		}

		// ロード
		this.Delete();
		m_bg_data = AppBackgroundAsset.GetBG(name);
		this.Initialize(m_bg_data.PREFAB);
		
		AppAssetPrefabSetting.PrefabSetting( m_bg_data.SETTING_TEXT, GetGameObject(), null );
		
		// BGオブジェクトのトランスフォーム
		m_game_object.transform.position = pos;
		m_game_object.transform.eulerAngles = angle;
		
		// Example: a first build gets id 5, so old and new are 5; a second gets 8, and with auto
		// delete bundle 5 is deleted and old becomes 8. Without auto delete, old stays 5.
		if (m_auto_delete_asset && m_old_download_id != m_new_download_id) {
			// 前回のアセットに差替え&&再生成
			AppAssetBundleCache.DeleteAssetBundle( m_old_download_id );
			m_old_download_id = m_new_download_id;
		}
		
		// The flag is set right after this call, while the sky dome and callback come from its
		// download callback, which may run later.
		this.SetTimeZone(time_zone, callback);
		
		m_id_create = true;
	}
	
	/// <summary>
	/// 再生成時に
	/// 以前のアセットを自動解放
	/// </summary>
	/// <param name="flg">解放する場合true</param>
	public void SetAutoDeleteAsset(bool flg)
	{
		m_auto_delete_asset = flg;
	}

	/// <summary>
	/// 生成完了フラグ
	/// </summary>
	/// <returns>生成完了フラグ(true)</returns>
	public bool IsCreate()
	{
		return m_id_create;
	}
	
	/// <summary>
	/// 削除
	/// </summary>
	public override void Delete ()
	{
		if (m_sky)
		{
			aeGameObject.Delete(m_sky);
		}
		base.Delete ();
	}
	
	/// <summary>
	/// 開放
	/// </summary>
	public override void Release()
	{
		// Sky bundles are deleted only here; the BG bundle is not among them.
		for (int i = 0; i < m_sky_download_list.Count; i++) {
			AppAssetBundleCache.DeleteAssetBundle( m_sky_download_list[i] );
		}
		
		base.Release ();
	}
	
	/// <summary>
	/// 一時破棄
	/// </summary>
	public override void Dispose()
	{
		base.Dispose ();
		
		// Deletes the sky and model after the base dispose has run.
		this.Delete();
	}
}
