// Stand-in for UnityEngine.MonoBehaviour: messages found by name (private ones too) and called by
// the frame driver, Invoke/InvokeRepeating/CancelInvoke by method name, and coroutines that wait on
// null, WaitForSeconds, WaitForFixedUpdate or another coroutine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_fSeconds;
		public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
	}
	public class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> m_kStack = new Stack<IEnumerator>();
		internal float m_fWakeTime;
		internal int m_iFrame;
		internal Coroutine m_kWaitFor;
		internal bool m_bDone;
		internal string m_stName;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_bAwoken, m_bStarted, m_bRunning;
		internal readonly List<Coroutine> m_kCoroutines = new List<Coroutine>();
		internal class Invocation { public string m_stMethod; public float m_fTime, m_fRepeat; }
		internal readonly List<Invocation> m_kInvokes = new List<Invocation>();

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			m_kInvokes.Add(new Invocation { m_stMethod = methodName, m_fTime = Time.time + time, m_fRepeat = repeatRate });
		}
		public void CancelInvoke() { m_kInvokes.Clear(); }
		public void CancelInvoke(string methodName) { m_kInvokes.RemoveAll(k => k.m_stMethod == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object o = Scene.CallResult(this, methodName, value);
			return o is IEnumerator ? StartCoroutine((IEnumerator)o, methodName) : null;
		}
		Coroutine StartCoroutine(IEnumerator routine, string stName)
		{
			if (!gameObject.activeInHierarchy)
			{
				// This stub logs a warning and returns null; Unity reports the same case as an
				// error.
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine k = new Coroutine { m_stName = stName };
			k.m_kStack.Push(routine);
			m_kCoroutines.Add(k);
			Scene.StepCoroutine(this, k);
			return k;
		}
		public void StopCoroutine(string methodName) { foreach (Coroutine k in m_kCoroutines) if (k.m_stName == methodName) k.m_bDone = true; }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_bDone = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine k in m_kCoroutines) if (k.m_kStack.Contains(routine)) k.m_bDone = true; }
	}
}
