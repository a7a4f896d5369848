// Stand-in for the Unity engine: the types and members these scripts and the example host use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SN = System.Numerics;

namespace UnityEngine;

public static class Engine
{
	public static List<GameObject> objects = new List<GameObject>();
	public static Action<string> buildLevel;

	public static void Load(params GameObject[] roots)
	{
		var all = new List<GameObject>();
		foreach (var root in roots) Collect(root.transform, all);
		var components = all.SelectMany(o => o.components).ToList();
		// Awake runs here for every loaded component, including those on inactive objects such as
		// Help; Unity calls Awake only once an object is active.
		foreach (var c in components) c.RunAwake();
		foreach (var c in components) c.RunStart();
	}

	static void Collect(Transform t, List<GameObject> all)
	{
		t.gameObject.inScene = true;
		objects.Add(t.gameObject);
		all.Add(t.gameObject);
		foreach (var child in t.children) Collect(child, all);
	}

	public static void Frame(float deltaTime)
	{
		Time.deltaTime = deltaTime;
		var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();
		foreach (var c in live) if (c.gameObject != null) { c.RunStart(); c.Call("Update", null); }
		foreach (var c in live) if (c.gameObject != null) c.Call("LateUpdate", null);
	}
}

public class Object
{
	static int lastId;
	int id = ++lastId;
	public string name;

	public int GetInstanceID() => id;
	/// <summary>
	/// Only a null reference is false here; in Unity a destroyed object also tests false.
	/// </summary>
	public static implicit operator bool(Object o) => o != null;
	public static void DontDestroyOnLoad(Object target) => ((GameObject)target).persistent = true;

	/// <summary>
	/// The copy keeps the source's name, gets a fresh unparented Transform at the origin, and gets
	/// shallow copies of the other components; Unity appends (Clone) to the name and copies the
	/// whole hierarchy.
	/// </summary>
	public static Object Instantiate(Object original)
	{
		var source = (GameObject)original;
		var copy = new GameObject(source.name) { tag = source.tag, inScene = true };
		foreach (var c in source.components.Where(c => !(c is Transform)))
		{
			var clone = (Component)c.MemberwiseClone();
			((Object)clone).id = ++lastId;
			clone.gameObject = copy;
			copy.components.Add(clone);
		}
		Engine.objects.Add(copy);
		foreach (var c in copy.components.ToList()) c.RunAwake();
		return copy;
	}

	public static void Destroy(Object target)
	{
		// Takes effect at once and accepts only components; Unity also destroys GameObjects, and
		// does so after the current frame's updates.
		var c = (Component)target;
		c.gameObject.components.Remove(c);
		c.gameObject = null;
	}
}

public class GameObject : Object
{
	internal List<Component> components = new List<Component>();
	internal bool inScene, persistent;
	public string tag = "Untagged";
	public bool activeSelf { get; private set; } = true;
	public Transform transform { get; }

	public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); }

	internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
	public void SetActive(bool value) => activeSelf = value;
	public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
	public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();
	public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
	/// <summary>
	/// Inactive objects are found, and an unknown tag gives an empty array; Unity returns only
	/// active objects and throws for an undefined tag.
	/// </summary>
	public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag).ToArray();

	public T AddComponent<T>() where T : Component, new()
	{
		var c = new T { gameObject = this };
		components.Add(c);
		if (inScene) c.RunAwake();
		return c;
	}

	public void SendMessage(string methodName, object value = null)
	{
		bool sent = false;
		foreach (var c in components.ToList()) sent |= c.Call(methodName, value);
		if (!sent) Console.WriteLine("SendMessage " + methodName + " has no receiver");
	}
}

public class Component : Object
{
	public GameObject gameObject;
	bool started;
	public Transform transform => gameObject.transform;
	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	internal void RunAwake() => Call("Awake", null);
	internal void RunStart() { if (!started) { started = true; Call("Start", null); } }

	internal bool Call(string methodName, object value)
	{
		var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
		return method != null;
	}
}

public class MonoBehaviour : Component { }

public class Transform : Component
{
	Transform parentTransform;
	internal List<Transform> children = new List<Transform>();
	public Vector3 localPosition;
	public Quaternion localRotation = Quaternion.identity;

	public Transform parent
	{
		get => parentTransform;
		// localPosition is kept, so the world position moves; Unity's parent setter keeps the
		// world position.
		set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
	}

	public Vector3 position
	{
		get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
		set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
	}

