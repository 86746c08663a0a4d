// Stand-in for the engine's player loop: wakes scripts, runs Start, Update and coroutines frame by
// frame in game time, sends mouse events, clones and destroys objects and loads scenes through
// the host's hook. Not part of Unity's API: this is the part a host program drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame lasts this fixed 0.02 seconds of unscaled time, unlike Unity, where
		/// deltaTime follows real frame times.
		/// </summary>
		public const float FrameStep = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<double, Object>> destroyQueue = new List<KeyValuePair<double, Object>>();
		static int batch;
		internal static double time;
		internal static long frame;
		internal static string levelToLoad;

		/// <summary>Builds the named scene; set by the host, called at the end of the frame that asked for it.</summary>
		public static Action<string> SceneLoader;
		/// <summary>True once the game has called Application.Quit.</summary>
		public static bool QuitRequested;
		public static IEnumerable<GameObject> Objects { get { return objects.Where(o => o); } }

		/// <summary>Forgets every object and all engine state: a fresh start for a new run or test.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) Kill(go);
			objects.Clear(); behaviours.Clear(); pendingAwake.Clear(); coroutines.Clear(); destroyQueue.Clear();
			batch = 0; time = 0; frame = 0; levelToLoad = null; QuitRequested = false;
			Time.timeScale = 1; Time.deltaTime = 0;
			Screen.Reset();
			// The engine's platform always has the user's config folder; saves go beneath it.
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
			PlayerPrefs.Reload();
		}

		/// <summary>Objects made between BeginScene and EndScene wake together once all are wired.</summary>
		public static void BeginScene() { batch++; }
		public static void EndScene()
		{
			if (--batch > 0) return;
			List<MonoBehaviour> list = new List<MonoBehaviour>(pendingAwake);
			pendingAwake.Clear();
			HashSet<MonoBehaviour> seen = new HashSet<MonoBehaviour>();
			foreach (MonoBehaviour b in list) Wake(b, list, seen);
		}

		/// <summary>Marks a host-made object as an asset (a prefab): it never runs or takes the mouse.</summary>
		public static void MarkAsset(GameObject go) { go.asset = true; }
		public static bool IsAsset(GameObject go) { return go.isAsset; }

		internal static void Register(MonoBehaviour b)
		{
			behaviours.Add(b);
			if (batch > 0) pendingAwake.Add(b);
			else if (!b.gameObject.isAsset) Wake(b, null, null);
		}

		static void Wake(MonoBehaviour b, List<MonoBehaviour> batchList, HashSet<MonoBehaviour> seen)
		{
			if (seen != null && !seen.Add(b)) return;
			if (b.awake || b.destroyed || b.gameObject.isAsset) return;
			if (batchList != null)
			{
				// A batch script first wakes the batch scripts it holds in public fields; Unity
				// promises no Awake order between objects.
				foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
					if (f.GetValue(b) is MonoBehaviour held && batchList.Contains(held)) Wake(held, batchList, seen);
			}
			if (!b.gameObject.activeInHierarchy) return;
			b.awake = true;
			Call(b, "Awake");
			if (b.enabled) Call(b, "OnEnable");
		}

		internal static void Enable(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed)
				{
					if (!b.awake) { Wake(b, null, null); continue; }
					Call(b, "OnEnable");
				}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Enable(child.gameObject);
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static MethodInfo Find(Type t, string name)
		{
			if (!methods.TryGetValue((t, name), out MethodInfo m))
			{
				for (Type x = t; x != null && m == null; x = x.BaseType)
					m = x.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[(t, name)] = m;
			}
			return m;
		}
		internal static bool Has(MonoBehaviour b, string name) { return Find(b.GetType(), name) != null; }

		/// <summary>Calls a message method if the script has it; an IEnumerator result runs as a coroutine.</summary>
		static void Call(MonoBehaviour b, string name)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m == null) return;
			try
			{
				object r = m.Invoke(b, null);
				if (r is IEnumerator e) StartCoroutine(b, e);
			}
			catch (TargetInvocationException ex) { Report(ex.InnerException); }
		}

		static void Report(Exception ex) { Debug.LogError(ex.ToString()); }

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			Advance(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines) if (c.owner == owner) c.done = true;
		}

		static void Advance(Coroutine c)
		{
			c.waitFor = null; c.resumeAt = 0; c.resumeFrame = 0;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception ex) { Report(ex); more = false; }
			if (!more) { c.done = true; return; }
			object y = c.routine.Current;
			if (y is WaitForSeconds w) c.resumeAt = time + w.seconds - 1e-6;
			else if (y is Coroutine other) { if (!other.done) c.waitFor = other; else c.resumeFrame = frame + 1; }
			else c.resumeFrame = frame + 1;
		}

		/// <summary>Runs one frame of FrameStep seconds (scaled by Time.timeScale).</summary>
		public static void Step()
		{
			frame++;
			Time.deltaTime = FrameStep * Time.timeScale;
			time += Time.deltaTime;
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!Runs(b) || b.started) continue;
				b.started = true;
				Call(b, "Start");
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (Runs(b) && b.started) Call(b, "Update");
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				bool ready = c.waitFor != null ? c.waitFor.done : c.resumeFrame > 0 ? frame >= c.resumeFrame : time >= c.resumeAt;
				if (ready) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
			EndOfFrame();
		}

		static bool Runs(MonoBehaviour b)
		{
			return b.awake && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		/// <summary>Runs frames for the given seconds of unscaled time.</summary>
		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
			for (int i = 0; i < n && !QuitRequested; i++) Step();
		}

		static void EndOfFrame()
		{
			foreach (var d in destroyQueue.ToArray())
				if (d.Key <= time) { destroyQueue.Remove(d); Kill(d.Value); }
			behaviours.RemoveAll(b => b.destroyed);
			objects.RemoveAll(o => o.destroyed);
			if (levelToLoad != null)
			{
				string level = levelToLoad;
				levelToLoad = null;
				foreach (GameObject go in objects.ToArray())
					if (go.transform.parent == null && !go.keep) Kill(go);
				objects.RemoveAll(o => o.destroyed);
				behaviours.RemoveAll(b => b.destroyed);
				destroyQueue.Clear();
				SceneLoader?.Invoke(level);
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			destroyQueue.Add(new KeyValuePair<double, Object>(time + t, obj));
		}

		static void Kill(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
				foreach (Component c in go.components) c.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.destroyed = true;
			}
			else if (obj is Transform t) Kill(t.gameObject);
			else obj.destroyed = true;
		}

		// ---- mouse ----

		static readonly string[] mouseMessages = { "OnMouseDown", "OnMouseUp", "OnMouseEnter", "OnMouseExit" };

		/// <summary>Sends OnMouseDown, OnMouseUp, OnMouseEnter or OnMouseExit to every script on the object.</summary>
		public static bool Mouse(GameObject go, string message)
		{
			if (!go || go.layer == 2 || !go.activeInHierarchy || go.isAsset) return false;
			// Unity gives Input.mousePosition in screen pixels; here it is set to the object's
			// world position.
			Input.mousePosition = go.transform.position;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b && Runs(b)) Call(b, message);
			return true;
		}

		/// <summary>The frontmost (lowest z) clickable object within half a tile of the world point.</summary>
		public static GameObject HitTest(float x, float y)
		{
			GameObject best = null;
			foreach (GameObject go in objects)
			{
				if (!go || go.layer == 2 || !go.activeInHierarchy || go.isAsset) continue;
				Vector3 p = go.transform.position;
				// Unity hit-tests through colliders and the camera; here only the object's
				// position counts, with no collider needed.
				if (Math.Abs(p.x - x) > 2.5f || Math.Abs(p.y - y) > 2.5f) continue;
				if (!go.components.Any(c => c is MonoBehaviour b && Runs(b) && mouseMessages.Any(m => Has(b, m)))) continue;
				if (best == null || p.z <= best.transform.position.z) best = go;
			}
			return best;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			BeginScene();
			GameObject copy = CloneTree(src, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			EndScene();
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name + (map.Count == 0 ? "(Clone)" : ""));
			dst.layer = src.layer;
			dst.activeSelf = src.activeSelf;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localScale = src.transform.localScale;
			dst.transform.rotation = src.transform.rotation;
			foreach (Component c in src.components)
				if (!(c is Transform) && !c.destroyed) map[c] = dst.GetComponent(c.GetType()) ?? dst.AddComponent(c.GetType());
			foreach (Transform child in src.transform.children)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.parent = dst.transform;
				cc.transform.localPosition = child.localPosition;
			}
			return dst;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				// Unlike Unity's Instantiate, private fields of game scripts, serialized ones
				// included, are not copied.
				BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | (engineType ? BindingFlags.NonPublic : 0);
				foreach (FieldInfo f in t.GetFields(flags))
				{
					if (f.IsInitOnly) continue;
					object v = f.GetValue(from);
					if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
					// Arrays and other reference values stay shared with the original, where Unity
					// gives the clone its own copy of serialized arrays and lists; only references
					// to objects inside the cloned tree are remapped.
					f.SetValue(to, v);
				}
			}
			to.name = to.gameObject.name;
		}
	}
}
