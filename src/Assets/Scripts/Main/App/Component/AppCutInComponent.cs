/*
 * Plays a skill cut-in. A card prefab, loaded next to this object, shows the card still and a
 * rarity frame, while labels on this object show the skill title and its note. Awake resolves the
 * labels through the item table and collects every legacy Animation under this object. LoadCard
 * must run before StartCutIn, Execution or Stop, because all three use the card object. StartCutIn
 * fills in the texts, starts the UI animation and enters the wait state. Execution is not a Unity
 * message, so it has to be polled from outside; once none of the collected animations is playing,
 * it stops them, hides the card, fires the end callback and goes back to idle.
 */
using UnityEngine;

public class AppCutInComponent : aeMonoBehaviourBase
{
	private const string	CARD_PREFAB_PATH	= "2D/UI/Prefab/UIP_Skill_CutInCard";
	private const string	CARD				= "Card";
	private const string	FLAME				= "Flame";

	/// <summary> 
	/// 開始時に取得するカットインのパラメータ 
	/// AppItemTableComponentに設定しているものより取得するようにこの値さえあっていれば良い
	/// </summary>
	public enum	eCutinParam
	{
		SkillTitle,
		SkillNote,
	}

	/// <summary>  カットイン終了時に呼ばれるデリゲード </summary>
	/// <param name="cutin"> このインスタンス </param>
	public delegate	void	OnCutInEndDelegate( AppCutInComponent	cutin );

	/// <summary> 技名ラベル </summary>
	private	UILabel	m_skill_title;

	/// <summary> 説明ラベル</summary>
	private	UILabel	m_skill_info;

	/// <summary> CardStillTexture </summary>
	private	UITexture	m_still;

	/// <summary> Flame </summary>
	private	UISprite	m_flame;

	/// <summary> アニメーションを管理するコンポーネント </summary>
	private	aeUIAnimationComponent		m_ui_animation;

	/// <summary> 終了時に呼ばれるデリゲートのインスタンスを保持する </summary>
	private	OnCutInEndDelegate	m_on_end;

	/// <summary> チェック用アニメーションコンポーネントリスト </summary>
	private	Animation[]	m_animations;

	/// <summary> ステートマネージャー </summary>
	private	eState	m_state;

	/// <summary> カード表示用オブジェクト </summary>
	private	GameObject	m_card_object;

	/// <summary> ステート定義部 </summary>
	private	enum	eState
	{
		None,
		AnimationWait,
	}

	/// <summary> 初期化 </summary>
	private	void	Awake()
	{
		AppItemTableComponent	items	= aeGameObject.GetComponent<AppItemTableComponent>( GetGameObject() );

		// OBJECT_LIST is indexed without a range check, so the table needs at least two entries.
		this.m_skill_title	= aeGameObject.GetComponent<UILabel>( items.OBJECT_LIST[ (int)eCutinParam.SkillTitle ].OBJECT );
		this.m_skill_info	= aeGameObject.GetComponent<UILabel>( items.OBJECT_LIST[ (int)eCutinParam.SkillNote ].OBJECT );

		// With the behaviour disabled, Unity's per-frame messages do not drive it; all progress
		// comes through Execution.
		base.enabled    = false;

		this.m_state	= eState.None;

		this.m_ui_animation = aeGameObject.GetComponent<aeUIAnimationComponent>( GetGameObject() );

		// Gathers every object under this one and keeps only the Animation components. Execution
		// treats the cut-in as finished only when none of them is playing.
		GameObject[]	game_objects	= aeGameObject.GetAllObjects( GetGameObject() ).ToArray();

		game_objects	= System.Array.FindAll( game_objects, (GameObject obj )=> (obj.animation != null) );

		m_animations	= System.Array.ConvertAll( game_objects, ( GameObject obj )=> obj.animation );
	}

	public	void	LoadCard()
	{
		m_card_object	= aeResource.Load<GameObject>( CARD_PREFAB_PATH, true );

		// The card is reparented to this object's parent, so it sits beside the cut-in at zero
		// local offset and unit scale.
		Transform	transform	= m_card_object.transform;
		transform.parent		= GetTransform().parent;
		transform.localPosition	= Vector3.zero;
		transform.localScale	= Vector3.one;

		// The card stays hidden until StartCutIn shows it.
		m_card_object.SetActive( false );

		m_still		= aeGameObject.GetComponent<UITexture>( aeGameObject.GetObjectChild( m_card_object, CARD    ) );
		m_flame		= aeGameObject.GetComponent<UISprite >( aeGameObject.GetObjectChild( m_card_object, FLAME   ) );
	}

	/// <summary> カットイン開始 </summary>
	/// <param name="image_id">     画像ID </param>
	/// <param name="skill_title">  技名 </param>
	/// <param name="skill_info">   技の説明 </param>
	public	void	StartCutIn( int image_id, string skill_title, string skill_info, OnCutInEndDelegate on_end, string rarity )
	{
		AppCardMaterialManager.GetInstance().SetCardTexture( this.m_still, image_id, AppCardAssetManager.eCardSize.Normal );
		this.m_skill_title.text	= skill_title;
		this.m_skill_info.text	= skill_info;

		this.m_on_end			= on_end;

		// The frame sprite name is built from the rarity; for example, rarity "R" selects
		// "Flame_R".
		this.m_flame.spriteName	= FLAME + '_' + rarity;

		// No completion callback is passed here; the end of the cut-in is found by polling in
		// Execution.
		m_ui_animation.SetActiveAnimation( true, null );

		this.m_state	= eState.AnimationWait;

		m_card_object.SetActive( true );
	}

	/// <summary> 実行処理 </summary>
	public	void	Execution()
	{
		switch( this.m_state )
		{
			case	eState.None:
				break;

			case	eState.AnimationWait:
				// A single animation that is still playing returns early, so the end handling runs
				// on a later call.
				for( int i = 0; i < this.m_animations.Length; i++ )
				{
					if( this.m_animations[ i ].isPlaying == true )
					{
						return;
					}
				}

				for( int i = 0; i < this.m_animations.Length; i++ )
				{
					this.m_animations[ i ].animation.Stop();
				}

				m_card_object.SetActive( false );

				// The state becomes None only after the callback returns, so any state the
				// callback sets is overwritten.
				if( this.m_on_end != null )
				{
					this.m_on_end( this );
				}

				m_state = eState.None;
				break;
		}
	}

	/// <summary>
	/// Hides the card and this object and returns to idle without calling the end callback.
	/// </summary>
	public	void	Stop()
	{
		m_card_object.SetActive( false );

		SetActive( false );

		m_state = eState.None;
	}

	/// <summary> 破棄関連処理 </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();

		this.m_skill_title	    = null;
		this.m_skill_info	    = null;

		this.m_still			= null;
		this.m_flame			= null;

		this.m_ui_animation     = null;
		this.m_on_end			= null;
		this.m_animations       = null;

		this.m_card_object		= null;
	}
}
