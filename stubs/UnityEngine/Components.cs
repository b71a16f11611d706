// Stand-in for UnityEngine's plain-data components and assets: colliders, renderers, materials,
// lights, audio, particle systems, text meshes and text assets. They hold their values; audio and
// particles keep time (isPlaying) but make no sound or pixels.
using System.Text;

namespace UnityEngine
{
	public class PhysicMaterial : Object { }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial material;
		/// <summary>The collider's box in its object's local space: centre and size.</summary>
		internal virtual void LocalBox(out Vector3 c, out Vector3 s) { c = Vector3.zero; s = Vector3.one; }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			c = center;
			s = Vector3.one * radius * 2;
			s[direction] = Mathf.Max(height, radius * 2);
		}
	}
	public class Rigidbody : Component
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		/// <summary>
		/// Stays true unless set in this stub; Unity reports whether any camera currently sees the
		/// renderer.
		/// </summary>
		public bool isVisible = true;
		Material m_kMaterial;
		/// <summary>As in Unity, the first read gives this renderer its own material.</summary>
		public Material material
		{
			get
			{
				// Here the first read makes a fresh white material named after the object; Unity
				// instead copies the shared material and names the copy with an "(Instance)"
				// suffix.
				if (m_kMaterial == null) m_kMaterial = new Material { name = name };
				return m_kMaterial;
			}
			set { m_kMaterial = value; }
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public int cullingMask = -1;
	}

	public class AudioClip : Object { public float length = 1f; }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, playOnAwake;
		float m_fStart = float.NegativeInfinity;
		public bool isPlaying { get { return clip != null && (loop ? m_fStart > float.NegativeInfinity : Time.time < m_fStart + clip.length); } }
		public void Play() { m_fStart = Time.time; }
		public void Stop() { m_fStart = float.NegativeInfinity; }
	}

	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool loop;
		float m_fStart = float.NegativeInfinity;
		public bool isPlaying { get { return loop ? m_fStart > float.NegativeInfinity : Time.time < m_fStart + duration; } }
		public void Play() { m_fStart = Time.time; }
		public void Stop() { m_fStart = float.NegativeInfinity; }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class TextAsset : Object
	{
		byte[] m_pbyBytes = new byte[0];
		public TextAsset() { }
		public TextAsset(string text) { m_pbyBytes = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] data) { m_pbyBytes = data; }
		public byte[] bytes { get { return m_pbyBytes; } }
		public string text { get { return Encoding.UTF8.GetString(m_pbyBytes); } }
	}
}
