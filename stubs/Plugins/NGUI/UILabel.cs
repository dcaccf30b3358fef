// Replacement for NGUI: UILabel, a widget that keeps its text and font settings; nothing is
// drawn. printedSize is an estimate from the font size and the spacing.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] private string m_text = "";
	[SerializeField] private UIFont m_font;
	[SerializeField] private Font m_true_type_font;
	[SerializeField] private int m_font_size = 16;
	[SerializeField] private Effect m_effect_style = Effect.None;
	[SerializeField] private Color m_effect_color = Color.black;
	[SerializeField] private Vector2 m_effect_distance = Vector2.one;
	[SerializeField] private Overflow m_overflow = Overflow.ShrinkContent;
	[SerializeField] private bool m_apply_gradient;
	[SerializeField] private Color m_gradient_top = Color.white;
	[SerializeField] private Color m_gradient_bottom = new Color(0.7f, 0.7f, 0.7f);
	[SerializeField] private int m_spacing_x;
	[SerializeField] private int m_spacing_y;

	public string text
	{
		get { return m_text; }
		set { m_text = value ?? ""; }
	}

	public UIFont bitmapFont
	{
		get { return m_font; }
		set { m_font = value; }
	}

	// A label without a font of its own answers a blank placeholder font.
	public Font trueTypeFont
	{
		get
		{
			if (m_true_type_font == null)
			{
				m_true_type_font = new Font();
				m_true_type_font.name = "Placeholder";
			}
			return m_true_type_font;
		}
		set { m_true_type_font = value; }
	}

	public int fontSize
	{
		get { return m_font_size; }
		set { m_font_size = value; }
	}

	public Effect effectStyle
	{
		get { return m_effect_style; }
		set { m_effect_style = value; }
	}

	public Color effectColor
	{
		get { return m_effect_color; }
		set { m_effect_color = value; }
	}

	public Vector2 effectDistance
	{
		get { return m_effect_distance; }
		set { m_effect_distance = value; }
	}

	public Overflow overflowMethod
	{
		get { return m_overflow; }
		set { m_overflow = value; }
	}

	public bool applyGradient
	{
		get { return m_apply_gradient; }
		set { m_apply_gradient = value; }
	}

	public Color gradientTop
	{
		get { return m_gradient_top; }
		set { m_gradient_top = value; }
	}

	public Color gradientBottom
	{
		get { return m_gradient_bottom; }
		set { m_gradient_bottom = value; }
	}

	public int spacingX
	{
		get { return m_spacing_x; }
		set { m_spacing_x = value; }
	}

	public int spacingY
	{
		get { return m_spacing_y; }
		set { m_spacing_y = value; }
	}

	// Every character takes the font size plus the spacing; lines are split at '\n'.
	public Vector2 printedSize
	{
		get
		{
			if (string.IsNullOrEmpty(m_text)) return Vector2.zero;
			string[] lines = m_text.Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = System.Math.Max(longest, line.Length);
			float printed_width = longest * (m_font_size + m_spacing_x) - m_spacing_x;
			float printed_height = lines.Length * (m_font_size + m_spacing_y) - m_spacing_y;
			return new Vector2(Mathf.Max(0f, printed_width), Mathf.Max(0f, printed_height));
		}
	}

	// Resizes a freely sized label to its printed size.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (m_overflow != Overflow.ResizeFreely) return;
		Vector2 size = printedSize;
		width = Mathf.RoundToInt(size.x);
		height = Mathf.RoundToInt(size.y);
	}
}
