// Replacement for NGUI: UIToggle, a check box. It holds its value, flips it on a click and
// fires onChange when it changes; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] private bool m_value;

	public bool value
	{
		get { return m_value; }
		set
		{
			if (m_value == value) return;
			m_value = value;
			EventDelegate.Execute(onChange);
		}
	}

	private void OnClick()
	{
		if (enabled) value = !value;
	}
}
