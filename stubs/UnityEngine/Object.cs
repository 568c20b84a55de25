// A plain stand-in for the Unity engine: objects, the scene they live in, and components.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		static int count;
		internal int id = ++count;
		public string name;

		/// <summary>
		/// This stub removes the object at once, while Unity destroys it only after the current
		/// Update loop.
		/// </summary>
		public static void Destroy (Object obj) {
			if (obj is GameObject) {
				Engine.scene.Remove ((GameObject) obj);
			} else {
				((Component) obj).gameObject.components.Remove ((Component) obj);
			}
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject from = (GameObject) original;
			GameObject copy = new GameObject (from.name);
			copy.tag = from.tag;
			copy.activeSelf = from.activeSelf;
			copy.transform.position = position;
			copy.transform.localScale = from.transform.localScale;
			foreach (Component c in from.components) {
				Component clone = (Component) c.MemberwiseClone ();
				clone.id = ++count;
				clone.gameObject = copy;
				copy.components.Add (clone);
			}
			foreach (Component c in copy.components.ToArray ()) {
				Engine.Send (c, "Awake");
			}
			return copy;
		}

		public static T[] FindObjectsOfType<T> () where T : Component {
			return Engine.scene.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<T> ()).ToArray ();
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.scene.Add (this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// This stub only sets the flag; Unity also calls OnEnable or OnDisable on the object's
		/// scripts.
		/// </summary>
		public void SetActive (bool value) {
			activeSelf = value;
		}

		public T GetComponent<T> () where T : Component {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add (c);
			if (Engine.scene.Contains (this)) {
				Engine.Send (c, "Awake");
			}
			return c;
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return Engine.scene.FirstOrDefault (g => g.tag == tag && g.activeInHierarchy);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		public Transform parent;

		public void Translate (Vector3 by) {
			position = new Vector3 (position.x + by.x, position.y + by.y, position.z + by.z);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public Coroutine StartCoroutine (IEnumerator routine) {
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.Resume (c);
			return c;
		}

		public Coroutine StartCoroutine (string methodName) {
			return StartCoroutine ((IEnumerator) Engine.Method (GetType (), methodName).Invoke (this, null));
		}
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;
	}
}
