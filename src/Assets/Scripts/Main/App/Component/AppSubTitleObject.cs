/*
 * Sets the text of the first UILabel under the 2D UI panel child named UIP_Co_SubTitle. If that
 * child or label is missing, nothing changes.
 */
using UnityEngine;

/// <summary>
/// サブタイトルを管理するクラス
/// </summary>
public class	AppSubTitleObject : aeBase
{
	private	const string	TITLE_LABEL_NAME = "UIP_Co_SubTitle";

	public	static	void	Initialize( string title )
	{
		// The returned handle is used only to list the children of the panel.
		long		handle	= aeLayerManager.Regist ("__aeUIRoot", "__aeCamera2D", "__aeUIPanel");
		GameObject[]	objects = aeLayerManager.GetChildObejctsOfPanel(handle);
		int			index	= System.Array.FindIndex(objects, (obj) => obj.name == TITLE_LABEL_NAME);
		if (index != -1)
		{
			UILabel	label = objects[index].GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = title;
			}
		}
	}
}
