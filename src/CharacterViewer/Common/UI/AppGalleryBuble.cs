/*
 * Throws bubble objects from a tapped screen point into the 3D scene and reports hits or expiry.
 * Throw takes a pooled inactive object, or copies the prefab and adds a collider and rigidbody. It
 * places the bubble at a configured depth under the tap, aims it by the tap's angle within the
 * camera's field of view, pushes it, and hands it callbacks through
 * AppGalleryBubleComponent.Create. When the component reports a hit or travel past EXIT_DISTANCE,
 * the object goes back to the pool and the component is destroyed. The ShootActive flag, counted
 * down in Execution, spaces out throws; SetCamera must be called before Throw.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バブル
/// </summary>
public class AppGalleryBuble : aeObjectTask 
{
	/// <summary>
	/// 投擲バブルプレハブパス
	/// </summary>
	private const string THROW_BUBLE_PREFAB_PATH = "2D/Effect/Prefab/old/EF_Buble";
	
	/// <summary>
	/// バブルデータ
	/// </summary>
	private const string BUBLE_SETTING = "Data/Buble/Setting/SingleShoot";	
	
	/// <summary>
	/// バブル消滅距離
	/// </summary>
	private const float EXIT_DISTANCE = 60;
	
	/// <summary>
	/// 次に投げられるまでの間隔
	/// </summary>
	private float m_shoot_interval;
	
	/// <summary>
	/// 次に投げられるまでの間隔のタイマー
	/// </summary>
	private float m_shoot_interval_timer;
	
	/// <summary>
	/// フラグ
	/// </summary>
	private aeFlag m_flag;
	
	/// <summary>
	/// カメラ
	/// </summary>
	private Camera m_camera;

	/// <summary>
	/// 投げるバブルのプレハブ
	/// </summary>
	private GameObject m_throw_buble_prefab;
	
	/// <summary>
	/// バブルのインスタンスキャッシュ
	/// </summary>
	private List<GameObject> m_buble_instance_chache;
	
	/// <summary>
	/// 飛んでいるバブル
	/// </summary>
	private List<AppGalleryBubleComponent> m_flying_buble;
	
	/// <summary>
	/// バブルデータ
	/// </summary>
	private AppBubleData m_setting;
	
	/// <summary>
	/// 当たった時のデリゲート
	/// </summary>
	private OnHitDelegate m_on_hit;
	
	/// <summary>
	/// 呼出し後の時のデリゲート
	/// </summary>
	private OnExitDelegate m_on_exit;

	/// <summary>
	/// 投げる方向の基本情報
	/// </summary>
	protected Vector3 FRONT_VECTOR = new Vector3( 0.0f, 0.0f, 10.0f);

	/// <summary>
	/// フラグ情報
	/// </summary>
	private enum eFlag
	{
		/// <summary>
		/// While this flag is on, throwing is still cooling down; IsShootEnable returns its
		/// inverse.
		/// </summary>
		ShootActive,	// 投擲可能かどうか
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AppGalleryBuble() 
	{
		aeObjectTaskManager.GetInstance().RegistTask(this, 100);
		Initialize();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize() 
	{
		base.Initialize();
		m_flag = new aeFlag();
		m_buble_instance_chache = new List<GameObject>();
		m_flying_buble = new List<AppGalleryBubleComponent>();
		m_throw_buble_prefab 	= aeResource.Load<GameObject>( THROW_BUBLE_PREFAB_PATH);
		m_setting 				= aeResource.Load<AppBubleData>( BUBLE_SETTING);
	}

	/// <summary>
	/// 実行
	/// </summary>
	public override void Execution()
	{
		base.Execution();	

		// Bubbleが投げれないタイミングなら、タイマーを減らす
		if( m_flag.IsOn( (int)eFlag.ShootActive))
		{
			// The timer counts down by frame delta, and the flag is cleared once it reaches zero
			// or below.
			m_shoot_interval_timer -= aeUnityEngine.aeTime.GetDeltaTime();
			
			// 次に投げれるようになったらフラグを下ろす
			if( m_shoot_interval_timer <= 0)
			{
				m_flag.Off( (int)eFlag.ShootActive);
			}
		}
	}

	/// <summary>
	/// カメラ情報の取得を行う
	/// </summary>
	/// <returns>カメラ情報</returns>
	public Camera GetCamera() {
		return m_camera;
	}

	/// <summary>
	/// カメラ情報の登録を行う
	/// </summary>
	/// <param name="camera">カメラ情報</param>
	public void SetCamera( Camera camera) {
		m_camera = camera;
	}
	
	/// <summary>
	/// 当たった時のデリゲートの登録
	/// </summary>
	/// <param name="on_hit">処理内容</param>
	public void SetOnHit(OnHitDelegate on_hit)
	{
		m_on_hit = on_hit;
	}
	
	/// <summary>
	/// 呼出し後の時のデリゲートの登録
	/// </summary>
	/// <param name="on_exit">処理内容</param>
	public void SetOnExit(OnExitDelegate on_exit)
	{
		m_on_exit = on_exit;
	}
	
	/// <summary>
	/// バブルが投げれるまでの間隔を取得
	/// </summary>
	/// <returns>バブルが投げれるまでの間隔</returns>
	public float GetShootInterval() {
		return m_shoot_interval;
	}
	
	/// <summary>
	/// バブルが投げれるまでの間隔を設定
	/// </summary>
	/// <param name="shoot_interval">バブルが投げれるまでの間隔</param>
	public void SetShootInterval( float shoot_interval) {
		m_shoot_interval = shoot_interval;
	}
	
	/// <summary>
	/// バブルを投げれるかどうかを取得
	/// </summary>
	/// <returns>バブルを投げれるかどうか</returns>
	public bool IsShootEnable() {
		return !m_flag.IsOn( (int)eFlag.ShootActive);
	}

	/// <summary>
	/// バブルの投擲を行う
	/// </summary>
	/// <param name="tap_pos">タップした位置</param>
	public void Throw( Vector2 tap_pos) {
		// Throw starts the cooldown whatever the flag's state; checking IsShootEnable is up to the
		// caller.
		m_flag.On( (int)eFlag.ShootActive);
		m_shoot_interval_timer = m_shoot_interval;

		// インスタンスを取得
		GameObject buble_instance = null;
		AppGalleryBubleComponent buble = null;
		// Pooled objects still carry their collider and rigidbody, because AddCache destroys only
		// the component and keeps the GameObject.
		if( m_buble_instance_chache.Count > 0) {
			buble_instance = m_buble_instance_chache[ 0];
			m_buble_instance_chache.RemoveAt( 0);
		} else {
			buble_instance = aeGameObject.Copy<GameObject>( m_throw_buble_prefab);	
			buble_instance.AddComponent<CapsuleCollider>();

			Rigidbody rigid_body = buble_instance.GetComponent<Rigidbody>();
			// A rigidbody is set up only when the prefab lacks one; gravity is off so the bubble
			// flies straight along the force.
			if( rigid_body == null) {
				rigid_body = buble_instance.AddComponent<Rigidbody>();
				rigid_body.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
				rigid_body.useGravity = false;
			}
			rigid_body.velocity = Vector3.zero;
		}
		buble_instance.SetActive( true);
		// A new component is added on every throw, because the previous one was destroyed when the
		// object was pooled.
		buble = buble_instance.AddComponent<AppGalleryBubleComponent>();

		// バブルの発生位置を取得、移動
		var position = new Vector3( tap_pos.x, tap_pos.y, m_setting.m_Param.m_FirstPositionDistance);
		position = m_camera.ScreenToWorldPoint(position);
		buble_instance.transform.position = position;

		// 画面位置を視野角上の位置に度の単位で変換する計算
		Vector2 p = GetFieldOfViewParse( tap_pos);

		// 視野角で変換した値を使ったクオータニオンを生成
		Quaternion view_vector = Quaternion.Euler( -p.y, p.x, 0);

		// 生成
		Vector3 throw_vector = ( view_vector * FRONT_VECTOR) * m_setting.m_Param.m_ThrowPower;

		// 変換した値をカメラの回転情報で回して進みたい方向を指定
		throw_vector = ( m_camera.transform.rotation * throw_vector);

		// バブルを進みたい方向に向ける
		buble_instance.transform.rotation = Quaternion.LookRotation( throw_vector.normalized, Vector3.up);
		// A tap at the screen centre gives angles (0, 0), so the force is the camera's forward
		// direction times 10 times the throw power.
		buble_instance.rigidbody.AddForce( throw_vector);
		// The start position is recorded inside Create, so the exit distance is measured from the
		// spawn point. The camera position passed here is the one later reported on a hit.
		buble.Create( OnHit, OnExit, EXIT_DISTANCE, this.m_camera.transform.position);
		m_flying_buble.Add( buble);
	}

	/// <summary>
	/// 視野角解析処理
	/// </summary>
	/// <returns>解析後の位置情報</returns>
	/// <param name="_screenpos">現在のスクリーン情報</param>
	public Vector2 GetFieldOfViewParse( Vector2 _screenpos)
	{
		// Converts a screen position to degrees off the view centre with a linear scale. For a 60
		// degree FOV on 1920x1080 with viewport width 1, a tap at x=1440 gives 60*1.78/2*(480/960)
		// ≈ 26.7; y=810 gives 60*2*270/1080/2 = 15. Both are then divided by the viewport rect's
		// size.
		Rect viewport = aeViewPort.GetViewPortRect();
		
		// 画面の横角度を求める
		float width_angle = ( ( this.m_camera.fieldOfView) * ( aeViewPort.GetScreenWidth() / aeViewPort.GetScreenHeight()) / 2);
		width_angle = width_angle * ( _screenpos.x - Screen.width / 2) / ( Screen.width / 2.0f);
		width_angle = width_angle / viewport.width;
		
		// 画面の縦角度を求める
		float height_angle = ( this.m_camera.fieldOfView * 2);
		height_angle = height_angle * ( _screenpos.y - Screen.height / 2) / Screen.height / 2;
		height_angle = height_angle / viewport.height;
		
		return new Vector2( width_angle, height_angle);
	}

	/// <summary>
	/// 当たった時の処理
	/// </summary>
	/// <param name="buble">当たったバブルの情報</param>
	/// <param name="camera_pos">判定したカメラの位置情報</param>
	private void OnHit( AppGalleryBubleComponent buble, Vector3 camera_pos) {
		// The hit callback receives the camera position saved at throw time, not the current one.
		if( m_on_hit != null) { 
			m_on_hit( camera_pos, buble.GetTransform().position);
		}
		AddCache( buble);
	}

	/// <summary>
	/// オブジェクト除外を行った時の処理
	/// </summary>
	/// <param name="buble">弾かれたバブルの情報</param>
	private void OnExit( AppGalleryBubleComponent buble) {
		if( m_on_exit != null) {
			m_on_exit();
		}
		AddCache( buble);
	}
	
	/// <summary>
	/// バブルインスタンスのキャッシュ登録処理
	/// </summary>
	/// <param name="buble">登録先バブルのインスタンス</param>
	private void AddCache( AppGalleryBubleComponent buble) {
		// The null check skips pooling after Release has cleared the list.
		if( buble != null && m_buble_instance_chache != null) {
			m_flying_buble.Remove( buble);
			m_buble_instance_chache.Add( buble.gameObject);
			buble.gameObject.SetActive( false);
			buble.rigidbody.velocity = Vector3.zero;
			// Only the component is destroyed; the inactive GameObject stays in the pool for Throw
			// to reuse.
			GameObject.Destroy( buble);
		}
	}

	/// <summary>
	/// リソース解放
	/// </summary>
	public override void Release()
	{
		base.Release();

		if( this.m_flying_buble.Count != 0){
			for( int i = 0 ; i < this.m_flying_buble.Count ; ++ i){
				if( this.m_flying_buble[ i] != null && this.m_flying_buble[ i].gameObject != null){
					// Bubbles still in flight are deleted; the list itself is dropped only when it
					// held any.
					aeGameObject.Delete( this.m_flying_buble[ i].gameObject);
				}
			}
			this.m_flying_buble = null;
		}

		this.m_flag					= null;
		this.m_camera				= null;
		this.m_throw_buble_prefab	= null;
		this.m_buble_instance_chache= null;
		this.m_setting				= null;
		this.m_on_hit				= null;
		this.m_on_exit				= null;
	}

	/// <summary>
	/// 消滅時のデリゲート
	/// </summary>
	public delegate void OnExitDelegate();

	/// <summary>
	/// 当たった時のデリゲート
	/// </summary>
	/// <param name="camera_position">判定したカメラの位置情報</param>
	/// <param name="hit_position">当たった位置情報</param>
	public delegate void OnHitDelegate( Vector3 camera_position, Vector3 hit_position);
}
