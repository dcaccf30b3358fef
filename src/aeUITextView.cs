/*
 * Wraps a text-view component on its own game object and forwards calls to it. The parameterless
 * constructor creates a new object and component at zero local position and unit scale. The other
 * constructor attaches to an existing object and stops early if that object has no such component,
 * leaving the component and transform null. Either way it registers itself as the component's
 * delegate and relays draw-start and draw-ended callbacks to an optional outer delegate, passing
 * itself instead of the component. Dispose destroys the object, including one passed in.
 */
using System.Collections;
using UnityEngine;
using aeText;

public class aeUITextView : aeBase, aeUITextViewComponentDelegate{
	public enum eAnchor{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	};

	private GameObject						m_textViewObject;
	private aeUITextViewComponent			m_textViewComponent;
	private Transform						m_textViewTransform;
	private aeUITextViewDelegate			m_textView_delegate;

	/// <summary>
	/// Filled once by the static constructor with one entry per eAnchor and read by SetAnchor.
	/// Hashtable stores boxed values, hence the cast on lookup.
	/// </summary>
	private static Hashtable				m_anchor_conv_table = new Hashtable();
	
	public	aeUITextView ()
	{
		m_textViewObject	= new GameObject ("TextView");
		m_textViewComponent	= m_textViewObject.AddComponent<aeUITextViewComponent>();
		m_textViewTransform	= m_textViewComponent.transform;

		// Registers this wrapper so the component's callbacks reach OnTextViewWillDrawStart and
		// OnTextViewDrawEnded below.
		m_textViewComponent.SetTextViewDelegate( this );
		
		aeGameObject.SetLocalPosition	(m_textViewTransform, Vector3.zero);
		aeGameObject.SetLocalScale		(m_textViewTransform, Vector3.one);
	}

	public	aeUITextView (GameObject text_view_object)
	{
		m_textViewObject	= text_view_object;
		m_textViewComponent	= m_textViewObject.GetComponent< aeUITextViewComponent >();
		
		// Without the component, the transform and the delegate registration are left unset.
		if( m_textViewComponent == null ){ return; }
		
		m_textViewTransform	= m_textViewComponent.transform;
		
		m_textViewComponent.SetTextViewDelegate( this );
	}

	//	アンカーテーブル初期化
	static aeUITextView()
	{
		m_anchor_conv_table.Add( eAnchor.TopLeft ,		aeUITextViewComponent.eAnchor.TopLeft );
		m_anchor_conv_table.Add( eAnchor.Top ,			aeUITextViewComponent.eAnchor.Top );
		m_anchor_conv_table.Add( eAnchor.TopRight ,		aeUITextViewComponent.eAnchor.TopRight );
		m_anchor_conv_table.Add( eAnchor.Left ,			aeUITextViewComponent.eAnchor.Left );
		m_anchor_conv_table.Add( eAnchor.Center ,		aeUITextViewComponent.eAnchor.Center );
		m_anchor_conv_table.Add( eAnchor.Right ,		aeUITextViewComponent.eAnchor.Right );
		m_anchor_conv_table.Add( eAnchor.BottomLeft ,	aeUITextViewComponent.eAnchor.BottomLeft );
		m_anchor_conv_table.Add( eAnchor.Bottom ,		aeUITextViewComponent.eAnchor.Bottom );
		m_anchor_conv_table.Add( eAnchor.BottomRight ,	aeUITextViewComponent.eAnchor.BottomRight );
	}

	public override void Dispose()
	{
		//	TextViewの破棄
		if	(m_textViewObject!=null){
			// Unity's Destroy removes the object at the end of the frame, while the references
			// here are cleared at once.
			MonoBehaviour.Destroy(m_textViewObject);
			m_textViewObject	= null;
			m_textViewComponent	= null;
			m_textViewTransform	= null;
		}
		
		base.Dispose();
	}
	
	public	void		SetTextViewDelegate	(aeUITextViewDelegate textView_delegate)
	{
		m_textView_delegate	= textView_delegate;
	}

	/// <summary>
	/// Visibility is simply the component's enabled state.
	/// </summary>
	public	void		SetVisible		(bool visible)				{	m_textViewComponent.enabled		= visible;	}
	public	bool		IsVisible		()							{	return m_textViewComponent.enabled;						}

	//	ラベル描画開始時のコールバック
	public void	OnTextViewWillDrawStart( aeUITextViewComponent textViewComponent, int labelIndex ){
		// Events are dropped when no outer delegate is set.
		if( m_textView_delegate != null ){
			m_textView_delegate.OnTextViewWillDrawStart( this, labelIndex );
		}
	}

	// 全部書き終わった時のコールバック
	public void	OnTextViewDrawEnded(aeUITextViewComponent textViewComponent){
		if( m_textView_delegate != null ){
			m_textView_delegate.OnTextViewDrawEnded( this );
		}
	}




