// Stand-in for UnityEngine.Object: names, Instantiate (a deep copy of an object, its children and
// its components' fields, references inside the copy pointing at the copy), Destroy (at the end of
// the frame, or after a delay) and DestroyImmediate. A destroyed object equals null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int ms_iNextID = 1;
		readonly int m_iInstanceID = ms_iNextID++;
		internal bool m_bDestroyed;
		string m_stName = "";

		public virtual string name { get { return m_stName; } set { m_stName = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_bDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && m_bDestroyed); }
		public override int GetHashCode() { return m_iInstanceID; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Scene.QueueDestroy(obj, Time.time + t);
		}
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Scene.DestroyNow(obj); }


		public static Object Instantiate(Object original) { return Clone(original, null, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, position, rotation); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

		static Object Clone(Object original, Transform parent, bool bPlace, Vector3 pos, Quaternion rot)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject kSrcRoot = original is GameObject ? (GameObject)original : original is Component ? ((Component)original).gameObject : null;
			if (kSrcRoot == null)
			{
				Object kCopy = (Object)CloneValue(original, new Dictionary<Object, Object>(), true);
				kCopy.name = original.name + "(Clone)";
				return kCopy;
			}
			var kMap = new Dictionary<Object, Object>();
			Scene.ms_iSuspend++;
			GameObject kRoot;
			try
			{
				kRoot = CopyTree(kSrcRoot, kMap);
				kRoot.name = kSrcRoot.name + "(Clone)";
				foreach (var kPair in new List<KeyValuePair<Object, Object>>(kMap))
					if (kPair.Key is Component && !(kPair.Key is Transform))
						CopyFields(kPair.Key, kPair.Value, kMap);
				if (parent != null) kRoot.transform.SetParent(parent, false);
				if (bPlace) { kRoot.transform.position = pos; kRoot.transform.rotation = rot; }
			}
			finally { Scene.ms_iSuspend--; }
			Scene.Activate(kRoot);
			return kMap[original];
		}

		static GameObject CopyTree(GameObject kSrc, Dictionary<Object, Object> kMap)
		{
			GameObject kDst = new GameObject(kSrc.name, Scene.ms_bLoadingPrefab);
			kDst.m_bActiveSelf = kSrc.m_bActiveSelf;
			kDst.layer = kSrc.layer;
			kDst.tag = kSrc.tag;
			kMap[kSrc] = kDst;
			Transform t = kSrc.transform, d = kDst.transform;
			kMap[t] = d;
			d.localPosition = t.localPosition; d.localRotation = t.localRotation; d.localScale = t.localScale;
			foreach (Component c in kSrc.m_kComponents)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_kGameObject = kDst;
				kDst.m_kComponents.Add(n);
				if (c is Behaviour) ((Behaviour)n).enabled = ((Behaviour)c).enabled;
				kMap[c] = n;
			}
			for (int i = 0; i < t.childCount; ++i)
				CopyTree(t.GetChild(i).gameObject, kMap).transform.SetParent(d, false);
			return kDst;
		}

		static readonly HashSet<Type> ms_kEngineTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

		static void CopyFields(object kSrc, object kDst, Dictionary<Object, Object> kMap)
		{
			for (Type t = kSrc.GetType(); t != null && !ms_kEngineTypes.Contains(t) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Unity copies only the fields it serializes (public or [SerializeField], of
					// serializable types); this copies every field that is neither [NonSerialized]
					// nor readonly, private fields and delegates included.
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					object v = f.GetValue(kSrc);
					object kFresh = f.GetValue(kDst);
					if (v != null && !(v is Object) && !(v is string) && !v.GetType().IsValueType && !IsCopied(v.GetType()) && kFresh != null)
						continue;	// a collection the constructor made: the copy keeps its own
					f.SetValue(kDst, CloneValue(v, kMap, false));
				}
			}
		}

		static bool IsCopied(Type t)
		{
			if (t.IsArray) return true;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CloneValue(object v, Dictionary<Object, Object> kMap, bool bTop)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (o != null && !bTop)
			{
				Object m;
				return kMap.TryGetValue(o, out m) ? m : o;
			}
			Type t = v.GetType();
			if (v is string || t.IsValueType || v is Delegate) return v;
			if (t.IsArray)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; ++i) n.SetValue(CloneValue(a.GetValue(i), kMap, false), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CloneValue(e, kMap, false));
				return n;
			}
			if (!bTop && !IsCopied(t)) return v;
			object kCopy = Activator.CreateInstance(t, true);
			CopyFields(v, kCopy, kMap);
			return kCopy;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
