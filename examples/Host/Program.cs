// The host: plays Unity's part for the game and no more. It loads Layout/Main.txt, runs frames and
// reads commands from a file or standard input, one a line ('#' starts a comment):
//   wait S        run the game for S seconds of game time, in step with the wall clock
//   click PATH    click the UI object at PATH as UICamera would (press, release, click)
//   tap PATH      touch the world object at PATH at its screen point, through UICamera's fall-through
//   tapxy X Y     the same at a screen point
//   hold PATH S   press the UI object at PATH, keep it pressed for S seconds of game time, release
//   key NAME      press a key for a frame (Escape is Android's back key)
//   show [PATH]   print every active widget under PATH (all by default), and music playing there
//   quit          end as an application quit does
// Usage: Host.exe [--prefs FILE] [COMMAND_FILE]
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

static class Program
{
	const float eFRAME = 1f / 30f;

	static int Main(string[] args)
	{
		TextReader kInput = Console.In;
		for (int i = 0; i < args.Length; ++i)
		{
			if (args[i] == "--prefs") PlayerPrefs.FilePath = args[++i];
			else kInput = new StreamReader(args[i]);
		}
		UnityHost.LoadScene(Path.Combine(Resources.ProjectPath, "Layout/Main.txt"));
		UnityHost.Step(eFRAME);

		string stLine;
		while (!Application.isQuitting && null != (stLine = kInput.ReadLine()))
		{
			stLine = stLine.Trim();
			if (stLine.Length == 0 || stLine.StartsWith("#")) continue;
			Console.WriteLine("> " + stLine);
			int iSpace = stLine.IndexOf(' ');
			string stCommand = iSpace < 0 ? stLine : stLine.Substring(0, iSpace);
			string stArg = iSpace < 0 ? "" : stLine.Substring(iSpace + 1).Trim();
			switch (stCommand)
			{
			case "wait": Wait(float.Parse(stArg, CultureInfo.InvariantCulture)); break;
			case "click": Click(stArg); break;
			case "tap": Tap(stArg); break;
			case "tapxy":
			{
				string[] k = stArg.Split(' ');
				Touch(new Vector2(float.Parse(k[0], CultureInfo.InvariantCulture), float.Parse(k[1], CultureInfo.InvariantCulture)));
				break;
			}
			case "hold": Hold(stArg); break;
			case "key": UnityHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), stArg)); UnityHost.Step(eFRAME); break;
			case "show": Show(stArg); break;
			case "quit": UnityHost.Quit(); return 0;
			default: Console.WriteLine("unknown command: " + stCommand); break;
			}
		}
		UnityHost.Quit();
		return 0;
	}

	static void Wait(float fSeconds)
	{
		var kClock = System.Diagnostics.Stopwatch.StartNew();
		for (float t = 0; t < fSeconds - 1e-4f && !Application.isQuitting; t += eFRAME)
		{
			UnityHost.Step(eFRAME);
			int iAhead = (int)((t + eFRAME) * 1000 - kClock.ElapsedMilliseconds);
			if (iAhead > 0) Thread.Sleep(iAhead);
		}
	}

	static GameObject Find(string stPath)
	{
		GameObject go = GameObject.Find(stPath);
		if (null == go) Console.WriteLine("no active object " + stPath);
		return go;
	}

	static void Click(string stPath)
	{
		GameObject go = Find(stPath);
		if (null == go) return;
		Camera kUICamera = UICamera.FindCameraForLayer(5) != null ? UICamera.FindCameraForLayer(5).cachedCamera : null;
		Vector2 kPoint = null == kUICamera ? Vector2.zero : (Vector2)kUICamera.WorldToScreenPoint(go.transform.position);
		UICamera.Touch(0, go, kPoint);
		UnityHost.Step(eFRAME);
	}

	static void Hold(string stArg)
	{
		int iSpace = stArg.LastIndexOf(' ');
		GameObject go = Find(stArg.Substring(0, iSpace));
		if (null == go) return;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Wait(float.Parse(stArg.Substring(iSpace + 1), CultureInfo.InvariantCulture));
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		UnityHost.Step(eFRAME);
	}

	static void Tap(string stPath)
	{
		GameObject go = Find(stPath);
		if (null == go) return;
		Vector3 kWorld = go.transform.position;
		BoxCollider kBox = go.GetComponent<BoxCollider>();
		if (null != kBox) kWorld = go.transform.TransformPoint(kBox.center);
		CapsuleCollider kCapsule = go.GetComponent<CapsuleCollider>();
		if (null != kCapsule) kWorld = go.transform.TransformPoint(kCapsule.center);
		Touch(Camera.main.WorldToScreenPoint(kWorld));
	}

	static void Touch(Vector2 kPoint)
	{
		Input.mousePosition = kPoint;
		UICamera.Touch(0, null, kPoint);
		UnityHost.Step(eFRAME);
	}

	static string PathOf(Transform t)
	{
		return null == t.parent ? "/" + t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// <summary>The screen as text: every active widget with its text, sprite, value or colour.</summary>
	static void Show(string stPath)
	{
		var kRoots = new System.Collections.Generic.List<GameObject>();
		if (stPath.Length > 0) { GameObject go = Find(stPath); if (null == go) return; kRoots.Add(go); }
		else foreach (string stRoot in new[] { "/UI", "/Earth" }) if (null != GameObject.Find(stRoot)) kRoots.Add(GameObject.Find(stRoot));
		foreach (GameObject kRoot in kRoots)
		{
			foreach (Transform t in kRoot.GetComponentsInChildren<Transform>())
			{
				var sb = new StringBuilder();
				foreach (Component c in t.GetComponents<Component>())
				{
					if (c is UILabel) sb.Append(" UILabel \"" + ((UILabel)c).text + "\"" + (((UILabel)c).color != Color.white ? " " + ((UILabel)c).color : ""));
					else if (c is UISprite) sb.Append(" UISprite " + ((UISprite)c).spriteName + (((UISprite)c).color != Color.white ? " " + ((UISprite)c).color : ""));
					else if (c is UISlider) sb.Append(" UISlider " + ((UISlider)c).value.ToString("0.00", CultureInfo.InvariantCulture));
					else if (c is UIToggle) sb.Append(" UIToggle " + ((UIToggle)c).value);
					else if (c is UIButton) sb.Append(" UIButton" + (((UIButton)c).isEnabled ? "" : " (disabled)") + (((UIButton)c).state == UIButtonColor.State.Disabled ? " (grey)" : ""));
					else if (c is AudioSource && ((AudioSource)c).isPlaying && ((AudioSource)c).loop) sb.Append(" AudioSource playing " + ((AudioSource)c).clip.name);
				}
				if (sb.Length > 0) Console.WriteLine(PathOf(t) + sb);
			}
		}
	}
}
