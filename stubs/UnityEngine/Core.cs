// Stand-in for the Unity engine (not Unity): objects, the hierarchy, components and behaviours,
// with only the members the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Only a GameObject can be copied here, and the copy keeps the original's name. Unity
			// also copies a component and adds "(Clone)" to the name.
			GameObject copy = ((GameObject)original).Copy();
			SceneManager.roots.Add(copy.transform);
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			SceneManager.Awaken(copy);
			return copy;
		}

		/// <summary>
		/// This stub accepts only a GameObject. Unity also accepts a component and keeps its whole
		/// object across loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
			((GameObject)target).kept = true;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool kept;

		public GameObject(string name) {
			this.name = name;
			// Every object here gets a RectTransform as its transform. In Unity, new
			// GameObject(name) gets a plain Transform.
			AddComponent<RectTransform>();
			SceneManager.roots.Add(transform);
		}

		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;

		public void SetActive(bool value) {
			activeSelf = value;
			SceneManager.Awaken(this);
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		/// <summary>First active object whose name and parents' names end the path.</summary>
		public static GameObject Find(string path) {
			string[] names = path.Split('/');
			return SceneManager.Objects().FirstOrDefault(o => o.activeInHierarchy && Matches(o.transform, names));
		}

		private static bool Matches(Transform t, string[] names) {
			for (int i = names.Length - 1; i >= 0; i--, t = t.parent) {
				if (t == null || t.name != names[i]) return false;
			}
			return true;
		}

		internal GameObject Copy() {
			GameObject copy = (GameObject)MemberwiseClone();
			copy.components = components.Select(c => c.CopyTo(copy)).ToList();
			foreach (Transform child in transform.children) {
				child.gameObject.Copy().transform.SetParent(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object {
		internal bool awoken;

		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		internal virtual void OnAwake() { }

		internal virtual Component CopyTo(GameObject owner) {
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			copy.awoken = false;
			return copy;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class Transform : Component {
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get; private set; }
		public int childCount => children.Count;
		private List<Transform> siblings => parent?.children ?? SceneManager.roots;

		/// <summary>World position: the parents' positions added; rotation and scale are ignored.</summary>
		public Vector3 position {
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public Transform GetChild(int index) => children[index];
		public int GetSiblingIndex() => siblings.IndexOf(this);
		public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);

		/// <summary>A child by path, inactive ones too.</summary>
		public Transform Find(string path) {
			Transform t = this;
			foreach (string name in path.Split('/')) {
				t = t?.FindChild(name);
			}
			return t;
		}

		public void SetParent(Transform newParent) {
			siblings.Remove(this);
			parent = newParent;
			siblings.Add(this);
		}

		public void SetAsLastSibling() {
			SetParent(parent);
		}

		internal override Component CopyTo(GameObject owner) {
			Transform copy = (Transform)base.CopyTo(owner);
			copy.children = new List<Transform>();
			copy.parent = null;
			return copy;
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
		public Vector2 offsetMin;
		public Vector2 offsetMax;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		internal override void OnAwake() => Send("Awake", null);

		/// <summary>Calls a method of this script by name, private too, if it has one.</summary>
		internal object Send(string methodName, object argument) {
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { argument });
		}

		public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, false);
		public Coroutine StartCoroutine(string methodName, object value) => StartCoroutine((IEnumerator)Send(methodName, value));
		public void StopCoroutine(Coroutine routine) => SceneManager.coroutines.Remove(routine);
		public void StopAllCoroutines() => SceneManager.coroutines.RemoveAll(c => c.owner == this && !c.invoke);

		public void Invoke(string methodName, float time) {
			Coroutine.Start(this, Coroutine.After(time, () => Send(methodName, null)), true);
		}
	}

	public class Coroutine {
		internal Behaviour owner;
		internal bool invoke;
		internal IEnumerator routine;
		internal double due;

		internal static Coroutine Start(Behaviour owner, IEnumerator routine, bool invoke) {
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine, invoke = invoke };
			if (coroutine.Step()) SceneManager.coroutines.Add(coroutine);
			return coroutine;
		}

		internal static IEnumerator After(float seconds, Action action) {
			yield return new WaitForSeconds(seconds);
			action();
		}

		/// <summary>Runs to the next yield; false once the routine has ended.</summary>
		internal bool Step() {
			if (!routine.MoveNext()) return false;
			// null waits one frame.
			due = Time.now + (routine.Current is WaitForSeconds wait ? wait.seconds : 0.001);
			return true;
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}
}
