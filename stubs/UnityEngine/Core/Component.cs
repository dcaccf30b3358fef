// Stand-in for Unity: UnityEngine.Component, Behaviour and MonoBehaviour.
// Messages (Awake, OnEnable, Start, Update, ...) are found by name and sent by Engine.
using System;
using System.Collections;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject m_game_object;
		internal bool m_awoken;

		public GameObject gameObject { get { return m_game_object; } }
		public Transform transform { get { return m_game_object == null ? null : m_game_object.transform; } }

		public override string name
		{
			get { return m_game_object == null ? "" : m_game_object.name; }
			set { if (m_game_object != null) m_game_object.name = value; }
		}

		public string tag
		{
			get { return m_game_object.tag; }
			set { m_game_object.tag = value; }
		}

		public bool CompareTag(string tag) { return m_game_object.CompareTag(tag); }

		public Component GetComponent(Type type) { return m_game_object.GetComponent(type); }
		public T GetComponent<T>() { return m_game_object.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_game_object.GetComponent(type); }
		public Component[] GetComponents(Type type) { return m_game_object.GetComponents(type); }
		public T[] GetComponents<T>() { return m_game_object.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return m_game_object.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return m_game_object.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_game_object.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return m_game_object.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_game_object.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_game_object.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_game_object.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return m_game_object.GetComponentInParent(type); }
		public T GetComponentInParent<T>() { return m_game_object.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>() { return m_game_object.GetComponentsInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return m_game_object.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { m_game_object.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_game_object.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_game_object.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_game_object.SendMessage(methodName, value, options); }
	}

	public partial class Behaviour : Component
	{
		private bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (m_game_object == null || !m_game_object.activeInHierarchy) return;
				if (value)
				{
					if (!m_awoken) Engine.AwakeComponent(this);
					else Engine.Send(this, "OnEnable", null, false);
				}
				else
				{
					Engine.Send(this, "OnDisable", null, false);
				}
			}
		}

		internal void SetEnabledQuiet(bool value) { m_enabled = value; }

		public bool isActiveAndEnabled { get { return m_enabled && m_game_object != null && m_game_object.activeInHierarchy; } }
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		/// <summary>
		/// Defaults to false here, unlike Unity, where it starts true.
		/// </summary>
		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Engine.Call(this, methodName, value) as IEnumerator;
			return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine, null); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_stopped = true; }
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, null, methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null, null); }

		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Invoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
