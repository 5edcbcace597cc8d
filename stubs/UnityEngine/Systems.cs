// Stand-in for the Unity engine (not Unity): animation, sound, physics, input, time, application,
// stored preferences and logging, as the game's scripts call them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	/// <summary>
	/// Setting a parameter enters the state named after it ("IsOpen=False", a trigger's name). A clip
	/// set by the host may end with an event: a method sent to the object's scripts.
	/// </summary>
	public class Animator : Behaviour {
		private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		private readonly Dictionary<string, (float length, string method, object argument)> clips =
			new Dictionary<string, (float, string, object)>();

		public string defaultState;
		public string state { get; private set; }

		public void SetClip(string stateName, float length, string method, object argument = null) {
			clips[stateName] = (length, method, argument);
		}

		public bool GetBool(string name) => parameters.TryGetValue(name, out object value) && (bool)value;

		public void SetBool(string name, bool value) {
			parameters[name] = value;
			Play(name + "=" + value);
		}

		public void SetInteger(string name, int value) {
			parameters[name] = value;
			Play(name + "=" + value);
		}

		public void SetTrigger(string name) => Play(name);

		public void Play(string stateName) {
			state = stateName;
			if (!clips.TryGetValue(stateName, out var clip)) return;
			Coroutine.Start(this, Coroutine.After(clip.length, () => {
				if (state != stateName) return;
				foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList()) {
					behaviour.Send(clip.method, clip.argument);
				}
			}), false);
		}

		internal override void OnAwake() {
			if (defaultState != null) Play(defaultState);
		}
	}

	/// <summary>Playing prints a line naming the object.</summary>
	public class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
			Console.WriteLine("Sound: " + name);
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	public class Canvas : Behaviour {
		public int sortingOrder;
	}

	public class Sprite : Object {
		public Sprite(string name) {
			this.name = name;
		}
	}

	/// <summary>Screen and world coordinates are the same here.</summary>
	public class Camera {
		public static readonly Camera main = new Camera();

		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
	}

	/// <summary>A box of a size around its transform's position, scaled by its localScale.</summary>
	public class Collider2D : Behaviour {
		public Vector2 size;

		internal bool Contains(Vector2 point) {
			Vector3 centre = transform.position, scale = transform.localScale;
			return Math.Abs(point.x - centre.x) <= size.x * Math.Abs(scale.x) / 2
				&& Math.Abs(point.y - centre.y) <= size.y * Math.Abs(scale.y) / 2;
		}
	}

	public struct RaycastHit2D {
		public Collider2D collider;
	}

	public static class Physics2D {
		/// <summary>The collider drawn on top: the last in hierarchy order.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) {
			return new RaycastHit2D {
				collider = SceneManager.Objects().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Collider2D>())
					.LastOrDefault(c => c != null && c.enabled && c.Contains(origin))
			};
		}
	}

	public enum TouchPhase { Began, Ended }

	public struct Touch {
		public TouchPhase phase;
	}

	/// <summary>Mouse only: the host passes a frame's release and back button press.</summary>
	public static class Input {
		internal static bool mouseUp, cancel;

		public static bool multiTouchEnabled;
		public static Vector3 mousePosition { get; internal set; }
		public static int touchCount => 0;

		public static Touch GetTouch(int index) => new Touch();
		public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
		public static bool GetButtonDown(string buttonName) => buttonName == "Cancel" && cancel;
	}

	public static class Time {
		internal static double now, levelLoad;

		public static float timeSinceLevelLoad => (float)(now - levelLoad);
	}

	public static class Random {
		private static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application {
		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel(string name) {
			if (!SceneManager.scenes.ContainsKey(name)) throw new ArgumentException("no scene named '" + name + "'");
			SceneManager.pending = name;
		}

		public static void LoadLevelAsync(string name) => LoadLevel(name);

		public static void Quit() {
			Console.WriteLine("Application quit");
			SceneManager.quit = true;
		}

		public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
	}

	/// <summary>Kept in one file, so values last from one run to the next.</summary>
	public static class PlayerPrefs {
		private static Dictionary<string, int> values;
		private static string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

		/// <summary>The file's place: PLAYERPREFS_FILE, else PlayerPrefs.txt in the working folder.</summary>
		public static string path {
			get => file;
			set { file = value; values = null; }
		}

		private static Dictionary<string, int> Values => values ??= File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;
		public static void SetInt(string key, int value) => Values[key] = value;
		public static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
	}
}
