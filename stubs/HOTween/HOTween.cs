// Working replacement for the HOTween tweening package: moves fields and properties (float,
// Vector3, Color, rotations as Euler angles, Vector3 paths) over game time, with delays, sequences
// and completion callbacks. Easing is linear for every EaseType. Written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear, EaseInSine, EaseOutSine, EaseInOutSine, EaseInQuad, EaseOutQuad, EaseInOutQuad,
		EaseInCubic, EaseOutCubic, EaseInOutCubic, EaseInExpo, EaseOutExpo, EaseInOutExpo,
		EaseInBack, EaseOutBack, EaseInOutBack
	}

	public enum PathType { Linear, Curved }

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal float delay;
		internal TweenDelegate.TweenCallback onComplete;
		public TweenParms Prop(string propName, object endValue) { props.Add(new KeyValuePair<string, object>(propName, endValue)); return this; }
		public TweenParms Ease(EaseType easeType) { return this; }
		public TweenParms Ease(EaseType easeType, float overshoot) { return this; }
		public TweenParms Delay(float seconds) { delay = seconds; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
	}

	public class SequenceParms
	{
		internal TweenDelegate.TweenCallback onComplete;
		public SequenceParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
		/// <summary>
		/// The flag is ignored: a finished sequence is always dropped, whereas HOTween with
		/// AutoKill(false) keeps it for replay.
		/// </summary>
		public SequenceParms AutoKill(bool active) { return this; }
	}

	public abstract class ABSTweenComponent
	{
		internal bool killed;
		/// <summary>Advances by dt seconds; true when finished.</summary>
		internal abstract bool Tick(float dt);
		public void Kill() { killed = true; }
	}

	public class Tweener : ABSTweenComponent
	{
		class Channel
		{
			public Func<object> get;
			public Action<object> set;
			public object start, end;
			public Vector3[] path;
		}

		readonly object target;
		readonly float duration;
		readonly TweenParms parms;
		float delayLeft, elapsed;
		List<Channel> channels;
		internal Func<float, object, object> shake;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			delayLeft = parms.delay;
		}

		bool TargetGone { get { return target is UnityEngine.Object o && !o; } }

		void Begin()
		{
			channels = new List<Channel>();
			foreach (var p in parms.props)
			{
				Channel c = Bind(p.Key);
				if (c == null) continue;
				c.start = c.get();
				c.end = p.Value;
				if (p.Value is PlugVector3Path path)
				{
					c.path = new Vector3[path.points.Length + 1];
					c.path[0] = (Vector3)c.start;
					path.points.CopyTo(c.path, 1);
				}
				channels.Add(c);
			}
		}

		Channel Bind(string name)
		{
			Type t = target.GetType();
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public);
			if (f != null) return new Channel { get = () => f.GetValue(target), set = v => f.SetValue(target, v) };
			PropertyInfo p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
			if (p != null && p.CanRead && p.CanWrite) return new Channel { get = () => p.GetValue(target), set = v => p.SetValue(target, v) };
			return null;
		}

		internal override bool Tick(float dt)
		{
			if (killed || TargetGone) return true;
			if (delayLeft > 0)
			{
				delayLeft -= dt;
				if (delayLeft > 0) return false;
				dt = -delayLeft;
			}
			if (channels == null) Begin();
			elapsed += dt;
			float t = duration <= 0 ? 1 : Math.Min(elapsed / duration, 1);
			foreach (Channel c in channels) c.set(t >= 1 && shake == null ? Final(c) : Value(c, t));
			if (t < 1) return false;
			parms.onComplete?.Invoke();
			return true;
		}

		object Final(Channel c)
		{
			if (c.path != null) return c.path[c.path.Length - 1];
			if (c.end is PlugQuaternion q) return Quaternion.Euler(q.end);
			return c.end;
		}

		object Value(Channel c, float t)
		{
			if (shake != null) return shake(t, c.start);
			if (c.path != null)
			{
				float pos = t * (c.path.Length - 1);
				int i = Math.Min((int)pos, c.path.Length - 2);
				return Lerp(c.path[i], c.path[i + 1], pos - i);
			}
			if (c.end is PlugQuaternion q)
				return Quaternion.Euler(Lerp(((Quaternion)c.start).eulerAngles, q.end, t));
			if (c.start is float a) return a + (Convert.ToSingle(c.end) - a) * t;
			if (c.start is Vector3 v) return Lerp(v, (Vector3)c.end, t);
			if (c.start is Color k)
			{
				Color e = (Color)c.end;
				return new Color(k.r + (e.r - k.r) * t, k.g + (e.g - k.g) * t, k.b + (e.b - k.b) * t, k.a + (e.a - k.a) * t);
			}
			return t >= 1 ? c.end : c.start;
		}

		static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
	}

	public class Sequence : ABSTweenComponent
	{
		readonly SequenceParms parms;
		readonly Queue<Tweener> items = new Queue<Tweener>();
		bool playing;

		public Sequence(SequenceParms parms) { this.parms = parms; }

		public void Append(Tweener tween)
		{
			HOTween.running.Remove(tween);
			items.Enqueue(tween);
		}

		public void Play()
		{
			if (playing) return;
			playing = true;
			HOTween.Run(this);
		}

		internal override bool Tick(float dt)
		{
			if (killed) return true;
			while (items.Count > 0)
			{
				if (!items.Peek().Tick(dt)) return false;
				items.Dequeue();
				dt = 0;
			}
			parms.onComplete?.Invoke();
			return true;
		}
	}

	public static class HOTween
	{
		internal static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();
		static Ticker ticker;

		/// <summary>Ticks every running tween each frame; kept across scenes.</summary>
		class Ticker : MonoBehaviour
		{
			void Update()
			{
				foreach (ABSTweenComponent t in running.ToArray())
					if (running.Contains(t) && t.Tick(Time.deltaTime)) running.Remove(t);
			}
		}

		/// <summary>
		/// Does nothing here; the ticker object is made by the first tween instead of by Init as in
		/// HOTween.
		/// </summary>
		public static void Init() { }
		public static void Init(bool permanentInstance, bool renameInstanceToCountTweens, bool allowOverwriteManager) { }
		/// <summary>
		/// Ignored: two tweens on the same property both run, where HOTween's overwrite manager
		/// would stop the older one.
		/// </summary>
		public static void EnableOverwriteManager(bool active) { }

		internal static void Run(ABSTweenComponent tween)
		{
			if (!ticker)
			{
				running.Clear();
				GameObject go = new GameObject("HOTween");
				UnityEngine.Object.DontDestroyOnLoad(go);
				ticker = go.AddComponent<Ticker>();
			}
			running.Add(tween);
		}

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener t = new Tweener(target, duration, parms);
			Run(t);
			return t;
		}

		/// <summary>Moves the property about by up to amplitude times the given offset, and leaves it where it began.</summary>
		public static Tweener Shake(object target, float duration, string propName, object fromValue, bool isRelative, float amplitude, float period)
		{
			Vector3 offset = (Vector3)fromValue;
			Tweener t = To(target, duration, new TweenParms().Prop(propName, null));
			t.shake = (time, start) => time >= 1 ? start
				: (Vector3)start + offset * (float)(amplitude * Math.Sin(2 * Math.PI * time * duration / Math.Max(period, 0.01f)) * (1 - time));
			return t;
		}
	}
}

namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}

namespace Holoville.HOTween.Core.Easing
{
	/// <summary>Every ease is linear in this replacement.</summary>
	public static class Linear
	{
		public static float EaseNone(float t) { return t; }
	}
}

namespace Holoville.HOTween.Plugins
{
	public abstract class ABSTweenPlugin { }

	public class PlugQuaternion : ABSTweenPlugin
	{
		internal Vector3 end;
		public PlugQuaternion(Vector3 endEulerAngles) { end = endEulerAngles; }
		public PlugQuaternion(Vector3 endEulerAngles, EaseType easeType) : this(endEulerAngles) { }
		/// <summary>
		/// Ignored; the rotation is always a straight interpolation of Euler angles.
		/// </summary>
		public PlugQuaternion Beyond360(bool value) { return this; }
	}

	public class PlugVector3Path : ABSTweenPlugin
	{
		internal Vector3[] points;
		/// <summary>
		/// The path type is ignored: Curved paths move along straight segments here, where HOTween
		/// would curve through the points.
		/// </summary>
		public PlugVector3Path(Vector3[] path, EaseType easeType, PathType pathType) { points = path; }
	}
}
