/*
 * Wraps an instantiated UI hierarchy and sorts its objects into lists. These are event-button
 * objects, aeUIComponent holders, colliders and animations. Execution passes the event objects to
 * aeUIEventManager when not paused. Pause and Resume switch the colliders, components and
 * animations together, while remembering which colliders and animations were enabled. Lookup
 * helpers search the component list by object name and exact type. Delete destroys the hierarchy
 * and clears the object, component and event lists and the Active flag.
 */
using UnityEngine;
using System;

public class aeUIObject : aeBase{
	//内包オブジェクト
	protected GameObject m_game_object;
	//GUI系のコンポーネント
	private aeUIComponent[] m_component_list;
	//イベントを実行するオブジェクト
	private GameObject[] m_event_object_list;
	//当たり判定を実行するオブジェクト
	private Collider[] m_collider_list;
	//ポーズ状態での当たり判定
	private Collider[] m_pause_collider_list;
	//アニメーション
	private Animation[] m_animation_list;
	//ポーズ状態でのアニメーション
	private Animation[] m_pause_animation_list;
	//1つ前のID
	private int m_previous_id;
	//1つ次のID
	private int m_next_id;
	//ポーズレベル
	private int m_pause_level;

	//フラグ
	private aeFlag m_flag = new aeFlag();
	/// <summary>
	/// These are the bit indices passed to aeFlag.
	/// </summary>
	private enum eFlag{
		Active    	= 0,
		Pause     	= 1,
		StartOrTail	= 2,
	}

	public aeUIObject(){
		m_flag.Off((int)eFlag.Active);
	}

	public void Create(){
		// Nothing in this class clears StartOrTail, so after this call IsActive stays false.
		m_flag.On((int)eFlag.StartOrTail);
	}
	public virtual void Create(GameObject prefab){
		//パーツ作成
		CreateFromInstanceObject( aeGameObject.Copy(prefab) );
	}
	
	public virtual void CreateFromInstanceObject(GameObject instance){
		//メンバ初期化
		m_game_object = instance;

		//呼び出されるオブジェクトリストの取得
		GameObject[] temp_obj_array = aeGameObject.GetAllObjects(m_game_object).ToArray();
		//イベントが呼び出されるオブジェクトの判別
		m_event_object_list = Array.FindAll(temp_obj_array, delegate(GameObject obj){
			// An object counts as an event object if it has either button component.
			return (aeGameObject.GetComponent<aeUIEventButtonComponent>(obj) != null) || (aeGameObject.GetComponent<AppUIAnimationButtonEventComponent>(obj) != null);
		});
		
		//コンポーネントが作用するオブジェクトリスト
		GameObject[] temp_component_list = Array.FindAll(temp_obj_array, delegate(GameObject obj){
			if(aeGameObject.GetComponent<aeUIComponent>(obj) == null) return false;
			return true;
		});
		//コンポーネント取得
		m_component_list = Array.ConvertAll(temp_component_list, obj => aeGameObject.GetComponent<aeUIComponent>(obj));
		
		//当たり判定が呼び出されるオブジェクト
		temp_component_list = Array.FindAll(temp_obj_array, delegate(GameObject obj){
			// Collider and animation lists come from the same flattened object list, using each
			// object's own component.
			if(obj.collider == null) return false;
			return true;
		});
		//コンポーネント取得
		m_collider_list = Array.ConvertAll(temp_component_list, obj => obj.collider);

		//アニメーションオブジェクトリスト
		temp_component_list = Array.FindAll(temp_obj_array, delegate(GameObject obj){
			if(obj.animation == null) return false;
			return true;
		});
		//コンポーネント取得
		m_animation_list = Array.ConvertAll(temp_component_list, obj => obj.animation);

		// The object becomes active only after every list is built.
		m_flag.On((int)eFlag.Active);
	}

	//当たり判定取得
	public Collider GetCollider(){
		if(m_game_object != null){
			return m_game_object.collider;
		}
		return null;
	}

	//アクティブ状態か
	public bool IsActive(){
		// Active requires both the Active flag on and StartOrTail off.
		return (m_flag.IsOn((int)eFlag.Active) && (!m_flag.IsOn((int)eFlag.StartOrTail))) ? true : false;
	}

	//アクティブ状態の設定
	public void SetActive(bool active){
		if(active){
			m_flag.On((int)eFlag.Active);
		}else{
			m_flag.Off((int)eFlag.Active);
		}
	}

	//処理実行
	public void Execution(){
		// While paused, no events are checked. Activity is not tested here.
		if(!m_flag.IsOn((int)eFlag.Pause)){
			//実行オブジェクト
			if(m_event_object_list != null){
				aeUIEventManager event_manager = aeUIEventManager.GetInstance ();
				event_manager.CheckEventAction(m_event_object_list);
			}
		}
	}

