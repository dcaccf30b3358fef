/*
 * Extends the card list with multi-selection up to m_max_select_num cards. m_card_list holds the
 * selected cards in tap order. m_is_select_state records, per list index, whether a card may be
 * tapped. SetSelectState gives each created item an overlay: locked as protected or already in the
 * deck, labeled with its selection order, or locked because the limit is reached. A tap toggles
 * membership and plays a sound. If the change crosses the limit, every item is recomputed;
 * otherwise only the order labels are rewritten.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppBaseCardSelectListCreator : AppCardListCreator {

    protected List<AppUserCard> m_card_list;

    protected bool[] m_is_select_state;

    protected int m_max_select_num;

    public AppBaseCardSelectListCreator() {
        // 空
    }

    public override void Initialize() {
        base.Initialize();

        // Holds one flag per card in m_cards and is sized after base.Initialize fills that list.
        // The same index is used for button IDs, m_cards and m_cached_objects.
        this.m_is_select_state = new bool[this.m_cards.Count];
    }

    public override void LoadExecution() {
        base.LoadExecution();

    }

    protected override void SetAppearance( int index ) {

        base.SetAppearance( index );

        // Resets the item to tappable. SetSelectState then clears the flag again for protected
        // cards, cards in the deck, and cards blocked by the limit.
        this.m_is_select_state[ index ] = true;

        this.SetSelectState( index );
    }

    public override GameObject GetTableItemObject( int index, AppCardListViewComponent table_view ) {

        // The return value is ignored. The item is read back from m_cached_objects, which the base
        // call fills.
        base.GetTableItemObject( index, table_view );

        // SE再生を切る
        aeUIPlaySoundComponent sound = aeGameObject.GetComponent<aeUIPlaySoundComponent>( this.m_buttons[ index ].gameObject );
        // Mutes the button's own sound, so the enter and cancel sounds played in OnCardTaped are
        // the only tap feedback.
        sound.enabled = false;

        return this.m_cached_objects[ index ];
    }

    protected virtual void SetSelectState( int index ) {

        // Clears the previous overlay first. Checks then run in priority order: protected, then in
        // the deck, then selection and limit. The first two return early.
        AppDeckHelper.SetDisableState( m_cached_objects[ index ], AppDeckHelper.eDisableState.None );

        var user_card = m_cards[ index ] as AppUserCard;

        if( user_card.GetProtected() ) {
            AppDeckHelper.SetDisableState( m_cached_objects[ index ], AppDeckHelper.eDisableState.Favorite );
            this.m_is_select_state[ index ] = false;
            return;
        }

        for( int i = 0; i < m_deck.Length; ++i ) {
            if( m_deck[ i ] == user_card.GetID() ) {
                AppDeckHelper.SetDisableState( m_cached_objects[ index ], AppDeckHelper.eDisableState.Set );
                this.m_is_select_state[ index ] = false;
                return;
            }
        }

        if( m_card_list.Contains( user_card ) ) {
            UILabel label = AppDeckHelper.SetDisableState( m_cached_objects[ index ], AppDeckHelper.eDisableState.Select );
            // Appends the selection order. For example, the second of three allowed picks shows
            // "(2/3)".
            label.text += "\n(" + ( this.m_card_list.IndexOf( user_card ) + 1 ) + "/" + this.m_max_select_num + ")";
        }
        // Only unselected cards are locked when the list is full. Selected cards stay tappable so
        // they can be deselected.
        if( m_card_list.Contains( user_card ) == false && m_card_list.Count >= this.m_max_select_num ) {
            AppDeckHelper.SetDisableState( m_cached_objects[ index ], AppDeckHelper.eDisableState.MaxSelected );
            this.m_is_select_state[ index ] = false;
            return;
        }
    }

    protected override void OnCardTaped( aeUIButtonComponent button ) {

        // Taps on locked cards are ignored entirely, with no sound and no callback.
        if( !m_is_select_state[ button.GetID() ] ) {
            return;
        }

        var user_card = m_cards[ button.GetID() ] as AppUserCard;

        if( m_card_list.Contains( user_card ) ) {

            int before_count = m_card_list.Count;

            aeSoundManager.GetSE().Play( aeSoundFileName.eList.SE_Cancel );
            
            m_card_list.Remove( user_card );

            AppDeckHelper.SetDisableState( m_cached_objects[ button.GetID() ], AppDeckHelper.eDisableState.None );

            // If the list was full before removal, other cards carry MaxSelected and must be
            // recomputed. For example, with a max of 3, removing one of 3 unlocks them. Otherwise
            // only the order labels shift.
            if( before_count >= m_max_select_num ) {
                this.AllSelectStateUpdate();
            }
            else {
                this.UpDateSelectedLabel();
            }
        } else {
            aeSoundManager.GetSE().Play( aeSoundFileName.eList.SeEnter );

            m_card_list.Add( user_card );

            // Reaching the limit locks every other unselected card, so all created items are
            // recomputed.
            if( m_card_list.Count >= m_max_select_num ) {
                this.AllSelectStateUpdate();
            }
            else {
                this.UpDateSelectedLabel();
            }
        }
        // Redraws the tapped item against the updated selection.
        this.SetAppearance( button.GetID() );
        base.OnCardTaped( button );
    }

    protected void AllSelectStateUpdate() {

        for( int i = 0; i < m_cached_objects.Length; ++i ) {

            // Items not created yet are skipped. They get their state when SetAppearance runs for
            // them.
            if( m_cached_objects[ i ] == null ){
                continue;
            }

            this.m_is_select_state[ i ] = true;
            this.SetSelectState( i );

            if ( this.m_is_select_state[ i ] && !m_card_list.Contains( m_cards[ i ] as AppUserCard ) ) {
                AppDeckHelper.SetDisableState( m_cached_objects[ i ], AppDeckHelper.eDisableState.None );
            }
        }
    }

    protected void UpDateSelectedLabel() {

        // Loops over m_cards.Count but indexes m_cached_objects, so the cache must be at least as
        // long as the card list.
        for( int i = 0; i < m_cards.Count; ++i ) {
            if( m_cached_objects[ i ] == null ){
                continue;
            }

            var user_card = m_cards[ i ] as AppUserCard;

            // Rewrites every selected label so the order numbers stay consecutive. For example,
            // removing the first of three turns "(2/3)" into "(1/3)".
            if( m_card_list.Contains( user_card ) ) {
                UILabel label = AppDeckHelper.SetDisableState( m_cached_objects[ i ], AppDeckHelper.eDisableState.Select );
                label.text += "\n(" + ( this.m_card_list.IndexOf( user_card ) + 1 ) + "/" + this.m_max_select_num + ")";
            }
        }
    }

    private void OnConfirmated( AppPopUpWindow window, aeUIButtonComponent button ) {
        window.Hidden( null );
    }

    protected override void OnDetailsWindowOK( int id ) {
        bool change = false;

        var user_card = m_cards[ id ] as AppUserCard;

        // A selected card that became protected in the details window is dropped from the
        // selection. An unprotected card has its overlay cleared before recomputing.
        if( m_card_list.Contains( user_card ) && user_card.GetProtected() ) {
            this.m_card_list.Remove( user_card );
            change = true;
        }

        if( !user_card.GetProtected() ) {
            AppDeckHelper.SetDisableState( m_cached_objects[ id ], AppDeckHelper.eDisableState.None );
            change = true;
        }

        base.OnDetailsWindowOK( id );

        if ( change ) {
            AllSelectStateUpdate();
        }
        
        UpDateSelectedLabel();
        
        // Notifies the owner, for example the helper's UpdateMessage, so the displayed counts
        // follow the change.
        if ( m_update_message != null ) {
            m_update_message();
        }
    }

    public AppUserCard[] GetCardList() {
        // Returns a new array in selection order.
        return m_card_list.ToArray();
    }

    public override void Release() {
        base.Release();

        this.m_card_list = null;
    }
}
