/*
 * Sends a present code to the "present/code" endpoint and turns the reply into display data.
 * Request fills m_field and sends an authenticated request with this object as the response
 * handler. On success the response updates the saved present list, and each entry of "items"
 * becomes a CodeItem that goes to the success callback along with "title". Retry resends the same
 * m_field, so it relies on Request having run first.
 */
using System.Collections.Generic;

public class AppRequestPresentCode : aeHttpResponseBase
{
	/// <summary>
	/// 成功した時のコールバック
	/// </summary>
	public delegate void SuccessCallBack( string title, CodeItem[] item );
	private SuccessCallBack m_success_callback;

	public class CodeItem
	{
		public string Name;
		public string Unit;
		public int Count;
	}

	/// <summary>
	/// 失敗した時のコールバック
	/// </summary>
	public delegate void ErrorCallBack();
	private ErrorCallBack m_error_callback;

	/// <summary>
	/// リクエスト
	/// </summary>
	/// <param name="code">確認用コード</param>
	public void Request( string code )
	{
		// Kept in a field so Retry can send the identical payload.
		m_field = new Dictionary<string,object>();
		m_field.Add(  "code", code );

		//HTTP成功:OnSuccess 後、OnRequestEnd
		//HTTP失敗:OnError 後、OnRequestEnd
		new aeHttpRequestAuthBase().Create( this, "present/code", m_field );
	}

	/// <summary>
	/// 成功時のコールバック登録
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void SetSuccessCallBack( SuccessCallBack callback )
	{
		m_success_callback = callback;
	}

	/// <summary>
	/// 失敗時のコールバック登録
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void SetErrorCallBack( ErrorCallBack callback )
	{
		m_error_callback = callback;
	}

	/// <summary>
	/// 成功保管
	/// </summary>
	/// <param name="json">Json.</param>
	public override void OnSuccess( aeJson.aeJsonData json )
	{
		base.OnSuccess( json );

		//プレゼントBOXの整理
		AppPresentDataList.SavePresentList( json );

		//アイテムリストを作成
		CodeItem[] items = new CodeItem[json["items"].GetCount()];

		for( int i = 0; i < items.Length; i++ )
		{
			items[i] = new CodeItem();

			// The category decides both the display name (together with item_id) and the unit
			// name.
			AppItemCategory.eItemCategoryID category = AppItemCategory.GetItemCategory( (int)json["items"][i]["category_id"] );
			int item_id = (int)json["items"][i]["item_id"];

			items[i].Name = AppItemCategory.GetItemCategoryName( category, item_id );
			items[i].Unit = AppItemCategory.GetItemCategoryUnitName( category );
			items[i].Count = (int)json["items"][i]["count"];
		}

		//成功時の処理
		if( m_success_callback != null )
		{
			// Callbacks are optional; with none registered the reply is still saved and parsed.
			m_success_callback( (string)json["title"], items );
		}
	}

	/// <summary>
	/// 失敗保管
	/// </summary>
	/// <param name="error">Error.</param>
	public override void OnError( string error )
	{
		//失敗時の処理
		base.OnError( error );

		//既定の処理
		if( m_error_callback != null )
		{
			m_error_callback();
		}
	}

	/// <summary>
	/// リトライ
	/// </summary>
	protected override void Retry()
	{
		// Uses the same endpoint and fields as the first request.
		base.Retry();

		//再度の通信
		new aeHttpRequestAuthBase().Create( this, "present/code", m_field );
	}
}
