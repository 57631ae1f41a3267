// Stand-in for the Unity engine: the host's side (not Unity API), used by the player and the tests to drive the engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		public static string ContentRoot;
		public static string DataPath;
		public static bool QuitRequested;

		public static void RegisterScene(string name, System.Action build)
		{
			int i = Application.s_Scenes.FindIndex(p => p.Key == name);
			KeyValuePair<string, System.Action> entry = new KeyValuePair<string, System.Action>(name, build);
			if (i >= 0) Application.s_Scenes[i] = entry; else Application.s_Scenes.Add(entry);
		}
		// the content a prefab's file holds that the code does not make itself (inspector-wired objects), built on its placeholder
		public static void RegisterPrefab(string path, System.Action<GameObject> build) { Engine.s_PrefabContent.Add(new KeyValuePair<string, System.Action<GameObject>>(path, build)); }
		// prefab content the host supplies for a path in place of the blank placeholder (until Reset)
		public static void RegisterPrefab(string path, GameObject content) { Engine.SetAsset(content, true); Engine.s_Prefabs[path] = content; }
		public static void Step() { Engine.Step(); }
		public static void Run(float seconds)
		{
			double end = Engine.s_Unscaled + seconds - 1e-6;
			while (Engine.s_Unscaled < end) Engine.Step();
		}
		public static void PressKey(KeyCode key) { Input.Press(key); }
		public static List<GameObject> RootObjects() { return Engine.Roots(); }
		public static void Reset()
		{
			Engine.Reset();
			Application.Reset();
			Input.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			Random.Reset();
			Time.timeScale = 1f;
			Time.deltaTime = 0f;
			QuitRequested = false;
		}
	}
}
