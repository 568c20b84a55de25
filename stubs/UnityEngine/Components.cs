// A plain stand-in for the Unity engine: the components the game's scripts use, as plain holders
// of their values; no drawing and no sound.
using System.Collections.Generic;

namespace UnityEngine {

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public bool isKinematic;
		public float mass = 1;

		public void AddForce (Vector2 force, ForceMode2D mode) {
			float scale = mode == ForceMode2D.Impulse ? 1 / mass : Engine.Step / mass;
			velocity = new Vector2 (velocity.x + force.x * scale, velocity.y + force.y * scale);
		}
	}

	/// <summary>A box of the given size around its object's position.</summary>
	public class Collider2D : Component {
		public Vector2 size = new Vector2 (1, 1);
		public bool isTrigger;
	}

	public class Collision2D {
		public GameObject gameObject;
	}

	public static class Physics2D {
		internal static HashSet<long> ignored = new HashSet<long> ();

		public static void IgnoreCollision (Collider2D a, Collider2D b, bool ignore = true) {
			if (ignore) {
				ignored.Add (Engine.Pair (a, b));
			} else {
				ignored.Remove (Engine.Pair (a, b));
			}
		}
	}

	public class Sprite : Object {
	}

	public class SpriteRenderer : Component {
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class AudioClip : Object {
		public float length;
	}

	/// <summary>Records what it would play; plays its clip on waking, as the engine's default does.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool isPlaying;

		void Awake () {
			Play ();
		}

		public void Play () {
			isPlaying = true;
		}
	}
}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public Color color = Color.white;
	}
}
