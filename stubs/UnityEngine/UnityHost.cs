// The frame driver of the engine stand-in, used only by the host program and the tests: it steps
// frames (moving Time), and clears the scene between runs.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class UnityHost
	{
		/// <summary>Runs one frame of dt seconds.</summary>
		public static void Step(float dt) { Scene.Step(dt); }

		/// <summary>Runs frames of dt seconds until the given game time has passed.</summary>
		public static void Run(float seconds, float dt = 1f / 30f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += dt) Scene.Step(dt);
		}

		/// <summary>Loads a scene layout (Layout/Main.txt for the game) and wakes its scripts.</summary>
		public static List<GameObject> LoadScene(string stFile) { return Layout.LoadScene(stFile); }

		/// <summary>Holds a key down for the next frame.</summary>
		public static void PressKey(KeyCode eKey) { Input.ms_kKeysDown.Add(eKey); }

		/// <summary>
		/// Ends as an application quit does: OnApplicationQuit to every script, then every object is
		/// destroyed (OnDisable, OnDestroy) and PlayerPrefs are saved.
		/// </summary>
		public static void Quit()
		{
			Application.isQuitting = true;
			foreach (GameObject go in Scene.AllObjects())
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
					Scene.Call(mb, "OnApplicationQuit");
			foreach (GameObject go in Scene.AllObjects())
				if (go.transform.parent == null) Scene.DestroyNow(go);
			PlayerPrefs.Save();
		}

		/// <summary>Destroys every object and rewinds the clock, so a test starts on an empty scene.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Scene.AllObjects())
				if (go.transform.parent == null) Scene.DestroyNow(go);
			Scene.Clear();
			Time.time = 0;
			Time.frameCount = 0;
			Application.isQuitting = false;
			Debug.Lines.Clear();
			Gizmos.Lines.Clear();
		}
	}
}
