/// <summary>
/// アイテムデータと購入ボタンを押下したときに購入出来るアイテム購入購入条件情報のリスト
/// </summary>
public class AppGCVMasterSellCondition
{
	private int m_condition_id;
	private int m_item_id;
	private AppGCV.ePurchaseType m_purchase_type;
	private int m_price;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AppGCVMasterSellCondition(int condition_id, int item_id, int purchase_type, int price)
	{
		// condition_id is the key GetSale uses for sale data. purchase_type is cast to
		// ePurchaseType without a range check.
		m_condition_id = condition_id;
		m_item_id = item_id;
		m_purchase_type = (AppGCV.ePurchaseType)purchase_type;
		m_price = price;
	}

	/// <summary>
	///  取得
	/// </summary>
	public int GetConditionID()
	{
		return m_condition_id;
	}
	/// <summary>
	///  取得
	/// </summary>
	public int GetItemID()
	{
		return m_item_id;
	}
	/// <summary>
	///  取得
	/// </summary>
	public AppGCV.ePurchaseType GetPurchaseType()
	{
		return m_purchase_type;
	}
	/// <summary>
	///  取得
	/// </summary>
	public int GetPrice()
	{
		return m_price;
	}
}
