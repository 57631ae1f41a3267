// Stand-in for the Unity engine: Time, Debug, Application (level loads), Input, Screen, PlayerPrefs, device info, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static partial class Time
	{
		/// <summary>
		/// Static engine services driven by Engine and EngineHost. Time reads the engine clock, and
		/// Application queues level loads for RunLoads. Input turns queued key presses into
		/// per-frame sets, and PlayerPrefs keeps its values in a text file under the data path.
		/// </summary>
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float time { get { return (float)Engine.s_Time; } }
		/// <summary>
		/// Fixed at one sixtieth of a second after the first frame in this stub. Unity measures the
		/// real elapsed time.
		/// </summary>
		public static float unscaledDeltaTime { get { return Engine.s_Frame > 0 ? 1f / 60f : 0f; } }
		public static float realtimeSinceStartup { get { return (float)Engine.s_Unscaled; } }
		public static int frameCount { get { return Engine.s_Frame; } }
	}

	public static partial class Debug
	{
		static void Write(string prefix, object message) { Console.Error.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static partial class Application
	{
		sealed partial class Load { internal string name; internal bool additive, outside; internal AsyncOperation op; }
		static readonly List<Load> s_Loads = new List<Load>();
		internal static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
		internal static bool s_QuitSent;
		static string s_Level = "";
		static int s_LevelIndex = -1;

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate = -1;
		public static string persistentDataPath { get { return EngineHost.DataPath; } }
		public static string dataPath { get { return EngineHost.ContentRoot; } }
		public static string loadedLevelName { get { return s_Level; } }
		public static int loadedLevel { get { return s_LevelIndex; } }
		public static bool isLoadingLevel { get { return s_Loads.Count > 0; } }
		public static void Quit() { EngineHost.QuitRequested = true; }

		static AsyncOperation Request(string name, bool additive)
		{
			Load l = new Load { name = name, additive = additive, outside = !Engine.s_InStep, op = new AsyncOperation() };
			s_Loads.Add(l);
			return l.op;
		}
		public static void LoadLevel(string name) { Request(name, false); }
		public static void LoadLevelAdditive(string name) { Request(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return Request(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Request(name, true); }

		// at the start of a frame: the loads asked for between frames; at its end: all asked for before
		internal static void RunLoads(bool start)
		{
			for (int n = s_Loads.Count; n > 0 && s_Loads.Count > 0 && s_Loads[0].op.allowSceneActivation && (!start || s_Loads[0].outside); n--)
			{
				Load l = s_Loads[0];
				s_Loads.RemoveAt(0);
				int index = s_Scenes.FindIndex(p => string.Equals(p.Key, l.name, StringComparison.OrdinalIgnoreCase));
				if (index < 0) { Debug.LogError("Level '" + l.name + "' (-1) couldn't be loaded because it has not been added to the build settings."); l.op.m_Done = true; continue; }
				if (!l.additive)
				{
					foreach (GameObject g in Engine.Roots()) if (!g.m_DontDestroy) Engine.DestroyNow(g);
					s_Level = l.name; s_LevelIndex = index;
				}
				int from = Engine.s_Components.Count;
				Engine.s_Defer++;
				try { s_Scenes[index].Value(); }
				catch (Exception e) { Debug.LogException(e); }
				finally { Engine.s_Defer--; }
				if (Engine.s_Defer == 0) Engine.RunDeferred(from);
				l.op.m_Done = true;
			}
		}
		internal static void Reset() { s_Loads.Clear(); s_Scenes.Clear(); s_Level = ""; s_LevelIndex = -1; s_QuitSent = false; }
	}

	public partial struct Touch
	{
		public int fingerId, tapCount;
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public static partial class Input
	{
		static readonly HashSet<KeyCode> s_Queued = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
		/// <summary>
		/// Mouse and touch input are fixed in this stub: the position is zero, there are no touches
		/// and no buttons are down. Unity reads the actual devices.
		/// </summary>
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index"); }
		public static bool anyKey { get { return s_Down.Count > 0; } }
		public static bool anyKeyDown { get { return s_Down.Count > 0; } }
		internal static void Press(KeyCode k) { s_Queued.Add(k); }
		/// <summary>
		/// A key counts as down only in the frame after it was queued with Press. It shows as up in
		/// the first frame in which it was not queued again.
		/// </summary>
		internal static void NextFrame()
		{
			s_Up.Clear(); s_Up.UnionWith(s_Down);
			s_Down.Clear(); s_Down.UnionWith(s_Queued); s_Queued.Clear();
			s_Up.ExceptWith(s_Down);
		}
		internal static void Reset() { s_Queued.Clear(); s_Down.Clear(); s_Up.Clear(); }
		public static bool GetKey(KeyCode key) { return s_Down.Contains(key); }
		/// <summary>
		/// Reads the same set as GetKey, so both report the same frames. In Unity, GetKey stays
		/// true while a key is held, and GetKeyDown is true only on the frame the key goes down.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(Key(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Key(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(Key(name)); }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		/// <summary>
		/// Every axis name gives 0 in this stub. Unity throws for an axis that is not set up in the
		/// input manager.
		/// </summary>
		public static float GetAxis(string name) { return 0f; }
		static KeyCode Key(string name)
		{
			switch (name)
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "enter": return KeyCode.KeypadEnter;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
				case "left ctrl": return KeyCode.LeftControl;
				case "right ctrl": return KeyCode.RightControl;
			}
			KeyCode k;
			if (name.Length == 1 && name[0] >= '0' && name[0] <= '9') return KeyCode.Alpha0 + (name[0] - '0');
			if (Enum.TryParse(name.Replace(" ", ""), true, out k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}

	public static partial class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static partial class PlayerPrefs
	{
		static Dictionary<string, object> s_Prefs;
		static string s_File;
		static Dictionary<string, object> Prefs
		{
			get
			{
				string file = EngineHost.DataPath == null ? null : Path.Combine(EngineHost.DataPath, "PlayerPrefs.txt");
				if (s_Prefs != null && s_File == file) return s_Prefs;
				s_File = file;
				s_Prefs = new Dictionary<string, object>();
				if (file != null && File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string k = Unescape(p[1]), v = Unescape(p[2]);
						if (p[0] == "i") s_Prefs[k] = int.Parse(v);
						else if (p[0] == "f") s_Prefs[k] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
						else s_Prefs[k] = v;
					}
				return s_Prefs;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		/// <summary>
		/// Each change is written to the file at once in this stub. Unity keeps changes in memory
		/// until Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value) { Prefs[key] = value; Save(); }
		static T Get<T>(string key, T d) { object v; return Prefs.TryGetValue(key, out v) && v is T ? (T)v : d; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
		public static void Save()
		{
			if (Prefs != null && s_File == null) return;
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Prefs)
			{
				string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string v = p.Value is float ? ((float)p.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString();
				b.Append(type).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(s_File)));
			File.WriteAllText(s_File, b.ToString());
		}
		internal static void Reset() { s_Prefs = null; }
	}

	public static partial class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "00000000000000000000000000000000"; } }
	}

	public partial class AndroidJavaObject : IDisposable
	{
		/// <summary>
		/// Every Java call does nothing in this stub, and the typed calls return default. Unity
		/// forwards these calls to the Java runtime on Android.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}
	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed partial class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed partial class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed partial class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed partial class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
	public partial class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class RangeAttribute : PropertyAttribute { public float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class TooltipAttribute : PropertyAttribute { public string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed partial class HeaderAttribute : PropertyAttribute { public string header; public HeaderAttribute(string header) { this.header = header; } }
}
