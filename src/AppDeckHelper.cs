/*
 * Static helpers for the deck and card-list screens. They read the player's deck and owned cards
 * from AppUserCardManager, and they read master tables from AppMaster and AppMasterConfig. From
 * these they derive ID lists, deck cost, sale value, synthesis experience, synthesis cost and
 * level caps. The AppearanceSetting overloads and CardStatusSetting fill card UI rows through
 * AppItemTableComponent, looking up child objects by the ToString names of eCardListStatus and
 * eCardStatusName members. Deck entries are user card IDs, and each one is resolved through
 * GetCardData before use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// デッキリスト画面のアピアランス担当クラス
/// </summary>
public class AppDeckHelper : aeBase 
{
    /// <summary>
    /// カード一覧の情報
    /// </summary>
    public enum eCardListStatus
    {
        /// <summary>
        /// Member names double as lookup keys via ToString in AppearanceSetting and
        /// SetDisableState, so renaming a member changes which child object is found.
        /// </summary>
        Button,
        Level,
        Cost,
        BubleIcon,
        Reality,
        Set,
        SkillThumbnail,
        Favorite,
        New,
        StatusBase,
        Status,
        DisableState,
        SkillValue,
        Expandable,
    }

    /// <summary>
    /// ステータス一覧の情報
    /// </summary>
    public enum eCardStatusName
    {
        /// <summary>
        /// CardStatusSetting uses these names as lookup keys; it reads RemineCount, Attack,
        /// Recovery, Skill and SkillDesc.
        /// </summary>
        RemineCount,  //残弾
        Attack,       //攻撃力
        KnockBack,    //のけぞり
        Continuously, //連射
        Recovery,     //回復
        Skill,        //スキル
        SkillDesc,    //スキル効果
    }

    /// <summary>
    /// カード選択 非表示要因
    /// </summary>
    public enum eDisableState
    {
        /// <summary>
        /// The integer value of each member indexes DISABLE_STATE_NAMES, so members and array
        /// entries must stay in the same order.
        /// </summary>
        None,
        Set,            // 設定済み
        Select,         // 選択中
        SelectBase,     // ベースカードになっている
        CostOver,       // プレイコスト制限
        Favorite,       // お気に入りのカード
        MaterialOnly,   // 素材カードしか選択できない
        Change,         // 変更対象カード
        SameCardSelected,   // 同名カードを選択中
        MaxLevel,           // 限界突破最大レベル
        MaxSelected,        // 限界突破で選択した場合
        Changeing,          // カード変更時
    }

    /// <summary>
    /// 位置
    /// </summary>
    public enum eCardPosition
    { 
        Left,
        Center,
        Right,
    }

    /// <summary>
    /// 合成結果(great_success)
    /// </summary>
    public enum eSynthesisResult
    {
        NORMAL,     // 通常成功
    }

    /// <summary>
    /// 限界突破済みカードの最大レベル表示色
    /// </summary> 
    public static readonly Color EXPANDABLED_COLLOR = new Color(1f, 0.47f, 0.392f);

    /// <summary>
    /// Holds one label per eDisableState member in declaration order, 12 in all; None, MaterialOnly
    /// and MaxSelected map to empty labels.
    /// </summary>
    private static string[] DISABLE_STATE_NAMES = 
    {
        string.Empty,
        "デッキ",
        "選択中",   
        "ベース",
        "コスト\nオーバー",
        "お気に入り",
        string.Empty,
        "入れ替え",
        "同名カード選択済み",
        "最大レベル",
        string.Empty,
        "変更中",
    };

    /// <summary>
    /// Tint applied to the overlay's Off sprite for the Select and Change states; every other
    /// visible state uses black.
    /// </summary>
    private static readonly Color SELECT_COLOR = new Color(1f, 0.5f, 0f);

    /// <summary>
    /// 指定のIDのマスターカードを検索して返す
    /// 見つからなければnull
    /// </summary>
    /// <returns>The master card.</returns>
    /// <param name="id">Identifier.</param>
    public static AppMasterCard GetMasterCard( int id )
    {
        // Performs a linear search over the whole master card table. Array.Find returns the first
        // card whose master ID matches, or null when none does.
        AppMasterCard[] all_card = AppMaster.GetCard();
        AppMasterCard hit_card   = Array.Find<AppMasterCard>
        (
            all_card,
            delegate ( AppMasterCard card )
            {
                return id == card.GetMasterID();
            }
        );
        return hit_card;
    }

    /// <summary>
    /// デッキのコスト合計を算出
    /// </summary>
    public static int GetCostSum()
    {
        // An empty deck gives 0. A card that appears twice in the deck is counted twice. Every
        // deck ID must resolve to a card, because the result of GetCardData is dereferenced
        // directly.
        int sum = 0;
        int[] deck = AppUserCardManager.GetInstance().GetDeck();
        for ( int i=0,len=deck.Length;i<len; i++) {

            AppUserCard _card = AppUserCardManager.GetInstance().GetCardData( deck[i] );

            sum += _card.GetCost();
        }
        return sum;
    }

    /// <summary>
    /// デッキのカードリソースIDの一覧を取得
    /// </summary>
    public static int[] GetDeckResourceIDList()
    {
        int[] deck = AppUserCardManager.GetInstance().GetDeck();
        return GetResourceIDList(deck);
    }

    /// <summary>
    /// カードIDリストからカードリソースIDを取得して返す
    /// </summary>
    public static int[] GetResourceIDList(int[] id_list)
    {
        // Keeps the first-seen order and drops repeats through List.Contains. For example, cards
        // with resource IDs 3, 5, 3 give [3, 5].
        List<int> resouce_id_list = new List<int>();

        for (int i = 0, len = id_list.Length; i < len; i++)
        {
            AppUserCard _card = AppUserCardManager.GetInstance().GetCardData( id_list[i] );

            // ID重複リストにない場合、追加
            int id = _card.GetResourceID();
            if ( !resouce_id_list.Contains( id ) ) {
                resouce_id_list.Add( id );
            }
        }
        return resouce_id_list.ToArray();
    }

    /// <summary>
    /// デッキのカードボイスIDの一覧を取得
    /// </summary>
    public static int[] GetDeckVoiceIDList()
    {
        int[] deck = AppUserCardManager.GetInstance().GetDeck();
        List<int> voice_id_list = new List<int>();
        for ( int i=0,len=deck.Length;i<len; i++) {

            AppUserCard _card = AppUserCardManager.GetInstance().GetCardData( deck[i] );
            // The voice ID comes from the card's skill, not from the card itself, so every deck
            // card's skill ID must exist in the skill master; GetCardSkill returns null otherwise.
            int voice_id      = GetCardSkill( _card ).GetVoiceID();

            // 被りチェック
            if ( !voice_id_list.Contains( voice_id ) ) {
                voice_id_list.Add( voice_id );
            }
        }
        return voice_id_list.ToArray();
    }

    /// <summary>
    /// 所有しているカードのID一覧を取得
    /// </summary>
    public static int[] GetUserCardResourceIDList()
    {
        // Covers every owned card, not only those in the deck, and removes duplicate resource IDs
        // while keeping first-seen order.
        List<AppUserCard> card_master = AppUserCardManager.GetInstance().GetCardList();
        List<int> id_list = new List<int>();
        for ( int i=0,len=card_master.Count;i<len; i++) {
            int id = card_master[i].GetResourceID();
            if ( !id_list.Contains( id ) ) {
                id_list.Add( id );
            }
        }
        return id_list.ToArray();
    }

    /// <summary>
    /// 所有しているカードのボイスIDを取得
    /// </summary>
    public static int[] GetUserCardVoiceIDList()
    {
        List<AppUserCard> card_master = AppUserCardManager.GetInstance().GetCardList();
        List<int> id_list = new List<int>();
        for ( int i=0,len=card_master.Count;i<len; i++) {
            // Unlike GetDeckVoiceIDList, this reads the voice ID from the card itself rather than
            // from its skill.
            int id = card_master[i].GetVoiceID();
            if ( !id_list.Contains( id ) ) {
                id_list.Add( id );
            }
        }
        return id_list.ToArray();
    }

    /// <summary>
    /// カードデータの描画設定
    /// 現在のデッキステートで描画を行う
    /// </summary>
    public static GameObject AppearanceSetting( AppCardDataInterface master_card, GameObject game_object, params eCardListStatus[] with_out )
    {
        // Passes no new_masters list, so the New badge is always hidden through this overload and
        // the next one.
        return AppearanceSetting(master_card, game_object, AppUserCardManager.GetInstance().GetDeck(), with_out );
    }

    /// <summary>
    /// カードデータの描画設定
    /// デッキ状態を指定して行う
    /// </summary>
    public static GameObject AppearanceSetting(AppCardDataInterface card, GameObject game_object, int[] deck, params eCardListStatus[] with_out )
    {
        return AppearanceSetting( card, game_object, deck, null,with_out );
    }

    public static GameObject AppearanceSetting(AppCardDataInterface card, GameObject game_object, int[] deck, List<int> new_masters, params eCardListStatus[] with_out)
    {
        AppItemTableComponent card_contents = aeGameObject.GetComponent<AppItemTableComponent>( game_object );
        // Enum.GetValues returns the members in value order, so each status is processed exactly
        // once per call.
        var all_status = (eCardListStatus[])Enum.GetValues( typeof( eCardListStatus ) );
        var user_card  = card as AppUserCard;
        for ( int i=0;i<all_status.Length;i++) {
            eCardListStatus _status = all_status[i];

            // with_outボタン判定
            int index = Array.FindIndex
            (
                with_out, 
                delegate ( eCardListStatus chk )
                {
                    return chk == _status;
                }
            );
            if ( index!=-1) {
                GameObject obj = card_contents.GetObjectFromKey( with_out[index].ToString() );
                if (null != obj) {
                    obj.SetActive( false );
                }
                continue;
            }

            switch ( _status ) {
                // Button and SkillThumbnail do nothing here, and DisableState and SkillValue match
                // no case, so their objects are left as they are; SetDisableState drives the
                // DisableState object.
                case eCardListStatus.Button: 

                    break;
                case eCardListStatus.Level: 

                   // A user card shows its level over its maximum level. The maximum is tinted
                   // EXPANDABLED_COLLOR once any expansion has happened and white otherwise. A
                   // card that is not a user card shows 1 over 1, and its tint is left unchanged.
                   AppNumberComponent level  = aeGameObject.GetComponent<AppNumberComponent>( card_contents.GetObjectFromKey( all_status[i].ToString() ) );
                   if (null != user_card) {
                       level.SetNumber( user_card.GetLevel() );
                       level.SetCommonNumber( user_card.GetLevelMax() );
                       if (0 < user_card.GetExpandedCount()) {
                           level.SetCommonNumberColor( EXPANDABLED_COLLOR );
                       } else {
                           level.SetCommonNumberColor( Color.white );
                       }
                   } else {
                       level.SetNumber( 1 );
                       level.SetCommonNumber( 1 );
                   }
                    break;
                case eCardListStatus.Cost: 

                   // The Cost object is itself an item table whose own child keyed "Cost" holds
                   // the number component.
                   GameObject cost_object  = card_contents.GetObjectFromKey( all_status[i].ToString() );
                   AppNumberComponent num = aeGameObject.GetComponent<AppNumberComponent>
                   (
                       aeGameObject.GetComponent<AppItemTableComponent>( cost_object ).GetObjectFromKey( eCardListStatus.Cost.ToString() )
                   );
                   num.SetNumber( card.GetCost() );
                    break;
                case eCardListStatus.BubleIcon: 

                    UISprite biule_icon = aeGameObject.GetComponent<UISprite>( card_contents.GetObjectFromKey( all_status[i].ToString() ) );
                    // The sprite name is "Flame_" followed by the attack type's enum name; for
                    // example, SingleShoot gives "Flame_SingleShoot".
                    biule_icon.spriteName = "Flame_" + card.GetAttackType();

                    break;
                case eCardListStatus.Reality: 

                   UISprite reality  = aeGameObject.GetComponent<UISprite>( card_contents.GetObjectFromKey( all_status[i].ToString() ) );
                   // The integer rarity is cast to eReality so that its name forms the sprite, for
                   // example 3 gives "Reality_SR". MakePixelPerfect then resizes the sprite to its
                   // native size.
                   reality.spriteName  = "Reality_" + (AppSkillDataHelper.eReality)card.GetRarity();
                   reality.MakePixelPerfect();

                    break;
                case eCardListStatus.Set: 
                    // デッキに設定されている。
                    {
                        if (null != user_card) {
                            // The badge is shown when the user card's ID appears anywhere in the
                            // given deck. For a card that is not a user card, the badge is not
                            // touched.
                            GameObject set_object = card_contents.GetObjectFromKey( eCardListStatus.Set.ToString() );
                            int deck_index        = Array.FindIndex
                            (
                                deck,
                                delegate ( int chk_index )
                                {
                                    return chk_index == user_card.GetID();
                                }
                            );
                            if (deck_index!=-1) {
                                set_object.SetActive( true );
                            } else {
                                set_object.SetActive( false );
                            }
                        }
                        
                    }
                    break;
                case eCardListStatus.SkillThumbnail: 

                    break;
                case eCardListStatus.Favorite:
                    {
                        GameObject set_object = card_contents.GetObjectFromKey( all_status[i].ToString() );
                        // A protected user card shows the favourite mark; master cards always hide
                        // it.
                        set_object.SetActive( user_card != null ? user_card.GetProtected() :false );
                    }
                    break;
                case eCardListStatus.New: 
                    {
                        GameObject new_obj = card_contents.GetObjectFromKey( all_status[i].ToString() );
                        // The badge is shown only when new_masters is non-null, contains the
                        // card's master ID, and the manager has a record for that ID.
                        new_obj.SetActive( new_masters != null && new_masters.Contains( card.GetMasterID() ) && AppUserCardManager.GetInstance().HasRecord( card.GetMasterID()) );
                    }
                    break;
                case eCardListStatus.StatusBase: 

                    GameObject card_status = card_contents.GetObjectFromKey( all_status[i].ToString() );
                    if (null != card_status) {
                        UISprite  status_base  = aeGameObject.GetComponent<UISprite>( card_status );
                        // The sprite name is "StatusBase_" plus the attack type name. This step is
                        // skipped when the row has no StatusBase object.
                        status_base.spriteName = eCardListStatus.StatusBase.ToString() + '_' +  card.GetAttackType();
                    }
                    break;
                case eCardListStatus.Status:  
                    if (null != user_card) {
                        // Status is filled only for user cards, because its weapon parameters come
                        // from the user card.
                        CardStatusSetting( user_card, card_contents.GetObjectFromKey( eCardListStatus.Status.ToString() ) );
                    }
                    break;
                case eCardListStatus.Expandable:
                    if (null != user_card) {
                        // Shows one icon per expansion, laid out left to right with a spacing
                        // equal to the first child's sprite width. That width is read before any
                        // child is added or removed, so the object needs at least one child with a
                        // UISprite.
                        var   game_obj  = card_contents.GetObjectFromKey( all_status[i].ToString() );
                        if (null == game_obj) break;

                        Transform tf  = game_obj.transform;
                        int count     = user_card.GetExpandedCount();
                        float width   = (aeGameObject.GetComponent<UISprite>( tf.GetChild( 0 ).gameObject ).width);

                        // With fewer children than count, child 0 is cloned count−1 times under
                        // the same parent. For example, 1 child and count 3 gives 3 children.
                        if ( tf.childCount < count ) {
                            Transform sample = tf.GetChild( 0 );
                            GameObject sample_obj = sample.gameObject;
                            
                            for (int j=1;j<count;j++) {
                                GameObject obj = aeGameObject.Copy( sample_obj );
                                obj.transform.parent     = sample.parent;
                                obj.transform.localScale = Vector3.one;
                            }
                        } else if ( tf.childCount > count  ) {
                            // Deletes child 0 repeatedly until childCount equals count. The last
                            // remaining child is hidden instead of deleted, so it survives as the
                            // clone template; count 0 therefore ends with one hidden child.
                            do {
                                if (1 == tf.childCount) {
                                    tf.GetChild( 0 ).gameObject.SetActive( false );
                                    break;
                                }
                                aeGameObject.DeleteImmediate( tf.GetChild( 0 ).gameObject );
                                
                            } while ( tf.childCount != count );
                        }

                        Vector3 pos = Vector3.zero;
                        // Places the first count children at x = 0, width, 2×width and so on, and
                        // reactivates any child that was hidden. For example, width 20 and count 3
                        // gives 0, 20 and 40.
                        for (int j=0;j<count;j++) {
                            Transform expand_tf  = tf.GetChild( j );
                            if (!expand_tf.gameObject.activeSelf) {
                                expand_tf.gameObject.SetActive( true );
                            }
                            expand_tf.localPosition  = pos;
                            pos.x += width;
                        }
                    }
                    break;
            } 
        }
        return game_object;
    }

    /// <summary>
    /// 不活性状態にする
    /// </summary>
    public static UILabel SetDisableState(GameObject game_object, eDisableState state)
    {
        // The overlay is the DisableState object, which has children named "Label" and "Off". None
        // hides the overlay. The label text is set from DISABLE_STATE_NAMES for every state, even
        // when the overlay is hidden. The label is returned so the caller can adjust it further.
        AppItemTableComponent card_contents = aeGameObject.GetComponent<AppItemTableComponent>( game_object );
        GameObject obj      = card_contents.GetObjectFromKey( eCardListStatus.DisableState.ToString() );
        UILabel label       = aeGameObject.GetComponent<UILabel>( aeGameObject.GetObjectChild( obj,"Label" ) );
        UISprite  off_color = aeGameObject.GetComponent<UISprite>( aeGameObject.GetObjectChild( obj,"Off" ) );
        switch ( state ) {
            case eDisableState.None:
                obj.SetActive( false );
                break;
            case eDisableState.Select: 
                obj.SetActive( true );
                off_color.color = SELECT_COLOR;
                break;
            case eDisableState.Set:
            case eDisableState.SelectBase:
            case eDisableState.CostOver:
            case eDisableState.Favorite:
            case eDisableState.MaterialOnly:
            case eDisableState.SameCardSelected:
            case eDisableState.MaxLevel:
            case eDisableState.MaxSelected:
            case eDisableState.Changeing:
                obj.SetActive( true );
                off_color.color = Color.black;
                break;
            case eDisableState.Change:
                obj.SetActive( true );
                off_color.color = SELECT_COLOR;
                break;
        }
        label.text = DISABLE_STATE_NAMES[(int)state];
        return label;
    }

    /// <summary>
    /// ステータスの情報を設定
    /// </summary>
    static GameObject CardStatusSetting(AppUserCard user_card, GameObject game_object)
    {
        // Computes weapon parameters from the user card, then delegates to the overload that
        // writes the labels.
        var _param = AppWeaponParameter.GetWeaponStatus( user_card );
        return CardStatusSetting( user_card, _param, game_object );
    }

    /// <summary>
    /// ステータスの情報を設定
    /// </summary>
    static GameObject CardStatusSetting(AppCardDataInterface master_card, AppWeaponParameter parametor, GameObject game_object)
    {
        AppItemTableComponent card_status = aeGameObject.GetComponent<AppItemTableComponent>( game_object );
        UILabel attack_power              = aeGameObject.GetComponent<UILabel>( card_status.GetObjectFromKey( eCardStatusName.Attack.ToString() ) );
        attack_power.text                 = AppNumber.NumToCommaString( parametor.GetAttackPower() );

        UILabel repeat_count              = aeGameObject.GetComponent<UILabel>( card_status.GetObjectFromKey( eCardStatusName.RemineCount.ToString() ) );
        // Formats as ammo count, "×", then the recover count; for example, 12 and 3 give "12×3".
        repeat_count.text                 = parametor.GetAmmoCount() + "×" + master_card.GetAmmoRecoverPercount();
        UILabel recovery_rate             = aeGameObject.GetComponent<UILabel>( card_status.GetObjectFromKey( eCardStatusName.Recovery.ToString() ) );
        recovery_rate.text                = AppNumber.NumToCommaString( parametor.GetRecoveryRate() );

        
        // スキルの説明
        UILabel skill_desc                = aeGameObject.GetComponent<UILabel>( card_status.GetObjectFromKey( eCardStatusName.Skill.ToString() ) );
        // The skill is dereferenced without a check, so the card's skill ID must exist in the
        // skill master. The SkillDesc label is optional.
        AppMasterCardSkill skill          = GetCardSkill( master_card );
        skill_desc.text                   = skill.GetTitle();
        skill_desc.MakePixelPerfect();
        
        UILabel skill_effect              = aeGameObject.GetComponent<UILabel>( card_status.GetObjectFromKey( eCardStatusName.SkillDesc.ToString() ) );
        if (null != skill_effect) {
            skill_effect.text = skill.GetDesc();
        }
        return game_object;
    }


    /// <summary>
    /// 指定のカードを売却した時の売却額計算
    /// </summary>
    public static int GetSellMoneyList(AppUserCard[] list)
    {
        // A null list gives 0. For each card, the result adds its experience divided by the money
        // margin (truncated to an integer) plus a flat value for N, R or SR. Any other rarity,
        // including SSR, adds 0. For example, exp 250, margin 10 and an R value of 100 give 25 +
        // 100 = 125.
        int money = 0;

        if (null != list) {

            for (int i = 0, len = list.Length; i < len; i++)
            {
                int reality = 0;
                switch ( (AppSkillDataHelper.eReality) list[i].GetRarity()) 
                {
                    case AppSkillDataHelper.eReality.N: 
                        reality = (int)AppMasterConfig.GetNormalSellValue();
                        break;
                    case AppSkillDataHelper.eReality.R: 
                        reality = (int)AppMasterConfig.GetRareSellValue();
                        break;
                    case AppSkillDataHelper.eReality.SR: 
                        reality = (int)AppMasterConfig.GetSrareSellValue();
                        break;
                }

                // 計算
                money += (int)(list[i].GetExp() / AppMasterConfig.GetMoneyMargin()) + reality;
            }
        }
        return money;
    }

    /// <summary>
    /// 指定のカードで強化を行った時に入手できる経験値計算
    /// </summary>
    public static int GetSynthsisExp(AppUserCard base_card, AppUserCard[] list)
    {
		// A null or empty list returns 0, and a null base card also ends with 0 because the loop
		// never runs.
		if ( null == list || list.Length == 0 ) {
			return 0;
		}
        int exp = 0;
        if (null != list) {
            float reality = 0f;

            if (null != base_card && null != list && 0 < list.Length) {
                for (int i = 0, len = list.Length; i < len; i++)
                {
                    // The bonus is a percentage that starts at 100. A material whose attack type
                    // is ALL or matches the base card's type adds the weapon bonus. Inside that
                    // match only, a card with material flag 1 also adds the material bonus. Having
                    // the same master ID as the base card adds the same-card bonus, whatever the
                    // type.
                    float    weapon_bounus = 100 ;

                    if ( AppSkillDataHelper.eBubleAttackType.ALL == list[i].GetAttackType() ||
                        base_card.GetAttackType() == list[i].GetAttackType() ) {
                            // 属性が一致すれば。
                            weapon_bounus += AppMasterConfig.GetWeaponBounus();

                            if (1 == list[i].GetMaterial()) {
                                weapon_bounus += AppMasterConfig.GetMaterialBounus();
                            }
                        }

                    if (base_card.GetMasterID() == list[i].GetMasterID())
                    {
                        weapon_bounus += AppMasterConfig.GetSameCardBounus();
                    }

                    switch ( (AppSkillDataHelper.eReality) list[i].GetRarity() ) {
                        case AppSkillDataHelper.eReality.N: 
                            reality = AppMasterConfig.GetNormalSynthesisValue();
                            break;
                        case AppSkillDataHelper.eReality.R: 
                            reality = AppMasterConfig.GetRareSynthesisValue();
                            break;
                        case AppSkillDataHelper.eReality.SR: 
                            reality = AppMasterConfig.GetSrareSynthesisValue();
                            break;
                    }

                    // Each card contributes floor((rarity value + floor(exp / exp margin)) × bonus
                    // / 100). For example, exp 250, margin 10, N value 50 and bonus 130 give
                    // floor(75 × 1.3) = 97.
                    var _exp = (int)Mathf.Floor( list[i].GetExp() / AppMasterConfig.GetExpMargin() );
                    exp += (int)Mathf.Floor( (reality + _exp )* (weapon_bounus/100));
                }
            }
        }
        return exp;
    }


    /// <summary>
    /// 指定のカードで強化を行った時に入手できる増加上限回数
    /// </summary>
    public static int GetExpanableCount(AppUserCard base_card, AppUserCard[] list)
    {
		// Returns 0 once the base card's expanded count has reached its expandable count.
		// Otherwise it counts list cards sharing the base card's master ID; that count is capped
		// later, by the level ceiling in GetExpanabledLevelMaxSynthesised.
		if ( null == list || list.Length == 0 || base_card.GetExpandedCount() >= base_card.GetExpandableCount()) {
			return 0;
		}

        int count = 0;

        for (int i = 0, len = list.Length; i < len; i++)
        {
            if (base_card.GetMasterID() == list[i].GetMasterID())
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// 最大レベル増加を考慮した指定のカードで強化を行った時の最大レベル計算
    /// </summary>
    public static int GetExpanabledLevelMaxSynthesised(AppUserCard base_card, AppUserCard[] list)
	{
		// Computes the synthesis experience first and passes it to the three-argument overload.
		return GetExpanabledLevelMaxSynthesised(base_card, list, GetSynthsisExp(base_card,list));
	}

    /// <summary>
    /// 最大レベル増加を考慮した指定のカードで強化を行った時の最大レベル計算
    /// </summary>
	public static int GetExpanabledLevelMaxSynthesised(AppUserCard base_card, AppUserCard[] list, int get_exp)
	{
        int max_level = base_card.GetLevelMax();

        //増加可能数取得
        var add_count = GetExpanableCount(base_card, list);
        // Each same-master material raises the cap by 5, then the result is clamped to
        // GetLevelExpandableMax. For example, a cap of 40, 2 matches and an expandable max of 45
        // give 50, which is clamped to 45.
        max_level += add_count * 5;

        // 限界突破最大レベルを超えた場合は、限界突破最大レベルに丸める
        if (max_level > base_card.GetLevelExpandableMax())
        {
            max_level = base_card.GetLevelExpandableMax();
        }

		return max_level;
	}


    /// <summary>
    /// 経験値ゲージの現在値を取得
    /// </summary>
    public static float GetExpGaugeValue(AppUserCard card)
    {
        // Card exp table entries hold cumulative totals, so this gives the fraction of progress
        // through the current level. For example, with entries L1=100 and L2=250, a level-2 card
        // with exp 160 gives (160−100)/(250−100) = 0.4.
        int now = GetLevelUpExp( card.GetLevel() - 1 );
        int max = GetLevelUpExp( card.GetLevel() ) - now;

        return (float)(card.GetExp() - now) / (float)(max);
    }

    /// <summary>
    /// 強化に必要な費用を算出
    /// </summary>
    public static int GetSynthsisMoney(AppUserCard base_card, AppUserCard[] list)
    {
        if (null == base_card || null == list || 0 == list.Length) {
            return 0;
        }

        // The cost is base level × fixed value × number of materials; for example, level 10, a
        // fixed value of 100 and 3 cards give 3000.
        return base_card.GetLevel() * AppMasterConfig.GetSynthesisFixValue1() * list.Length;
    }

    /// <summary>
    /// 指定したレベルを上げる為に必要な経験値を取得する
    /// </summary>
    public static int GetLevelUpExp(int level)
    {
        // Level 0 returns 0, so a level-1 card's progress starts from zero. A level missing from
        // the table also yields 0.
        if (0 == level) {
            return 0;
        }

        AppMasterCardExp[] master_exp = AppMaster.GetCardExp();
        int hit = Array.FindIndex
        (
            master_exp,
            delegate ( AppMasterCardExp card  )
            {
                return card.GetLevel() == level;
            }
        );

        return (-1 != hit) ? master_exp[hit].GetExp() : 0;
    }

    /// <summary>
    /// 指定したカードが次のレベルへ行くのに必要な経験値を取得する
    /// </summary>
    public static int GetNextExp( AppUserCard user_card )
    {
        // For example, level 2 with an L2 entry of 250 and exp 160 gives 90.
        int result = GetLevelUpExp( user_card.GetLevel() ) - user_card.GetExp();
        return result;
    }

    /// <summary>
    /// 指定の経験値から所持経験値に相当するレベルを返す
    /// </summary>
    public static int GetLevel(int exp)
    {
        // Scans the table in order for the first entry whose threshold exceeds exp, and returns
        // that entry's level. Exp at or beyond every threshold returns the last entry's level.
        // With L1=100 and L2=250: exp 50 gives 1, exp 160 gives 2, and exp 300 gives 2. The table
        // must be ascending and non-empty.
        var exp_list = AppMaster.GetCardExp();

        int index    = 0;

        do 
        {
            if (exp_list[index].GetExp() > exp) {
                break;
            }
            index++;

        } while (index < exp_list.Length);

        return exp_list[Math.Min(index, exp_list.Length - 1)].GetLevel();
    }

    /// <summary>
    /// 現在のデッキデータから、謳っているスキルデータを取得して返す
    /// </summary>
    public static AppMasterCardSkill[] GetUserSkill()
    {
		// Returns one skill per deck slot in deck order, keeping duplicates and yielding null
		// where no skill matches.
		int[] ids = AppUserCardManager.GetInstance().GetDeck();
		return Array.ConvertAll<int,AppMasterCardSkill> ( ids, delegate ( int id ) {
			AppUserCard user_card = AppUserCardManager.GetInstance().GetCardData( id );
			return GetCardSkill( user_card );
		} );
    }

    public static AppUserCard[] GetUserDeckCards()
    {
        int[] ids = AppUserCardManager.GetInstance().GetDeck();
        return Array.ConvertAll<int, AppUserCard> (ids, delegate ( int id ) {
            return AppUserCardManager.GetInstance().GetCardData( id );
        } );
    }

    /// <summary>
    /// カードが保持するスキルを返す
    /// </summary>
    public static AppMasterCardSkill GetCardSkill( AppCardDataInterface card )
    {
        // Performs a linear scan of the skill master and returns the first skill whose ID equals
        // the card's skill ID, or null.
        AppMasterCardSkill[] master_skill = AppMaster.GetCardSKill();

        for (int i = 0, len = master_skill.Length; i < len; i++)
        {
            if ( master_skill[i].GetID() == card.GetSkillID() ) {
                return master_skill[i];
            }
        }
        return null;
    }

    /// <summary>
    /// カードを指定の条件で絞り込む
    /// </summary>
    public static AppCardDataInterface[] RefineCards(bool is_all, AppSkillDataHelper.eReality[] rarityes, AppSkillDataHelper.eBubleAttackType[] types)
    {
        // Filters the full master card table.
        AppCardDataInterface[] cards = AppMaster.GetCard();

        return RefineCards( cards, is_all, rarityes, types );
    }

    /// <summary>
    /// カードを指定の条件で絞り込む
    /// </summary>
    public static AppCardDataInterface[] RefineCards(AppCardDataInterface[] cards, bool is_all, AppSkillDataHelper.eReality[] rarityes, AppSkillDataHelper.eBubleAttackType[] types)
    {
        // Filtering runs only when both the rarity array and the type array are non-empty;
        // otherwise an empty array is returned.
        if (null != rarityes && 0<rarityes.Length && null != types && 0<types.Length) {

            List<RefineCardDelegate> refinecard_delegates = new List<RefineCardDelegate>();

            AppUserCardManager manager = AppUserCardManager.GetInstance();

			// The server time is read once, so every card is compared against the same instant.
			DateTime today = AppMasterConfig.GetServerTime();

            // Unless is_all is set, only cards whose master ID has a record in the user card
            // manager pass.
            if (!is_all) {

                refinecard_delegates.Add(
                    delegate ( AppCardDataInterface card )
                    {
                        return manager.HasRecord( card.GetMasterID() );
                    }
                );
            }

            // カードレアリティでの絞り込みデリゲート
            refinecard_delegates.Add(
                delegate ( AppCardDataInterface card )
                {
                    for (int i = 0, len = rarityes.Length; i < len; i++)
                    {
                        if ( rarityes[i] == (AppSkillDataHelper.eReality)card.GetRarity() ) {
                            return true;
                        }
                    }
                    return false;
                }
            );

            // 属性
            refinecard_delegates.Add(
                delegate ( AppCardDataInterface card )
                {
                    for (int i = 0, len = types.Length; i < len; i++)
                    {
                        if (types[i] == card.GetAttackType()) {
                            return true;
                        }
                    }
                    return false;
                }
            );

			refinecard_delegates.Add(
				delegate(AppCardDataInterface card){
					// The comparison is strict, so a card passes only once its gallery display
					// date is earlier than the server time.
					return card.GetGalleryDisplayDate() < today;
				}
			);


			// A card is kept only if every predicate returns true; checks run in the order added
			// and stop at the first failure.
			return Array.FindAll
			(
	            cards,
	            delegate ( AppCardDataInterface card )
	            {
	                for (int i = 0, len = refinecard_delegates.Count; i < len; i++)
	                {
	                    if (!refinecard_delegates[i](card)) {
	                        return false;
	                    }
	                }
	                return true;
	            }
			);
        }
        return new AppMasterCard[0];
    }

    private delegate bool RefineCardDelegate(AppCardDataInterface card);
}
