/*
 * Item categories in the AppGCV namespace, with None as zero.
 */
namespace AppGCV
{
	public enum eItemType
	{
		None = 0,
		BG = 1,
		Cloth = 2,
		Hair = 3,
		Possession = 4,
		Attachment = 5,
		Set = 6,
	}

}
