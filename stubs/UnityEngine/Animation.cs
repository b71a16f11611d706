// Stand-in for UnityEngine's Animation, AnimationState, AnimationClip and Animator. Clips have a
// name, a length and events; Play, CrossFade and PlayQueued keep a timeline on Time.time, so
// isPlaying is true until a non-looping clip's time has passed and a queued clip starts when the one
// before it ends. Each frame the clip playing sends the events its time passed to its object.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationClip : Object
	{
		public float length = 1f;
		/// <summary>Animation events: a time in the clip and the message sent then.</summary>
		public List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
	}

	[System.Serializable]
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public WrapMode wrapMode;
		public float speed = 1f;
		public bool enabled;
		internal float m_fStart;
		internal Animation m_kOwner;
		public float length { get { return clip.length; } }
		public float time { get { return enabled ? Time.time - m_fStart : 0f; } set { m_fStart = Time.time - value; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0f; } }
		internal WrapMode Mode { get { return wrapMode != WrapMode.Default ? wrapMode : m_kOwner.wrapMode; } }
		internal float EndTime { get { return Mode == WrapMode.Loop ? float.PositiveInfinity : m_fStart + length / Mathf.Max(speed, 1e-4f); } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		WrapMode m_eWrapMode;
		public AnimationClip clip;
		List<AnimationState> m_kStates = new List<AnimationState>();
		List<AnimationState> m_kQueue = new List<AnimationState>();
		AnimationState m_kCurrent;

		/// <summary>
		/// Layout setting: "Idle:1.5,Work1:1.2@0.6>OnMotionWorkEvent" adds clips with their lengths and
		/// events (time>message); the first is the default clip.
		/// </summary>
		public string clips
		{
			set
			{
				foreach (string stClip in value.Split(','))
				{
					string[] k = stClip.Split('@');
					string[] kName = k[0].Split(':');
					var c = new AnimationClip { name = kName[0], length = kName.Length > 1 ? F(kName[1]) : 1f };
					for (int i = 1; i < k.Length; ++i)
					{
						string[] e = k[i].Split('>');
						c.events.Add(new KeyValuePair<float, string>(F(e[0]), e[1]));
					}
					AddClip(c, kName[0]);
				}
			}
		}
		static float F(string st) { return float.Parse(st, System.Globalization.CultureInfo.InvariantCulture); }

		/// <summary>Sends the events of the clip playing whose times fall in (fFrom, fTo] of game time.</summary>
		internal void Tick(float fFrom, float fTo)
		{
			AnimationState s = m_kCurrent;
			if (s == null || s.clip.events.Count == 0) { Advance(); return; }
			float fLength = s.clip.length;
			bool bLoop = s.EndTime == float.PositiveInfinity;
			float t1 = Mathf.Max(0f, fFrom - s.m_fStart) * s.speed, t2 = (fTo - s.m_fStart) * s.speed;
			foreach (var e in s.clip.events.ToArray())
			{
				for (float t = e.Key; t <= t2 && fLength > 0; t += fLength)
				{
					if (t > t1 || (t == 0 && fFrom <= s.m_fStart)) gameObject.SendMessage(e.Value, SendMessageOptions.DontRequireReceiver);
					if (!bLoop) break;
				}
			}
			Advance();
		}

		public WrapMode wrapMode
		{
			get { return m_eWrapMode; }
			set { m_eWrapMode = value; foreach (AnimationState s in m_kStates) s.wrapMode = value; }
		}

		public void AddClip(AnimationClip c, string stName)
		{
			m_kStates.Add(new AnimationState { name = stName, clip = c, m_kOwner = this });
			if (clip == null) clip = c;
		}
		public AnimationState this[string stName] { get { return m_kStates.Find(s => s.name == stName); } }
		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_kStates).GetEnumerator(); }

		void Advance()
		{
			while (m_kCurrent != null && Time.time >= m_kCurrent.EndTime)
			{
				float fEnd = m_kCurrent.EndTime;
				m_kCurrent.enabled = false;
				m_kCurrent = null;
				if (m_kQueue.Count > 0)
				{
					m_kCurrent = m_kQueue[0];
					m_kQueue.RemoveAt(0);
					m_kCurrent.enabled = true;
					m_kCurrent.m_fStart = fEnd;
				}
			}
		}

		public bool isPlaying { get { Advance(); return m_kCurrent != null; } }
		public bool IsPlaying(string stName) { Advance(); return m_kCurrent != null && m_kCurrent.name == stName; }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string stName)
		{
			AnimationState s = this[stName];
			if (s == null) return false;
			Advance();
			if (m_kCurrent != null) m_kCurrent.enabled = false;
			m_kQueue.Clear();
			m_kCurrent = s;
			s.enabled = true;
			s.m_fStart = Time.time;
			return true;
		}
		public void CrossFade(string stName) { Play(stName); }
		public void CrossFade(string stName, float fadeLength) { Play(stName); }

		/// <summary>
		/// Queues a copy of the clip's state: with CompleteOthers it starts when what plays now ends
		/// (never after a looping clip), with PlayNow at once.
		/// </summary>
		public AnimationState PlayQueued(string stName, QueueMode mode = QueueMode.CompleteOthers)
		{
			AnimationState s = this[stName];
			if (s == null) return null;
			var q = new AnimationState { name = s.name, clip = s.clip, wrapMode = s.wrapMode, m_kOwner = this };
			Advance();
			if (mode == QueueMode.PlayNow || m_kCurrent == null)
			{
				if (m_kCurrent != null) m_kCurrent.enabled = false;
				m_kQueue.Clear();
				m_kCurrent = q;
				q.enabled = true;
				q.m_fStart = Time.time;
			}
			else
				m_kQueue.Add(q);
			return q;
		}
		public void Stop() { Advance(); if (m_kCurrent != null) m_kCurrent.enabled = false; m_kCurrent = null; m_kQueue.Clear(); }
		public void Stop(string stName) { if (IsPlaying(stName)) Stop(); }
	}


	public struct AnimatorStateInfo
	{
		public float normalizedTime;
	}

	/// <summary>One layer; its state plays from when the object is enabled or Play is called, for stateLength seconds.</summary>
	public class Animator : Behaviour
	{
		public float speed = 1f;
		public float stateLength = 1f;
		float m_fStart;
		internal bool m_bWasActive;
		public int layerCount { get { return 1; } }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			return new AnimatorStateInfo { normalizedTime = (Time.time - m_fStart) * speed / Mathf.Max(stateLength, 1e-4f) };
		}
		internal void Restart() { m_fStart = Time.time; }
		public void Play(string stState) { Restart(); }
	}
}
