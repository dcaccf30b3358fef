/*
 * Adds bold, shadow and border decoration to a label by creating extra child labels of the same
 * component type under it, each taking the base label's font size, text and either its color or a
 * style color. Every child gets this component as its root delegate, so children report
 * draw-readiness here. The request list holds children that have not yet reported, and IsDrawReady
 * is true once that list is empty. Root queries such as color, font, pause and render queue are
 * passed on to the base label's own delegate. SetShadow places shadows according to which bold and
 * border labels exist when it runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace aeText
{
	public class aeUILabelStyle : MonoBehaviour, aeUILabelRootDelegate
	{
		// member
		private aeUILabel m_base_label;
		private aeUILabel m_bold_label = null;
		private aeUILabel [] m_border_labels = null;
		/// <summary>
		/// Child labels created or refreshed here that have not yet called OnLabelDrawReady; an
		/// entry leaves the list on that callback or when its child is destroyed.
		/// </summary>
		private ArrayList m_request_label_list = new ArrayList();
		
		private const string BOLD_LABEL_NAME = "boldLabel";
		private const string SHADOW_LABEL_NAME = "shadowLabel";
		private const string BORDER_LABEL_NAME = "borderLabel";
		
		private void Awake()
		{
			// The base label must be on the same GameObject; every public setter returns early
			// when it is missing.
			m_base_label = GetComponent<aeUILabel>();
		}
		
		public void SetBold(bool flg)
		{
			if(m_base_label == null) return;
	
			// Removing first and re-adding below keeps the bold label listed once across repeated
			// SetBold(true) calls; when it is null the Remove does nothing.
			m_request_label_list.Remove(m_bold_label);
			if(flg)
			{
				if(m_bold_label == null)
				{
					// The copy uses the base label's runtime type, so the bold child is the same
					// label class as the base.
					m_bold_label = new GameObject(BOLD_LABEL_NAME).AddComponent(m_base_label.GetType()) as aeUILabel;
					
					aeUIChildLabel childLabel = m_bold_label.gameObject.AddComponent<aeUIChildLabel>();
					
					m_bold_label.transform.parent = m_base_label.transform;
					// Bold is drawn as a second copy of the text shifted two units right of the
					// base.
					m_bold_label.transform.localPosition = new Vector3(2.0f, 0.0f, 1.0f);
					m_bold_label.transform.localScale = Vector3.one;
					m_bold_label.SetLabelRootDelegate(this);
				}
				m_bold_label.SetFontSize(m_base_label.GetFontSize());
				m_bold_label.LABEL_COLOR = m_base_label.LABEL_COLOR;
				m_bold_label.SetLabel(m_base_label.GetLabel());
				m_request_label_list.Add(m_bold_label);
			}
			else
			{
				if(m_bold_label != null)
				{
					// The shadow under the bold label is destroyed first so it does not stay in
					// the request list.
					RemoveShadowLabelInChild(m_bold_label);
					Destroy(m_bold_label.gameObject);
					m_bold_label = null;
				}
			}
		}
	
		public void SetShadow(bool flg)
		{
			if(m_base_label == null) return;
	
			if(flg)
			{
				// With borders present, each of the four border labels gets a faint shadow at
				// alpha 0.156, and the base and bold labels get none.
				if(m_border_labels != null)
				{
					for(int i = 0; i < m_border_labels.Length; ++i)
					{
						AddShadowLabelInChild(m_border_labels[i], 0.156f);
					}
				}
				else
				{
					// Without borders the alpha drops from 0.5 to 0.292 when a bold copy exists,
					// because both the base and the bold label then get a shadow.
					float border_alpha = (m_bold_label != null) ? 0.292f : 0.5f;
					AddShadowLabelInChild(m_base_label, border_alpha);
					if(m_bold_label != null)
					{
						AddShadowLabelInChild(m_bold_label, border_alpha);
					}
				}
			}
			else
			{
				// Removal covers every place a shadow may hang, whatever flags were set before.
				RemoveShadowLabelInChild(m_base_label);
				if(m_bold_label != null)
				{
					RemoveShadowLabelInChild(m_bold_label);
				}
				if(m_border_labels != null)
				{
					for(int i = 0; i < m_border_labels.Length; ++i)
					{
						RemoveShadowLabelInChild(m_border_labels[i]);
					}
				}
			}
		}
		
		private void AddShadowLabelInChild(aeUILabel baseLabel, float shadow_alpha)
		{
			// An existing shadow is reused, not duplicated; taking it off the list before
			// re-adding keeps one entry per shadow.
			aeUILabel stayingShadowLabel = GetShadowLabelInChild(baseLabel);
			if(stayingShadowLabel != null)
			{
				m_request_label_list.Remove(stayingShadowLabel);
			}
			
			aeUILabel shadowLabel = CreateShadowLabel(baseLabel, stayingShadowLabel, shadow_alpha);
			m_request_label_list.Add(shadowLabel);
		}
		private void RemoveShadowLabelInChild(aeUILabel baseLabel)
		{
			aeUILabel shadowLabel = GetShadowLabelInChild(baseLabel);
			if(shadowLabel != null)
			{
				m_request_label_list.Remove(shadowLabel);
				Destroy(shadowLabel.gameObject);
			}
		}
		
		/// <summary>
		/// Returns the component of the base label's type on the first direct child named as a
		/// shadow, or null when there is none.
		/// </summary>
		private aeUILabel GetShadowLabelInChild(aeUILabel baseLabel)
		{
			aeUILabel shadowLabel = null;
			int childCount = baseLabel.transform.childCount;
			for(int i = 0; i < childCount; ++i)
			{
				Transform child = baseLabel.transform.GetChild(i);
				if(child.name.Equals(SHADOW_LABEL_NAME))
				{
					shadowLabel = child.gameObject.GetComponent(baseLabel.GetType()) as aeUILabel;
					return shadowLabel;
				}
			}
			return null;
		}
		
		private aeUILabel CreateShadowLabel(aeUILabel baseLabel, aeUILabel stayingShadowLabel, float shadow_alpha)
		{
			aeUILabel shadowLabel = null;
			
			if(stayingShadowLabel == null)
			{
				shadowLabel = new GameObject(SHADOW_LABEL_NAME).AddComponent(baseLabel.GetType()) as aeUILabel;
				
				aeUIChildLabel childLabel = shadowLabel.gameObject.AddComponent<aeUIChildLabel>();
				
				shadowLabel.transform.parent = baseLabel.transform;
				// The shadow sits four units right of and four units below its parent label, drawn
				// in black with the given alpha.
				shadowLabel.transform.localPosition = new Vector3(4.0f, -4.0f, 1.0f);
				shadowLabel.transform.localScale = Vector3.one;
				shadowLabel.SetLabelRootDelegate(this);
			}
			else
			{
				shadowLabel = stayingShadowLabel;
			}
			shadowLabel.SetFontSize(baseLabel.GetFontSize());
			shadowLabel.SetLabel(baseLabel.GetLabel());
			shadowLabel.LABEL_COLOR = new Color(0.0f, 0.0f, 0.0f, shadow_alpha);
			return shadowLabel;
		}
		
	
		public void SetBorder(bool flg, Color borderColor)
		{
			if(m_base_label == null) return;
	
			if(flg)
			{
				// Border labels are created once and kept, so later calls only refresh size, color
				// and text; they enter the request list only at creation.
				if(m_border_labels == null)
				{
					m_border_labels = new aeUILabel[4];
					for(int i = 0; i < m_border_labels.Length; ++i)
					{
						m_border_labels[i] = new GameObject(BORDER_LABEL_NAME).AddComponent(m_base_label.GetType()) as aeUILabel;
						
						aeUIChildLabel childLabel = m_border_labels[i].gameObject.AddComponent<aeUIChildLabel>();
						
						Vector3 targetPosition;
						// Four copies, each offset one unit diagonally in a different direction,
						// outline the text; the default branch is never reached because i runs
						// from 0 to 3.
						switch(i)
						{
						case 0:
							targetPosition = new Vector3(-1.0f, 1.0f, 2.0f);
							break;
						case 1:
							targetPosition = new Vector3(1.0f, 1.0f, 2.0f);
							break;
						case 2:
							targetPosition = new Vector3(-1.0f, -1.0f, 2.0f);
							break;
						case 3:
							targetPosition = new Vector3(1.0f, -1.0f, 2.0f);
							break;
						default:
							targetPosition = new Vector3(-1.0f, 1.0f, 2.0f);
							break;
						}
						
						Transform childTransform = m_border_labels[i].transform;
						childTransform.parent = m_base_label.transform;
						childTransform.localPosition = targetPosition;
						childTransform.localScale = Vector3.one;
						m_border_labels[i].SetLabelRootDelegate(this);
						m_request_label_list.Add(m_border_labels[i]);
					}
				}
				
				for(int i = 0; i < m_border_labels.Length; ++i)
				{
					m_border_labels[i].SetFontSize(m_base_label.GetFontSize());
					m_border_labels[i].LABEL_COLOR = borderColor;
					m_border_labels[i].SetLabel(m_base_label.GetLabel());
				}
			}
			else
			{
				if(m_border_labels != null)
				{
					for(int i = 0; i < m_border_labels.Length; ++i)
					{
						// Each border's shadow is destroyed along with it, and each slot is
						// cleared before the array itself is dropped.
						RemoveShadowLabelInChild(m_border_labels[i]);
						m_request_label_list.Remove(m_border_labels[i]);
						Destroy(m_border_labels[i].gameObject);
						m_border_labels[i] = null;
					}
					m_border_labels = null;
				}
			}
		}
		
		public bool IsDrawReady()
		{
			// An empty list means every child created or refreshed here has reported ready.
			return (m_request_label_list.Count == 0) ? true : false;
		}
		
		// 親ラベルからの継承
		public Color GetLabelRootColor()
		{
			// These forwarders need the base label to already have a root delegate; they make the
			// children answer as if they were attached to the base label's root.
			return m_base_label.GetLabelRootDelegate().GetLabelRootColor();
		}
		public Color GetLabelEditColor()
		{
			return m_base_label.GetLabelRootDelegate().GetLabelEditColor();
		}
		public Font GetLabelRootFont()
		{
			return m_base_label.GetLabelRootDelegate().GetLabelRootFont();
		}
		public float GetLabelRootAlphaAnmTime()
		{
			return m_base_label.GetLabelRootDelegate().GetLabelRootAlphaAnmTime();
		}
		public void OnLabelDrawReady(aeUILabel labelComponent)
		{
			// Called by the children; ArrayList.Remove ignores a label that is not in the list.
			m_request_label_list.Remove(labelComponent);
		}
		public void OnLabelDrawEnded(aeUILabel labelComponent)
		{
			// 現状 無視
		}
		public bool IsPause()
		{
			return m_base_label.GetLabelRootDelegate().IsPause();
		}
		public bool IsColorEdited()
		{
			return m_base_label.GetLabelRootDelegate().IsColorEdited();
		}
		public int GetRenderQueue()
		{
			return m_base_label.GetLabelRootDelegate().GetRenderQueue();
		}
		
		// デバッグ用 表示開始、全量表示関数
		private void OnDrawStart()
		{
			// Reaches every label under this object through its aeUIChildLabel component,
			// including shadows nested under bold or border labels.
			aeUIChildLabel [] childLabels = GetComponentsInChildren<aeUIChildLabel>();
			for(int i = 0; i < childLabels.Length; ++i)
			{
				aeUILabel childLabel = childLabels[i].GetLabel();
				childLabel.DrawStart();
			}
		}
		
		private void OnDrawAll()
		{
			aeUIChildLabel [] childLabels = GetComponentsInChildren<aeUIChildLabel>();
			for(int i = 0; i < childLabels.Length; ++i)
			{
				aeUILabel childLabel = childLabels[i].GetLabel();
				childLabel.DrawAll();
			}
		}
		
	}
}
