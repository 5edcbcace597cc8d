// Stand-in for the Unity engine (not Unity): the scene loader and the frame loop that the host
// (example/) drives in the engine's place.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/// <summary>One frame's time: it adds up exactly, so one-second waits end on time.</summary>
		public const double frame = 1.0 / 32;

		/// <summary>The host's builders, one for each scene name.</summary>
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		internal static readonly List<Transform> roots = new List<Transform>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static string pending;
		private static bool loading;

		public static bool quit { get; internal set; }

		/// <summary>Every object of the scene in hierarchy order, inactive ones too.</summary>
		public static IEnumerable<GameObject> Objects() => roots.ToList().SelectMany(Subtree);

		private static IEnumerable<GameObject> Subtree(Transform t) =>
			new[] { t.gameObject }.Concat(t.children.ToList().SelectMany(Subtree));

		private static List<MonoBehaviour> Running() =>
			Objects().Where(o => o.activeInHierarchy).SelectMany(o => o.components)
				.OfType<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToList();

		/// <summary>Starts the app anew: nothing is kept from before, not even objects kept across loads.</summary>
		public static void Start(string sceneName) {
			roots.Clear();
			coroutines.Clear();
			pending = null;
			quit = false;
			Time.now = 0;
			LoadScene(sceneName);
		}

		public static void LoadScene(string sceneName) {
			foreach (Transform root in roots.Where(r => !r.gameObject.kept).ToList()) {
				foreach (MonoBehaviour behaviour in Subtree(root).SelectMany(o => o.components).OfType<MonoBehaviour>()) {
					if (behaviour.awoken) behaviour.Send("OnDestroy", null);
				}
				root.gameObject.activeSelf = false;
				roots.Remove(root);
			}
			Application.loadedLevelName = sceneName;
			Time.levelLoad = Time.now;
			Console.WriteLine("Scene loaded: " + sceneName);
			loading = true;
			scenes[sceneName]();
			loading = false;
			foreach (Transform root in roots.ToList()) {
				Awaken(root.gameObject);
			}
		}

		/// <summary>Awake on the components that have just become active, once each.</summary>
		internal static void Awaken(GameObject o) {
			if (loading || !o.activeInHierarchy) return;
			foreach (Component component in Subtree(o.transform).Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList()) {
				if (component.awoken) continue;
				component.awoken = true;
				component.OnAwake();
			}
		}

		/// <summary>One frame, with a mouse release at tap, a press of the back button or a UI click as its input.</summary>
		public static void Frame(Vector3? tap = null, bool back = false, Action click = null) {
			Time.now += frame;
			foreach (MonoBehaviour behaviour in Running().Where(b => !b.started)) {
				behaviour.started = true;
				behaviour.Send("Start", null);
			}
			Input.mouseUp = tap != null;
			Input.mousePosition = tap ?? Input.mousePosition;
			Input.cancel = back;
			click?.Invoke();
			foreach (MonoBehaviour behaviour in Running()) {
				behaviour.Send("Update", null);
			}
			Input.mouseUp = Input.cancel = false;
			foreach (Coroutine coroutine in coroutines.ToList()) {
				if (!coroutines.Contains(coroutine)) continue;
				if (!coroutine.owner.gameObject.activeInHierarchy || coroutine.due <= Time.now && !coroutine.Step()) {
					coroutines.Remove(coroutine);
				}
			}
			if (pending != null) {
				string sceneName = pending;
				pending = null;
				LoadScene(sceneName);
			}
		}

		/// <summary>The app going to the background (true) or coming back.</summary>
		public static void ApplicationPause(bool paused) {
			foreach (MonoBehaviour behaviour in Running()) {
				behaviour.Send("OnApplicationPause", paused);
			}
		}
	}
}
