/*
 * Exposes the layer system as static calls on a lazily created singleton that owns one aeLayer.
 * Regist turns a root, camera and panel name triple into a long handle. Every other wrapper passes
 * that handle straight to the layer, which looks the names back up and returns false or null when
 * they are gone. OnSenseChange is meant for scene changes and drops only entries still marked
 * auto-delete. Release disposes the layer and forgets the singleton, so the next static call
 * starts again with an empty layer and handle ids from 1.
 */
using UnityEngine;
using System.Collections.Generic;

using aeLayerSystem;

public class aeLayerManager : aeBase
{
	#region member variables.....
	/// <summary>
	/// Created on the first static call and set back to null by Release.
	/// </summary>
	private static aeLayerManager m_instance;	//クラス.

	private aeLayer		m_layer;				//管理クラス.
	#endregion

	#region public functions.....
	//====================================================
	//	システム.
	//====================================================
	//---------------------------------------------------
	//	コンストラクタ.
	//---------------------------------------------------
	private aeLayerManager()
	{
		m_layer = new aeLayer();
	}

	//---------------------------------------------------
	//	インスタンスを取得(Create).
	//---------------------------------------------------
	private static aeLayerManager GetInstance()
	{
		if( m_instance == null ){
			m_instance = new aeLayerManager();
		}
		return m_instance;
	}

	//---------------------------------------------------
	//	レイヤーを取得.
	//---------------------------------------------------
	private static aeLayer GetLayer()
	{
		// Every wrapper goes through here, so any call after Release quietly builds a new manager
		// and an empty layer.
		return GetInstance().m_layer;
	}

	//---------------------------------------------------
	//	自動削除.
	//---------------------------------------------------
	public override void Dispose()
	{
		base.Dispose();

		// Disposing the layer disposes every root it holds, including ones marked DontAutoDelete.
		m_layer.Dispose();
		m_layer = null;
	}

	//---------------------------------------------------
	//	シングルトンで管理しているクラスの解放.
	//---------------------------------------------------
	public static void Release()
	{
		// If no manager exists yet, this first creates one only to dispose it.
		GetInstance().Dispose();
		m_instance = null;
	}

	//---------------------------------------------------
	//	シーン切り替え用.
	//---------------------------------------------------
	public static void OnSenseChange()
	{
		// Handles made DontAutoDelete survive; the other handles are dropped, and later calls with
		// them return false or null.
		GetLayer().Remove();
	}


	//====================================================
	//	ラッパー関数.
	//====================================================

	//───────────────────────────────────
	// 登録系.
	//──────────────────────────────────	
	//	ハンドル.
	//---------------------------------------------------
	//	Root名、Camera名、Panel名を登録して
	//	ハンドルを作成する.
	//---------------------------------------------------
	/// <summary>
	/// Root名、Camera名、Panel名を登録して生成する
	/// </summary>
	/// <returns>The regist.</returns>
	/// <param name="root_name">Root name.</param>
	/// <param name="camera_name">Camera name.</param>
	/// <param name="panel_name">Panel name.</param>
	public static long Regist( string root_name, string camera_name , string panel_name )
	{	
		// Registering the same three names again returns the existing handle rather than a new
		// one; e.g. two Regist("UI","Cam","Main") calls on a fresh layer both return 1.
		return GetLayer().Regist(root_name, camera_name, panel_name);
	}


	//───────────────────────────────────
	//	削除系.
	//	インスタンス削除.
	//───────────────────────────────────
	//---------------------------------------------------
	//	ハンドルを削除.
	//---------------------------------------------------
	public static bool Delete( long handle_id )
	{
		// Returns false for an unknown handle or when the root refuses the deletion; the root
		// itself is kept while another handle names it.
		return GetLayer().Delete( handle_id );
	}

	//---------------------------------------------------
	//	DontAutoDeleteを呼ばせないようにする関数.
	//	シーンが切り替わっても削除しないようにする.
	//---------------------------------------------------
	public static bool DontAutoDelete( long handle_id )
	{
		// After this, OnSenseChange keeps the handle, and its names are passed to the root's
		// DontAutoDelete.
		return GetLayer().DontAutoDelete( handle_id );
	}

	//───────────────────────────────────
	//	良く用いるUIカメラに対する操作.
	//───────────────────────────────────
	//---------------------------------------------------
	//	Rootの座標設定.
	//	UIアンカーを動かすより重い.
	//	かといって大した重さではないのが....
	//---------------------------------------------------
	public static bool SetRootPosition( long handle_id, Vector3 position )
	{
		// Acts on the root chosen by root name alone, which every handle with that root name
		// shares.
		return GetLayer().SetRootPosition( handle_id, position);
	}

