/*
 * aeAnimationSpriteクラス
 * AnimationSpriteを再生するためのクラス
 */

using UnityEngine;
using aeAnimationSprite;
using aeUnityEngine;

namespace aeAnimationSprite{
	/// <summary>
	/// Wraps one animated UI object. Create fetches or loads the object and starts playback.
	/// Execution is then called once per frame and returns true when the instance has finished,
	/// which happens when the life timer runs out or a fade-out completes. Release hands the object
	/// back to the cache. The previous, next and task ids are only stored here for the caller.
	/// </summary>
	public class aeAnimationSprite : aeBase{

		/// <summary>
		/// Bit indices into m_flag; each value is cast to int when a flag is switched on, off or
		/// tested.
		/// </summary>
		private	enum	eFlag{
			Active,		//	アクティブか
			LifeTimer,	//	ライフタイマーを有効にする
			Pause,		//	ポーズ中
			FadeIn,		//	フェードイン
			FadeOut,	//	フェードアウト
		};

		/// <summary>
		/// Signature of the end-of-play callback passed to Create and invoked from Execution just
		/// before it returns true.
		/// </summary>
		public delegate void	CallBack();

		/// <summary>
		/// Progress of one fade. Timer counts up from zero by scaled delta time until it reaches
		/// Time, and alpha is interpolated from AlphaStart to AlphaEnd by Timer/Time.
		/// </summary>
		private struct	Fade{
			public float Time;
			public float Timer;
			public float AlphaStart;
			public float AlphaEnd;
		}

		//	メンバ変数
		private	GameObject								m_game_object;
		private	Animation[]								m_animation_list;
		private	aeAnimationSpriteComponent[]			m_animation_sprite_list;
		/// <summary>
		/// Parallel to m_animation_list: slot i holds the state started on component i, or null if
		/// that component was null or enumerated no state.
		/// </summary>
		private	AnimationState[]						m_animation_state_list;
		private	Transform								m_target_model;
		private	aeAnimationSpriteData					m_data;
		private aeAnimationSprite.CallBack				m_on_play_end;
		private	float									m_life;
		private	float[]									m_animation_speeds;
		private	long									m_handle_id;
		/// <summary>
		/// Set through SetPreviousID, SetNextID and SetTaskID; this class only stores and returns
		/// these ids, and -1 means none has been set.
		/// </summary>
		private	int										m_previous_id = -1;
		private	int										m_my_id = -1;
		private	int										m_next_id = -1;
		/// <summary>
		/// Copied from data in Create. GetPriority reads m_data first, so this value is returned
		/// only while m_data is null.
		/// </summary>
		private	int										m_priority = -1;
		/// <summary>
		/// Release sets this to null, and Create builds a new one.
		/// </summary>
		private	aeFlag									m_flag = new aeFlag();
		private	UIWidget[]								m_widgets;		//	コンポーネントはスプライトのみで構成されている想定で
		private	Fade									m_fade_in;
		private	Fade									m_fade_out;
		/// <summary>
		/// Set only by SetTargetModel, and only when the named camera object is found; Execution
		/// projects through it each frame.
		/// </summary>
		private	Camera									m_camera;
		private	Transform								m_transform;

		public	aeAnimationSprite()
		{

		}

