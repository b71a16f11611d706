// Stand-in for UnityEngine's Camera, Physics and LayerMask: a camera maps world points to viewport
// and screen points and back (perspective or orthographic), and Physics.Raycast hits the colliders
// of active objects on the asked layers (each collider's box from its centre and size, with its
// object's position, rotation and scale). That is all the picking the scripts need.
using System.Collections.Generic;

namespace UnityEngine
{

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public int cullingMask = -1;
		public float depth;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Scene.AllObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
		public static Camera[] allCameras
		{
			get
			{
				var k = new List<Camera>();
				foreach (GameObject go in Scene.AllObjects())
					if (go.activeInHierarchy)
						foreach (Camera c in go.GetComponents<Camera>()) if (c.enabled) k.Add(c);
				k.Sort((a, b) => b.depth.CompareTo(a.depth));
				return k.ToArray();
			}
		}

		float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			if (!orthographic && l.z <= 1e-6f) h = 1e-6f;
			return new Vector3(0.5f + l.x / (h * aspect) * 0.5f, 0.5f + l.y / h * 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Vector3 l = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			if (orthographic)
				return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
			// The perspective ray starts at the camera's position in this stub, while Unity's
			// starts on the near clip plane; only the orthographic branch above uses
			// nearClipPlane.
			Vector3 kFar = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
			return new Ray(transform.position, kFar - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 o, Vector3 d) { origin = o; direction = d.normalized; }
		public Vector3 GetPoint(float d) { return origin + direction * d; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			RaycastHit[] k = RaycastAll(ray, maxDistance, layerMask);
			hit = k.Length > 0 ? k[0] : new RaycastHit();
			return k.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(new Ray(origin, direction), maxDistance, layerMask).Length > 0;
		}

		/// <summary>Every collider hit, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var k = new List<RaycastHit>();
			foreach (GameObject go in Scene.AllObjects())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Collider c in go.GetComponents<Collider>())
				{
					float d;
					if (c.enabled && Hit(c, ray, out d) && d <= maxDistance)
						k.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
				}
			}
			// Sorted by distance in this stub; Unity promises no order for RaycastAll's results.
			k.Sort((a, b) => a.distance.CompareTo(b.distance));
			return k.ToArray();
		}

		/// <summary>Slab test of the ray against the collider's box in its object's local space.</summary>
		static bool Hit(Collider c, Ray ray, out float fDist)
		{
			fDist = 0;
			Vector3 kCenter, kSize;
			c.LocalBox(out kCenter, out kSize);
			Transform t = c.transform;
			Vector3 o = t.InverseTransformPoint(ray.origin);
			Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			for (int i = 0; i < 3; ++i)
			{
				float lo = kCenter[i] - kSize[i] * 0.5f, hi = kCenter[i] + kSize[i] * 0.5f;
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo || o[i] > hi) return false;
					continue;
				}
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				tMin = Mathf.Max(tMin, t1);
				tMax = Mathf.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			if (tMax < 0) return false;
			// A ray whose origin lies inside the box gets a hit at distance zero here, whereas
			// Unity's raycasts do not detect colliders that contain the ray's origin.
			float tHit = Mathf.Max(tMin, 0f);
			fDist = Vector3.Distance(ray.origin, t.TransformPoint(o + d * tHit));
			return true;
		}
	}

	public struct LayerMask
	{
		static readonly string[] ms_kNames = new string[32];
		static LayerMask()
		{
			ms_kNames[0] = "Default"; ms_kNames[1] = "TransparentFX"; ms_kNames[2] = "Ignore Raycast";
			ms_kNames[4] = "Water"; ms_kNames[5] = "UI";
		}
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? ms_kNames[layer] ?? "" : ""; }
	}
}
