// Stand-in for UnityEngine.Transform: parent and children, local and world position, rotation and
// scale, Find/FindChild by path (inactive children too), GetChild, childCount and enumeration.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> m_kChildren = new List<Transform>();
		Transform m_kParent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return m_kParent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 kPos = position, kScale = lossyScale;
			Quaternion kRot = rotation;
			if (m_kParent != null) m_kParent.m_kChildren.Remove(this);
			m_kParent = p;
			if (p != null) p.m_kChildren.Add(this);
			if (worldPositionStays)
			{
				position = kPos; rotation = kRot;
				Vector3 kPS = p != null ? p.lossyScale : Vector3.one;
				localScale = new Vector3(Div(kScale.x, kPS.x), Div(kScale.y, kPS.y), Div(kScale.z, kPS.z));
			}
			Scene.Activate(gameObject);
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public int childCount { get { return m_kChildren.Count; } }
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException here; Unity throws a
		/// UnityException.
		/// </summary>
		public Transform GetChild(int i) { return m_kChildren[i]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(m_kChildren).GetEnumerator(); }

		/// <summary>Finds a descendant by a path of names, "a/b/c"; inactive ones are found too.</summary>
		public Transform Find(string stPath)
		{
			Transform t = this;
			foreach (string stName in stPath.Split('/'))
			{
				Transform kNext = null;
				foreach (Transform c in t.m_kChildren)
					if (c.name == stName && !c.m_bDestroyed) { kNext = c; break; }
				if (kNext == null) return null;
				t = kNext;
			}
			return t;
		}
		public Transform FindChild(string stPath) { return Find(stPath); }

		public Vector3 position
		{
			get { return m_kParent == null ? localPosition : m_kParent.TransformPoint(localPosition); }
			set { localPosition = m_kParent == null ? value : m_kParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_kParent == null ? localRotation : m_kParent.rotation * localRotation; }
			set { localRotation = m_kParent == null ? value : Quaternion.Inverse(m_kParent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return m_kParent == null ? localScale : Vector3.Scale(m_kParent.lossyScale, localScale); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return m_kParent == null ? v : m_kParent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_kParent != null) p = m_kParent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}

		/// <summary>Moves along the object's own axes.</summary>
		public void Translate(Vector3 d) { position += rotation * d; }
		public void Rotate(Vector3 e) { localRotation = localRotation * Quaternion.Euler(e); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
	}
}
