/*
 * Attachment positions from head to foot, with None as zero.
 */
namespace AppGCV
{
	public enum eAttachmentType
	{
		None = 0,
		Head = 1,
		Face = 2,
		Mouth = 3,
		Body = 4,
		Waist = 5,
		Hand = 6,
		Foot = 7,
	}
}