		/// <summary>
		/// Returns false only when the object can be neither taken from the cache nor loaded. On
		/// success it places the object, starts playback and arms the life timer. The component
		/// arrays are fetched only when null, so reusing an instance depends on Release having
		/// cleared them.
		/// </summary>
		public	bool	Create(long handle_id, aeAnimationSpriteData data, long layer_handle_id, Vector3 offset, Vector3 scale, Vector3 angle, CallBack release_call_back)
		{
			//	ゲームオブジェクトの取得(キャッシュに存在するかを確認してあれば取得。なければPrefabよりロード)
			m_game_object	= aeGameObjectCache.GetGameObject( aeGameObjectCache.eTag.UIAnimation, data.GetPath() );
			// A cached object was deactivated by Release, so it is switched on again here; a
			// freshly loaded object is used as loaded.
			if( m_game_object == null ){
				//	リソースロード
				m_game_object	= aeResource.Load< GameObject >( data.GetCacheType(), data.GetPath(), true );
			}else{
				aeGameObject.SetActive( m_game_object, true );
			}
			//	ロードに失敗していたら処理を抜ける
			if( m_game_object == null ){ return false; }

			//	コンポーネントの取得
			m_transform		= m_game_object.transform;


			//	ハンドルのセット
			m_handle_id	= handle_id;

			//	アクティブ状態にする
			if (m_flag == null)
			{
				// Needed when this instance is reused after Release, which nulls m_flag.
				m_flag = new aeFlag();
			}
			m_flag.On( (int)eFlag.Active );

			//	シーン遷移後も自動削除しないフラグが立っている場合は設定
			if( !data.IsAutoDelete() ){
				aeGameObject.DontDeleteOnLoad( m_game_object );
			}

			//	セッティングデータのセット
			m_data	= data;

			//	アニメ終了時のコールバックのセット
			m_on_play_end	= release_call_back;

			//	優先度の設定値を取得
			m_priority		= data.GetPriority();

			//	各アニメーションコンポーネントを取得
			if( m_animation_list == null )
			{
				m_animation_list	= aeGameObject.GetComponents< Animation >( m_game_object );
			}
			if( m_animation_sprite_list == null )
			{
				m_animation_sprite_list	= aeGameObject.GetComponents< aeAnimationSpriteComponent >( m_game_object );
			}
			//	各アニメーションスプライトにスピードレートを加味したプレイスピードをセット
			foreach( aeAnimationSpriteComponent component in m_animation_sprite_list ){
				// Each sprite component gets the same combined speed that the Animation states and
				// the timers use.
				component.SetPlaySpeed( GetPlaySpeed() );
			}
			//	UIWidgetを取得
			if (m_widgets == null) {
				m_widgets = aeGameObject.GetComponents<UIWidget>(m_game_object);
			}

			//	レイヤーのセット
			aeLayerManager.SetGameObjectToPanel( layer_handle_id,  m_game_object );

			//	ポジションをセット
			m_transform.localPosition	= m_data.GetPosition() + offset;

			//	スケールをセット
			Vector3 data_scale			= m_data.GetScale();
			// Component-wise product, e.g. data scale (2,2,1) with scale (0.5,1,1) gives (1,2,1).
			m_transform.localScale		= new Vector3( data_scale.x * scale.x, data_scale.y * scale.y, data_scale.z * scale.z );

			//	角度をセット
			m_transform.eulerAngles		= m_data.GetAngle() + angle;


			//	アニメーションの再生を開始
			AnimationStart();

			//	ライフ時間の加算フラグをOn
			m_life						= data.GetLife();
			// A life of exactly 0 means run until the longest animation ends. That end time is
			// measured after AnimationStart has filled the state list, e.g. lengths 1.5 and 2.0
			// give 2.0. At speed 2 that takes about one second of real time, because Execution
			// subtracts delta times speed. A negative life leaves the timer off, so only a
			// fade-out makes Execution return true.
			if( m_life == 0.0f ){
				m_life = GetAnimationPlayEndTime();
				m_flag.On( (int)eFlag.LifeTimer );
			}else if( m_life > 0.0f ){
				m_flag.On( (int)eFlag.LifeTimer );
			}

			return true;
		}

