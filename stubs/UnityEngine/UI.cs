// Stand-in for the Unity engine (not Unity): the UI components and events the game's scripts use.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Text : Behaviour {
		public string text;
	}

	public class Button : Behaviour {
		public bool interactable = true;
		public UnityEvent onClick = new UnityEvent();
	}

	public class ScrollRect : Behaviour {
		public float verticalNormalizedPosition;
	}
}

namespace UnityEngine.Events {
	public class UnityEvent {
		private readonly List<Action> listeners = new List<Action>();

		public void AddListener(Action call) => listeners.Add(call);

		public void Invoke() {
			foreach (Action call in listeners.ToList()) call();
		}
	}
}
