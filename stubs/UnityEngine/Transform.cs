// Part of the stand-in for the Unity engine (UnityEngine): the transform hierarchy (parent,
// ordered children, local and world position/rotation/scale) and the path lookups that
// materialize missing children (Find/FindChild).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		[SerializeField] internal Vector3 m_LocalPosition = Vector3.zero;
		[SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] internal Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }

		// ---- hierarchy ----
		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_parent) return;
			for (Transform a = p; a != null; a = a.m_parent) if (a == this) return;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			bool before = gameObject.activeInHierarchy;
			Detach();
			if (p != null) AttachTo(p, -1); else Engine.roots.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (before != gameObject.activeInHierarchy) Lifecycle.HierarchyActivationChanged(gameObject, !before);
		}
		internal void AttachTo(Transform p, int index)
		{
			m_parent = p;
			if (index < 0 || index > p.m_children.Count) p.m_children.Add(this); else p.m_children.Insert(index, this);
		}
		internal void Detach()
		{
			if (m_parent != null) m_parent.m_children.Remove(this); else Engine.roots.Remove(this);
			m_parent = null;
		}
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount { get { return m_children.Count; } }
		/// <summary>
		/// An index out of range throws the List's ArgumentOutOfRangeException in this stub, where
		/// Unity throws a UnityException saying the transform child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return m_children[index]; }
		/// <summary>
		/// This stub loops over a copy of the children taken at the call, so adding or removing
		/// children inside the loop changes nothing. Unity's enumerator reads the live children by
		/// index.
		/// </summary>
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
		public int GetSiblingIndex() { return m_parent != null ? m_parent.m_children.IndexOf(this) : Engine.roots.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			List<Transform> list = m_parent != null ? m_parent.m_children : Engine.roots;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		/// <summary>The descendant at the relative path; made (active, with its missing parents) when absent.</summary>
		public Transform Find(string path) { return Materializer.FindChild(this, path, true)?.transform; }
		/// <summary>
		/// Unity's Find returns null when no child matches the path. In this stub FindChild goes
		/// through Find, so a missing path is made instead of giving null.
		/// </summary>
		public Transform FindChild(string path) { return Find(path); }

		// ---- local values ----
		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		// ---- world values ----
		public Vector3 position
		{
			get { return m_parent == null ? m_LocalPosition : m_parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_LocalRotation : m_parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return m_parent == null ? m_LocalScale : Vector3.Scale(m_parent.lossyScale, m_LocalScale); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return m_parent == null ? local : m_parent.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_parent != null) p = m_parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		// ---- motion ----
		public void Rotate(Vector3 axis, float angle) { m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1E-10f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}
}
