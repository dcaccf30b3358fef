/*
 * Builds and drives an NGUI text label on a game object. Every Create overload funnels into the
 * four-argument GameObject version: the string overloads first create a new object by name, and a
 * missing font path or text defaults to an empty string. That version resets the cached label and
 * font, optionally parents the object, adds a UILabel, assigns the font, sets the text and then
 * calls the base SetParams. The remaining setters forward to the UILabel and do nothing before a
 * successful Create.
 */
using UnityEngine;
using aeNGUI.aeNGUIWidget;

/*
 * NGUILabelクラス
 * ラベル表示用クラス
 */

public class aeNGUILabel : aeNGUIWidgetBase
{
	/*-- メンバ変数--*/
	protected UILabel								m_label;
	protected UIFont								m_font;

	/*-- 基本処理--*/
	public aeNGUILabel(){}
	public override void	Dispose()
	{
		if (m_label != null) {
			m_label = null;
		}
		if (m_font != null){
			m_font = null;
		}
		base.Dispose();
	}

	/*------------------------------*/
	/*-- 公開関数 --*/
	/*------------------------------*/

	protected void Initialize()
	{
		m_label = null;
		m_font = null;
	}

	//	生成
	public bool Create(string object_name)
	{
		return Create(aeGameObject.Create(object_name), string.Empty, string.Empty, null);
	}

	public bool Create(string object_name, string font_path)
	{
		return Create(aeGameObject.Create(object_name), font_path, string.Empty, null);
	}

	public bool Create(string object_name, string font_path, string text)
	{
		return Create(aeGameObject.Create(object_name), font_path, text, null);
	}

	public bool Create(string object_name, string font_path, string text, GameObject parent_obj)
	{
		return Create(aeGameObject.Create(object_name), font_path, text, parent_obj);
	}

	public bool Create(GameObject obj)
	{
		return Create(obj, string.Empty, string.Empty, null);
	}

	public bool Create(GameObject obj, string font_path)
	{
		return Create(obj, font_path, string.Empty, null);
	}

	public bool Create(GameObject obj, string font_path, string text)
	{
		return Create(obj, font_path, text, null);
	}
	public bool Create(GameObject obj, string font_path, string text, GameObject parent_obj)
	{
		Initialize();
		// A null object, font path or text returns false before anything is attached. An empty
		// font path is accepted and leaves the label without a bitmap font.
		if (obj == null || font_path == null || text == null)
		{
			return false;
		}
		m_object = obj;
		if( font_path != string.Empty ){
			m_font = aeResource.Load< UIFont >( aeResource.eTag.UIFont, font_path );
		}
		if (parent_obj != null)
		{
			// The layer is copied from the parent before the object is added as a child, so the
			// label is drawn on the parent's layer.
			m_object.layer = parent_obj.layer;
			aeGameObject.AddChild(parent_obj, m_object);
		}
		m_label = aeGameObject.AddComponent<UILabel>(m_object);
		m_label.bitmapFont = m_font;
		SetText(text);
		// Must follow AddComponent, because SetParams looks up the UIWidget that the UILabel
		// provides and resets scale to one.
		SetParams();
		return true;
	}

	// フォント設定
	public bool SetFont(string font_path)
	{
		// Keeps the current font when the path is empty, there is no label yet, or the load
		// returns null.
		if (font_path == string.Empty || m_label == null) { 
			return false;
		}
		UIFont font = aeResource.Load<UIFont>(aeResource.eTag.UIFont, font_path);
		if (font == null)
		{
			return false;
		}
		m_font = font;
		m_label.bitmapFont = m_font;
		return true;
	}

	//	テキスト取得
	public string GetText()
	{
		// Returns an empty string before Create, so callers never get null from a missing label.
		return m_label != null ? m_label.text : string.Empty;
	}

	//	テキスト設定
	public void SetText(string text)
	{
		if (m_label != null) {
			m_label.text = text ;
		}
	}

	//	テキストプリントサイズ取得
	public Vector2 GetPrintSize()
	{
		Vector2 size = Vector2.zero;
		if (m_label != null)
		{
			// printedSize is the size of the text as laid out; it is zero before Create.
			size = m_label.printedSize;
		}
		return size;
	}

	//	テキスト表示領域溢れ時の処理設定
	public void SetOverFlowMethod(UILabel.Overflow method)
	{
		if (m_label != null) { 
			m_label.overflowMethod = method;
		}
	}
	//	テキストエフェクト設定
	public void SetEffect(UILabel.Effect effect)
	{
		if (m_label != null) {
			m_label.effectStyle = effect;
		}
	}
	//	テキストエフェクトの色設定
	public void SetEffectColor(Color color)
	{
		if (m_label != null) {
			m_label.effectColor = color;
		}
	}
	//	テキストエフェクトの影の位置設定
	public void SetEffectDistance(Vector2 distance)
	{
		if (m_label != null) {
			m_label.effectDistance = distance;
		}
	}
	//	文字空白調整
	public void SetSpacing(Vector2 space)
	{
		if (m_label != null) {
			// Each component is truncated to int, e.g. 2.7 becomes 2.
			m_label.spacingX = (int)space.x;
			m_label.spacingY = (int)space.y;
		}
	}
	
	//	文字行空白調整
	public void SetSpacingX(int space)
	{
		if (m_label != null) {
			m_label.spacingX = space;
		}
	}

	//	文字行空白調整
	public void SetSpacingY(int space)
	{
		if (m_label != null) {
			m_label.spacingY = space;
		}
	}

	//	テキストグラデーションフラグ設定
	public void SetGradationFlag(bool flag)
	{
		if (m_label != null) {
			m_label.applyGradient = flag;
		}
	}

	//	テキストトップ色
	public void SetGradationTop(Color color)
	{
		if (m_label != null) {
			m_label.gradientTop = color;
		}
	}

	//	テキスト色ボトム色
	public void SetGradationBottom(Color color)
	{
		if (m_label != null) {
			m_label.gradientBottom = color;
		}
	}
}
