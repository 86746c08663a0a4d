// Stand-in for the engine's services and plain components (Application, Time, PlayerPrefs, Screen,
// Cursor, Input, Debug, Camera, Renderer, Material, Texture2D, AudioSource, ParticleSystem,
// ParticleEmitter, Light): no rendering, sound or particles, just the state the scripts read back.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string dataPath = AppContext.BaseDirectory + "data";
		public static void LoadLevel(string name) { Engine.levelToLoad = name; }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
	}

	/// <summary>String prefs kept in a file in the user's config folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "unity-playerprefs.txt"); } }

		internal static void Reload() { values = null; }
		static Dictionary<string, string> Values()
		{
			if (values != null) return values;
			values = new Dictionary<string, string>();
			if (File.Exists(FilePath))
				foreach (string line in File.ReadAllLines(FilePath))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
			return values;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			return Values().TryGetValue(key, out string v) ? v : defaultValue;
		}
		public static void SetString(string key, string value)
		{
			Values()[key] = value;
			// Every SetString rewrites the whole file at once, where Unity keeps changes in memory
			// until Save or quit.
			Save();
		}
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			List<string> lines = new List<string>();
			foreach (var kv in Values()) lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(FilePath, lines);
		}
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static bool fullScreen;
		/// <summary>
		/// This is a fixed 1920 by 1080, where Unity reports the display's actual mode.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		internal static void Reset() { SetResolution(1024, 768, false); }
	}

	public enum CursorMode { Auto, ForceSoftware }

	public static class Cursor
	{
		static Texture2D texture;
		public static void SetCursor(Texture2D tex, Vector2 hotspot, CursorMode mode) { texture = tex; }
	}

	public static class Input
	{
		public static Vector3 mousePosition;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
	}

	public class Camera : Behaviour
	{
		static Camera main_;
		/// <summary>The scene's main camera; screen and world coordinates are the same here.</summary>
		public static Camera main
		{
			get
			{
				if (!main_) { GameObject go = new GameObject("Main Camera"); go.keep = true; main_ = go.AddComponent<Camera>(); }
				return main_;
			}
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
	}

	public class Texture2D : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
		public void SetTexture(string propertyName, Texture2D texture) { textures[propertyName] = texture; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		bool alive;
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) p.alive = true;
		}
		/// <summary>
		/// Stop clears only this system, and IsAlive turns false at once, where Unity's Stop also
		/// stops child systems by default and IsAlive stays true until the emitted particles have
		/// died.
		/// </summary>
		public void Stop() { alive = false; }
		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) if (p.alive) return true;
			return false;
		}
	}

	public class ParticleEmitter : Component
	{
		int emitted;
		public void Emit() { emitted++; }
	}
}