		/// <summary>
		/// Returns true, after the end callback has run, when the instance is finished, and false
		/// while it should keep running; a null object also returns true. Life expiry is checked
		/// before the fades, so it wins when both end in the same frame.
		/// </summary>
		public bool Execution()
		{
			//	ゲームオブジェクトのチェック
			if (m_game_object == null) { return true; }

			//	速度レートの取得
			float speed = GetPlaySpeed();

			//	寿命による終了チェック
			if ( m_flag.IsOn( (int)eFlag.LifeTimer ) && !m_flag.IsOn( (int)eFlag.Pause ) )
			{
				//	タイマー更新
				m_life -= aeTime.GetDeltaTime() * speed;

				//	終了チェック
				if (m_life <= 0.0f) {
					//	終了時のコールバック呼び出し
					if (m_on_play_end != null) {
						m_on_play_end();
					}
					return true;
				}
			}

			//	フェードアウト
			if (m_flag.IsOn((int)eFlag.FadeOut) && !m_flag.IsOn((int)eFlag.Pause))
			{
				//	タイマー更新
				m_fade_out.Timer += aeTime.GetDeltaTime() * speed;
				// Lerp clamps the progress to 0..1, and a Time of 0 or less jumps straight to
				// AlphaEnd. E.g. Time 2, Timer 0.5, alpha 1 to 0 gives 0.75.
				SetAlpha( Mathf.Lerp( m_fade_out.AlphaStart, m_fade_out.AlphaEnd, (( m_fade_out.Time > 0.0f )? m_fade_out.Timer / m_fade_out.Time : 1.0f ) ) );

				//	終了チェック
				if( m_fade_out.Timer >= m_fade_out.Time ){
					// Completing a fade-out finishes the instance the same way life expiry does.
					m_flag.Off( (int)eFlag.FadeOut );
					//	終了時のコールバック呼び出し
					if (m_on_play_end != null) {
						m_on_play_end();
					}
					return true;
				}
			}

			//	フェードイン
			if (m_flag.IsOn((int)eFlag.FadeIn) && !m_flag.IsOn((int)eFlag.Pause))
			{
				// Unlike fade-out, a finished fade-in only clears its flag and never ends the
				// instance.
				m_fade_in.Timer += aeTime.GetDeltaTime() * speed;
				SetAlpha( Mathf.Lerp( m_fade_in.AlphaStart, m_fade_in.AlphaEnd, (( m_fade_in.Time > 0.0f )? m_fade_in.Timer / m_fade_in.Time : 1.0f ) ) );

				if( m_fade_in.Timer >= m_fade_in.Time ){
					m_flag.Off( (int)eFlag.FadeIn );
				}
			}

			//	アニメーションスプライトがモデルにアタッチされている場合は座標更新
			if( m_target_model != null ){
				// Follows the target model by converting its world position to a screen-based
				// local position every frame.
				m_transform.localPosition = aeScreenHelper.GetPositionToScreen( m_camera, m_target_model.position );
			}

			return false;
		}

		//	アニメーションスタート
		public	void 					AnimationStart()
		{
			//	アニメーション
			m_animation_state_list	= new AnimationState[ m_animation_list.Length ];

			//	アニメーションの速さを取得
			float speed = GetPlaySpeed();

			//	アニメーションを再生
			for( int anmIndex = 0; anmIndex < m_animation_list.Length; anmIndex++ )
			{
				//	各Animationコンポーネントが保持するAnimationClipをキューに積む
				if( m_animation_list[ anmIndex ] != null )
				{
					// Only the first state enumerated on each component is played; the break stops
					// there, so each slot holds at most one state.
					foreach( AnimationState state in m_animation_list[ anmIndex ] )
					{
						//	Animationコンポーネントが保持するAnimationClipをキューに積む
						m_animation_state_list[ anmIndex ]	= m_animation_list[ anmIndex ].PlayQueued( state.clip.name, QueueMode.PlayNow );
						//	速度レートの取得
						m_animation_state_list[ anmIndex ].speed	= speed;

						//	複数存在しても一つのコンポーネントには一つだけの予定
						break;
					}
				}
			}

			//	アニメーションのプレイヤーを更新状態にする
			foreach( aeAnimationSpriteComponent AnimSpriteComp in m_animation_sprite_list )
			{
				// Sprite components update again only after this, which matches Resume.
				AnimSpriteComp.SetUpdateFlag( true );
			}
		}

		//	アニメーションの再開
		public	void	Resume()
		{
			// Does nothing unless a successful Pause set the flag; only disabled states are
			// re-enabled.
			if( m_flag.IsOn( (int)eFlag.Pause ) )
			{
				foreach( AnimationState state in m_animation_state_list )
				{
					if( state != null && !state.enabled )
					{
						state.enabled	= true;
					}
				}

				foreach( aeAnimationSpriteComponent component in m_animation_sprite_list )
				{
					component.SetUpdateFlag( true );
				}

				m_flag.Off( (int)eFlag.Pause );
			}
		}

