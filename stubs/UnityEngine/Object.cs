// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Transform, MonoBehaviour): a plain replacement that lets the game's scripts run outside the
// engine. Only the members the scripts call, plus the hooks the host needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, position, rotation);
		}
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (obj) Engine.ScheduleDestroy(obj, t);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			// The object is detached from its parent before it is kept, where Unity leaves the
			// hierarchy alone and keeps only root objects across loads.
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			go.transform.parent = null;
			go.keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep;
		internal bool asset;
		public int layer;
		public bool activeSelf = true;

		public GameObject() : this("GameObject") { }
		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			AddComponent<Transform>();
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool isAsset { get { return asset || (transform.parent != null && transform.parent.gameObject.isAsset); } }

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy) Engine.Enable(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			c.name = name;
			components.Add(c);
			if (c is MonoBehaviour b) Engine.Register(b);
			return c;
		}
		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		/// <summary>
		/// When no Renderer is attached, one is added and returned, where Unity's old renderer
		/// shortcut gives null.
		/// </summary>
		public Renderer renderer { get { return GetComponent<Renderer>() ?? go.AddComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}
		static void Collect<T>(Transform t, List<T> found) where T : class
		{
			if (!t.gameObject.activeSelf) return;
			foreach (Component c in t.gameObject.components) if (!c.destroyed && c is T x) found.Add(x);
			foreach (Transform child in t.children) Collect(child, found);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public sealed class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentT;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			// World position is only the parent's position plus the local one, with no parent
			// rotation or scale, unlike Unity: a child at local (1, 0, 0) under a parent at (5, 5,
			// 0) with localScale 2 sits at (6, 5, 0) here but at (7, 5, 0) in Unity.
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}
		public Transform parent
		{
			get { return parentT; }
			set
			{
				Vector3 world = position;
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}
		public void Rotate(Vector3 eulerAngles) { rotation = rotation * Quaternion.Euler(eulerAngles); }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal double resumeAt;
		internal long resumeFrame;
		internal Coroutine waitFor;
	}
}
