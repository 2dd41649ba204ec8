// Stand-in of the engine's Transform: hierarchy, local and world position, rotation, scale, matrices.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				// The world position, rotation and scale stay as they were, as the engine keeps them.
				Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
				if (m_Parent != null) m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if (value != null) value.m_Children.Add(this);
				position = p; rotation = r;
				localScale = value == null ? s : new Vector3(s.x / value.lossyScale.x, s.y / value.lossyScale.y, s.z / value.lossyScale.z);
			}
		}
		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public int childCount { get { return m_Children.Count; } }
		/// <summary>
		/// An index outside the child list throws the List's ArgumentOutOfRangeException in this
		/// stub, unlike Unity, which throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int i) { return m_Children[i]; }
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		/// <summary>A child by name, or by a relative path such as "Regions/r_3".</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part == "") continue;
				Transform next = null;
				foreach (Transform c in t.m_Children)
					if (c.name == part && !c.m_GameObject.m_Destroyed) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Vector3 lossyScale { get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); } }
		public Quaternion rotation
		{
			get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d);
		}
	}
}