	//---------------------------------------------------
	//	アクティブフラグ設定.
	//  指定したUIカメラのアクティブフラグを設定.
	//	再帰的に使ってないとか言わないように.
	//---------------------------------------------------
	public static void SetRootActive( long handle_id, bool active )
	{
		// Returns nothing, so an unknown handle cannot be told apart from success.
		GetLayer().SetRootActive( handle_id, active );
	}

	//---------------------------------------------------
	//	Cameraの深度設定.
	//	Cameraの深度とはレイヤー概念の順番ともいう.
	//	Cameraの描画優先度を指定する値.
	//	この値が大きい方が優先的に描画される(表示される）.
	//---------------------------------------------------
	public static bool SetCameraDepth( long handle_id, float depth )
	{
		// The camera is chosen by root and camera name, so the depth applies to all handles that
		// share both names.
		return GetLayer().SetCameraDepth( handle_id, depth );
	}

	//---------------------------------------------------
	//	Cameraの座標設定.
	//	カメラは３Ｄ空間上にある.
	//	カメラをｚで後ろに指定するほど、
	//	子表示されるUIパーツが小さく見える(パースがかかります).
	//---------------------------------------------------
	public static bool SetCameraPosition( long handle_id, Vector3 position )
	{
		return GetLayer().SetCameraPosition( handle_id, position );
	}

	//---------------------------------------------------
	//	Panelの子を取得.
	//---------------------------------------------------
	public static GameObject[] GetChildObejctsOfPanel( long handle_id )
	{
		// Returns null when the handle, root or panel is not found.
		return GetLayer().GetChildObejctsOfPanel(handle_id);
	}

	//---------------------------------------------------
	//	Panel以下の階層をすべて取得.
	//---------------------------------------------------
	public static List<GameObject> GetAllChildObejctsOfPanel( long handle_id )
	{
		return GetLayer().GetAllChildObejctsOfPanel(handle_id);
	}

	//---------------------------------------------------
	//	Panelの深度設定.
	//	Panelの深度とはレイヤー概念の順番ともいう.
	//	値が大きい方が優先的に描画される(表示される）.
	//---------------------------------------------------
	public static bool SetPanelDepth(long handle_id , int depth)
	{
		// Returns false when the handle, root or panel is missing.
		return GetLayer().SetPanelDepth(handle_id,depth);
	}

	//---------------------------------------------------
	//	パネルにオブジェクトをセット.
	//---------------------------------------------------
	public static bool SetGameObjectToPanel( long handle_id, GameObject obj)
	{
		return GetLayer().SetGameObjectToPanel(handle_id,obj);
	}

	//---------------------------------------------------
	//	Panelの座標設定.
	//	UIアンカーを動かすより重い.
	//	かといって大した重さではないのが....
	//---------------------------------------------------
	public static bool SetPanelPosition( long handle_id, Vector3 position )
	{
		return GetLayer().SetPanelPosition(handle_id,position);
	}

	//---------------------------------------------------
	//	1 カメラが動いてもその場に留まる
	//	2 フォルダ状態は当たり判定なくなっている
	//	flag=trueで固定する
	//---------------------------------------------------
	public static bool SetPanelStaticFlag( long handle_id, bool flag )
	{
		return GetLayer().SetPanelStaticFlag( handle_id, flag );
	}

	//---------------------------------------------------
	//	アクティブフラグ設定.
	//  指定したUIカメラのアクティブフラグを設定.
	//	再帰的に使ってないとか言わないように.
	//---------------------------------------------------
	public static bool SetUICameraActive( long handle_id, bool active )
	{
		return GetLayer().SetUICameraActive( handle_id, active );
	}

	//---------------------------------------------------
	//	指定したハンドル以外をアクティブ化/非アクティブ化する.
	//
	//	指定のハンドル以外に対して、アクティブ化/非アクティブ化する.
	//	処理対象になったカメラのハンドルを返す.
	//---------------------------------------------------
	public static long[] SetOtherUICameraActive( long handle_id, bool active )
	{
		// Changes the camera of every other registered handle and returns all their ids, whether
		// or not each change succeeded; a handle sharing handle_id's camera changes that camera
		// too.
		return GetLayer().SetOtherUICameraActive( handle_id, active );
	}
	//---------------------------------------------------
	//	マルチタッチフラグ設定.
	//	指定したUIカメラにマルチタッチ許可/不許可を設定.
	//	(スマートフォン/タブレットでしか有効でない.)
	//---------------------------------------------------
	public static bool SetUICameraMultiTouch( long handle_id, bool active )
	{
		// Set per camera, so it affects all handles sharing the root and camera name.
		return GetLayer().SetUICameraMultiTouch( handle_id, active );
	}
	#endregion
}
