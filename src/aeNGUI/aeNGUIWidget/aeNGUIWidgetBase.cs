/*
 * Wraps a single NGUI UIWidget found on the base object and offers null-tolerant getters and
 * setters for its size, depth, colour, alpha and pivot. SetParams must run after m_object is
 * assigned, because it caches the transform and the widget and resets local scale to one. Until
 * then, or when the object has no UIWidget, the setters do nothing and the getters return
 * fallbacks: Vector2.one, int.MaxValue, Color.clear and Pivot.Center.
 */
using UnityEngine;
using aeNGUI;

namespace aeNGUI.aeNGUIWidget
{
	/*
	 * NGUIWidgetBaseクラス
	 * Widgetに基礎的な処理をまとめたクラス
	 * 組み込み時はOverrideしてください。
	 * version  0.1
	 */
	public class aeNGUIWidgetBase : aeNGUIBase
	{
		/*-- メンバ変数 --*/
		protected UIWidget m_widget;

		/*-- 基本処理 --*/
		public aeNGUIWidgetBase() { }

		/// <summary>
		/// Drops the widget reference before the base class disposes its own state.
		/// </summary>
		public override void Dispose()
		{
			m_widget = null;
			base.Dispose();
		}

		//寸法取得（UIWIDGET継承用)
		public Vector2 GetDimensions()
		{
			return (m_widget != null ? new Vector2((float)m_widget.width, (float)m_widget.height) : Vector2.one);
		}

		//寸法設定　(UIWIDGET継承用)
		public void SetDimensions(float width, float height)
		{
			SetDimensions(new Vector2(width, height));
		}

		public void SetDimensions(Vector2 dimensions)
		{
			if (m_widget != null) { 
				// Casting truncates toward zero, so a width of 10.9 becomes 10.
				m_widget.width = (int)dimensions.x;
				m_widget.height = (int)dimensions.y;
			}
		}

		//深度取得　(UIWIDGET継承用)
		public int GetDepth(int depth)
		{
			return (m_widget != null ? m_widget.depth : int.MaxValue);
		}

		//深度設定　(UIWIDGET継承用)
		public void SetDepth(int depth)
		{
			if (m_widget != null) { 
				m_widget.depth = depth;
			}
		}

		//色取得　(UIWIDGET継承用)
		public Color GetColor(){
			return (m_widget != null ? m_widget.color : Color.clear );
		}

		//色設定　(UIWIDGET継承用)
		public void SetColor(Color color)
		{
			if (m_widget != null) { 
				m_widget.color = color; 
			}
		}

		//不透明度取得
		public float GetColorA()
		{
			return GetColor().a;
		}

		//不透明度設定
		public void SetColorA(float alpha){

			Color color = GetColor();
			// Alpha is clamped to 0..1. Without a widget, GetColor gives Color.clear and SetColor
			// discards the result.
			if (alpha > 1.0f) { alpha = 1.0f; }
			if (alpha < 0.0f) { alpha = 0.0f; }
			color.a = alpha;
			SetColor (color);
		}

		//ピボット取得　(UIWIDGET継承用)
		public UIWidget.Pivot GetPivot()
		{
			return (m_widget != null ? m_widget.pivot : UIWidget.Pivot.Center );
		}

		// ピボット設定　(UIWIDGET継承用)
		public void SetPivot(UIWidget.Pivot pivot)
		{
			if( m_widget != null ){ m_widget.pivot = pivot; }
		}

		//	パラメータをセット
		protected void SetParams()
		{
			//	必要情報を取得
			m_transform		= ( m_object != null ) ? m_object.transform : null;
			m_widget		= aeGameObject.GetComponent< UIWidget >( m_object );

			SetLocalScale( Vector3.one );

			return;

		}
	}
}
