/// <summary>
/// Plain value type holding one login bonus reward's category, item and count.
/// </summary>
public struct AppLoginBonusItemData
{
	public int category_id;
	public int item_id;
	public int count;
}