	public Quaternion rotation
	{
		get => parent == null ? localRotation : parent.rotation * localRotation;
		set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
	}

	public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

	public void RotateAround(Vector3 point, Vector3 axis, float angle)
	{
		var turn = new Quaternion(SN.Quaternion.CreateFromAxisAngle(axis.Value, angle * Mathf.Deg2Rad));
		position = point + turn * (position - point);
		rotation = turn * rotation;
	}
}

public class RectTransform : Transform { public Vector2 anchoredPosition; }

public struct Vector2
{
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	public override string ToString() => $"({x}, {y})";
}

public struct Vector3
{
	public float x, y, z;
	public static readonly Vector3 up = new Vector3(0, 1, 0);
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	internal Vector3(SN.Vector3 v) : this(v.X, v.Y, v.Z) { }
	internal SN.Vector3 Value => new SN.Vector3(x, y, z);
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.Value + b.Value);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.Value - b.Value);
	public override string ToString() => $"({x}, {y}, {z})";
}

public struct Quaternion
{
	SN.Quaternion q;
	internal Quaternion(SN.Quaternion q) { this.q = q; }
	public static Quaternion identity => new Quaternion(SN.Quaternion.Identity);
	public static Quaternion Inverse(Quaternion a) => new Quaternion(SN.Quaternion.Inverse(a.q));
	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
	public static Vector3 operator *(Quaternion a, Vector3 v) => new Vector3(SN.Vector3.Transform(v.Value, a.q));
	// Unity's order: z, then x, then y.
	public static Quaternion Euler(Vector3 e) => new Quaternion(SN.Quaternion.CreateFromYawPitchRoll(e.y * Mathf.Deg2Rad, e.x * Mathf.Deg2Rad, e.z * Mathf.Deg2Rad));

	public Vector3 eulerAngles => new Vector3(
		Degrees(MathF.Asin(Math.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1, 1))),
		Degrees(MathF.Atan2(2 * (q.X * q.Z + q.W * q.Y), 1 - 2 * (q.X * q.X + q.Y * q.Y))),
		Degrees(MathF.Atan2(2 * (q.X * q.Y + q.W * q.Z), 1 - 2 * (q.X * q.X + q.Z * q.Z))));

	static float Degrees(float radians) => (radians / Mathf.Deg2Rad + 360) % 360;
}

public static class Mathf
{
	public const float Deg2Rad = MathF.PI / 180;
	public static float Abs(float f) => Math.Abs(f);
	public static int FloorToInt(float f) => (int)Math.Floor(f);
}

public static class Time { public static float deltaTime; }

public static class Input { public static Vector3 mousePosition; }

public static class Application
{
	public static string loadedLevelName;
	public static void OpenURL(string url) => Console.WriteLine("open " + url);

	public static void LoadLevel(string name)
	{
		Console.WriteLine("load " + name);
		loadedLevelName = name;
		Engine.objects.RemoveAll(o => !o.persistent);
		Engine.buildLevel(name);
	}
}

public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }

public class AudioSource : MonoBehaviour
{
	public AudioClip clip;
	public float volume = 1, pitch = 1;
	public bool loop, playOnAwake = true;
	void Awake() { if (playOnAwake && clip != null) Play(); }
	public void Play() => Console.WriteLine("play " + clip.name);
	public void PlayOneShot(AudioClip oneShot) => Console.WriteLine("play " + oneShot.name);
}

public class Animator : MonoBehaviour { public float speed = 1; }

public class ParticleSystem : Component
{
	public struct Particle { public float lifetime; public Vector3 velocity; }

	List<Particle> particles = new List<Particle>();
	public float startLifetime = 5, emissionRate;
	public bool isStopped { get; private set; }
	public int particleCount => particles.Count;
	public void Play() => isStopped = false;
	public void Stop() => isStopped = true;
	public void Emit(int count) => particles.AddRange(Enumerable.Repeat(new Particle { lifetime = startLifetime }, count));
	public void SetParticles(Particle[] from, int size) => particles = from.Take(size).ToList();

	public int GetParticles(Particle[] into)
	{
		int n = Math.Min(into.Length, particles.Count);
		particles.CopyTo(0, into, 0, n);
		return n;
	}

	/// <summary>
	/// Particles only age and expire here; Unity would also emit them by emissionRate and move them
	/// by velocity.
	/// </summary>
	void Update() => particles = particles.Select(p => { p.lifetime -= Time.deltaTime; return p; }).Where(p => p.lifetime > 0).ToList();
}
