// Stand-in for UnityEngine's Debug, Gizmos and Application: log lines go to the console;
// DrawLine/DrawRay and Gizmos keep the lines they draw.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LogType { Error, Warning, Log, Exception }
	public enum RuntimePlatform { IPhonePlayer, Android, WP8Player }

	public struct DrawnLine
	{
		public Vector3 start, end;
		public Color color;
		public DrawnLine(Vector3 s, Vector3 e, Color c) { start = s; end = e; color = c; }
	}

	public static class Debug
	{
		public static readonly List<DrawnLine> Lines = new List<DrawnLine>();
		/// <summary>
		/// Always true in this stub; Unity returns false in a non-development player build.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		static void Write(LogType eType, object message)
		{
			string st = message == null ? "Null" : message.ToString();
			Console.WriteLine(eType == LogType.Log ? st : eType + ": " + st);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception e) { Write(LogType.Exception, e); }

		public static void DrawLine(Vector3 start, Vector3 end) { DrawLine(start, end, Color.white); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { Lines.Add(new DrawnLine(start, end, color)); }
		/// <summary>
		/// The duration is dropped here, though Unity keeps the line on screen for that long; the
		/// line only goes into Lines.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { DrawLine(start, end, color); }
		public static void DrawRay(Vector3 start, Vector3 dir) { DrawLine(start, start + dir, Color.white); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { DrawLine(start, start + dir, color); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { DrawLine(start, start + dir, color); }
	}

	public static class Gizmos
	{
		public static readonly List<DrawnLine> Lines = new List<DrawnLine>();
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { Lines.Add(new DrawnLine(from, to, color)); }
		public static void DrawRay(Vector3 from, Vector3 dir) { DrawLine(from, from + dir); }
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		/// <summary>Set once Quit is called; the host then ends.</summary>
		public static bool isQuitting { get; internal set; }
		public static void Quit() { isQuitting = true; }
	}
}