	//	ペアレントオブジェクトの設定
	public	void		SetParent		(GameObject parentObject){
		if( parentObject == null ){ return; }
		
		// Assigning a parent keeps the world position in Unity, which would change the local
		// values. Restoring them keeps, e.g., a local (10,0,0) at (10,0,0) relative to the new
		// parent.
		Vector3 position	= aeGameObject.GetLocalPosition	( m_textViewTransform );
		Vector3 scale		= aeGameObject.GetLocalScale	( m_textViewTransform );
		
		m_textViewTransform.parent = parentObject.transform;

		aeGameObject.SetLocalPosition	( m_textViewTransform, position );
		aeGameObject.SetLocalScale		( m_textViewTransform, scale );
	}

	public	void		SetLocalPosition( Vector3 position ){
		aeGameObject.SetLocalPosition( m_textViewTransform, position );
	}

	/// <summary>
	/// Same effect as SetTextFont; both assign TEXT_FONT.
	/// </summary>
	public	void		SetFont(Font font){
		m_textViewComponent.TEXT_FONT = font;
	}

	//	テキストの描画(一括)
	public	void		DrawText(string str)
	{
		m_textViewComponent.DrawText( str );
	}

	//	テキストの設定
	public	void		SetText(string str)
	{
		m_textViewComponent.SetText( str );
	}

	//	テキストを追加
	public	void		AddText(string str)
	{
		m_textViewComponent.AddText( str );
	}

	//	テキストのカラーを設定
	public	void		SetTextColor(Color color)
	{
		m_textViewComponent.SetTextColor( color );
	}

	//	枠線の色を設定
	public	void		SetBorderColor(Color color)
	{
		m_textViewComponent.SetBorderColor( color );
	}

	//	枠線の色を取得
	public	Color		GetBorderColor()
	{
		return m_textViewComponent.GetBorderColor();
	}

	//	テキストのフォントサイズ設定
	public	void		SetTextFontSize(int font_size)
	{
		m_textViewComponent.SetTextFontSize( font_size );
	}

	//	テキストのスペースレートを設定(横方向)
	public	void		SetTextSpaceRateX(float space_rate)
	{
		m_textViewComponent.SetTextSpaceRateX( space_rate );
	}

	//	テキストのスペースレートを設定(縦方向)
	public	void		SetTextSpaceRateY(float space_rate)
	{
		m_textViewComponent.SetTextSpaceRateY( space_rate );
	}

	//	テキストのウェイトタイム
	public	void		SetTextWaitTime(float wait_time)
	{
		m_textViewComponent.SetTextWaitTime( wait_time );
	}

	//	太字設定
	public	void		SetBold(bool flg)
	{
		m_textViewComponent.SetBold( flg );
	}

	//	影設定
	public	void		SetShadow(bool flg)
	{
		m_textViewComponent.SetShadow( flg );
	}

	//	枠線設定
	public	void		SetBorder(bool flg)
	{
		m_textViewComponent.SetBorder( flg );
	}

	//	テキストのアルファ値
	public	void		SetAlpha(float alpha)
	{
		m_textViewComponent.SetAlpha( alpha );
	}

	//	指定した時間待つ
	public	void		AddWait(float wait_time)
	{
		m_textViewComponent.AddWait( wait_time );
	}

	//	分割描画の開始
	public	void		DrawStart()
	{
		m_textViewComponent.DrawStart();
	}

	//	全部描画して停止
	public	void		DrawAll()
	{
		m_textViewComponent.DrawAll();
	}

	//	全テキスト破棄
	public	void		ClearText()
	{
		m_textViewComponent.ClearText();
	}

	// テキストのフォント設定
	public	void		SetTextFont(Font font)
	{
		m_textViewComponent.TEXT_FONT = font;
	}

	//	テキストのアルファ演出の時間
	public	void		SetTextAlphaAnimeTime(float time)
	{
		m_textViewComponent.ALPHA_ANM_TIME = time;
	}

	//	描画エリアの横幅
	public	void		SetDrawAreaWidth(float width)
	{
		m_textViewComponent.DRAW_AREA_WIDTH = width;
	}

	//	ポーズ中か
	public	bool		IsPause()
	{
		return m_textViewComponent.IsPause();
	}

	//	ポーズ
	public	void		Pause()
	{
		m_textViewComponent.Pause();
	}

	//	レジューム
	public	void		Resume()
	{
		m_textViewComponent.Resume();
	}

	// アンカー位置設定
	public	void		SetAnchor( eAnchor anchor )
	{
		// Looks up the component's matching anchor and unboxes it, e.g. eAnchor.Center maps to the
		// component's Center.
		m_textViewComponent.ANCHOR = (aeText.aeUITextViewComponent.eAnchor)m_anchor_conv_table[anchor];
	}

	// デプス値を設定
	public	void		SetDepth( int depth )
	{
		m_textViewComponent.DEPTH = depth;
	}

}
