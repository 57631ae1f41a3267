// Stand-in for the Unity engine: built-in components (camera, colliders, physics, renderers, animation, audio, light).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class Camera : Behaviour
	{
		public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth, aspect = 16f / 9f;
		public bool orthographic;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		public Rect rect = new Rect(0, 0, 1, 1);
		internal static readonly List<Camera> s_All = new List<Camera>();
		internal static int s_Version;
		static Camera s_Main;
		static int s_MainKey = -1;
		public Camera() { s_All.Add(this); s_Version++; }
		public static Camera main
		{
			get
			{
				int key = Engine.s_Frame * 7919 + s_Version;
				if (key == s_MainKey && s_Main != null && s_Main.m_Enabled && s_Main.m_GameObject.Live) return s_Main;
				s_All.RemoveAll(c => c.m_Destroyed);
				s_Main = null;
				foreach (Camera cam in s_All)
				{
					if (!cam.m_Enabled || cam.m_GameObject == null || !cam.m_GameObject.Live) continue;
					if (cam.CompareTag("MainCamera")) { s_Main = cam; break; }
					// When no live, enabled camera is tagged MainCamera, this falls back to the
					// first live, enabled camera, whereas Unity returns null.
					if (s_Main == null) s_Main = cam;
				}
				s_MainKey = key;
				return s_Main;
			}
		}
		/// <summary>
		/// Returns the point unchanged, as ScreenToWorldPoint does, unlike Unity, which projects
		/// through the camera.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
	}

	public partial class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody { get { for (Transform t = transform; t != null; t = t.m_Parent) { Component r = t.m_GameObject.Get(typeof(Rigidbody)); if (r != null) return (Rigidbody)r; } return null; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Abs(transform.lossyScale)); } }
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
		internal Bounds Local(Vector3 center, Vector3 size) { Vector3 s = transform.lossyScale; return new Bounds(transform.position + Vector3.Scale(center, s), Vector3.Scale(size, Abs(s))); }
	}
	public partial class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds { get { return Local(center, size); } }
	}
	public partial class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds { get { Vector3 s = Abs(transform.lossyScale); float r = radius * Math.Max(s.x, Math.Max(s.y, s.z)); return new Bounds(transform.position + Vector3.Scale(center, transform.lossyScale), new Vector3(r, r, r) * 2f); } }
	}
	public partial class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public bool isGrounded;
		public override Bounds bounds { get { return Local(center, new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2)); } }
		/// <summary>
		/// Moves by the whole motion with no collision test and always returns CollisionFlags.None,
		/// unlike Unity's controller, which stops or slides against colliders.
		/// </summary>
		public CollisionFlags Move(Vector3 motion) { transform.position += motion; return CollisionFlags.None; }
	}
	public partial class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool isKinematic, useGravity = true;
	}

	public partial struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static partial class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);
		public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Raycast(new Ray(origin, direction), out hit, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) { return Raycast(new Ray(origin, direction), out hit, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) { return Raycast(new Ray(origin, direction), out hit, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			bool any = false;
			foreach (Collider c in Engine.LiveColliders())
			{
				float d;
				if ((layerMask & (1 << c.m_GameObject.layer)) == 0 || !c.bounds.IntersectRay(ray, out d) || d > distance || any && d >= hit.distance) continue;
				// The hit lies on the collider's axis-aligned bounds, not on its real shape. The
				// normal is the reversed ray direction rather than the surface normal Unity
				// reports.
				any = true; hit.collider = c; hit.distance = d; hit.point = ray.GetPoint(d); hit.normal = -ray.direction;
			}
			return any;
		}
	}

	public partial class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		Material m_Material;
		public Material material { get { return m_Material ?? (m_Material = new Material(Shader.Find("Diffuse"))); } set { m_Material = value; } }
		/// <summary>
		/// Both getters share one lazily made material, whereas Unity's material getter gives each
		/// renderer its own copy.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { m_Material = value; } }
	}
	public partial class MeshRenderer : Renderer { }
	public sealed partial class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public sealed partial class TrailRenderer : Renderer
	{
		public float time = 5f;
	}
	public sealed partial class ParticleSystem : Component
	{
		bool m_Playing;
		public bool isPlaying { get { return m_Playing; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { m_Playing = true; if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.m_Playing = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { m_Playing = false; if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.m_Playing = false; }
		public void Clear() { }
	}

	public sealed partial class Animator : Behaviour
	{
		public float speed = 1f;
		internal string m_State;
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { m_State = stateName; }
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { m_State = stateNameHash.ToString(); }
	}

	public partial class AnimationClip : Object
	{
		public float length = 1f;
	}
	public sealed partial class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time, normalizedTime, speed = 1f, length = 1f;
		public bool enabled;
	}
	public sealed partial class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		string m_Playing;
		public AnimationClip clip;
		public bool isPlaying { get { return m_Playing != null; } }
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				// An unknown name gets a new state here, where Unity's indexer returns null and
				// Play returns false.
				if (!m_States.TryGetValue(name, out s)) m_States[name] = s = new AnimationState { name = name, clip = new AnimationClip { m_Name = name } };
				return s;
			}
		}
		public bool Play() { return Play(clip != null ? clip.name : "Default"); }
		public bool Play(string name) { this[name].enabled = true; m_Playing = name; return true; }
		public void CrossFade(string name) { Play(name); }
		public bool IsPlaying(string name) { return m_Playing == name; }
		public void Stop() { m_Playing = null; foreach (AnimationState s in m_States.Values) s.enabled = false; }
		public void Stop(string name) { if (m_Playing == name) m_Playing = null; this[name].enabled = false; }
	}

	public sealed partial class AudioSource : Behaviour
	{
		bool m_Playing;
		double m_End;
		public AudioClip clip;
		public float volume = 1f;
		public bool mute, loop;
		public bool isPlaying { get { return m_Playing && (loop || Engine.s_Unscaled < m_End); } }
		public void Play() { if (clip == null) return; m_Playing = true; m_End = Engine.s_Unscaled + Math.Max(clip.length, 1f / 60f); }
		public void Stop() { m_Playing = false; }
		/// <summary>
		/// Both overloads play nothing, unlike Unity.
		/// </summary>
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
	}
	public sealed partial class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
	public sealed partial class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f, range = 10f, spotAngle = 30f;
	}
}
