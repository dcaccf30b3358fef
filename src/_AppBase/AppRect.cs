/*---------------------------------------------------
///////////////////////////////////////////
名称　：矩形
処理概要：LEFT,TOP,RIGHT,BOTTOM
----------------------------------------------------*/
[System.Serializable]
public class AppRect
{
////変数定義
    public float LEFT		;
    public float TOP		;
    public float RIGHT		;
    public float BOTTOM		;

////関数定義
//設定
	/// <summary>
	/// 初期化を行う.
	/// </summary>
    public AppRect()
    {
		// The edges are stored independently with no ordering checks, so RIGHT may be less than
		// LEFT; this default instance is all zeros.
		LEFT	= 0;
		TOP		= 0;
		RIGHT	= 0;
		BOTTOM	= 0;
    }
    /// <summary>
    /// Arguments follow the order left, top, right, bottom.
    /// </summary>
    public AppRect( float left, float top,float right,float bottom )
    {
		LEFT	= left;
		TOP		= top;
		RIGHT	= right;
		BOTTOM	= bottom;
    }
}
