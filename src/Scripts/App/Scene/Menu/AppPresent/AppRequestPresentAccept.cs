/*
 * Sends the accept request for one or more present ids to "present/accept". On success it copies
 * the server's stone, money, ticket and gacha point totals into the user data, unlocks gallery
 * items, adds the received cards and refreshes the header, then calls the stored success callback.
 * The field dictionary is kept on the instance so that Retry resends the same ids.
 */
using System.Collections.Generic;
using LitJson;
using aeJson;

public class AppRequestPresentAccept : aeHttpResponseBase {

	//プレゼントを選択した時のコールバック
	public delegate void SuccessCallBack();
	public delegate void ErrorCallBack(string error);

	/// <summary>
	/// Holds one callback; each SetSuccessCallBack replaces the previous one, and OnSuccess calls
	/// it at the end if it is set.
	/// </summary>
	SuccessCallBack m_success_callback;

	public AppRequestPresentAccept(){
	}

	//===========================================================
	// <P>プレゼントを受け取る</P>
	// @param int[] present_id プレゼントID
	//===========================================================
	public void Request( int[] present_id ){

		string	param	= string.Empty;

		// Joins the ids with commas and no trailing comma, so {3, 7, 12} becomes "3,7,12"; an
		// empty array sends an empty string.
		for( int index = 0 ; index < present_id.Length ; index ++ ){

			if( index > 0 ){
				param	+= ",";
			}

			param	+= present_id[ index ].ToString();
		}

		m_field	= new Dictionary<string, object>();
		m_field.Add( "id", param );

		
		aeHttpRequestAuthBase	send	= new aeHttpRequestAuthBase();
		send.Create( this, "present/accept", m_field );
	}

	//===========================================================
	// <P>成功時のコールバック</P>
	// @param AppRequestPresentAccept.SuccessCallBack
	// @return なし
	//===========================================================
	public void SetSuccessCallBack( SuccessCallBack callback ){
		m_success_callback	= callback;
	}

	//===========================================================
	// <P>プレゼント受け取りが成功した場合</P>
	// @param  
	// @return なし
	//===========================================================
	public override void OnSuccess( aeJsonData json )
	{
		base.OnSuccess( json );
		
		//戻り値がエラーでなければ
		AppUser.GetUser().SetStone( ( int )json[ "stone" ] );
		// Balances are overwritten with the server's totals rather than increased, so the local
		// values match the server after each accept.
		AppUser.GetUser().SetFreeStone( ( int )json[ "free_stone" ] );
		AppUser.GetUser().SetMoney( (int)json[ "money" ] );
		AppUser.GetUser().SetGachaTicket( ( int )json[ "gacha_ticket" ] );
		
		AppUser.GetUser().SetFreeGachaPoint( ( int )json[ "gacha_point" ] );
		AppUser.GetUser().SetHealTicket( ( int )json[ "heal_ticket" ] );
		AppUser.GetUser().SetContinueTicket( ( int )json[ "continue_ticket" ] );
		
		//プレゼントアイテム取得データ（クエストクリア時と同様）
		aeJson.aeJsonData	json_present	= json[ "present" ];
		
		if( json_present.GetCount() > 0 ){
			for( int index = 0 ; index < json_present.GetCount() ; index ++ ){
				
				int							category_id	= (int)json_present[ index ][ "category_id" ];
				AppItemCategory.eItemCategoryID	category	= (AppItemCategory.eItemCategoryID)category_id;
				
				int							item_id		= (int)json_present[ index ][ "item_id" ];
				
				
				// Gallery items are the only category handled here; other categories are covered
				// by the totals above or by the "cards" array.
				switch ( category ) {
				case AppItemCategory.eItemCategoryID.GalleryItem:
					AppGCVMasterData.GetInstance().Unlock( item_id );
					break;
				}
			}
		}
		
		aeJson.aeJsonData	json_cards	= json[ "cards" ];
		
		if( json_cards.GetCount() > 0 ){
			for( int index = 0 ; index < json_cards.GetCount() ; index ++ ){
				AppUserCardManager.GetInstance().AddCardData( json_cards[ index ] );
			}
		}
		
		// The header is refreshed after all totals are set and before the callback runs.
		AppHeaderUI.GetInstance().AppryPlayerData();

		if( m_success_callback != null ){
			m_success_callback();
		}
	}
	
	public override void OnError( string error ){
		base.OnError( error );
	}
	
	//リトライ処理
	protected  override void Retry() {
		base.Retry();
		
		aeHttpRequestAuthBase	send	= new aeHttpRequestAuthBase();
		// Resends using the m_field built by the last Request.
		send.Create( this, "present/accept", m_field );
	}
}