	//一時停止
	public void Pause(){
		// The object pauses only when its level is below the manager's. Example: level 0 against
		// pause 1 pauses, while level 2 against pause 1 returns.
		if( m_pause_level >= aeObjectTaskManager.GetInstance().GetPause() ) return;
		// A second pause would snapshot an all-disabled set and lose the real one, so it returns
		// early.
		if( m_flag.IsOn((int)eFlag.Pause) ) return;
		
		//当たり判定
		if( m_collider_list != null ) {
			//有効な当たり判定だけ残す
			m_pause_collider_list = Array.FindAll ( m_collider_list, delegate(Collider col){
				// Only colliders enabled now are recorded, so Resume re-enables just these.
				// Colliders already off stay off.
				return col.enabled;
			});
			if (m_pause_collider_list != null && m_pause_collider_list.Length > 0) {
				for	( int i = 0; i < m_pause_collider_list.Length; i++){
					//当たり判定を無効化
					m_pause_collider_list[i].enabled = false;
				}
			}
		}

		//コンポーネントにポーズ要請
		if(m_component_list != null){
			for	( int i = 0; i < m_component_list.Length; i++ ){
				m_component_list[i].SetPauseStatus(true);
			}
		}

		//アニメーション
		if( m_animation_list != null ) {
			//有効なアニメーション取得
			m_pause_animation_list = Array.FindAll ( m_animation_list, delegate(Animation anim){
				// Animations get the same treatment: only enabled ones are recorded and switched
				// off.
				return anim.enabled;
			});
			if (m_pause_animation_list != null && m_pause_animation_list.Length > 0) {
				for	( int i = 0; i < m_pause_animation_list.Length; i++){
					//アニメーションを無効化
					m_pause_animation_list[i].enabled = false;
				}
			}
		}
		
		//状態を停止中
		m_flag.On((int)eFlag.Pause);
	}
	
	//再開
	public void Resume(){
		if(m_flag.IsOn((int)eFlag.Pause)){
			// The flag is cleared first. Then each recorded collider and animation is turned back
			// on, and components get SetPauseStatus(false).
			m_flag.Off((int)eFlag.Pause);

			//当たり判定
			if(m_pause_collider_list != null && m_pause_collider_list.Length > 0){
				for( int i = 0; i < m_pause_collider_list.Length; i++ ){
					//当たり判定を有効化
					m_pause_collider_list[i].enabled = true;
				}
			}

			//コンポーネント
			if(m_component_list != null){
				//コンポーネントにポーズ解除要請
				for	( int i = 0; i < m_component_list.Length; i++ ){
					m_component_list[i].SetPauseStatus(false);
				}
			}
			
			//アニメーション
			if(m_pause_animation_list != null && m_pause_animation_list.Length > 0){
				for( int i = 0; i < m_pause_animation_list.Length; i++ ){
					//アニメーションを有効化
					m_pause_animation_list[i].enabled = true;
				}
			}
		}
	}

	public override void Dispose(){
		base.Dispose();
		// The base disposal runs before the hierarchy is deleted.
		Delete();
	}
	
	//削除
	public void Delete(){
		if(m_game_object != null){
			//オブジェクト削除
			aeGameObject.Delete(m_game_object);
			//初期化
			m_game_object = null;
		}
		m_game_object = null;
		m_component_list = null;
		m_event_object_list = null;
		// The collider and animation lists and the pause flag are left as they are.
		m_flag.Off((int)eFlag.Active);
	}

	//指定された名前のGUIオブジェクトを探す
	public GameObject[] GetUIGameObjects( string object_name )
	{
		// Array.FindAll throws on a null array, so these lookups need CreateFromInstanceObject to
		// have run and Delete not to have run since. Component.name is the owning GameObject's
		// name.
		aeUIComponent[] component_objects = Array.FindAll(m_component_list, delegate(aeUIComponent component_class){
			//型変換
			var component = component_class as Component;
			if( component == null ) return false;
			return (component.name == object_name);
		});
		//GameObject取得
		return Array.ConvertAll( component_objects, component_class => {
			var component = component_class as Component;
			return component.gameObject;
		});
	}
	//指定された型の内包物を探す
	public T[] GetUIComponents<T>() where T : Component
	{
		aeUIComponent[] component_objects = Array.FindAll(m_component_list, delegate(aeUIComponent component_class){
			//型変換
			var component = component_class as Component;
			if( component == null ) return false;
			// This checks for the exact runtime type, so subclasses of T are not returned.
			return (component.GetType() == typeof(T));
		});

		return Array.ConvertAll( component_objects, component_class => component_class as T );
	}
	
	//指定された型の内包物を探す
	public GameObject[] GetUIGameObjects<T>()
	{
		aeUIComponent[] component_objects = Array.FindAll(m_component_list, delegate(aeUIComponent component_class){
			//型変換
			var component = component_class as Component;
			if( component == null ) return false;
			return (component.GetType() == typeof(T));
		});
		//GameObject取得
		return Array.ConvertAll( component_objects, component_class => {
			var component = component_class as Component;
			return component.gameObject;
		});
	}
	//指定された型の内包物を探す
	public T[] GetUIComponents<T>( string object_name ) where T : Component
	{
		aeUIComponent[] component_objects = Array.FindAll(m_component_list, delegate(aeUIComponent component_class){
			//型変換
			var component = component_class as Component;
			if( component == null ) return false;
			// Both conditions must hold: exact type T and an object named object_name.
			return (component.GetType() == typeof(T)) && (component.name == object_name);
		});
		
		return Array.ConvertAll( component_objects, component_class => component_class as T );
	}

	//内包物を得る
	public GameObject GetGameObject()
	{
		return m_game_object;
	}

	//内包オブジェクトの設定
	public void SetGameObject( GameObject game_object)
	{
		// This replaces only the reference. The cached lists still describe the previous
		// hierarchy.
		m_game_object = game_object;
	}

	public int GetNextID()
	{
		return m_next_id;
	}
	public void SetNextID(int next_id)
	{
		m_next_id = next_id;
	}
	public int GetPreviousID()
	{
		return m_previous_id;
	}
	public void SetPreviousID(int m_previous)
	{
		m_previous_id = m_previous;
	}

	public int GetPauseLevel()
	{
		return m_pause_level;
	}
	/// <summary>
	/// The level is compared against aeObjectTaskManager's pause value in Pause.
	/// </summary>
	public void SetPauseLevel(int pause_level)
	{
		m_pause_level = pause_level;
	}
}
