// Stand-in for the Unity engine: assets (textures, materials, shaders, fonts, sprites, clips, text) and Resources.Load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public partial class Texture : Object
	{
		public int width = 2, height = 2;
	}
	public sealed partial class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Apply does nothing in this stub, whereas Unity's Texture2D.Apply uploads changed pixels
		/// to the GPU.
		/// </summary>
		public void Apply() { }
	}
	public sealed partial class Shader : Object
	{
		/// <summary>
		/// Find here never fails: it returns a new Shader named after whatever string it gets,
		/// whereas Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { m_Name = name }; }
	}
	public partial class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		public Shader shader;
		public int renderQueue = 2000;
		public Material(Shader shader) { this.shader = shader; m_Name = ""; }
		public Material(Material source)
		{
			shader = source.shader; renderQueue = source.renderQueue; m_Name = source.m_Name;
			foreach (KeyValuePair<string, object> p in source.m_Props) m_Props[p.Key] = p.Value;
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color GetColor(string n) { object v; return m_Props.TryGetValue(n, out v) ? (Color)v : Color.white; }
		public void SetColor(string n, Color c) { m_Props[n] = c; }
		public Texture GetTexture(string n) { object v; return m_Props.TryGetValue(n, out v) ? (Texture)v : null; }
		public void SetTexture(string n, Texture t) { m_Props[n] = t; }
		public void SetTextureOffset(string n, Vector2 o) { m_Props[n + "_Offset"] = o; }
	}
	public sealed partial class Font : Object { }
	public sealed partial class Sprite : Object
	{
		public Texture2D texture = new Texture2D(2, 2);
		public Rect rect = new Rect(0, 0, 2, 2);
	}
	public sealed partial class AudioClip : Object
	{
		public float length;
	}
	public partial class TextAsset : Object
	{
		internal string m_Text;
		internal byte[] m_Bytes;
		public string text { get { return m_Text; } }
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return m_Text; }
	}
	public static partial class Resources
	{
		static string s_IndexRoot;
		static Dictionary<string, string> s_Files;
		internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		// <path under a Resources folder, without extension> -> file, for every file below EngineHost.ContentRoot
		static Dictionary<string, string> Files
		{
			get
			{
				string root = EngineHost.ContentRoot;
				if (s_Files != null && s_IndexRoot == root) return s_Files;
				s_IndexRoot = root;
				s_Files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				if (root != null && Directory.Exists(root))
					foreach (string dir in Directory.GetDirectories(root, "Resources", SearchOption.AllDirectories))
						foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
						{
							string ext = Path.GetExtension(f).ToLowerInvariant();
							if (ext == ".meta" || ext == ".cs") continue;
							string rel = Path.GetRelativePath(dir, f).Replace('\\', '/');
							rel = rel.Substring(0, rel.Length - ext.Length);
							if (!s_Files.ContainsKey(rel)) s_Files[rel] = f;
						}
				return s_Files;
			}
		}
		internal static void Reset() { s_Files = null; s_Cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			if (path == null) return null;
			if (type == null) type = typeof(Object);
			path = path.Replace('\\', '/').TrimStart('/');
			string key = type.FullName + ":" + path;
			Object o;
			if (s_Cache.TryGetValue(key, out o) && o) return o;
			o = Make(path, type);
			if (o != null) s_Cache[key] = o;
			return o;
		}
		/// <summary>
		/// Unity's Resources.Load returns null when no asset exists at the path. Here only a text
		/// asset that is missing gives null, and other types are made up on the spot: a placeholder
		/// prefab or a component taken from one, a blank 2 by 2 texture (no image file is read), a
		/// material with the Diffuse shader, or an empty instance.
		/// </summary>
		static Object Make(string path, Type type)
		{
			string file, last = path.Substring(path.LastIndexOf('/') + 1);
			bool text = type == typeof(Object) || typeof(TextAsset).IsAssignableFrom(type);
			if (text && Files.TryGetValue(path, out file))
			{
				byte[] b = File.ReadAllBytes(file);
				string s = Encoding.UTF8.GetString(b);
				if (s.Length > 0 && s[0] == '\uFEFF') s = s.Substring(1);
				TextAsset t = typeof(TextAsset).IsAssignableFrom(type) && type != typeof(TextAsset) ? (TextAsset)Activator.CreateInstance(type, true) : new TextAsset();
				t.m_Name = last; t.m_Text = s; t.m_Bytes = b;
				return t;
			}
			if (typeof(TextAsset).IsAssignableFrom(type)) return null;
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = Engine.PlaceholderPrefab(path);
				return type == typeof(Object) || type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
			}
			if (type == typeof(Texture)) type = typeof(Texture2D);
			Object a;
			if (type == typeof(Texture2D)) a = new Texture2D(2, 2);
			else if (type == typeof(Material)) a = new Material(Shader.Find("Diffuse"));
			else if (type == typeof(Shader)) a = Shader.Find(path);
			else a = (Object)Activator.CreateInstance(type, true);
			a.m_Name = last;
			return a;
		}
	}
}
