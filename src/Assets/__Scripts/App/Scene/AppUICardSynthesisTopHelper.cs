/*
 * Builds and drives the synthesis screen UI for AppCardSynthesisTopScene. The constructor starts
 * icon creation for the given material resource IDs and registers with the task manager, and
 * LoadExecution calls LoadCompleted once AppCardMaterialManager finishes. The scene then calls
 * InitializeSetting. It snapshots the base and material cards from AppCardSynthesisHelper, looks
 * up the UI objects, and fills the base card slot, the material list and the exp, level and cost
 * preview. Touching the base slot or the material list opens the selection scene, the synthesis
 * button forwards to the scene's callback, and SetSceneContentsActive locks or unlocks all three.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppUICardSynthesisTopHelper : AppBaseUISceneHelper{

	/// <summary>
	/// Each value is the position of an entry in the Contents table's OBJECT_LIST, and its name is
	/// the key used to fetch that entry.
	/// </summary>
	private enum eSynthesisMenuContnts{
		BaseCard = 0,
		MaterialList = 1,
		SynthesisButton = 2,
		BaseInfo = 3,
		SelectBaseCard = 4,
		SelectMaterialCard = 5,
		Coin = 6,
		RimitOver = 7,
		Special = 8,
	}

	enum eBaseCardContents{
		Image = 0,
		Level = 1,
	}

	enum eCoinObject{
		Num = 0,
	}

	/// <summary>
	/// These names are keys into the BaseInfo table.
	/// </summary>
	enum eExpObject{
		ExpGauge = 0,
		Num = 1,
		PlusExpGauge = 2,
		NextExp = 3,
		OldLevel = 4,
		NewLevel = 5,
		CardTitle = 6,
	}
	
	private const string CONTENTS_OBJECT_NAME	= "Contents";

	private GameObject m_base_card_object;
	private aeUITableViewComponent m_material_list;
	private aeUIButtonComponent m_synthesis_button;
	private aeUIImageButtonComponent m_synthesis_button_image;
	private GameObject m_base_info_object;
	private aeUISliderComponent m_exp_gauge;
	private aeUISliderComponent m_exp_plus_gauge;
	private AppNumberComponent m_exp_value;
	private GameObject m_coin_object;
	private AppNumberComponent m_coin_value;
	private GameObject m_select_base_card;
	private GameObject m_select_material_card;

	private aeUIButtonComponent m_base_card_button;
	private aeUIButtonComponent m_mat_select_button;
	private aeUIButtonComponent.OnButtonAction m_on_synthesis_button;

	private GameObject m_expandable_object;
	private GameObject m_special_object;

	/// <summary>
	/// Snapshot taken in InitializeSetting and not refreshed afterwards. Every preview value is
	/// computed from these two fields.
	/// </summary>
	private AppUserCard m_base_card;
	private AppUserCard[] m_material_card_list;

    private AppNumberComponent m_next_exp;
    private AppNumberComponent m_old_level;
    private AppNumberComponent m_new_level;

    private UILabel m_card_title;


    /// <summary>
    /// コンストラクタ
    /// </summary>
	public AppUICardSynthesisTopHelper(List<int> card_id_list ){


		// With no IDs there are no icons to create, so the task is registered without starting
		// material creation.
		if(card_id_list.Count == 0){
			aeObjectTaskManager.GetInstance ().RegistTask (this, 100);
		}else{
			AppCardMaterialManager.GetInstance().CreateMaterials(card_id_list, AppCardAssetManager.eCardSize.Icon);
			aeObjectTaskManager.GetInstance ().RegistTask (this, 100, true);
		}
	}


	public override void LoadExecution(){
		base.LoadExecution();

		// Polled each frame. It returns early until icon creation has ended, then calls
		// LoadCompleted.
		if(!AppCardMaterialManager.GetInstance().IsCreateEnd()){
			return;
		}

		LoadCompleted();
	}

	public override void InitializeSetting(){
		base.InitializeSetting();

		m_base_card = AppCardSynthesisHelper.GetInstance().GetBaseCard();
		m_material_card_list = AppCardSynthesisHelper.GetInstance().GetCardList();

		// GetContentsObject must run first, because the three Initialize calls read the fields it
		// fills.
		GetContentsObject();
		InitializeBaseCard();
		InitializeMaterialCardList();
		InitializeExpPreview();

        // Points the back button's scene change at the card top scene.
        GameObject back_button_object = this.FindUnderPanelObject("UIP_BackButton");
        aeUIEventButtonComponent back_event_button = back_button_object.GetComponentInChildren< aeUIEventButtonComponent >();
        back_event_button.EVENT_DATA.SCENE_NAME = "UI_CardTopScene";
	}

	/* Contensetの取得 */
	private void GetContentsObject(){
		AppItemTableComponent table_component = aeGameObject.GetComponent< AppItemTableComponent >( FindUnderPanelObject( CONTENTS_OBJECT_NAME ) );

		// The loop count comes from the table's length, and the index is cast to the enum to
		// choose a case. Indices past Special match no case. Each object is fetched by the enum
		// name as its key, not by its index.
		for(int i=0; i<table_component.OBJECT_LIST.Length; i++){
			eSynthesisMenuContnts contents = (eSynthesisMenuContnts) i ;

			switch(contents){
			case eSynthesisMenuContnts.BaseCard:
				AppItemTableComponent base_table = aeGameObject.GetComponent< AppItemTableComponent >( table_component.GetObjectFromKey(eSynthesisMenuContnts.BaseCard.ToString() ) );
				m_base_card_object = base_table.GetObjectFromKey( "Card" );
				break;
			case eSynthesisMenuContnts.MaterialList:
				m_material_list = aeGameObject.GetComponent< aeUITableViewComponent >( table_component.GetObjectFromKey(eSynthesisMenuContnts.MaterialList.ToString() ) );
				break;
			case eSynthesisMenuContnts.SynthesisButton:
				GameObject button = table_component.GetObjectFromKey(eSynthesisMenuContnts.SynthesisButton.ToString() );
				m_synthesis_button = aeGameObject.GetComponent<aeUIButtonComponent>(button);
				m_synthesis_button_image = aeGameObject.GetComponent<aeUIImageButtonComponent>(button);
				m_synthesis_button.RegistrButtonActionEvent(OnSynthesisButton);
				break;
			case eSynthesisMenuContnts.BaseInfo:
				m_base_info_object = table_component.GetObjectFromKey( eSynthesisMenuContnts.BaseInfo.ToString() );
				AppItemTableComponent info_table = aeGameObject.GetComponent<AppItemTableComponent>(m_base_info_object);
				m_exp_gauge = aeGameObject.GetComponent<aeUISliderComponent>(info_table.GetObjectFromKey( eExpObject.ExpGauge.ToString()));
				m_exp_plus_gauge = aeGameObject.GetComponent<aeUISliderComponent>(info_table.GetObjectFromKey( eExpObject.PlusExpGauge.ToString()));
				m_exp_value = aeGameObject.GetComponent<AppNumberComponent>(info_table.GetObjectFromKey( eExpObject.Num.ToString()));
                m_next_exp = aeGameObject.GetComponent<AppNumberComponent>(info_table.GetObjectFromKey(eExpObject.NextExp.ToString()));
                m_old_level = aeGameObject.GetComponent<AppNumberComponent>(info_table.GetObjectFromKey(eExpObject.OldLevel.ToString()));
                m_new_level = aeGameObject.GetComponent<AppNumberComponent>(info_table.GetObjectFromKey(eExpObject.NewLevel.ToString()));
                m_card_title = aeGameObject.GetComponent<UILabel>(info_table.GetObjectFromKey(eExpObject.CardTitle.ToString()));
                break;
			case eSynthesisMenuContnts.SelectBaseCard:
				m_select_base_card = table_component.GetObjectFromKey( eSynthesisMenuContnts.SelectBaseCard.ToString() );
				break;
			case eSynthesisMenuContnts.SelectMaterialCard:
				m_select_material_card = table_component.GetObjectFromKey( eSynthesisMenuContnts.SelectMaterialCard.ToString() );
				break;
			case eSynthesisMenuContnts.Coin:
				m_coin_object = table_component.GetObjectFromKey( eSynthesisMenuContnts.Coin.ToString() );
				AppItemTableComponent coin_table = aeGameObject.GetComponent<AppItemTableComponent>(m_coin_object);
				m_coin_value = aeGameObject.GetComponent<AppNumberComponent>(coin_table.GetObjectFromKey( eCoinObject.Num.ToString()));
				break;
			case eSynthesisMenuContnts.RimitOver:
				m_expandable_object = table_component.GetObjectFromKey( eSynthesisMenuContnts.RimitOver.ToString() );
				break;
			case eSynthesisMenuContnts.Special:
				m_special_object = table_component.GetObjectFromKey( eSynthesisMenuContnts.Special.ToString() );
                // The Special marker shows only while at least one CardSyntsisUp global event is
                // active. A null or empty result hides it.
                AppMasterEvent[] active_events = AppEventHelper.GetActiveEvents(AppEventType.eGlobalEventType.CardSyntsisUp);
                m_special_object.SetActive((active_events != null && active_events.Length > 0));
				break;
			}
		}
	}

	/* ベースカードの設定 */
	private void InitializeBaseCard(){
		
		// The button component sits on the card object's parent and is registered whether or not a
		// base card is set, so the empty slot can still be touched.
		m_base_card_button = aeGameObject.GetComponent<aeUIButtonComponent>(m_base_card_object.transform.parent.gameObject);
		m_base_card_button.RegistrButtonActionEvent(OnBaseCardTouch);
		
		if( m_base_card != null ){
			if(!m_base_card_object.activeSelf){ m_base_card_object.SetActive(true); }
			AppDeckHelper.AppearanceSetting(m_base_card, m_base_card_object, new AppDeckHelper.eCardListStatus[]{
				AppDeckHelper.eCardListStatus.Status ,
				AppDeckHelper.eCardListStatus.Cost,
                AppDeckHelper.eCardListStatus.Set
			});
			
			AppItemTableComponent table = aeGameObject.GetComponent< AppItemTableComponent >( m_base_card_object);
			
			GameObject button = table.GetObjectFromKey( AppDeckHelper.eCardListStatus.Button.ToString() );
			// The card's own button collider is turned off so it does not take the touch meant for
			// the parent slot.
			button.collider.enabled = false;
			
			AppUITextureComponent texture =  aeGameObject.GetComponent<AppUITextureComponent>(table.GetObjectFromKey( AppDeckHelper.eCardListStatus.SkillThumbnail.ToString() ));
			texture.CARD_SIZE = AppCardAssetManager.eCardSize.List;
			texture.ChangeImage (AppItemCategory.eItemCategoryID.Card, m_base_card.GetResourceID(), null);
			
            m_card_title.text = m_base_card.GetName();
            // Synthesis needs materials as well as a base card. Without materials the button is
            // disabled through ButtonOff.
            if (m_material_card_list != null && m_material_card_list.Length > 0)
            {
                if (!m_synthesis_button.gameObject.activeSelf) { m_synthesis_button.gameObject.SetActive(true); }
            }
            else
            {
                ButtonOff();
            }
			if(m_select_base_card.activeSelf){ m_select_base_card.SetActive(false); }
			
		}else{
			// With no base card, the slot is hidden, synthesis is disabled and the select-base
			// prompt is shown.
			if(m_base_card_object.activeSelf){ m_base_card_object.SetActive(false); }
			ButtonOff ();
			if(!m_select_base_card.activeSelf){ m_select_base_card.SetActive(true); }
		}
	}

	/// <summary>
	/// 合成ボタンを非活性化
	/// </summary>
	private void ButtonOff(){
		m_synthesis_button.SetButtonEnabled(false);			
		// The disabled look uses the fifth entry in the image button's sprite names.
		AppButtonHelper.SetButtonDisableStatus( m_synthesis_button.gameObject, m_synthesis_button_image.SPRITE_NAMES[ 4 ]);
	}

	/// <summary>
	/// 素材リストの表示
	/// </summary>
	private void InitializeMaterialCardList(){
		AppCardSynthesisHelper helper = AppCardSynthesisHelper.GetInstance();

		if(!m_material_list.gameObject.activeSelf){ m_material_list.gameObject.SetActive(true); }
		if(m_material_card_list != null && m_material_card_list.Length > 0){
			// The select-material prompt shows only when there are no materials.
			m_select_material_card.SetActive(false);
		}else{
			m_select_material_card.SetActive(true);
		}

		helper.CreateMaterialCardList( m_material_list );

		CreateSynthesisSelectListButton();
	}

	/// <summary>
	/// 素材リストボタンのセットアップ
	/// </summary>
	private void CreateSynthesisSelectListButton(){
	
		// A button added to the list's scroll object makes a tap anywhere in the list open
		// material selection. A sound component plays the enter sound on click.
		m_mat_select_button = aeGameObject.AddComponent< aeUIButtonComponent >( aeGameObject.GetObjectChild( m_material_list.gameObject , "__aeScrollObject" ) );
		m_mat_select_button.RegistrButtonActionEvent( OnMaterialCardTouch );

		aeUIPlaySoundComponent play_sound = aeGameObject.AddComponent< aeUIPlaySoundComponent >( m_mat_select_button.gameObject );
		play_sound.SOUND_ID 				= aeSoundFileName.eList.SeEnter.ToString();
		play_sound.TRIGGER					= aeUIPlaySoundComponent.eTrigger.OnClick;
	
	}

	private void InitializeExpPreview(){
		if(m_base_card != null){

			if(!m_base_info_object.activeSelf){ m_base_info_object.SetActive(true); }
			if(!m_coin_object.activeSelf){ m_coin_object.SetActive(true); }

			// 基準レベルアップ経験値
			int base_exp = AppDeckHelper.GetLevelUpExp( m_base_card.GetLevel() - 1 );
			// レベルアップに必要な経験値
			int target_exp = AppDeckHelper.GetLevelUpExp( m_base_card.GetLevel() ) - base_exp;
			// 獲得経験値
			int synth_exp = AppDeckHelper.GetSynthsisExp( m_base_card, m_material_card_list );
			
			// Gauges are fractions of the current level's exp span. For example, with
			// GetLevelUpExp(level-1)=100 and GetLevelUpExp(level)=160, exp 130 and a gain of 50
			// give 30/60=0.5 here and 50/60≈0.83 more. The plus gauge shows the combined 1.33,
			// clamped to 1.0.
			m_exp_gauge.value = (float) ( m_base_card.GetExp() - base_exp ) / (float) target_exp;
			float plus_exp    = (float) synth_exp / (float) target_exp;
			m_exp_plus_gauge.value = plus_exp + m_exp_gauge.value > 1.0f ? 1.0f : plus_exp + m_exp_gauge.value;
			m_exp_value.SetNumber(synth_exp);
	
	
			int money = AppDeckHelper.GetSynthsisMoney(m_base_card, m_material_card_list);
		
			if(!m_coin_object.activeSelf){ m_coin_object.SetActive(true); }
			m_coin_value.SetNumber(money);


            // The old side shows the current level over the current max level. The new side is
            // filled in below.
            int old_level = m_base_card.GetLevel();
            int old_level_max = m_base_card.GetLevelMax();

            m_old_level.SetNumber(old_level);
            m_old_level.SetCommonNumber(old_level_max);
            int next_exp = AppDeckHelper.GetNextExp(m_base_card);

          
            if (m_material_card_list != null && m_material_card_list.Length > 0)
            {
                // The level reached by total exp is capped at the highest level allowed after
                // synthesis. For example, exp worth level 32 with a cap of 30 shows 30. Changed
                // values are coloured.
                int evolution_level = AppDeckHelper.GetExpanabledLevelMaxSynthesised(m_base_card, m_material_card_list, synth_exp);
                int e_level = AppDeckHelper.GetLevel(m_base_card.GetExp() + synth_exp);
                if (e_level > evolution_level)
                {
                    e_level = evolution_level;
                }
                m_new_level.SetNumber(e_level);

                if (old_level != e_level)
                {
                    m_new_level.SetNumberCollor(AppDeckHelper.EXPANDABLED_COLLOR);
                }
                m_new_level.SetCommonNumber(evolution_level);

                if (old_level_max != evolution_level)
                {
                    m_new_level.SetCommonNumberColor(AppDeckHelper.EXPANDABLED_COLLOR);
                }

                // When the cap equals the current level the card cannot rise, so next exp reads 0
                // and the gauge shows full with no plus part.
                if (old_level == evolution_level)
                {
                    next_exp = 0;
                    m_exp_gauge.value = 1.0f;
                    m_exp_plus_gauge.value = 0.0f;
                }
            }
            else
            {
                // Without materials, the new side repeats the current level and max, and the cost
                // and gain read 0.
                m_new_level.SetCommonNumber(old_level_max);
                m_new_level.SetNumber(old_level);
                m_coin_value.SetNumber(0);
                m_exp_value.SetNumber(0);
                
                if (m_base_card.GetLevel() == m_base_card.GetLevelMax())
                {
                    next_exp = 0;
                    m_exp_gauge.value = 1.0f;
                    m_exp_plus_gauge.value = 0.0f;
                }
            }
			
			m_next_exp.SetNumber(next_exp);
			
			// Same test as the scene's SynthesisAction: any expandable count above zero shows the
			// RimitOver marker.
			int expanable_count = AppDeckHelper.GetExpanableCount(m_base_card, m_material_card_list);
			bool is_evolated = expanable_count > 0;
			
			m_expandable_object.SetActive(is_evolated);
		}else{
			// With no base card, the info panel is hidden and the coin and exp numbers read 0.
			if(m_base_info_object.activeSelf){ m_base_info_object.SetActive(false); }
			m_coin_value.SetNumber(0);
			m_exp_value.SetNumber(0);
		}
	}


	// 合成ボタン
	private void OnSynthesisButton (aeUIButtonComponent button)
	{
		// Forwards only when the scene has set a callback through SetOnSynthesisButton.
		if(m_on_synthesis_button != null){ m_on_synthesis_button ( button ); }
	}
	
	public void SetOnSynthesisButton(aeUIButtonComponent.OnButtonAction on_synthesis_button){
		m_on_synthesis_button = on_synthesis_button;
	}

	// ベースカード選択
	private void OnBaseCardTouch (aeUIButtonComponent button)
	{
		// The touched button is disabled before the scene change so it does not respond again
		// while the change runs.
		button.SetButtonEnabled(false);
		AppCardSynthesisSelectScene.SetListType(AppCardSynthesisSelectScene.eListType.BaseCard);
		aeSceneManager.GetInstance().ChangeScene( "UI_CardSynthesisSelectScene" );
	}

	// 素材カード選択
	private void OnMaterialCardTouch (aeUIButtonComponent button)
	{
		button.SetButtonEnabled(false);
		AppCardSynthesisSelectScene.SetListType(AppCardSynthesisSelectScene.eListType.MaterialCard);
		aeSceneManager.GetInstance().ChangeScene( "UI_CardSynthesisSelectScene" );

	}

	/// <summary>
	/// シーンのコンテンツのアクティブ状態を設定する
	/// </summary>
	/// <param name="active">シーンの状態</param>
	public override void SetSceneContentsActive(bool active)
	{
		base.SetSceneContentsActive(active);

		// The added list button's collider is toggled along with its enabled state.
		m_mat_select_button.collider.enabled = active;
		m_mat_select_button.SetButtonEnabled(active);

		m_base_card_button.SetButtonEnabled(active);
		
		m_synthesis_button.SetButtonEnabled(active);
	}

	/// <summary>
	/// 解放
	/// </summary>
	public override void Release()
	{
		base.Release();

		// Drops the references to UI objects and cards after the base release.
		m_base_card_object 		= null;
		m_material_list 		= null;
		m_synthesis_button 		= null;
		m_base_info_object 		= null;
		m_exp_gauge 			= null;
		m_exp_value 			= null;
		m_coin_object 			= null;
		m_coin_value 			= null;
		m_select_base_card 		= null;
		m_select_material_card 	= null;
		m_base_card_button 		= null;
		m_mat_select_button 	= null;
		m_on_synthesis_button 	= null;
		m_expandable_object 	= null;
		m_special_object 		= null;
		m_exp_plus_gauge 		= null;
		m_base_card 			= null;
		m_material_card_list 	= null;
	}
}