		//	アニメーションのポーズ
		public	bool	Pause()
		{
			// Pauses only when the task manager's current pause level is at least this data's
			// pause level. The return value tells whether the pause happened.
			if( aeObjectTaskManager.GetInstance().GetPause() >= m_data.GetPauseLevel() )
			{
				foreach( AnimationState state in m_animation_state_list )
				{
					if( state != null )
					{
						state.enabled	= false;
					}
				}
			
				foreach( aeAnimationSpriteComponent component in m_animation_sprite_list )
				{
					component.SetUpdateFlag( false );
				}

				// While this flag is on, Execution freezes the life timer and both fades.
				m_flag.On( (int)eFlag.Pause );

				return true;
			}

			return false;
		}

		//	アニメーションの再生速度を取得
		private	float	GetPlaySpeed(){
			// Global rate for the data's speed-rate category times the data's own play speed, e.g.
			// rate 0.5 and play speed 2 give 1.
			return aeSpeedRate.GetRate( m_data.GetSpeedRate() ) * m_data.GetPlaySpeed();
		}

		//	アニメーションスプライトのターゲティング位置を指定モデルの前に設定
		public void SetTargetModel(GameObject target_model)
		{
			if (target_model != null && target_model.transform != null)
			{
				m_target_model = target_model.transform;

				//	カメラ名からオブジェクトを取得できたら、カメラも取得
				GameObject obj	= aeGameObject.GetObject( m_data.GetCameraName() );

				// m_target_model is kept even when the camera lookup fails, in which case m_camera
				// keeps its previous value.
				if( obj != null && obj.camera != null ){
					m_camera = obj.camera;
				}
			}
		}
		//	ゲームオブジェクト取得
		public GameObject GetGameObject()
		{
			return m_game_object;
		}

		//	開放
		public	void	Release()
		{
			//	ゲームオブジェクトの解放
			if( m_game_object != null ){
				aeGameObject.SetActive( m_game_object, false );
				// Registered under the same tag and path that Create looks up, so a later Create
				// with this data path reuses the object.
				aeGameObjectCache.Regist( aeGameObjectCache.eTag.UIAnimation, m_data.GetPath(), m_game_object );
				m_game_object	= null;
			}

			//	Flagの削除
			if (m_flag != null)
			{
				m_flag.Clear();
				// IsActive returns false from here on, because m_flag is null.
				m_flag = null;
			}

			//	メンバ変数の初期化
			m_handle_id = -1;
			m_life = 0.0f;
			m_data	= null;
			m_priority	= -1;

			//	アニメーションの解放
			if( m_animation_list != null )
			{
				m_animation_list	= null;
			}
			//	アニメーションステートの解放
			if( m_animation_state_list != null )
			{
				m_animation_state_list	= null;
			}
			//	アニメーションスプライトとウィジェットの解放
			m_animation_sprite_list	= null;
			m_widgets	= null;
			//	終了時のコールバック解放
			m_on_play_end = null;
		}

		//	優先度の取得
		public int GetPriority(){
			if( m_data != null ){
				return m_data.GetPriority();
			}
			return m_priority;
		}

		//	アクティブか？
		public bool IsActive()
		{
			return ( m_flag != null )? m_flag.IsOn( (int)eFlag.Active ): false;
		}

		//	アニメーションスプライト管理の指定ハンドルIDを取得
		public long GetHandleID()
		{
			return m_handle_id;
		}

		//	自動で破棄されるかどうか
		public bool IsAutoDelete(){
			return ( m_data != null )? m_data.IsAutoDelete(): false;
		}

		//	カラーの設定
		public void SetColor( Color color ){
			// Every widget fetched in Create gets the same colour, including alpha.
			foreach( UISprite sprite in m_widgets ){
				sprite.color = color;
			}
		}

		//	アルファ値の設定
		public void SetAlpha( float alpha ){

			//	不正チェック
			if( alpha < 0.0f ){
				// Clamped to 0..1. Only the alpha channel is replaced, so each sprite keeps the
				// RGB set earlier.
				alpha = 0.0f;
			}else if( alpha > 1.0f ){
				alpha = 1.0f;
			}

			foreach( UISprite sprite in m_widgets ){
				Color color	= sprite.color;
				color.a = alpha;
				sprite.color = color;
			}
		}

