// Stand-in for the Unity engine: not the engine, but a plain C# player loop that runs the scripts' frames, coroutines, messages, raycasts and collisions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	#region Maths

	public struct Vector2
	{
		public float x, y;
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x; this.y = y; this.z = z;
		}

		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public static readonly Vector3 up = new Vector3(0, 1, 0);
		public static readonly Vector3 right = new Vector3(1, 0, 0);
		public static readonly Vector3 forward = new Vector3(0, 0, 1);

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static float Angle(Vector3 from, Vector3 to)
		{
			float m = from.magnitude * to.magnitude;
			return m < 1e-10f ? 0 : (float)(Math.Acos(Mathf.Clamp(Dot(from, to) / m, -1, 1)) * 180 / Math.PI);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x; this.y = y; this.z = z; this.w = w;
		}

		public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2 * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double h = angle * Math.PI / 360;
			Vector3 a = axis.normalized * (float)Math.Sin(h);
			return new Quaternion(a.x, a.y, a.z, (float)Math.Cos(h));
		}

		/// <summary>
		/// Turns forward onto the direction, keeping the world up: a yaw, then a pitch.
		/// </summary>
		public static Quaternion LookRotation(Vector3 forward)
		{
			Vector3 f = forward.normalized;
			if(f.magnitude == 0)
			{
				return identity;
			}
			float yaw = (float)(Math.Atan2(f.x, f.z) * 180 / Math.PI);
			float pitch = (float)(-Math.Asin(Mathf.Clamp(f.y, -1, 1)) * 180 / Math.PI);
			return AngleAxis(yaw, Vector3.up) * AngleAxis(pitch, Vector3.right);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp(t, 0, 1);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if(dot < 0)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			float ka = 1 - t, kb = t;
			if(dot < 0.9995f)
			{
				double th = Math.Acos(dot), s = Math.Sin(th);
				ka = (float)(Math.Sin((1 - t) * th) / s);
				kb = (float)(Math.Sin(t * th) / s);
			}
			Quaternion q = new Quaternion(ka * a.x + kb * b.x, ka * a.y + kb * b.y, ka * a.z + kb * b.z, ka * a.w + kb * b.w);
			float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r; this.g = g; this.b = b; this.a = a;
		}
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;

		public static float Clamp(float value, float min, float max)
		{
			if(value < min)
			{
				return min;
			}
			return value > max ? max : value;
		}

		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
		public float distance;
	}

	#endregion

	#region Objects

	public class Object
	{
		public string name;

		/// <summary>
		/// Done at the end of the frame, or t seconds later.
		/// </summary>
		public static void Destroy(Object obj, float t = 0.0f)
		{
			// Only GameObjects are ever removed, so a destroyed component stays, unlike Unity,
			// which removes it. OnDestroy is never called.
			Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		/// <summary>
		/// Copies only the object's own components, not its children, and the copy is active even
		/// from an inactive original. Unity clones the whole hierarchy and keeps the original's
		/// active state. Passing a component throws here, where Unity clones its object.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag, layer = source.layer };
			foreach(Component c in source.components)
			{
				if(c is Transform)
				{
					continue;
				}
				// A shallow copy: fields still point at the original's objects, where Unity remaps
				// references into the clone's hierarchy.
				Component clone = (Component)c.MemberwiseCopy();
				clone.gameObject = copy;
				if(clone is MonoBehaviour behaviour)
				{
					behaviour.awoken = behaviour.started = false;
				}
				copy.components.Add(clone);
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		internal object MemberwiseCopy() { return MemberwiseClone(); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		bool active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Only flips the flag: no OnEnable or OnDisable is called, unlike Unity.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public bool CompareTag(string tag) { return this.tag == tag; }

		/// <summary>
		/// Awake waits for the next Engine.Frame, where Unity calls it at once on an active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach(Component c in components)
			{
				if(c is T found)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// The components of that type on every active object.
		/// </summary>
		internal static List<T> Active<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach(GameObject g in all.ToArray())
			{
				if(g.activeInHierarchy == true)
				{
					list.AddRange(g.components.FindAll(c => c is T).ConvertAll(c => (T)c));
				}
			}
			return list;
		}

		public static GameObject Find(string name)
		{
			return all.Find(g => g.name == name && g.activeInHierarchy);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		/// <summary>
		/// Calls the method on every script of an active object, the overload whose parameter takes the
		/// value before a parameterless one.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach(Component c in activeInHierarchy == true ? components.FindAll(k => k is MonoBehaviour) : new List<Component>())
			{
				MethodInfo found = null;
				foreach(MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					ParameterInfo[] p = m.GetParameters();
					if(m.Name == methodName && p.Length == 1 && value != null && p[0].ParameterType.IsInstanceOfType(value))
					{
						found = m;
						break;
					}
					if(m.Name == methodName && p.Length == 0)
					{
						found = m;
					}
				}
				if(found != null)
				{
					received = true;
					Engine.Invoke(found, c, found.GetParameters().Length == 0 ? null : new object[] { value });
				}
			}
			if(received == false && options == SendMessageOptions.RequireReceiver)
			{
				Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		List<Transform> children = new List<Transform>();
		Vector3 localPosition;
		Quaternion localRotation = Quaternion.identity;

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		/// <summary>
		/// Setting it keeps the world position and rotation.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if(parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if(value != null)
				{
					value.children.Add(this);
				}
				position = p;
				rotation = r;
			}
		}

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public int childCount { get { return children.Count; } }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Vector3 InverseTransformPoint(Vector3 point) { return Quaternion.Inverse(rotation) * (point - position); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }

		/// <summary>
		/// Stops that same enumerator only.
		/// </summary>
		public void StopCoroutine(IEnumerator routine) { Engine.routines.RemoveAll(r => r.body == routine); }
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame
	{
	}

	#endregion

	#region Player Loop

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	/// <summary>
	/// The host's handle on the loop: one call a frame, and a call that clears the scene.
	/// </summary>
	public static class Engine
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public float until;
			public int frame;
		}

		internal static List<Routine> routines = new List<Routine>();
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		public static void Clear()
		{
			GameObject.all.Clear();
			routines.Clear();
			destroys.Clear();
			contacts.Clear();
			Input.keysDown.Clear();
			Input.mouseButtonsDown.Clear();
			Time.time = 0;
			Time.frameCount = 0;
			Application.levelToLoad = -1;
		}

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			Physics.Step(deltaTime, contacts);
			foreach(MonoBehaviour b in GameObject.Active<MonoBehaviour>())
			{
				if(b.awoken == false)
				{
					b.awoken = true;
					Call(b, "Awake");
				}
			}
			foreach(MonoBehaviour b in GameObject.Active<MonoBehaviour>())
			{
				if(b.enabled == true && b.started == false && b.gameObject.activeInHierarchy == true)
				{
					b.started = true;
					if(Call(b, "Start") is IEnumerator routine)
					{
						StartCoroutine(b, routine);
					}
				}
			}
			foreach(MonoBehaviour b in GameObject.Active<MonoBehaviour>())
			{
				if(b.enabled == true && b.started == true && b.gameObject.activeInHierarchy == true)
				{
					Call(b, "Update");
				}
			}
			Resume(false);
			Resume(true);
			foreach(KeyValuePair<Object, float> d in destroys.ToArray())
			{
				if(d.Value <= Time.time && destroys.Remove(d) && d.Key is GameObject g)
				{
					g.transform.parent = null;
					Remove(g);
				}
			}
			Input.keysDown.Clear();
			Input.mouseButtonsDown.Clear();
		}

		static void Remove(GameObject g)
		{
			g.SetActive(false);
			GameObject.all.Remove(g);
			foreach(Transform child in g.transform)
			{
				Remove(child.gameObject);
			}
		}

		static object Call(MonoBehaviour b, string name)
		{
			MethodInfo m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return m == null ? null : Invoke(m, b, null);
		}

		/// <summary>
		/// As in Unity, a script's exception is printed and the frame goes on.
		/// </summary>
		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch(TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
				return null;
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			if(Step(r) == true)
			{
				routines.Add(r);
			}
		}

		static bool Step(Routine r)
		{
			r.frame = Time.frameCount;
			try
			{
				if(r.body.MoveNext() == false)
				{
					return false;
				}
			}
			catch(Exception e)
			{
				Console.Error.WriteLine(e);
				return false;
			}
			if(r.body.Current is WaitForSeconds wait)
			{
				r.until = Time.time + wait.seconds;
			}
			return true;
		}

		/// <summary>
		/// null waits a frame, WaitForSeconds game time, WaitForEndOfFrame the end of this frame. A
		/// routine whose object is inactive or gone stops.
		/// </summary>
		static void Resume(bool endOfFrame)
		{
			foreach(Routine r in routines.ToArray())
			{
				object wait = r.body.Current;
				if(routines.Contains(r) == false)
				{
					continue;
				}
				if(r.owner.gameObject.activeInHierarchy == false)
				{
					routines.Remove(r);
				}
				else if(endOfFrame == wait is WaitForEndOfFrame && (endOfFrame == true || (r.frame < Time.frameCount && (wait is WaitForSeconds == false || Time.time >= r.until))))
				{
					if(Step(r) == false)
					{
						routines.Remove(r);
					}
				}
			}
		}
	}

	#endregion

	#region Physics

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center;

		/// <summary>
		/// The point of the collider nearest to p; p itself when p is inside.
		/// </summary>
		public abstract Vector3 ClosestPoint(Vector3 p);

		protected static Vector3 Around(Vector3 p, Vector3 c, float radius)
		{
			Vector3 v = p - c;
			return v.magnitude <= radius ? p : c + v.normalized * radius;
		}

		/// <summary>
		/// Marches along the ray by the distance to the collider; -1 when missed or started inside.
		/// </summary>
		internal float Cast(Ray ray, float maxDistance)
		{
			float t = 0;
			for(int i = 0; i < 300 && t <= maxDistance; i++)
			{
				Vector3 p = ray.GetPoint(t);
				float d = (ClosestPoint(p) - p).magnitude;
				if(d < 0.001f)
				{
					return i == 0 ? -1 : t;
				}
				t += d;
			}
			return -1;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);

		public override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 c = transform.position + center;
			Vector3 h = size * 0.5f;
			// Axis-aligned and unscaled: the object's rotation is ignored, unlike Unity, where the
			// box turns with it.
			return new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		public override Vector3 ClosestPoint(Vector3 p) { return Around(p, transform.position + center, radius); }
	}

	/// <summary>
	/// Upright.
	/// </summary>
	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2.0f;

		public override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 c = transform.position + center;
			float half = Math.Max(0, height * 0.5f - radius);
			return Around(p, new Vector3(c.x, Mathf.Clamp(p.y, c.y - half, c.y + half), c.z), radius);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Collider otherCollider;
	}

	public class Collision
	{
		public ContactPoint[] contacts;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static List<Collider> Colliders()
		{
			return GameObject.Active<Collider>().FindAll(c => c.enabled);
		}

		/// <summary>
		/// The nearest collider on the ray, within the layers of the mask, leaving out those the ray starts inside.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = maxDistance };
			foreach(Collider c in Colliders())
			{
				float d = ((1 << c.gameObject.layer) & layerMask) == 0 ? -1 : c.Cast(ray, hitInfo.distance);
				if(d >= 0 && (hitInfo.collider == null || d < hitInfo.distance))
				{
					hitInfo = new RaycastHit { point = ray.GetPoint(d), collider = c, distance = d };
				}
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			// Tests every layer, unlike Unity, whose default mask leaves out the Ignore Raycast
			// layer.
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, -1);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders().FindAll(c => (c.ClosestPoint(position) - position).magnitude <= radius).ToArray();
		}

		/// <summary>
		/// Moves every rigidbody; a collider that first touches another sends both OnCollisionEnter.
		/// </summary>
		internal static void Step(float deltaTime, HashSet<(Collider, Collider)> contacts)
		{
			foreach(Rigidbody body in GameObject.Active<Rigidbody>())
			{
				GameObject g = body.gameObject;
				Collider own = g.GetComponent<Collider>();
				if(g.activeInHierarchy == false)
				{
					continue;
				}
				// Only gravity and velocity move a body, so it passes through colliders, which
				// only send messages. In Unity, contacts stop it.
				body.velocity = body.velocity + gravity * deltaTime;
				g.transform.position = g.transform.position + body.velocity * deltaTime;
				if(own == null)
				{
					continue;
				}
				foreach(Collider other in Colliders())
				{
					Vector3 p = other.ClosestPoint(own.transform.position + own.center);
					if(other.gameObject == g || (own.ClosestPoint(p) - p).magnitude > 0.001f)
					{
						contacts.Remove((own, other));
					}
					else if(contacts.Add((own, other)) == true)
					{
						// Only OnCollisionEnter is sent; Unity also sends OnCollisionStay and
						// OnCollisionExit.
						g.SendMessage("OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { point = p, otherCollider = other } } }, SendMessageOptions.DontRequireReceiver);
						other.SendMessage("OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { point = p, otherCollider = own } } }, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}

	#endregion

	#region Devices

	public class Camera : Behaviour
	{
		public float fieldOfView = 60.0f;

		/// <summary>
		/// The camera of the first active object tagged "MainCamera".
		/// </summary>
		public static Camera main
		{
			// A disabled camera is still returned, unlike Unity, which picks only enabled ones.
			get { return GameObject.Active<Camera>().Find(c => c.CompareTag("MainCamera")); }
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float k = (float)Math.Tan(fieldOfView * Math.PI / 360) * 2;
			Vector3 d = new Vector3((position.x / Screen.width - 0.5f) * k * Screen.width / Screen.height, (position.y / Screen.height - 0.5f) * k, 1);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed sizes, where Unity reports the real screen.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public class AudioClip : Object
	{
	}

	public static class AudioListener
	{
		public static float volume = 1.0f;
	}

	/// <summary>
	/// Prints each sound it plays; a clip has no length, so a played clip goes on until paused.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public float volume = 1.0f;
		public AudioClip clip;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			PlayOneShot(clip);
		}

		public void Pause() { isPlaying = false; }

		public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound: " + (clip == null ? gameObject.name : clip.name)); }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
	}

	/// <summary>
	/// Walks straight toward its destination at its speed; there is no navigation mesh.
	/// </summary>
	public class NavMeshAgent : MonoBehaviour
	{
		public float speed = 3.5f;
		bool hasPath, stopped;
		Vector3 destination;

		/// <summary>
		/// A new destination does not undo Stop; only Resume does.
		/// </summary>
		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasPath = true;
			return true;
		}

		public void Stop() { stopped = true; }
		public void Resume() { stopped = false; }

		void Update()
		{
			Vector3 way = destination - transform.position;
			if(hasPath == true && stopped == false)
			{
				transform.position = transform.position + (way.magnitude <= speed * Time.deltaTime ? way : way.normalized * speed * Time.deltaTime);
			}
		}
	}

	public enum KeyCode { B = 98, Escape = 27 }

	/// <summary>
	/// The host puts a key or mouse button in for one frame.
	/// </summary>
	public static class Input
	{
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static HashSet<int> mouseButtonsDown = new HashSet<int>();

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return mouseButtonsDown.Contains(button); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept in memory only, so values are lost when the process ends, unlike Unity, which saves
		/// them.
		/// </summary>
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key) { return ints.TryGetValue(key, out int v) ? v : 0; }
		public static void SetInt(string key, int value) { ints[key] = value; }
	}

	/// <summary>
	/// Scenes are not part of this code: the scene asked for is printed and kept in levelToLoad.
	/// </summary>
	public static class Application
	{
		public static int levelToLoad = -1;

		public static void LoadLevel(int index)
		{
			levelToLoad = index;
			Console.WriteLine("load scene " + index);
		}
	}

	public static class Resources
	{
		/// <summary>
		/// Does nothing, unlike Unity, which frees assets that nothing refers to.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}
	}

	#endregion
}
