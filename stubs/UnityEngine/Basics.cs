// Stand-in for UnityEngine's Time, Random, Input, Screen, PlayerPrefs and the attributes the
// scripts carry. Time moves only when the frame driver (UnityHost) steps it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; internal set; }
	}

	public static class Random
	{
		static System.Random ms_kRandom = new System.Random();
		/// <summary>The upper bound is excluded; with max at or below min, min comes back.</summary>
		public static int Range(int min, int max) { return max <= min ? min : ms_kRandom.Next(min, max); }
		/// <summary>Both bounds are included.</summary>
		public static float Range(float min, float max) { return min + (float)ms_kRandom.NextDouble() * (max - min); }
	}

	public enum TouchPhase { Began, Moved, Ended }
	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static readonly HashSet<KeyCode> ms_kKeysDown = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode k) { return ms_kKeysDown.Contains(k); }
		internal static void EndFrame() { ms_kKeysDown.Clear(); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 in this stub, while Unity's Screen.width and Screen.height report
		/// the real screen or window size; camera aspect and screen-point maps read these numbers.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}


	/// <summary>
	/// Kept in a text file, one "key\ttype\tvalue" a line; FilePath chooses it.
	/// </summary>
	public static class PlayerPrefs
	{
		static string ms_stFile = "PlayerPrefs.txt";
		static Dictionary<string, object> ms_kValues;

		public static string FilePath
		{
			get { return ms_stFile; }
			set { ms_stFile = value; ms_kValues = null; }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (ms_kValues != null) return ms_kValues;
				ms_kValues = new Dictionary<string, object>();
				if (File.Exists(ms_stFile))
				{
					foreach (string stLine in File.ReadAllLines(ms_stFile))
					{
						string[] kParts = stLine.Split(new[] { '\t' }, 3);
						if (kParts.Length < 3) continue;
						if (kParts[1] == "i") ms_kValues[kParts[0]] = int.Parse(kParts[2], CultureInfo.InvariantCulture);
						else ms_kValues[kParts[0]] = Uri.UnescapeDataString(kParts[2]);
					}
				}
				return ms_kValues;
			}
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static int GetInt(string key, int def = 0) { object o; return Values.TryGetValue(key, out o) && o is int ? (int)o : def; }
		public static string GetString(string key, string def = "") { object o; return Values.TryGetValue(key, out o) && o is string ? (string)o : def; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		/// <summary>
		/// Only this call writes the file in this stub, whereas Unity also writes preferences to
		/// disk by itself when the application quits.
		/// </summary>
		public static void Save()
		{
			var kLines = new List<string>();
			foreach (var kPair in Values)
			{
				if (kPair.Value is int) kLines.Add(kPair.Key + "\ti\t" + ((int)kPair.Value).ToString(CultureInfo.InvariantCulture));
				else kLines.Add(kPair.Key + "\ts\t" + Uri.EscapeDataString((string)kPair.Value));
			}
			File.WriteAllLines(ms_stFile, kLines.ToArray());
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
}
