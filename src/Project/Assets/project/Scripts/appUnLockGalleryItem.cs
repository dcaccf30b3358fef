/*
 * Asks the server to unlock a gallery item and, on success, copies the returned currency balances
 * into the user data before notifying the listener. Request with arguments stores the item,
 * category and local parameter, and the parameterless Request builds m_field from the stored
 * values, including the skip-warning flag, and sends it. Calling SetSkipWarningFlag and then
 * Request() resends the same item with the changed flag. Errors reach the listener only from
 * OnHiddenEnd.
 */
using UnityEngine;
using aeJson;
using System.Collections.Generic;

//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestUnLockGalleryItem
//!
//! @brief  ギャラリーアイテムのアンロック処理
//---------------------------------------------------------------------------------------------------------
public class AppRequestUnLockGalleryItem : aeHttpResponseBase
{
	public interface ResponseUnLockItem {
		void OnError( string error );
		
		void OnSuccess();
	}

    int m_item_id;
    int m_item_category_id;
    int m_local_param;
    int m_skip_warning;

    private ResponseUnLockItem m_response;

    public AppRequestUnLockGalleryItem( ResponseUnLockItem response )
    {
        m_response = response;
        m_skip_warning = 0;//最初は確認させる
    }

    public void Request( int item_id, int local_param, int item_category_id )
    {
        m_item_id = item_id;
        m_local_param = local_param;
        m_item_category_id = item_category_id;

        Request();
    }

    public void Request()
    {
        // m_field is rebuilt on each send, so Retry replays exactly the values of the last send.
        m_field = new Dictionary<string,object>();
        m_field.Add( "item_id", m_item_id );
        m_field.Add( "local_param", m_local_param );
        m_field.Add( "skip_warning", m_skip_warning );
        m_field.Add( "item_category_id", m_item_category_id );

        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create( this, "gallery/unlockItem", m_field );
    }

    public void SetSkipWarningFlag( bool is_skip )
    {
        // Stored as 1 or 0 because the flag is sent as an int.
        m_skip_warning = (is_skip)? 1 : 0;
    }

    public override void OnSuccess(aeJsonData data)
    {
        base.OnSuccess(data);

        AppUserData user_data = AppUser.GetUser();
        // Stone, free stone, gacha point and money are all overwritten from the response before
        // the listener is told of success.
        user_data.SetStone( (int)data["stone"] );
        user_data.SetFreeStone( (int)data["free_stone"] );
        user_data.SetFreeGachaPoint( (int)data["gacha_point"] );
        user_data.SetMoney( (int)data["money"] );

        m_response.OnSuccess();
    }
    
    public override void OnError(string error)
    {
        base.OnError(error);
    }
    
    protected override void OnHiddenEnd()
    {
        base.OnHiddenEnd();
        
        m_response.OnError( m_error_code );
    }

    //アンロックしたギャラリーアイテムIDを返す
    public int GetItemID()
    {
        // The id stays set after success, so the listener can read it in its OnSuccess.
        return m_item_id;
    }

    protected override void Retry()
    {
        base.Retry();
        
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create(this, "gallery/unlockItem", m_field );
    }
}
