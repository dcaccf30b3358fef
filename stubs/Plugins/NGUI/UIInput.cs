// Replacement for NGUI: UIInput, a text field. It holds the typed text (value), shows it on its
// label (or the label's first text while empty) and fires onChange when the text changes and
// onSubmit when it is submitted. The Player types through UICamera.Type.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public int characterLimit;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] private string m_value = "";
	private string m_default_text;

	public string value
	{
		get { return m_value; }
		set
		{
			if (value == null) value = "";
			if (m_value == value) return;
			m_value = value;
			UpdateLabel();
			EventDelegate.Execute(onChange);
		}
	}

	public void Submit() { EventDelegate.Execute(onSubmit); }

	/// <summary>
	/// This does nothing here; NGUI's UIInput starts or ends editing on selection.
	/// </summary>
	protected virtual void OnSelect(bool isSelected) { }

	private void UpdateLabel()
	{
		if (label == null) return;
		if (m_default_text == null) m_default_text = label.text;
		label.text = string.IsNullOrEmpty(m_value) ? m_default_text : m_value;
	}
}
