// Stand-in for Unity: UnityEngine.Transform, the parent / child tree with local and world
// position, rotation and scale (the real TRS math).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public partial class Transform : Component, IEnumerable
	{
		internal List<Transform> m_children = new List<Transform>();
		private Transform m_parent;
		private Vector3 m_local_position = Vector3.zero;
		private Quaternion m_local_rotation = Quaternion.identity;
		private Vector3 m_local_scale = Vector3.one;

		public bool hasChanged { get; set; }

		public Vector3 localPosition
		{
			get { return m_local_position; }
			set { m_local_position = value; hasChanged = true; }
		}

		public Quaternion localRotation
		{
			get { return m_local_rotation; }
			set { m_local_rotation = value; hasChanged = true; }
		}

		public Vector3 localScale
		{
			get { return m_local_scale; }
			set { m_local_scale = value; hasChanged = true; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_local_rotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(m_local_position, m_local_rotation, m_local_scale);
				return m_parent == null ? local : m_parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { return m_parent == null ? m_local_position : m_parent.localToWorldMatrix.MultiplyPoint3x4(m_local_position); }
			set { localPosition = m_parent == null ? value : m_parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_local_rotation : m_parent.rotation * m_local_rotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get
			{
				// Scales are multiplied axis by axis and rotation is ignored, unlike Unity, which
				// derives lossyScale from the world matrix. So a child turned 90° about z under a
				// parent scaled (2, 1, 1) reads (1, 2, 1) in Unity but (2, 1, 1) here.
				Vector3 parent_scale = m_parent == null ? Vector3.one : m_parent.lossyScale;
				return Vector3.Scale(parent_scale, m_local_scale);
			}
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		// ---- hierarchy ----
		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform current = this;
				while (current.m_parent != null) current = current.m_parent;
				return current;
			}
		}

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index) { return m_children[index]; }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_parent) return;
			Vector3 world_position = position;
			Quaternion world_rotation = rotation;
			Vector3 world_scale = lossyScale;
			bool was_active = gameObject.activeInHierarchy;
			if (m_parent != null) m_parent.m_children.Remove(this);
			else Engine.RemoveRoot(gameObject);
			m_parent = parent;
			if (parent != null) parent.m_children.Add(this);
			else if (!gameObject.m_is_asset) Engine.AddRoot(gameObject);
			if (worldPositionStays)
			{
				position = world_position;
				rotation = world_rotation;
				Vector3 parent_scale = parent == null ? Vector3.one : parent.lossyScale;
				localScale = new Vector3(Divide(world_scale.x, parent_scale.x), Divide(world_scale.y, parent_scale.y), Divide(world_scale.z, parent_scale.z));
			}
			bool is_active = gameObject.activeInHierarchy;
			if (!was_active && is_active) Engine.Activate(gameObject);
			else if (was_active && !is_active) Engine.Deactivate(gameObject);
		}

		// Reparents without keeping the world position and without activation messages (Instantiate, views).
		internal void SetParentQuiet(Transform parent)
		{
			if (m_parent != null) m_parent.m_children.Remove(this);
			else Engine.RemoveRoot(gameObject);
			m_parent = parent;
			if (parent != null) parent.m_children.Add(this);
			else if (!gameObject.m_is_asset) Engine.AddRoot(gameObject);
		}

		private static float Divide(float value, float by) { return by == 0f ? value : value / by; }

		public bool IsChildOf(Transform parent)
		{
			for (Transform current = this; current != null; current = current.m_parent)
			{
				if (current == parent) return true;
			}
			return false;
		}

		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.m_children)
				{
					if (child.name == part) { next = child; break; }
				}
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		// ---- movement ----
		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion delta = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = m_local_rotation * delta;
			else rotation = delta * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion delta = Quaternion.AngleAxis(angle, axis);
			position = point + delta * (position - point);
			rotation = delta * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(direction, worldUp);
		}

		public Vector3 TransformPoint(Vector3 position) { return localToWorldMatrix.MultiplyPoint3x4(position); }
		public Vector3 InverseTransformPoint(Vector3 position) { return worldToLocalMatrix.MultiplyPoint3x4(position); }
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
	}
}
