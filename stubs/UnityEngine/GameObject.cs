// Stand-in for UnityEngine.GameObject and Component: components, active state, Find by name or
// path (a leading '/' for roots; active objects only), GetComponent(s) and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_kComponents = new List<Component>();
		internal bool m_bActiveSelf = true;
		internal readonly bool m_bPrefab;
		Transform m_kTransform;

		public int layer;
		/// <summary>
		/// Any string can be stored here; Unity throws when a tag that is not defined in the
		/// project is assigned.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Scene.ms_bLoadingPrefab) { }
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool bPrefab)
		{
			this.name = name;
			m_bPrefab = bPrefab;
			m_kTransform = new Transform();
			m_kTransform.m_kGameObject = this;
			m_kComponents.Add(m_kTransform);
			if (!bPrefab) Scene.Register(this);
		}

		public Transform transform { get { return m_kTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_bActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_kTransform; t != null; t = t.parent)
					if (!t.gameObject.m_bActiveSelf) return false;
				return !m_bDestroyed;
			}
		}
		/// <summary>True for scene objects; prefab templates and destroyed objects never run scripts.</summary>
		internal bool IsLive { get { return !m_bPrefab && !m_bDestroyed && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (m_bActiveSelf == value) return;
			m_bActiveSelf = value;
			Scene.Activate(this);
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in GetComponentsInChildren<Transform>(true)) t.gameObject.m_bActiveSelf = state;
			Scene.Activate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.m_kGameObject = this;
			m_kComponents.Add(c);
			if (c is MonoBehaviour) Scene.UpdateState((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t)
		{
			foreach (Component c in m_kComponents)
				if (t.IsInstanceOfType(c) && !c.m_bDestroyed) return c;
			return null;
		}
		public Component GetComponent(string stType)
		{
			foreach (Component c in m_kComponents)
				if (c.GetType().Name == stType && !c.m_bDestroyed) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			var k = new List<T>();
			foreach (Component c in m_kComponents)
				if (c is T && !c.m_bDestroyed) k.Add((T)(object)c);
			return k.ToArray();
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] k = GetComponentsInChildren<T>(includeInactive);
			return k.Length > 0 ? k[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var k = new List<T>();
			Collect(this, includeInactive, k);
			return k.ToArray();
		}
		static void Collect<T>(GameObject go, bool bInactive, List<T> k)
		{
			if (!bInactive && !go.m_bActiveSelf) return;
			foreach (Component c in go.m_kComponents)
				if (c is T && !c.m_bDestroyed) k.Add((T)(object)c);
			foreach (Transform t in go.transform.m_kChildren)
				Collect(t.gameObject, bInactive, k);
		}
		public T GetComponentInParent<T>()
		{
			// Unity's GetComponentInParent by default skips inactive game objects, but this walk
			// checks every ancestor, active or not.
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool bFound = false;
			if (activeInHierarchy)
				foreach (Component c in m_kComponents.ToArray())
					if (c is MonoBehaviour && !c.m_bDestroyed)
						bFound |= Scene.Call((MonoBehaviour)c, methodName, value);
			if (!bFound && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Finds an active object by name, or by path: "A/B" is a B whose parent is an A, and a
		/// leading '/' asks for A to be a root.
		/// </summary>
		public static GameObject Find(string stName)
		{
			bool bRoot = stName.StartsWith("/");
			string[] kParts = stName.Trim('/').Split('/');
			foreach (GameObject go in Scene.AllObjects())
			{
				if (go.name != kParts[kParts.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go.transform;
				int i = kParts.Length - 2;
				for (; i >= 0; --i)
				{
					t = t.parent;
					if (t == null || t.name != kParts[i]) break;
				}
				if (i < 0 && (!bRoot || t.parent == null)) return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_kGameObject;
		public GameObject gameObject { get { return m_kGameObject; } }
		public Transform transform { get { return m_kGameObject.transform; } }
		public override string name { get { return m_kGameObject.name; } set { m_kGameObject.name = value; } }
		public string tag { get { return m_kGameObject.tag; } set { m_kGameObject.tag = value; } }
		public T GetComponent<T>() { return m_kGameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return m_kGameObject.GetComponent(t); }
		public Component GetComponent(string t) { return m_kGameObject.GetComponent(t); }
		public T[] GetComponents<T>() { return m_kGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_kGameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_kGameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_kGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_kGameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_kGameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { m_kGameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_kGameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_kGameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool m_bEnabled = true;
		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value) return;
				m_bEnabled = value;
				if (this is MonoBehaviour) Scene.UpdateState((MonoBehaviour)this);
			}
		}
	}
}
