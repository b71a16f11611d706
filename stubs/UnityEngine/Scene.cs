// The engine stand-in's scene and frame loop: keeps the live objects, calls the MonoBehaviour
// messages by reflection (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable,
// OnDestroy), runs invokes and coroutines and carries out Destroy. An exception thrown by a script
// is logged and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Scene
	{
		internal static bool ms_bLoadingPrefab;
		/// <summary>While above zero (a layout or a copy being built), no script message runs.</summary>
		internal static int ms_iSuspend;
		static List<GameObject> ms_kObjects = new List<GameObject>();
		static List<KeyValuePair<Object, float>> ms_kDestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> ms_kMethods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static float ms_fFixedTime;

		internal static void Register(GameObject go) { ms_kObjects.Add(go); }

		internal static void Clear()
		{
			ms_kObjects = new List<GameObject>();
			ms_kDestroyQueue = new List<KeyValuePair<Object, float>>();
			ms_fFixedTime = 0;
		}

		/// <summary>Live objects in hierarchy order: each root, then its children depth first.</summary>
		internal static List<GameObject> AllObjects()
		{
			var k = new List<GameObject>();
			foreach (GameObject go in ms_kObjects)
				if (go.transform.parent == null && !go.m_bDestroyed) AddTree(go, k);
			return k;
		}
		static void AddTree(GameObject go, List<GameObject> k)
		{
			k.Add(go);
			foreach (Transform t in go.transform.m_kChildren) AddTree(t.gameObject, k);
		}

		static List<MonoBehaviour> Behaviours()
		{
			var k = new List<MonoBehaviour>();
			foreach (GameObject go in AllObjects())
				foreach (Component c in go.m_kComponents)
					if (c is MonoBehaviour && !c.m_bDestroyed) k.Add((MonoBehaviour)c);
			return k;
		}

		// ---- messages
		internal static MethodInfo Find(Type t, string stName)
		{
			Dictionary<string, MethodInfo> kCache;
			if (!ms_kMethods.TryGetValue(t, out kCache)) ms_kMethods[t] = kCache = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (kCache.TryGetValue(stName, out m)) return m;
			for (Type b = t; b != null && m == null; b = b.BaseType)
				foreach (MethodInfo mi in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == stName && mi.GetParameters().Length <= 1) { m = mi; break; }
			return kCache[stName] = m;
		}

		/// <summary>Calls the message if the script has it; false when it has none.</summary>
		internal static bool Call(MonoBehaviour mb, string stName, object arg = null)
		{
			MethodInfo m = Find(mb.GetType(), stName);
			if (m == null) return false;
			Invoke(mb, m, arg);
			return true;
		}
		internal static object CallResult(MonoBehaviour mb, string stName, object arg)
		{
			MethodInfo m = Find(mb.GetType(), stName);
			if (m == null) { Debug.LogError("Method " + stName + " not found on " + mb.GetType().Name); return null; }
			return Invoke(mb, m, arg);
		}
		static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
		{
			try
			{
				return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
				return null;
			}
		}
		internal static void LogException(Exception e)
		{
			Debug.LogException(e);
		}

		// ---- life cycle
		/// <summary>Brings every script under go in line with its active and enabled state.</summary>
		internal static void Activate(GameObject go)
		{
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true)) UpdateState(mb);
			foreach (Animator a in go.GetComponentsInChildren<Animator>(true))
			{
				bool bNow = a.gameObject.IsLive;
				if (bNow && !a.m_bWasActive) a.Restart();
				a.m_bWasActive = bNow;
			}
		}
		internal static void UpdateState(MonoBehaviour mb)
		{
			GameObject go = mb.gameObject;
			if (go.m_bPrefab || mb.m_bDestroyed || ms_iSuspend > 0) return;
			bool bActive = go.IsLive;
			if (bActive && !mb.m_bAwoken)
			{
				mb.m_bAwoken = true;
				Call(mb, "Awake");
			}
			bool bRun = bActive && mb.enabled && go.IsLive && !mb.m_bDestroyed;
			if (bRun == mb.m_bRunning) return;
			mb.m_bRunning = bRun;
			if (!go.activeInHierarchy) mb.m_kCoroutines.Clear();
			Call(mb, bRun ? "OnEnable" : "OnDisable");
		}

		internal static void QueueDestroy(Object o, float fTime)
		{
			foreach (var k in ms_kDestroyQueue) if (ReferenceEquals(k.Key, o)) return;
			ms_kDestroyQueue.Add(new KeyValuePair<Object, float>(o, fTime));
		}
		internal static void DestroyNow(Object o)
		{
			if (o.m_bDestroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform t in go.transform.m_kChildren.ToArray()) DestroyNow(t.gameObject);
				foreach (Component c in go.m_kComponents.ToArray()) if (!(c is Transform)) DestroyNow(c);
				if (go.transform.parent != null) go.transform.parent.m_kChildren.Remove(go.transform);
				go.m_bDestroyed = go.transform.m_bDestroyed = true;
				ms_kObjects.Remove(go);
				return;
			}
			MonoBehaviour mb = o as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_bRunning) { mb.m_bRunning = false; Call(mb, "OnDisable"); }
				if (mb.m_bAwoken) Call(mb, "OnDestroy");
				mb.m_kCoroutines.Clear();
				mb.m_kInvokes.Clear();
			}
			Component c2 = o as Component;
			if (c2 != null && !(c2 is Transform)) c2.gameObject.m_kComponents.Remove(c2);
			o.m_bDestroyed = true;
		}

		// ---- frame
		internal static void Step(float dt)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			Time.frameCount++;
			for (int iPass = 0; iPass < 8; ++iPass)
			{
				bool bAny = false;
				foreach (MonoBehaviour mb in Behaviours())
					if (mb.m_bRunning && !mb.m_bStarted && !mb.m_bDestroyed) { mb.m_bStarted = bAny = true; Call(mb, "Start"); }
				if (!bAny) break;
			}
			ms_fFixedTime += dt;
			// Every whole fixedDeltaTime in the accumulator runs, with no cap; Unity limits one
			// frame's catch-up through Time.maximumDeltaTime.
			while (ms_fFixedTime >= Time.fixedDeltaTime)
			{
				ms_fFixedTime -= Time.fixedDeltaTime;
				Each("FixedUpdate");
				ResumeCoroutines(true);
			}
			Each("Update");
			foreach (GameObject go in AllObjects())
				foreach (Animation a in go.GetComponents<Animation>())
					if (a.enabled && go.activeInHierarchy) a.Tick(Time.time - dt, Time.time);
			RunInvokes();
			ResumeCoroutines(false);
			Each("LateUpdate");
			for (int i = 0; i < ms_kDestroyQueue.Count; )
			{
				var k = ms_kDestroyQueue[i];
				if (k.Value <= Time.time) { ms_kDestroyQueue.RemoveAt(i); DestroyNow(k.Key); }
				else ++i;
			}
			Input.EndFrame();
		}

		static void Each(string stMessage)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_bRunning && mb.m_bStarted && !mb.m_bDestroyed) Call(mb, stMessage);
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				foreach (MonoBehaviour.Invocation k in mb.m_kInvokes.ToArray())
				{
					if (mb.m_bDestroyed || k.m_fTime > Time.time || !mb.m_kInvokes.Contains(k)) continue;
					if (k.m_fRepeat > 0) k.m_fTime += k.m_fRepeat; else mb.m_kInvokes.Remove(k);
					if (!Call(mb, k.m_stMethod)) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + k.m_stMethod + " couldn't be called.");
				}
			}
		}

		static void ResumeCoroutines(bool bFixed)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				foreach (Coroutine k in mb.m_kCoroutines.ToArray())
				{
					if (k.m_bDone || mb.m_bDestroyed || k.m_iFrame == Time.frameCount) continue;
					if (k.m_kWaitFor != null ? !k.m_kWaitFor.m_bDone : k.m_fWakeTime > Time.time) continue;
					object kTop = k.m_kStack.Peek().Current;
					if ((kTop is WaitForFixedUpdate) != bFixed) continue;
					StepCoroutine(mb, k);
				}
				mb.m_kCoroutines.RemoveAll(k => k.m_bDone);
			}
		}

		internal static void StepCoroutine(MonoBehaviour mb, Coroutine k)
		{
			k.m_kWaitFor = null;
			k.m_fWakeTime = 0;
			k.m_iFrame = Time.frameCount;
			while (k.m_kStack.Count > 0)
			{
				IEnumerator e = k.m_kStack.Peek();
				bool bMore;
				try { bMore = e.MoveNext(); }
				catch (Exception ex) { LogException(ex); k.m_bDone = true; return; }
				if (!bMore) { k.m_kStack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { k.m_kStack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) k.m_fWakeTime = Time.time + ((WaitForSeconds)y).m_fSeconds;
				else if (y is Coroutine) k.m_kWaitFor = (Coroutine)y;
				return;
			}
			k.m_bDone = true;
		}
	}
}
