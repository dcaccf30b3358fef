/*
 * Purchase kinds with sparse values: Stone is 1 and GalleryPoint is 10.
 */
namespace AppGCV
{
	public enum ePurchaseType
	{
		Stone = 1,
		GalleryPoint = 10,
	}
}