		//	フェードイン
		public void FadeIn( float time, float start_alpha, float end_alpha )
		{
			if( start_alpha < 0.0f ){
				start_alpha	= 0.0f;
			}else if( start_alpha > 1.0f ){
				start_alpha	= 1.0f;
			}

			if( end_alpha < 0.0f ){
				end_alpha	= 0.0f;
			}else if( end_alpha > 1.0f ){
				end_alpha	= 1.0f;
			}

			// Keeps a fade-in from lowering alpha: e.g. (0.8, 0.3) becomes (0.3, 0.3), a flat
			// fade.
			if( start_alpha > end_alpha ){
				start_alpha	= end_alpha;
			}

			//	フラグをON
			m_flag.On( (int)eFlag.FadeIn );

			//	フェード情報をセット
			m_fade_in.Time			= time;
			// Restarting resets progress, so a call during a fade starts it over from AlphaStart.
			m_fade_in.Timer			= 0.0f;
			m_fade_in.AlphaStart	= start_alpha;
			m_fade_in.AlphaEnd		= end_alpha;
		}
		//	フェードアウト
		public void	FadeOut( float time, float start_alpha, float end_alpha )
		{
			if( start_alpha < 0.0f ){
				start_alpha	= 0.0f;
			}else if( start_alpha > 1.0f ){
				start_alpha	= 1.0f;
			}

			if( end_alpha < 0.0f ){
				end_alpha	= 0.0f;
			}else if( end_alpha > 1.0f ){
				end_alpha	= 1.0f;
			}

			// Keeps a fade-out from raising alpha: e.g. (0.2, 0.9) becomes (0.2, 0.2).
			if( end_alpha > start_alpha ){
				end_alpha	= start_alpha;
			}

			//	フラグをON
			m_flag.On( (int)eFlag.FadeOut );

			//	フェード情報をセット
			m_fade_out.Time			= time;
			m_fade_out.Timer		= 0.0f;
			m_fade_out.AlphaStart	= start_alpha;
			m_fade_out.AlphaEnd		= end_alpha;
		}

		//	アニメーションの再生終了時間を取得
		protected float GetAnimationPlayEndTime()
		{
			//	レガシーコンポーネント(旧Animation)について
			float legacy_clip_time	= 0.0f;
			// Relies on AnimationStart having filled m_animation_state_list. The result is the
			// longest Animation state length or sprite end time, and it is 0 when there are none.
			foreach (AnimationState state in m_animation_state_list)
			{
				if( state != null && legacy_clip_time < state.length )
				{
					legacy_clip_time	= state.length;
				}
			}

			//	マテリアルアニメーション(テクスチャアニメーション)について
			float material_anim_time	= 0;
			foreach (aeAnimationSpriteComponent component in m_animation_sprite_list)
			{
				if( component != null )
				{
					float time = component.GetPlayEndTime();
					if( material_anim_time < time )
					{
						material_anim_time	= time;
					}
				}
			}

			//	双方比較して大きい方を採用
			return (material_anim_time > legacy_clip_time)? material_anim_time: legacy_clip_time;
		}

		//	指定次優先度のIDを取得
		public	int GetNextID(){
			return m_next_id;
		}

		//	指定次優先度のIDをセット
		public	void SetNextID( int next_id ){
			m_next_id	= next_id;
		}

		//	指定前優先度のIDを取得
		public	int GetPreviousID(){
			return m_previous_id;
		}

		//	指定前優先度のIDをセット
		public	void SetPreviousID( int m_previous ){
			m_previous_id	= m_previous;
		}

		//	タスクのIDを取得
		public	int GetTaskID(){
			return m_my_id;
		}

		//	タスクのIDをセット
		public	void SetTaskID( int my_id ){
			m_my_id	= my_id;
		}

		//	優先度をセット
		public void SetPriority( int priority ){
			m_priority	= priority;
		}
	}
}
