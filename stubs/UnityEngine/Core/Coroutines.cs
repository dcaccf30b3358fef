// Stand-in for Unity: the coroutine and yield types. Engine runs them on the frame clock.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal string m_method;
		internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal float m_wait_start;
		internal bool m_stopped;
		internal bool m_done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		private bool m_done;

		public bool isDone { get { return m_done; } }
		public float progress { get { return m_done ? 1f : 0f; } }
		/// <summary>
		/// Only stored in this stub, and a load finishes anyway; in Unity, false holds a scene load
		/// at progress 0.9 with isDone false until it is set to true.
		/// </summary>
		public bool allowSceneActivation { get; set; }
		public int priority { get; set; }

		internal void Complete() { m_done = true; }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
	}
}
