// Stand-in for NGUI's UICamera and NGUITools. A touch at a screen point goes to the UI object whose
// collider a UI camera's ray hits first (event cameras by depth), otherwise to UICamera.fallThrough;
// the target gets OnPress(true), OnDrag(delta) for each move, OnPress(false) and, if it was not
// dragged away, OnClick, with currentTouch and currentTouchID set, as NGUI sends them.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
	}

	public static GameObject fallThrough;
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -100;
	public static UICamera current;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	static UICamera[] EventCameras()
	{
		var k = new List<UICamera>();
		foreach (Camera c in Camera.allCameras)
		{
			UICamera u = c.GetComponent<UICamera>();
			if (u != null && u.enabled) k.Add(u);
		}
		return k.ToArray();
	}

	/// <summary>The event camera that draws this layer.</summary>
	public static UICamera FindCameraForLayer(int layer)
	{
		foreach (UICamera u in EventCameras())
			if ((u.cachedCamera.cullingMask & (1 << layer)) != 0) return u;
		return null;
	}

	/// <summary>The UI object a touch at this screen point hits, or null.</summary>
	public static GameObject Raycast(Vector2 kScreenPos)
	{
		foreach (UICamera u in EventCameras())
		{
			RaycastHit kHit;
			if (Physics.Raycast(u.cachedCamera.ScreenPointToRay(kScreenPos), out kHit, float.PositiveInfinity, u.cachedCamera.cullingMask))
				return kHit.collider.gameObject;
		}
		return null;
	}

	static void Notify(GameObject go, string stMessage, object arg)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(stMessage, arg, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Touches down at each point in turn and lifts at the last one. The first point picks the
	/// target: the object given, or what a ray hits, or the fall-through object.
	/// </summary>
	public static void Touch(int iTouchID, GameObject kTarget, params Vector2[] kPoints)
	{
		GameObject go = kTarget ?? Raycast(kPoints[0]) ?? fallThrough;
		var t = new MouseOrTouch { pos = kPoints[0], pressed = go, current = go };
		currentTouch = t;
		currentTouchID = iTouchID;
		Notify(go, "OnPress", true);
		for (int i = 1; i < kPoints.Length; ++i)
		{
			currentTouch = t;
			currentTouchID = iTouchID;
			t.delta = kPoints[i] - t.pos;
			t.totalDelta += t.delta;
			t.pos = kPoints[i];
			Notify(go, "OnDrag", t.delta);
		}
		currentTouch = t;
		currentTouchID = iTouchID;
		t.current = kTarget ?? Raycast(t.pos) ?? fallThrough;
		Notify(go, "OnPress", false);
		if (t.current == go && t.totalDelta.magnitude < 10f) Notify(go, "OnClick", null);
		currentTouch = null;
		currentTouchID = -100;
	}
}

public static class NGUITools
{
	/// <summary>Activates the object and, as NGUI does, every object below it; or deactivates it.</summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (state) go.SetActiveRecursively(true);
		else go.SetActive(false);
	}
	public static void SetActiveSelf(GameObject go, bool state) { if (go != null) go.SetActive(state); }

	/// <summary>The camera that draws this layer: the main camera if it does, else any other.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int iMask = 1 << layer;
		Camera c = Camera.main;
		if (c != null && (c.cullingMask & iMask) != 0) return c;
		foreach (Camera k in Camera.allCameras) if ((k.cullingMask & iMask) != 0) return k;
		return null;
	}

}
