// A plain stand-in for the Unity engine: the scene, the frame loop and a plain 2D physics step,
// driven by whoever hosts the game (example/ and tests/).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		public const float Step = 0.02f;
		// Boxes this close still count as touching, so a body resting on another stays in touch.
		const float Touch = 0.001f;
		internal static List<GameObject> scene = new List<GameObject> ();
		internal static bool reload;
		static Action build;
		static double time;
		static List<Coroutine> coroutines = new List<Coroutine> ();
		static HashSet<long> touching = new HashSet<long> ();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();

		/// <summary>Starts the game afresh with the scene that buildScene makes.</summary>
		public static void Load (Action buildScene) {
			build = buildScene;
			Time.timeScale = 1;
			Input.held = Input.last = new KeyCode[0];
			Rebuild ();
		}

		/// <summary>A GameObject kept out of the scene, for Instantiate to copy.</summary>
		public static GameObject Prefab (string name) {
			GameObject prefab = new GameObject (name);
			scene.Remove (prefab);
			return prefab;
		}

		/// <summary>One frame of 0.02 seconds of game time with these keys held.</summary>
		public static void Frame (params KeyCode[] held) {
			Input.last = Input.held;
			Input.held = held;
			time += Time.deltaTime;
			StartAll ();
			if (Time.timeScale > 0) {
				Each ("FixedUpdate");
				Physics ();
			}
			StartAll ();
			Each ("Update");
			foreach (Coroutine c in coroutines.ToArray ()) {
				if (time >= c.resumeAt - 1e-6) {
					Resume (c);
				}
			}
			if (reload) {
				Rebuild ();
			}
		}

		static void Rebuild () {
			reload = false;
			scene.Clear ();
			coroutines.Clear ();
			touching.Clear ();
			Physics2D.ignored.Clear ();
			build ();
		}

		static MonoBehaviour[] Behaviours () {
			return Object.FindObjectsOfType<MonoBehaviour> ().Where (b => b.enabled).ToArray ();
		}

		static void StartAll () {
			foreach (MonoBehaviour b in Behaviours ().Where (b => !b.started)) {
				b.started = true;
				Send (b, "Start");
			}
		}

		static void Each (string message) {
			foreach (MonoBehaviour b in Behaviours ().Where (b => b.started)) {
				Send (b, message);
			}
		}

		internal static void Send (Component c, string message, params object[] args) {
			MethodInfo m = Method (c.GetType (), message);
			if (m != null) {
				m.Invoke (c, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
		}

		internal static MethodInfo Method (Type type, string name) {
			if (!methods.TryGetValue ((type, name), out MethodInfo m)) {
				m = methods[(type, name)] = type.GetMethod (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			return m;
		}

		// Runs a coroutine to its next yield; WaitForSeconds counts scaled time.
		internal static void Resume (Coroutine c) {
			coroutines.Remove (c);
			if (scene.Contains (c.owner.gameObject) && c.routine.MoveNext ()) {
				WaitForSeconds wait = c.routine.Current as WaitForSeconds;
				c.resumeAt = time + (wait == null ? 0 : wait.seconds);
				coroutines.Add (c);
			}
		}

		internal static long Pair (Collider2D a, Collider2D b) {
			return ((long) Math.Min (a.id, b.id) << 32) | (uint) Math.Max (a.id, b.id);
		}

		static bool Alive (Component c) {
			return scene.Contains (c.gameObject) && c.gameObject.components.Contains (c);
		}

		static void Physics () {
			float dt = Time.deltaTime;
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D> ().Where (r => !r.isKinematic)) {
				body.velocity.y -= 9.81f * dt;
				body.transform.Translate (new Vector3 (body.velocity.x * dt, body.velocity.y * dt, 0));
			}
			Collider2D[] colliders = Object.FindObjectsOfType<Collider2D> ();
			for (int i = 0; i < colliders.Length; i++) {
				for (int j = i + 1; j < colliders.Length; j++) {
					Contact (colliders[i], colliders[j]);
				}
			}
		}

		// Sends the enter messages when two boxes begin to touch, then pushes a moving body out of a
		// solid one along the axis of least overlap.
		static void Contact (Collider2D a, Collider2D b) {
			Vector3 pa = a.transform.position, pb = b.transform.position;
			float dx = pa.x - pb.x, dy = pa.y - pb.y;
			float ox = (a.size.x + b.size.x) / 2 - Math.Abs (dx), oy = (a.size.y + b.size.y) / 2 - Math.Abs (dy);
			long pair = Pair (a, b);
			if (ox < -Touch || oy < -Touch || Physics2D.ignored.Contains (pair) || a.gameObject == b.gameObject) {
				touching.Remove (pair);
				return;
			}
			Rigidbody2D ra = a.GetComponent<Rigidbody2D> (), rb = b.GetComponent<Rigidbody2D> ();
			if (ra == null && rb == null) {
				return;
			}
			bool trigger = a.isTrigger || b.isTrigger;
			if (touching.Add (pair)) {
				SendAll (a.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D { gameObject = b.gameObject });
				SendAll (b.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? a : new Collision2D { gameObject = a.gameObject });
			}
			if (trigger || ox <= 0 || oy <= 0 || Physics2D.ignored.Contains (pair) || !Alive (a) || !Alive (b)) {
				return;
			}
			bool moveA = ra != null && !ra.isKinematic;
			Rigidbody2D body = moveA ? ra : rb;
			if (body == null || body.isKinematic) {
				return;
			}
			float away = (dx >= 0) == moveA ? 1 : -1;
			if (ox < oy) {
				body.transform.Translate (new Vector3 (away * ox, 0, 0));
				body.velocity.x = 0;
			} else {
				float up = (dy >= 0) == moveA ? 1 : -1;
				body.transform.Translate (new Vector3 (0, up * oy, 0));
				body.velocity.y = 0;
			}
		}

		static void SendAll (GameObject g, string message, object arg) {
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour> ().ToArray ()) {
				Send (b, message, arg);
			}
		}
	}
}
