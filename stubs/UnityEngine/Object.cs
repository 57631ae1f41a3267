// Stand-in for the Unity engine: Object and GameObject (components, activation, tags, finding, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		/// <summary>
		/// Imitates Unity objects on top of an Engine registry. Equality and bool conversion treat
		/// destroyed objects as null. GameObject keeps its component list and activation state, and
		/// hands finding, destroying and messaging to Engine.
		/// </summary>
		static int s_NextId;
		internal string m_Name;
		internal bool m_Destroyed;
		readonly int m_Id = --s_NextId;

		public string name
		{
			get { Component c = this as Component; return c != null ? (c.m_GameObject != null ? c.m_GameObject.m_Name : null) : m_Name; }
			set { Component c = this as Component; if (c != null) { if (c.m_GameObject != null) c.m_GameObject.m_Name = value; } else m_Name = value; }
		}
		public int GetInstanceID() { return m_Id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return this == (o as Object) && (o == null || o is Object); }
		public override int GetHashCode() { return m_Id; }
		static bool Dead(Object o) { return (object)o == null || o.m_Destroyed; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null || (object)b == null) return Dead(a) && Dead(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if ((object)obj != null) Engine.DestroyLater(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		/// <summary>
		/// This stub ignores the allowDestroyingAssets flag. Unity refuses to destroy assets unless
		/// it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			// The stub marks the root of the hierarchy, so calling this on a child keeps the whole
			// tree alive. Unity applies DontDestroyOnLoad only to root objects and warns for
			// others.
			if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
		}
		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation); }
		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> l = Engine.LiveComponents(type).ConvertAll(c => (Object)c);
			if (type == typeof(GameObject)) l.AddRange(Engine.LiveObjects());
			return l.ToArray();
		}
		public static T FindObjectOfType<T>() where T : Object { return FindObjectOfType(typeof(T)) as T; }
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
	}

	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_Asset;        // a prefab template (not in the scene: no life cycle)
		internal bool m_Placeholder;  // stands in for prefab content (see Resources)
		internal int m_PlaceholderDepth;
		internal bool m_DontDestroy;
		string m_Tag = "Untagged";
		int m_Layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name) { foreach (Type t in components) AddComponent(t); }
		internal GameObject(string name, bool asset)
		{
			m_Name = name;
			m_Asset = asset;
			m_Transform = (Transform)Engine.NewComponent(typeof(Transform), this);
			if (!asset) Engine.Register(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		/// <summary>
		/// This stub accepts any string and turns null into Untagged. Unity throws when the tag is
		/// not defined in the tag manager.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; Camera.s_Version++; } }
		public bool CompareTag(string t) { return m_Tag == t; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); } }
		internal bool Live { get { return !m_Asset && !m_Destroyed && activeInHierarchy; } }
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = Live;
			m_ActiveSelf = value;
			Engine.LiveChanged(this, was);
		}

		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component Get(Type type) { foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c; return null; }
		public Component GetComponent(Type type)
		{
			Component c = Get(type);
			// On placeholder objects, a missing component is created on demand here. Unity's
			// GetComponent never does this and returns null instead.
			if (c == null && m_Placeholder && Engine.CanAutoAdd(type)) c = AddComponent(type);
			return c;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components) if (!c.m_Destroyed && c.GetType().Name == type) return c;
			Type t = m_Placeholder ? Engine.FindType(type) : null;
			return t != null ? GetComponent(t) : null;
		}
		public Component[] GetComponents(Type type) { return m_Components.FindAll(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() where T : Component { return m_Components.FindAll(c => !c.m_Destroyed && c is T).ConvertAll(c => (T)c).ToArray(); }

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> l = new List<Component>(); Collect(type, includeInactive, l, true);
			if (l.Count == 0 && m_Placeholder && Engine.CanAutoAdd(type) && GetComponentsInChildren(type, true).Length == 0) return AddComponent(type);
			return l.Count > 0 ? l[0] : null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) where T : Component { return (T)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { List<Component> l = new List<Component>(); Collect(type, includeInactive, l, false); return l.ToArray(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { List<Component> l = new List<Component>(); Collect(typeof(T), includeInactive, l, false); return l.ConvertAll(c => (T)c).ToArray(); }
		void Collect(Type type, bool inactive, List<Component> into, bool first)
		{
			if (!inactive && !activeInHierarchy) return;
			foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) { into.Add(c); if (first) return; }
			foreach (Transform t in m_Transform.m_Children.ToArray()) { t.m_GameObject.Collect(type, inactive, into, first); if (first && into.Count > 0) return; }
		}
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!(activeInHierarchy && Engine.Send(this, methodName, value)) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			List<Component> l = new List<Component>(); Collect(typeof(MonoBehaviour), false, l, false);
			bool any = false;
			HashSet<GameObject> seen = new HashSet<GameObject>();
			foreach (Component c in l) if (seen.Add(c.m_GameObject)) any |= Engine.Send(c.m_GameObject, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) { return Engine.Find(name); }
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { GameObject[] a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
		/// <summary>
		/// In this stub an undefined tag simply finds nothing, whereas Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.LiveObjects().FindAll(g => g.m_Tag == tag).ToArray(); }
	}
}
