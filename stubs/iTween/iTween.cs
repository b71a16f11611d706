// Stand-in for the iTween animation package: MoveTo moves its object along a path of points (at an
// even speed over 'time' seconds), optionally facing along it, and sends 'oncomplete' to the object
// at the end of each lap; with loopType none it then removes itself. iTweenPath holds the named
// paths a layout declares.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves its object along straight segments between the path's points at an even speed over time
/// seconds, facing ahead when orienttopath is set, sends oncomplete at each lap's end, then removes
/// itself, restarts or reverses by loop type; iTween itself passes a curve through the path's
/// points and eases by default rather than moving linearly.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType { linear }
	public enum LoopType { none, loop, pingPong }

	public string _name;
	public LoopType loopType = LoopType.none;
	public Hashtable tweenArguments;
	public float time = 1f;
	Vector3[] m_kPath;
	float m_fStart;
	bool m_bReverse;

	public static Hashtable Hash(params object[] args)
	{
		var k = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) k[args[i]] = args[i + 1];
		return k;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween k = target.AddComponent<iTween>();
		k.tweenArguments = args;
		k._name = args.ContainsKey("name") ? (string)args["name"] : null;
		if (args.ContainsKey("time")) k.time = Convert.ToSingle(args["time"]);
		if (args.ContainsKey("looptype")) k.loopType = (LoopType)args["looptype"];
		var kPath = new List<Vector3>();
		if (args.ContainsKey("movetopath") && (bool)args["movetopath"]) kPath.Add(target.transform.position);
		if (args.ContainsKey("path")) kPath.AddRange((Vector3[])args["path"]);
		else if (args.ContainsKey("position")) { kPath.Add(target.transform.position); kPath.Add((Vector3)args["position"]); }
		k.m_kPath = kPath.ToArray();
		k.m_fStart = Time.time;
		if (k.m_kPath.Length > 0) target.transform.position = k.m_kPath[0];
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween k in target.GetComponents<iTween>())
			if (k._name == name) { k.enabled = false; Destroy(k); }
	}

	Vector3 PointAt(float f)
	{
		if (m_bReverse) f = 1f - f;
		float fTotal = 0;
		for (int i = 1; i < m_kPath.Length; ++i) fTotal += Vector3.Distance(m_kPath[i - 1], m_kPath[i]);
		float fWant = fTotal * f;
		for (int i = 1; i < m_kPath.Length; ++i)
		{
			float d = Vector3.Distance(m_kPath[i - 1], m_kPath[i]);
			if (fWant <= d && d > 0) return Vector3.Lerp(m_kPath[i - 1], m_kPath[i], fWant / d);
			fWant -= d;
		}
		return m_kPath[m_kPath.Length - 1];
	}

	void Update()
	{
		if (m_kPath == null || m_kPath.Length == 0) return;
		float f = time > 0 ? (Time.time - m_fStart) / time : 1f;
		bool bLap = f >= 1f;
		Vector3 kPos = PointAt(Mathf.Clamp01(f));
		if (tweenArguments.ContainsKey("orienttopath") && (bool)tweenArguments["orienttopath"])
		{
			Vector3 kAhead = PointAt(Mathf.Clamp01(f + 0.01f)) - kPos;
			if (kAhead.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(kAhead);
		}
		transform.position = kPos;
		if (!bLap) return;
		if (tweenArguments.ContainsKey("oncomplete"))
			gameObject.SendMessage((string)tweenArguments["oncomplete"], tweenArguments["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		if (loopType == LoopType.none) { enabled = false; Destroy(this); return; }
		if (loopType == LoopType.pingPong) m_bReverse = !m_bReverse;
		m_fStart += time;
	}
}

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();
	static readonly Dictionary<string, iTweenPath> ms_kPaths = new Dictionary<string, iTweenPath>();

	void OnEnable() { ms_kPaths[pathName.ToLower()] = this; }
	void OnDisable() { iTweenPath k; if (ms_kPaths.TryGetValue(pathName.ToLower(), out k) && k == this) ms_kPaths.Remove(pathName.ToLower()); }

	/// <summary>A new array of the named path's points; null (with an error) for an unknown name.</summary>
	public static Vector3[] GetPath(string requestedName)
	{
		iTweenPath k;
		if (requestedName != null && ms_kPaths.TryGetValue(requestedName.ToLower(), out k) && k != null) return k.nodes.ToArray();
		Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
		return null;
	}
	public static Vector3[] GetPathReversed(string requestedName)
	{
		Vector3[] k = GetPath(requestedName);
		if (k != null) Array.Reverse(k);
		return k;
	}
}
