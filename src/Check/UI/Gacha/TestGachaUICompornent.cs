/*
 * Debug OnGUI panel that lists gacha master data once SetGachaData is called. It shows the user's
 * points, stones and tickets, and offers free, ticket or stone draw buttons for each gacha. A
 * press sends a request with this object as the callback receiver. It also moves the status away
 * from Wait, so the list stops drawing. OnSuccess registers the returned cards, hands them to
 * AppGachaEffectScene and switches to UI_GachaEffectScene. The Detail popup's button sets the
 * status back to Wait.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestGachaUICompornent : aeGUIDebugBase, AppRequestFreeGacha.ResponseFreeGacha, AppRequestPayGacha.ResponsePayGacha{
	enum GachaStatus{
			Wait,
			Effect,
			Card,
			Detail,
	}

	/// <summary>
	/// Seconds the Effect countdown starts from, and what it is reset to when the countdown runs
	/// out.
	/// </summary>
	const float EFFECT_TIME = 8;

	AppMasterGacha[] m_gacha_data;
	/// <summary>
	/// OnGUI draws nothing, not even the base GUI, until SetGachaData has run.
	/// </summary>
	bool m_set_flg = false;

	AppRequestFreeGacha m_request_free_gacha;
	AppRequestPayGacha m_request_pay_gacha;

	AppPopUpWindow m_popup_window;

	GachaStatus m_status;

	/// <summary>
	/// Card ids gathered by OnSuccess; CardGet lists them and empties the list when OK is pressed.
	/// </summary>
	List<int> m_get_card_list = new List<int>();

	float m_effect_time = EFFECT_TIME;

	protected override void Start(){
		base.Start();

		// Both requests report back through this object's OnSuccess or OnError.
		m_request_free_gacha = new AppRequestFreeGacha( this );
		m_request_pay_gacha = new AppRequestPayGacha( this );

		// One red confirmation button; pressing it runs OnPopupButtonTouched, which hides the
		// popup and returns to Wait.
		m_popup_window = new AppPopUpWindow();
		m_popup_window.SetButtonCount(1);
		m_popup_window.SetButtonType(
			AppPopUpWindow.eButtonType.Confirmation
		);
		m_popup_window.SetButtonCollor(
			AppPopUpWindow.eButtonCollor.Red
		);
		m_popup_window.SetButtonDelegate(
			OnPopupButtonTouched
		);
		m_popup_window.Create();
	}

	void Update(){

	}

	public void SetGachaData( AppMasterGacha[] data ){
		m_gacha_data = data;
		m_set_flg = true;
	}

	/// <summary>
	/// Each entry of "item" has its "data" added to AppUserCardManager, then read back by its "id",
	/// so the cards array holds the manager's instances. The string "card_id" goes through
	/// int.Parse, which throws if it is not numeric. The effect scene gets free mode, background 0
	/// and a one-element all-false new-flag array, whatever the card count.
	/// </summary>
	public void OnSuccess( aeJson.aeJsonData data ){
		
		aeDebug.Log("OnSuccess!!!!!!!!!!!!!");

		var items = data["item"];
		var count = items.GetCount();
		
		aeDebug.Log("Count:" + count);
		var cards = new AppUserCard[count];
		for( int i = 0; i < count; ++i ){
			var item = items[i];
			aeDebug.Log("cardID:" + item["card_id"]);
			var card_data = item["data"];
			AppUserCardManager.GetInstance().AddCardData(card_data);
			cards[i] = AppUserCardManager.GetInstance().GetCardData((int)card_data["id"]);

			m_get_card_list.Add( int.Parse( (string)item["card_id"] ) );
		}

		AppGachaEffectScene.SetGachaEffectData(
			true,
			0,
			cards,
			new bool[1]
		);

		aeSceneManager.GetInstance().ChangeScene( "UI_GachaEffectScene" );
	}

	public void OnError( string error ){
		/*通信エラー*/
	}

	protected override void OnGUI(){
		if( !m_set_flg ){ return; }
		base.OnGUI();

		// Only Wait draws anything; Effect, Card and Detail show just the base GUI here.
		switch( m_status ){
				case GachaStatus.Wait:
						DrawUI();
						break;
		}
	}

	private void CardGet(){
		var count = m_get_card_list.Count;

		DrawText("取得カード",new Rect(200,200,500,200),100);
		for( int i = 0; i < count; ++i ){
			DrawText("CARD ID:" + m_get_card_list[i],new Rect(100,(250 + 50 * i),500,200),100);			
		}
		// The OK button sits one row below the last id: with 3 cards the ids are at y 250, 300 and
		// 350 and the button at 400.
		if( IsButtonPush( "OK",new Rect(100,(250 + 50 * count),100,50),100 ) ){
			m_get_card_list.Clear();
			m_status = GachaStatus.Wait;
		}
	}

	private void Effect(){
		// Counts down by frame time; at zero or below it moves to Card and resets to EFFECT_TIME.
		// The label truncates, so 2.7 seconds left shows "2".
		m_effect_time -= Time.deltaTime;
		if( m_effect_time <= 0 ){
			m_status = GachaStatus.Card;
			m_effect_time = EFFECT_TIME;
			m_status = GachaStatus.Card;
		} else {
			DrawText("演出中",new Rect(300,500,500,100),100);
			DrawText("残り:" + (int)m_effect_time + "秒",new Rect(100,400,500,100),100);
		}
	}

	private void DrawUI(){
		var count = m_gacha_data.Length;

		// Each gacha takes a block gap_y tall, so entry 1 starts at y 500 and its buttons sit at y
		// 600.
		var base_x = 100;
		var base_y = 300;
		var width = 500;
		var height = 100;
		var gap_y = 200;

		DrawText("Point:" + AppUser.GetUser().GetFreeGachaPoint(),new Rect(base_x,200,width,height),100);
		// The stone shown is free plus paid, but the stone button below checks free stone only.
		DrawText("Stone:" + (AppUser.GetUser().GetFreeStone() + AppUser.GetUser().GetStone() ),new Rect(base_x,230,width,height),100);
		DrawText("Ticket:" + AppUser.GetUser().GetGachaTicket(),new Rect(base_x,260,width,height),100);
		for( int i = 0; i < count; ++i ){
			DrawText("ID:" + m_gacha_data[i].GetID() ,new Rect(base_x,(base_y + gap_y * i),width,height),100);
			DrawText("Cate:" + m_gacha_data[i].GetCategoryID() ,new Rect(base_x + 100,(base_y + gap_y * i),width,height),100);
			DrawText("Use:" + m_gacha_data[i].GetUseCount() ,new Rect(base_x + 200,(base_y + gap_y * i),width,height),100);
			DrawText("Start:" + m_gacha_data[i].GetStartTime() ,new Rect(base_x,(base_y + 30 + gap_y * i),width,height),100);
			DrawText("End:" + m_gacha_data[i].GetEndTime() ,new Rect(base_x,(base_y + 60 + gap_y * i),width,height),100);

			DrawText("N:" + m_gacha_data[i].GetNCardPercent(),new Rect(base_x,(base_y + 90 + gap_y * i),width,height),100);
			DrawText("R:" + m_gacha_data[i].GetRCardPercent(),new Rect(base_x + 100,(base_y + 90 + gap_y * i),width,height),100);
			DrawText("SR:" + m_gacha_data[i].GetSRCardPercent(),new Rect(base_x + 200,(base_y + 90 + gap_y * i),width,height),100);

			if( m_gacha_data[i].GetCategoryID() == AppMasterGacha.GachaType.Free ){

				// Integer division gives how many draws the points pay for, capped at the gacha's
				// limit. Example: 25 points at 10 per draw gives 2; with a limit of 1 it becomes
				// 1.
				var max_count = AppUser.GetUser().GetFreeGachaPoint() / m_gacha_data[i].GetUseCount(); 
				if( max_count > m_gacha_data[i].GetLimitCount() ){ max_count = m_gacha_data[i].GetLimitCount(); }
				// Zero affordable draws shows no draw button for this gacha.
				if( max_count == 0 ){
					//1回も回せないよ！おかしいね
				} else if( max_count == 1 ){
					if( IsButtonPush("1回",new Rect(base_x ,(base_y + 100 + gap_y * i),width / 2,50),100) ){
						m_request_free_gacha.Request(m_gacha_data[i].GetID(),0,1);
						m_status = GachaStatus.Effect;
					}
				} else {
					// More than one draw splits the left half into two quarter-width buttons: one
					// draw and max_count draws.
					if( IsButtonPush("1回",new Rect(base_x ,(base_y + 100 + gap_y * i),width / 2 / 2,50),100) ){
						m_request_free_gacha.Request(m_gacha_data[i].GetID(),0,1);
						m_status = GachaStatus.Effect;
					}
					if( IsButtonPush(max_count + "回",new Rect(base_x + width / 2 / 2 ,(base_y + 100 + gap_y * i),width / 2 / 2,50),100) ){
						m_request_free_gacha.Request(m_gacha_data[i].GetID(),0,max_count);
						m_status = GachaStatus.Effect;
					}
				}
			} else if ( m_gacha_data[i].GetCategoryID() == AppMasterGacha.GachaType.Pay){
				// The ticket button needs both a ticket-enabled gacha and at least one ticket. The
				// stone button needs free stone of at least the use count. Both send the same
				// Request(id, 0).
				if( m_gacha_data[i].CanUseTicket() && AppUser.GetUser().GetGachaTicket() >= 1 ){
					if( IsButtonPush("チケ",new Rect(base_x ,(base_y + 100 + gap_y * i),width / 2 / 2,50),100) ){
						m_request_pay_gacha.Request(m_gacha_data[i].GetID(),0);
						m_status = GachaStatus.Effect;
					}
				}
				if( AppUser.GetUser().GetFreeStone() >= m_gacha_data[i].GetUseCount() ){
					if( IsButtonPush("石",new Rect(base_x + width / 2 / 2 ,(base_y + 100 + gap_y * i),width / 2 / 2,50),100) ){
						m_request_pay_gacha.Request(m_gacha_data[i].GetID(),0);
						m_status = GachaStatus.Effect;
					}
				}
			}

			// The details button fills the right half and opens the popup with the rates from
			// CreateText.
			if( IsButtonPush("詳細",new Rect(base_x + width / 2,(base_y + 100 + gap_y * i),width / 2,50),100) ){
				var text = CreateText(i);
				m_popup_window.SetMainText(text);
				m_popup_window.SetTitleText("詳細");
				m_popup_window.Show();
				m_status = GachaStatus.Detail;
			}
		}
	}

	private void OnPopupButtonTouched( AppPopUpWindow window, aeUIButtonComponent button ){
		m_status = GachaStatus.Wait;
		m_popup_window.Hidden();
	}

	/// <summary>
	/// Lists the rates as SR, then R, then N, skipping any that are zero. Example: SR 3, R 0 and N
	/// 97 give "SR:3%\nN:97%\n".
	/// </summary>
	private string CreateText( int index ){
		var text = string.Empty;
		var sr_per = m_gacha_data[index].GetSRCardPercent();
		if( sr_per != 0 ){
			text += "SR:" + sr_per + "%\n";
		}
		var r_per = m_gacha_data[index].GetRCardPercent();
		if( r_per != 0 ){
			text += "R:" + r_per + "%\n";
		}
		var n_per = m_gacha_data[index].GetNCardPercent();
		if( n_per != 0 ){
			text += "N:" + n_per + "%\n";
		}
		return text;
	}
}
