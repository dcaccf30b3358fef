/*
 * Looks up the aeUILabel on its own object at Awake and returns it on request.
 */
using UnityEngine;

namespace aeText
{
	public class aeUIChildLabel : MonoBehaviour
	{
		private aeUILabel m_label;
		
		public aeUIChildLabel()
		{
		}
		
		private void Awake()
		{
			m_label = GetComponent<aeUILabel>();
		}
		
		public aeUILabel GetLabel()
		{
			return m_label;
		}
		
	}
}
