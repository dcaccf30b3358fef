// Replacement for NGUI: EventDelegate, a callback kept in a list (onChange, onSubmit, ...).
// The target object and method name are serialized, so Instantiate keeps a delegate on a
// component of the copied view pointing into the copy; a lambda is kept only as a callback.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] private MonoBehaviour m_target;
	[SerializeField] private string m_method_name;
	[NonSerialized] private Callback m_callback;

	private EventDelegate() { }

	public EventDelegate(Callback call)
	{
		m_callback = call;
		if (call != null && call.Target is MonoBehaviour)
		{
			m_target = (MonoBehaviour)call.Target;
			m_method_name = call.Method.Name;
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		foreach (EventDelegate existing in list)
		{
			if (existing.Calls(callback)) return existing;
		}
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	private bool Calls(Callback callback)
	{
		if (m_callback != null && m_callback == callback) return true;
		return callback != null && callback.Target is MonoBehaviour && m_target == (MonoBehaviour)callback.Target && m_method_name == callback.Method.Name;
	}

	// Calls every delegate of the list, in order.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate item in list.ToArray())
		{
			if (item != null) item.Invoke();
		}
	}

	private void Invoke()
	{
		if (m_callback == null && m_target != null && !string.IsNullOrEmpty(m_method_name))
		{
			MethodInfo method = m_target.GetType().GetMethod(m_method_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method != null) m_callback = (Callback)Delegate.CreateDelegate(typeof(Callback), m_target, method);
		}
		// A delegate whose target object was destroyed does nothing.
		if (m_callback == null || !ReferenceEquals(m_target, null) && m_target == null) return;
		m_callback();
	}
}
