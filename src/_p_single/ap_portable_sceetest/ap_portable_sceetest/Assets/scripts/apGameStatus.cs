/*
 * Drives the in-game status HUD: an HP gauge whose colour and character sprite follow the HP
 * ratio, a wave counter, a combo animation, and floating enemy damage numbers with critical
 * effects. The constructor finds the widgets through the root's item table, registers itself as a
 * task and pre-builds three damage and three critical objects. PlayDamageNumberEffect takes
 * objects from LIFO pools and queues them. Each Execution call advances the damage shake or heal
 * timer and then activates at most one queued object. That object's animation-end callback hides
 * it and returns it to its pool by name. The pause hooks freeze and later resume only the combo
 * animation states that were running.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AppGameStatus : aeObjectTask
{
	/// <summary>
	/// Sprite names for the character image: DAMAGE and SMILE are set by the damage and heal
	/// reactions, and the other three are chosen by HP level through IMAGE_OF_HP_VALUE.
	/// </summary>
	private const string DAMAGE = "ChaSD_Damage";
	private const string EMPTY = "ChaSD_Empty";
	private const string FULL = "ChaSD_Full";
	private const string HARF = "ChaSD_Harf";
	private const string SMILE = "ChaSD_Smile";
	/// <summary>
	/// Number of Execution calls that a damage shake or heal reaction lasts; DAMAGE_FRAME is also
	/// passed in the combo slot of SetNumber for critical hits.
	/// </summary>
	private const int DAMAGE_FRAME = 10;
	private const int HEAL_FRAME = 10;
	/// <summary>
	/// Base shake distance for the damage reaction, and also the divisor in the damage-number scale
	/// formula.
	/// </summary>
	private const float MOVE_LENGTH = 10.0f;
	
	private const string ENEMY_DAMAGE_PREFAB_PATH = "2D/UI/Prefab/UIP_game_EnemyDamage";
	private const string COMBO_PREFAB_PATH = "2D/UI/Prefab/UIP_ComboNum";
	private const string ENEMY_CRITICAL_PREFAB_PATH = "2D/UI/Prefab/UIP_game_critical";
	
	private const float MIN_DAMAGE_UI_SIZE = 0.5f;
	//ダメージとクリティカル演出再利用用
	private const string DAMAGE_OBJECT_NAME = "__AppDamageObject";
	private const string CRITICAL_OBJECT_NAME = "__AppCriticalObject";
	private const int CREATE_DAMAGE_AND_CRITICAL_ON_START = 3;
	
	
	
	private APP2DIndicativeComponent m_wave_num;//ウェーブ数
	private aeUISliderComponent m_hp_value;//HP
	private aeUIObject m_ui_object;//ベースのオブジェクト
	private UISprite m_character_sprite;
	private Transform m_gauge_trans;
	private Transform m_character_image_trans;
	private Vector3 m_gauge_position;//HPゲージの初期位置
	private Vector3 m_character_image_position;//キャラの初期位置
	
	private eStatus m_status;
	/// <summary>
	/// Remaining Execution calls of the current reaction; Execution counts it down to 0 and then
	/// returns m_status to None.
	/// </summary>
	private int m_flame_count;
	
	private GameObject m_damage_prefab;
	
	private enum eStatus
	{
		None,
		Damage,
		Heal,
	}
	
	/// <summary>
	/// HP thresholds, read by index together with the two arrays below: SetHpValue maps a ratio of
	/// 0.5 or more to entry 0, a ratio from 0.25 up to 0.5 to entry 1, and a ratio below 0.25 to
	/// entry 2.
	/// </summary>
	private static readonly float[] VALUE_OF_HP = new float[]
	{
		1.0f,
		0.5f,
		0.25f,
	};
	
	private static readonly string[] IMAGE_OF_HP_VALUE = new string[]
	{
		FULL,
		HARF,
		EMPTY,
	};
	
	private static readonly Color[] COLOR_OF_HP_VALUE = new Color[]
	{
		new Color(0.1450f, 0.6550f, 0.992f),
		new Color(0.9840f, 0.9060f, 0.016f),
		new Color(1, 0, 0),
	};
	
	
	/// <summary>
	/// Pools of inactive objects; items are taken from the end of the list and are added back when
	/// their animation ends.
	/// </summary>
	private List<AppEnemyDamageNumberComponent> m_damage_cache;
	private List<GameObject> m_critical_cache;
	
	private GameObject m_critical_prefab;//会心のエフェクト用のPrefab
	private long m_layer_id;
	
	private aeUIAnimationComponent[] m_combo_animations;//コンボ演出アニメーション
	private aeUIAnimationComponent m_now_combo_animation;//表示中のコンボ演出アニメーション
	private int m_now_combo;//現在のコンボ数
	private GameObject m_combo_object;//コンボ数などのオブジェクト
	
	
	/// <summary>
	/// FIFO queue of objects waiting to be shown; Execution activates only the first one per call,
	/// so a burst of hits appears one object per call.
	/// </summary>
	private List<GameObject> m_show_active_objects;
	
	/// <summary>
	/// States disabled by PauseInitializeProcess; null when not paused.
	/// </summary>
	private AnimationState[] m_stoped_animations;
	
	public override void PauseInitializeProcess()
	{
		base.PauseInitializeProcess();
		// Only states that were enabled are recorded, so resuming does not restart animations that
		// had already stopped.
		List<AnimationState> stop_animation_list = new List<AnimationState>();
		if(m_now_combo_animation != null)
		{
			Animation[] anims = m_now_combo_animation.GetComponentsInChildren<Animation>();
			for(int i = 0; i < anims.Length; ++i)
			{
				foreach(AnimationState state in anims[i])
				{
					if(state.enabled == true)
					{
						state.enabled = false;
						stop_animation_list.Add(state);
					}
				}
			}
		}
		m_stoped_animations = stop_animation_list.ToArray();
	}
	
	public override void PauseTerminateProcess()
	{
		base.PauseTerminateProcess();
		if(m_stoped_animations != null)
		{
			for(int i = 0; i < m_stoped_animations.Length; ++i)
			{
				m_stoped_animations[i].enabled = true;
			}
			// Cleared so that a second terminate call does nothing.
			m_stoped_animations = null;
		}
	}
	
	//コンストラクタ
	public AppGameStatus(aeUIObject ui_object)
	{
		m_ui_object = ui_object;
		// The item table lookups must run before SetHpValue(1.0f), which writes to the gauge and
		// the character sprite.
		GameObject root = ui_object.GetGameObject();
		AppItemTableComponent itemTable = aeGameObject.GetComponent<AppItemTableComponent>(root);
		m_wave_num = aeGameObject.GetComponent<APP2DIndicativeComponent>(itemTable.GetObjectFromKey(eStatusObject.WaveNum.ToString()));
		m_hp_value = aeGameObject.GetComponent<aeUISliderComponent>(itemTable.GetObjectFromKey(eStatusObject.HpGauge.ToString()));
		m_character_sprite = aeGameObject.GetComponent<UISprite>(itemTable.GetObjectFromKey(eStatusObject.Character.ToString()));
		m_gauge_trans = m_hp_value.transform;
		m_character_image_trans = m_character_sprite.transform;
		m_gauge_position = m_gauge_trans.localPosition;
		m_character_image_position = m_character_image_trans.localPosition;
		
		SetHpValue(1.0f);
		
		aeObjectTaskManager.GetInstance().RegistTask(this, 100);
		
		// 敵のダメージ表示UIオブジェクトのキャッシュ生成
		m_damage_prefab = aeResource.Load<GameObject>(ENEMY_DAMAGE_PREFAB_PATH);
		m_critical_prefab = aeResource.Load<GameObject>(ENEMY_CRITICAL_PREFAB_PATH);
		
		// The prefabs and m_layer_id must be ready before the pre-creation loop at the end,
		// because each pooled copy is made from a prefab and placed in that layer's panel.
		m_damage_cache = new List<AppEnemyDamageNumberComponent>();
		m_critical_cache = new List<GameObject>();

		m_status = eStatus.None;

		// UIのレイヤーを取得する // __aeUIPanel
		m_layer_id = aeLayerManager.Regist("__aeUIRoot", "__aeCamera2D", "__aeUIPanel");

		// コンボ生成
		m_combo_object = aeResource.Load<GameObject>(COMBO_PREFAB_PATH,true);
		aeGameObject.AddChild( root,m_combo_object );
		{ // 座標をゼロに
			var trans = m_combo_object.transform;
			trans.localPosition = Vector3.zero;
			trans.localScale = Vector3.one;
		}
		
		AppItemTableComponent item_table = aeGameObject.GetComponent< AppItemTableComponent >( m_combo_object );
		// Builds one animation per item table entry; SetComboCount uses entry n-1 for combo n.
		m_combo_animations = System.Array.ConvertAll< AppItemTableComponent.TableObjectData, aeUIAnimationComponent >
			( item_table.OBJECT_LIST,
				( AppItemTableComponent.TableObjectData data ) =>
			  {
				return aeGameObject.GetComponent< aeUIAnimationComponent >( data.OBJECT );	
			  }
			);
		
		m_show_active_objects = new List< GameObject >();
		// 敵ダメージ、会心それぞれのキャッシュをここで生成する
		for( int i = 0; i < CREATE_DAMAGE_AND_CRITICAL_ON_START; ++i )
		{
			m_damage_cache.Add( CreateDamageObject() );
			m_critical_cache.Add( CreateCriticalObject() );
		}

	}
	
	public void SetHpValue(float val)
	{
		// Clamps the ratio to the range 0 to 1 before any comparison.
		if(val >= 1.0f)
		{
			val = 1.0f;
		}
		else if(val < 0)
		{
			val = 0;
		}

		//HPが50%を下回ったら
		if( m_hp_value.value > VALUE_OF_HP[1] && val < VALUE_OF_HP[1] ) {
			// ピンチSE
			aeSoundManager.GetSE().Play( aeSoundFileName.eList.se_game_pinch );
		}
	
		// The pinch check above reads the old gauge value, so it must stay before this assignment;
		// the sound plays on 0.6 to 0.4 but not on 0.5 to 0.4.
		m_hp_value.value = val;
		// Matching index i is shifted down by one: 1.0 matches i=0 and stays 0 (FULL, blue); 0.7
		// matches i=1 and becomes 0; 0.3 matches i=2 and becomes 1 (HARF, yellow).
		for(int i = 0; i < VALUE_OF_HP.Length; ++i)
		{
			if(VALUE_OF_HP[i] <= val)
			{
				//０～１を０～．５～と節目に合わせるために下記のような計算式を入れる
				i = (i- 1) < 0 ? 0 : i - 1;//マイナスの配列の指定はないので、０とする
				m_hp_value.foregroundWidget.color = COLOR_OF_HP_VALUE[i];
				m_character_sprite.spriteName = IMAGE_OF_HP_VALUE[i];
				return;
			}
		}
		// No threshold matched, so the ratio is below 0.25 (including 0) and the last entry, EMPTY
		// in red, is used.
		m_hp_value.foregroundWidget.color = COLOR_OF_HP_VALUE[COLOR_OF_HP_VALUE.Length - 1];
		m_character_sprite.spriteName = IMAGE_OF_HP_VALUE[IMAGE_OF_HP_VALUE.Length - 1];
	}
	
	
	public void SetWaveNum(int wave_num)
	{
		m_wave_num.SetNum(wave_num);
	}
	
	
	public aeUIObject GetUIObject()
	{
		return m_ui_object;
	}
	
	
	public int GetComboCount()
	{
		return m_now_combo;
	}
	
	
	/**
	 * コンボ表示の設定
	 */
	public void SetComboCount( int combo_num )
	{
		// A count of 0 stops the current animation without starting another; counts from 1 to
		// m_combo_animations.Length pick an animation, and other counts throw on the index.
		m_now_combo = combo_num;
		
		// 現在表示中のコンボアニメーションを終了させる
		if( m_now_combo_animation != null )
		{
			// The shown animation is stopped even when the count is unchanged, so every call
			// restarts the combo animation.
			m_now_combo_animation.ChangeStateImidate();
			m_now_combo_animation.SetActiveAnimation( false );
			m_now_combo_animation = null;
		}
		
		// コンボ中ならアニメーションをはじめる
		if( combo_num != 0 )
		{
			m_now_combo_animation = m_combo_animations[combo_num-1];
			m_now_combo_animation.SetActiveAnimation( true );
		}
		
	}
	



	// 破棄処理
	public override void Dispose()
	{
		base.Dispose();

		m_wave_num = null;
		m_hp_value = null;
		m_ui_object = null;
		
		// The combo object was added under the root in the constructor and is deleted here.
		if( m_combo_object != null )
		{
			// アニメーションさせられているので強制的に削除できるようにする
			aeGameObject.Delete( m_combo_object );
		}
		m_combo_animations = null;
		m_now_combo_animation = null;
	}
	
	
	public void SetDamageAction()
	{
		// Starts a 10-call shake in Execution; the DAMAGE sprite stays until SetHpValue or
		// SetHealAction sets another sprite.
		m_status = eStatus.Damage;
		m_flame_count = DAMAGE_FRAME;
		m_character_sprite.spriteName = DAMAGE;
	}
	
	public void SetHealAction()
	{
		m_status = eStatus.Heal;
		m_flame_count = HEAL_FRAME;
		m_character_sprite.spriteName = SMILE;
	}
	
	public void PlayDamageNumberEffect(int combo, int display_damage, Vector2 screen_pos, bool critical)
	{
		AppEnemyDamageNumberComponent enemy_dmage = GetDamageObject();

		// The pooled component sits on item table entry 0 of the copied prefab, so its parent, the
		// prefab root, is the object that gets moved and scaled.
		Transform trans = enemy_dmage.GetTransform().parent;
		trans.localPosition = screen_pos;

		if(critical)
		{
			trans.localScale = Vector3.one;
			enemy_dmage.SetNumber(DAMAGE_FRAME, display_damage);

			// The critical effect is queued before the damage number, so Execution shows it one
			// call earlier.
			GameObject critical_object = GetCriticalObject();
			critical_object.transform.localPosition = screen_pos;
			m_show_active_objects.Add(critical_object);
			
		}
		else
		{
			// Scale is 0.5 + 0.5 * combo / 10: combo 0 gives 0.5, combo 4 gives 0.7 and combo 10
			// gives 1.0, the same as a critical hit; larger combos go above 1.
			trans.localScale = Vector3.one * (MIN_DAMAGE_UI_SIZE + (MIN_DAMAGE_UI_SIZE * combo / MOVE_LENGTH));
			enemy_dmage.SetNumber( combo,display_damage );
		}
		
		m_show_active_objects.Add(enemy_dmage.gameObject);
	}

	private AppEnemyDamageNumberComponent GetDamageObject()
	{
		AppEnemyDamageNumberComponent enemy_dmage;
		// Taking the last item means RemoveAt shifts nothing; an empty pool creates a new object,
		// so each pool grows to the peak number of objects in use.
		if(m_damage_cache.Count > 0)
		{
			int index = m_damage_cache.Count - 1;
			enemy_dmage = m_damage_cache[index];
			m_damage_cache.RemoveAt( index );
		}
		else
		{
			enemy_dmage = CreateDamageObject();
		}
		return enemy_dmage;
	}

	private AppEnemyDamageNumberComponent CreateDamageObject()
	{
		// The copy is placed in the UI panel first, and its scale is reset after that; the name is
		// set on the entry-0 object, which is the object the callback later receives.
		GameObject enemy_dmage_prefab = aeGameObject.Copy<GameObject>(m_damage_prefab);
		aeLayerManager.SetGameObjectToPanel(m_layer_id, enemy_dmage_prefab);
		enemy_dmage_prefab.transform.localScale = Vector3.one;
		AppItemTableComponent item_table = aeGameObject.GetComponent<AppItemTableComponent>(enemy_dmage_prefab);
		AppEnemyDamageNumberComponent enemy_dmage = aeGameObject.GetComponent<AppEnemyDamageNumberComponent>(item_table.OBJECT_LIST[0].OBJECT);//0番目でアニメーションつくる
		enemy_dmage.name = DAMAGE_OBJECT_NAME;
		// Stays hidden until Execution dequeues it.
		enemy_dmage.SetActive(false);
		return enemy_dmage;
	}
	
	private GameObject GetCriticalObject()
	{
		GameObject critical;
		if(m_critical_cache.Count > 0)
		{
			int index = m_critical_cache.Count - 1;
			critical = m_critical_cache[index];
			m_critical_cache.RemoveAt( index );
		}
		else
		{
			critical = CreateCriticalObject();
		}
		return critical;
	}
	
	private GameObject CreateCriticalObject()
	{
		GameObject critical = aeGameObject.Copy<GameObject>(m_critical_prefab);
		aeLayerManager.SetGameObjectToPanel(m_layer_id, critical);
		critical.transform.localScale = Vector3.one;
		critical.name = CRITICAL_OBJECT_NAME;
		critical.SetActive(false);
		return critical;
	}
	
	/// <summary>
	/// Objects with any other name are hidden but not pooled.
	/// </summary>
	private void SetDisableOnAnimationEnd(GameObject anim_obj)
	{
		switch(anim_obj.name)
		{
		case DAMAGE_OBJECT_NAME:
			m_damage_cache.Add(aeGameObject.GetComponent<AppEnemyDamageNumberComponent>(anim_obj));
			break;
		case CRITICAL_OBJECT_NAME:
			m_critical_cache.Add(anim_obj);
			break;
		}
		anim_obj.SetActive(false);
	}


	// 実行処理
	public override void Execution()
	{
		base.Execution();

		switch(m_status)
		{
		case eStatus.None:
			break;

		case eStatus.Damage:
			// The reaction ends on the call where the count is already 0, which is after 10 shaken
			// calls; the return also skips the display queue for that call.
			if(m_flame_count == 0)
			{
				m_status = eStatus.None;
				m_gauge_trans.localPosition = m_gauge_position;
				m_character_image_trans.localPosition = m_character_image_position;
				return;
			}
			else
			{
				m_flame_count--;
				
				// Rotating Vector3.one * 10 about z keeps z at 10 while x and y land on a circle
				// of radius about 14.1 (10 times the square root of 2), at a new random angle on
				// each call.
				Vector3 move = Quaternion.Euler(0, 0, aeUnityEngine.aeRandom.Range(0f, 360f)) * Vector3.one * MOVE_LENGTH;
				m_gauge_trans.localPosition = m_gauge_position + move;
				m_character_image_trans.localPosition = m_character_image_position + move;
			}
			break;

		case eStatus.Heal:
			if(m_flame_count == 0)
			{
				m_status = eStatus.None;
				return;
			}
			else
			{
				m_flame_count--;
			}
			break;
		}
		if(m_show_active_objects.Count > 0)
		{	
			m_show_active_objects[0].SetActive(true);//コンポのAwakeに処理がかかれているので自動で止まる
			// The end callback is registered right after activation, so the object returns to its
			// pool once its animation finishes.
			AppAnimationHelper.GetInstance().SetCallBackOnAnimationEnd(m_show_active_objects[0], SetDisableOnAnimationEnd);
			m_show_active_objects.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// Keys for the root item table; the ToString name of each value must match a table key.
	/// </summary>
	private enum eStatusObject
	{
		HpGauge,	//HPゲージ
		WaveNum,	//Wave数
		Character,	//主人公画像
	}
}
