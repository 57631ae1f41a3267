// Stand-in for the Unity engine: the player loop (life cycle, coroutines, invokes, destroy, Instantiate, placeholders, triggers, level loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public partial class YieldInstruction { }
	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed partial class WaitForEndOfFrame : YieldInstruction { }
	public sealed partial class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;
	}
	public partial class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Unity raises progress gradually while loading and holds it at 0.9 when activation is
		/// off. This stub reports only 0, 0.9 or 1.
		/// </summary>
		public float progress { get { return m_Done ? 1f : allowSceneActivation ? 0f : 0.9f; } }
		public bool allowSceneActivation = true;
	}

	internal static partial class Engine
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<Component> s_Components = new List<Component>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal sealed partial class Invocation { internal MonoBehaviour owner; internal string method; internal double time; internal float rate; }
		internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
		internal static double s_Time, s_Unscaled;
		internal static int s_Frame, s_Defer;
		internal static bool s_InStep;
		const int MaxPlaceholderDepth = 2;

		internal static void Register(GameObject go)
		{
			s_Objects.Add(go);
			foreach (Component c in go.m_Components) s_Components.Add(c);
		}
		internal static List<GameObject> LiveObjects() { return s_Objects.FindAll(g => !g.m_Destroyed && !g.m_Asset && g.activeInHierarchy); }
		internal static List<Component> LiveComponents(Type t)
		{
			return s_Components.FindAll(c => !c.m_Destroyed && t.IsInstanceOfType(c) && !c.m_GameObject.m_Destroyed && !c.m_GameObject.m_Asset && c.m_GameObject.activeInHierarchy);
		}
		internal static List<Collider> LiveColliders() { return LiveComponents(typeof(Collider)).ConvertAll(c => (Collider)c).FindAll(c => c.enabled); }
		internal static List<GameObject> Roots() { return s_Objects.FindAll(g => !g.m_Destroyed && !g.m_Asset && g.m_Transform.m_Parent == null); }

		internal static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rooted = name[0] == '/';
			string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
			foreach (GameObject g in s_Objects)
			{
				if (g.m_Destroyed || g.m_Asset || g.m_Name != parts[0] || (rooted && g.m_Transform.m_Parent != null) || !g.activeInHierarchy) continue;
				if (parts.Length == 1) return g;
				Transform t = g.m_Transform;
				foreach (string p in parts[1].Split('/')) { t = t == null ? null : t.m_Children.Find(c => c.m_GameObject.m_Name == p); }
				if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
			}
			return null;
		}

		// component types of the loaded assemblies by name and full name (global namespace first)
		static Dictionary<string, Type> s_Types;
		static int s_TypesFrom;
		internal static Type FindType(string name)
		{
			Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
			if (s_Types == null || s_TypesFrom != all.Length)
			{
				s_TypesFrom = all.Length;
				s_Types = new Dictionary<string, Type>();
				foreach (Assembly a in all)
				{
					if (a != typeof(Object).Assembly && !Array.Exists(a.GetReferencedAssemblies(), n => n.Name == "UnityEngine")) continue;
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, x => x != null); }
					foreach (Type t in types)
					{
						if (!typeof(Component).IsAssignableFrom(t) || t.IsGenericTypeDefinition) continue;
						Type had;
						if (!s_Types.TryGetValue(t.Name, out had) || string.IsNullOrEmpty(t.Namespace) && !string.IsNullOrEmpty(had.Namespace)) s_Types[t.Name] = t;
						s_Types[t.FullName] = t;
					}
				}
			}
			Type found;
			if (name != null && !s_Types.TryGetValue(name, out found)) foreach (KeyValuePair<string, Type> kv in s_Types) if (string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase)) return kv.Value;
			return name != null && s_Types.TryGetValue(name, out found) ? found : null;
		}

		// ---- components and life cycle ----
		internal static Component NewComponent(Type type, GameObject go)
		{
			Component c = (Component)RuntimeHelpers.GetUninitializedObject(type);
			c.m_GameObject = go;
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try { if (ctor != null) ctor.Invoke(c, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			go.m_Components.Add(c);
			if (c is Transform) go.m_Transform = (Transform)c;
			return c;
		}
		internal static bool CanAutoAdd(Type t)
		{
			return t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
				&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform);
		}
		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type == typeof(Transform))
			{
				Debug.LogError("AddComponent asking for invalid type " + type);
				return type == typeof(Transform) ? go.m_Transform : null;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (req != null && req != type && go.Get(req) == null && CanAutoAdd(req)) AddComponent(go, req);
			Component c = NewComponent(type, go);
			if (go.m_Placeholder && go.m_PlaceholderDepth < MaxPlaceholderDepth) FillFields(c);
			if (!go.m_Asset) s_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && go.Live && s_Defer == 0) Activate(mb);
			return c;
		}
		internal static void Activate(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || !mb.m_GameObject.Live) return;
			if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
			if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.Live) CallOnEnable(mb);
		}
		internal static void CallOnEnable(MonoBehaviour mb) { if (mb.m_OnEnableCalled) return; mb.m_OnEnableCalled = true; Call(mb, "OnEnable"); }
		internal static void CallOnDisable(MonoBehaviour mb) { if (!mb.m_OnEnableCalled) return; mb.m_OnEnableCalled = false; Call(mb, "OnDisable"); }

		static void Tree(GameObject go, List<GameObject> into, bool activeOnly)
		{
			into.Add(go);
			foreach (Transform t in go.m_Transform.m_Children) if (!activeOnly || t.m_GameObject.m_ActiveSelf) Tree(t.m_GameObject, into, activeOnly);
		}
		// called after activeSelf, parent or asset state changed: run Awake/OnEnable or OnDisable on the subtree
		internal static void LiveChanged(GameObject go, bool was)
		{
			bool now = go.Live;
			if (was == now) return;
			List<GameObject> tree = new List<GameObject>(); Tree(go, tree, true);
			if (now)
			{
				if (s_Defer > 0) return;
				foreach (GameObject g in tree) foreach (Component c in g.m_Components.ToArray()) if (c is MonoBehaviour) Activate((MonoBehaviour)c);
			}
			else
			{
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_Components.ToArray()) if (c is MonoBehaviour) CallOnDisable((MonoBehaviour)c);
					s_Coroutines.ForEach(co => { if (co.owner.m_GameObject == g) co.done = true; });
				}
			}
		}
		internal static void SetAsset(GameObject go, bool asset)
		{
			List<GameObject> tree = new List<GameObject>(); Tree(go, tree, false);
			foreach (GameObject g in tree)
			{
				if (g.m_Asset == asset) continue;
				g.m_Asset = asset;
				if (!asset) Register(g);
				else { s_Objects.Remove(g); s_Components.RemoveAll(c => c.m_GameObject == g); }
			}
		}
		// runs Awake/OnEnable that were held back while a scene was being built
		internal static void RunDeferred(int fromComponent)
		{
			foreach (Component c in s_Components.GetRange(fromComponent, s_Components.Count - fromComponent))
				if (c is MonoBehaviour && !c.m_Destroyed && !((MonoBehaviour)c).m_Awoken) Activate((MonoBehaviour)c);
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			var key = (type, name, withArg);
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.Name == name ? m.GetParameters().Length : 9;
					if (n > (withArg ? 1 : 0) || m.IsGenericMethodDefinition) continue;
					if (found == null || (n == 1) == withArg) found = m;
				}
			s_Methods[key] = found;
			return found;
		}
		internal static bool Call(Component target, string name) { return Call(target, name, null, false); }
		internal static bool Call(Component target, string name, object arg, bool withArg)
		{
			MethodInfo m = FindMethod(target.GetType(), name, withArg);
			if (m == null) return false;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object r = m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
				IEnumerator e = r as IEnumerator;
				if (e != null && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, e, null);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			catch (ArgumentException ex) { Debug.LogException(ex); }
			return true;
		}
		internal static bool Send(GameObject go, string name, object arg)
		{
			if (go == null || go.m_Destroyed) return false;
			bool any = false;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed) any |= Call(c, name, arg, arg != null);
			return any;
		}

		// ---- coroutines and invokes ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine, method = method };
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; return; }
			}
			catch (Exception e) { co.done = true; Debug.LogException(e); return; }
			object y = co.routine.Current;
			co.wait = y; co.frame = s_Frame;
			if (y is WaitForSeconds) co.until = s_Time + ((WaitForSeconds)y).m_Seconds;
			else if (y is IEnumerator) co.wait = StartCoroutine(co.owner, (IEnumerator)y, null);
		}
		static bool Ready(Coroutine co)
		{
			object w = co.wait;
			if (w is WaitForSeconds) return s_Time >= co.until;
			if (w is WaitForEndOfFrame) return false;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return s_Frame > co.frame && ((WWW)w).isDone;
			return s_Frame > co.frame;
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.m_Destroyed || !co.owner.m_GameObject.activeInHierarchy) { co.done = true; continue; }
				if (endOfFrame ? co.wait is WaitForEndOfFrame : Ready(co)) Advance(co);
			}
			s_Coroutines.RemoveAll(c => c.done);
		}
		internal static void StopCoroutines(Predicate<Coroutine> which) { foreach (Coroutine c in s_Coroutines) if (which(c)) c.done = true; }
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			s_Invokes.Add(new Invocation { owner = owner, method = method, time = s_Time + time, rate = rate });
		}
		static void RunInvokes()
		{
			foreach (Invocation i in s_Invokes.ToArray())
			{
				if (i.owner.m_Destroyed) { s_Invokes.Remove(i); continue; }
				if (s_Time < i.time || !s_Invokes.Contains(i)) continue;
				if (i.rate >= 0f) i.time += Math.Max(i.rate, 1e-4); else s_Invokes.Remove(i);
				Call(i.owner, i.method);
			}
		}

		// ---- destroy ----
		internal static void DestroyLater(Object o, float t) { s_Destroys.Add(new KeyValuePair<Object, double>(o, s_Time + t)); }
		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.m_Destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>(); Tree(go, tree, false);
				foreach (GameObject g in tree) foreach (Component c in g.m_Components.ToArray()) if (c is MonoBehaviour) CallOnDisable((MonoBehaviour)c);
				foreach (GameObject g in tree) foreach (Component c in g.m_Components.ToArray()) if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken) Call(c, "OnDestroy");
				foreach (GameObject g in tree) { g.m_Destroyed = true; foreach (Component c in g.m_Components) c.m_Destroyed = true; }
				if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
				return;
			}
			Component comp = o as Component;
			if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			if (comp is MonoBehaviour)
			{
				MonoBehaviour mb = (MonoBehaviour)comp;
				CallOnDisable(mb);
				if (mb.m_Awoken) Call(mb, "OnDestroy");
			}
			o.m_Destroyed = true;
			if (comp != null && comp.m_GameObject != null) comp.m_GameObject.m_Components.Remove(comp);
		}
		static void RunDestroys()
		{
			List<KeyValuePair<Object, double>> due = s_Destroys.FindAll(p => p.Value <= s_Time);
			s_Destroys.RemoveAll(p => p.Value <= s_Time);
			foreach (KeyValuePair<Object, double> p in due) DestroyNow(p.Key);
		}
		static void Compact()
		{
			s_Objects.RemoveAll(g => g.m_Destroyed);
			s_Components.RemoveAll(c => c.m_Destroyed);
			s_Invokes.RemoveAll(i => i.owner.m_Destroyed);
			s_Coroutines.RemoveAll(c => c.done || c.owner.m_Destroyed);
		}

		// ---- Instantiate ----
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Component comp = original as Component;
			GameObject src = original as GameObject ?? (comp != null ? comp.m_GameObject : null);
			if (src == null)
			{
				Object copy = (Object)CopyObject(original, new Dictionary<object, object>(), 0);
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<GameObject> tree = new List<GameObject>(); Tree(src, tree, false);
			List<GameObject> clones = new List<GameObject>();
			foreach (GameObject g in tree)
			{
				GameObject c = new GameObject(g.m_Name, true);
				c.m_ActiveSelf = g.m_ActiveSelf; c.tag = g.tag; c.layer = g.layer;
				c.m_Placeholder = g.m_Placeholder; c.m_PlaceholderDepth = g.m_PlaceholderDepth;
				map[g] = c; map[g.m_Transform] = c.m_Transform;
				foreach (Component k in g.m_Components) if (!(k is Transform) && !k.m_Destroyed) map[k] = NewComponent(k.GetType(), c);
				clones.Add(c);
			}
			for (int i = 0; i < tree.Count; i++)
			{
				Transform s = tree[i].m_Transform, d = clones[i].m_Transform;
				d.m_LocalPosition = s.m_LocalPosition; d.m_LocalRotation = s.m_LocalRotation; d.m_LocalScale = s.m_LocalScale;
				if (i > 0) { d.m_Parent = (Transform)map[s.m_Parent]; d.m_Parent.m_Children.Add(d); }
				foreach (Component k in tree[i].m_Components) if (!(k is Transform) && !k.m_Destroyed) CopyFields(k, map[k], map);
			}
			GameObject root = clones[0];
			root.m_Name = src.m_Name + "(Clone)";
			root.m_Transform.m_LocalPosition = position ?? src.m_Transform.position;
			root.m_Transform.m_LocalRotation = rotation ?? src.m_Transform.rotation;
			foreach (GameObject c in clones) { c.m_Asset = false; Register(c); }
			LiveChanged(root, false);
			return comp != null ? (Object)map[comp] : root;
		}
		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}
		static bool SerializableType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
			return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
		}
		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				if (t.Assembly == typeof(Object).Assembly)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						yield return f;
		}
		static readonly HashSet<string> s_NotCopied = new HashSet<string> { "m_GameObject", "m_Destroyed", "m_Awoken", "m_Started", "m_OnEnableCalled" };
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				if (f.DeclaringType.Assembly == typeof(Object).Assembly ? f.IsInitOnly || s_NotCopied.Contains(f.Name) : !(Serialized(f) && SerializableType(f.FieldType))) continue;
				f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
			}
		}
		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			object m;
			if (map.TryGetValue(v, out m)) return m;
			if (v is Object) return v;
			if (v is Array)
			{
				Array a = (Array)v, b = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return b;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList a = (IList)v, b = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in a) b.Add(CopyValue(o, map, depth));
				return b;
			}
			if (depth >= 7 || v.GetType().IsValueType || !SerializableType(v.GetType())) return v;
			return CopyObject(v, map, depth + 1);
		}
		static object CopyObject(object v, Dictionary<object, object> map, int depth)
		{
			if (v is Material) return new Material((Material)v);
			object c = RuntimeHelpers.GetUninitializedObject(v.GetType());
			ConstructorInfo ctor = v.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null) ctor.Invoke(c, null);
			if (v is Object) foreach (FieldInfo f in Fields(v.GetType())) { if (f.Name != "m_Id" && !f.IsInitOnly) f.SetValue(c, f.GetValue(v)); }
			else foreach (FieldInfo f in Fields(v.GetType())) if (Serialized(f) && SerializableType(f.FieldType)) f.SetValue(c, CopyValue(f.GetValue(v), map, depth));
			return c;
		}

		// ---- placeholders ----
		internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		internal static readonly List<KeyValuePair<string, Action<GameObject>>> s_PrefabContent = new List<KeyValuePair<string, Action<GameObject>>>();
		internal static GameObject PlaceholderPrefab(string path)
		{
			GameObject go;
			if (s_Prefabs.TryGetValue(path, out go) && !go.m_Destroyed) return go;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			go = new GameObject(name, true) { m_Placeholder = true };
			Type t = FindType(name);
			if (t != null && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract) AddComponent(go, t);
			foreach (KeyValuePair<string, Action<GameObject>> p in s_PrefabContent) if (p.Key == path) p.Value(go);
			return s_Prefabs[path] = go;
		}
		internal static Transform PlaceholderChild(Transform parent, string name, int depth)
		{
			GameObject go = new GameObject(name, parent.m_GameObject.m_Asset) { m_Placeholder = true, m_PlaceholderDepth = depth };
			go.m_Transform.m_Parent = parent;
			parent.m_Children.Add(go.m_Transform);
			return go.m_Transform;
		}
		static void FillFields(Component c)
		{
			GameObject go = c.m_GameObject;
			foreach (FieldInfo f in Fields(c.GetType()))
			{
				Type ft = f.FieldType;
				if (f.DeclaringType.Assembly == typeof(Object).Assembly || !Serialized(f) || f.IsDefined(typeof(HideInInspector), true)) continue;
				if (ft != typeof(GameObject) && ft != typeof(Transform) && !CanAutoAdd(ft)) continue;
				if ((Object)f.GetValue(c) != null) continue;
				Transform child = go.m_Transform.m_Children.Find(x => x.m_GameObject.m_Name == f.Name) ?? PlaceholderChild(go.m_Transform, f.Name, go.m_PlaceholderDepth + 1);
				object value = ft == typeof(GameObject) ? child.m_GameObject : ft == typeof(Transform) ? child : (object)child.m_GameObject.GetComponent(ft);
				if (value != null && (Object)value) f.SetValue(c, value);
			}
		}

		// ---- triggers ----
		static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();
		/// <summary>
		/// Unity sends trigger messages only for colliders marked as triggers and uses real shapes.
		/// Here any two overlapping live colliders on different objects count when one has a
		/// rigidbody or is a CharacterController, with only bounding boxes tested and no isTrigger
		/// check. OnCollision messages are never sent.
		/// </summary>
		static void RunTriggers()
		{
			List<Collider> all = LiveColliders();
			List<int> moving = new List<int>();
			for (int i = 0; i < all.Count; i++) if (all[i] is CharacterController || all[i].attachedRigidbody != null) moving.Add(i);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			if (moving.Count == 0 && s_Touching.Count == 0) return;
			List<Bounds> bounds = all.ConvertAll(c => c.bounds);
			foreach (int i in moving)
				for (int j = 0; j < all.Count; j++)
					if (i != j && all[i].m_GameObject != all[j].m_GameObject && bounds[i].Intersects(bounds[j]))
						now.Add(all[i].GetInstanceID() < all[j].GetInstanceID() ? (all[i], all[j]) : (all[j], all[i]));
			foreach ((Collider, Collider) p in now) Pair(p, s_Touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach ((Collider, Collider) p in s_Touching)
				if (!now.Contains(p) && !p.Item1.m_Destroyed && !p.Item2.m_Destroyed && p.Item1.enabled && p.Item2.enabled && p.Item1.m_GameObject.Live && p.Item2.m_GameObject.Live)
					Pair(p, "OnTriggerExit");
			s_Touching = now;
		}
		static void Pair((Collider, Collider) p, string message)
		{
			if (p.Item1.m_Destroyed || p.Item2.m_Destroyed) return;
			Send(p.Item1.m_GameObject, message, p.Item2);
			if (!p.Item1.m_Destroyed && !p.Item2.m_Destroyed) Send(p.Item2.m_GameObject, message, p.Item1);
		}

		// ---- the frame ----
		internal static void Step()
		{
			if (s_InStep) return;
			s_InStep = true;
			try
			{
				Application.RunLoads(true);
				s_Frame++;
				// Every frame advances by a fixed 1/60 second, scaled by Time.timeScale, instead
				// of the real elapsed time Unity uses. The loop calls only Start, Update and
				// LateUpdate on behaviours, so FixedUpdate and OnGUI never run here as they would
				// in Unity.
				float dt = 1f / 60f;
				s_Unscaled += dt;
				s_Time += dt * Time.timeScale;
				Time.deltaTime = dt * Time.timeScale;
				Input.NextFrame();
				List<Component> snapshot = s_Components.FindAll(c => c is MonoBehaviour);
				foreach (Component c in snapshot)
				{
					MonoBehaviour mb = (MonoBehaviour)c;
					if (!mb.m_Started && mb.m_Awoken && mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.Live) { mb.m_Started = true; Call(mb, "Start"); }
				}
				Each(snapshot, "Update");
				RunCoroutines(false);
				RunInvokes();
				Each(snapshot, "LateUpdate");
				RunTriggers();
				RunCoroutines(true);
				RunDestroys();
				Application.RunLoads(false);
				if (EngineHost.QuitRequested && !Application.s_QuitSent)
				{
					Application.s_QuitSent = true;
					foreach (Component c in s_Components.ToArray()) if (c is MonoBehaviour && !c.m_Destroyed && c.m_GameObject.Live) Call(c, "OnApplicationQuit");
				}
				Compact();
			}
			finally { s_InStep = false; }
		}
		static void Each(List<Component> snapshot, string message)
		{
			foreach (Component c in snapshot)
			{
				MonoBehaviour mb = (MonoBehaviour)c;
				if (mb.m_Started && mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.Live) Call(mb, message);
			}
		}
		internal static void Reset()
		{
			foreach (GameObject g in Roots()) { try { DestroyNow(g); } catch (Exception e) { Debug.LogException(e); } }
			s_Objects.Clear(); s_Components.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear(); s_Touching.Clear(); s_Prefabs.Clear(); s_PrefabContent.Clear();
			s_Time = s_Unscaled = 0; s_Frame = 0; s_Defer = 0;
		}
	}
}
