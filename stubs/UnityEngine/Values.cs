// A plain stand-in for the Unity engine: the value types and key names the game's scripts use.
namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2 (0, 0); } }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public override string ToString () { return string.Format ("({0:F2}, {1:F2})", x, y); }
	}

	public struct Quaternion {
		/// <summary>
		/// All fields are zero here, unlike Unity's identity, whose w is 1.
		/// </summary>
		public static Quaternion identity = new Quaternion ();
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red { get { return new Color (1, 0, 0, 1); } }
		public static Color white { get { return new Color (1, 1, 1, 1); } }
		public static Color black { get { return new Color (0, 0, 0, 1); } }
		public override string ToString () { return string.Format ("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public enum KeyCode { W, S, A, D, E, C, P, Space, UpArrow, DownArrow, LeftArrow, RightArrow }

	public enum ForceMode2D { Force, Impulse }

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime { get { return Engine.Step * timeScale; } }
	}

	public static class Input {
		internal static KeyCode[] held = new KeyCode[0], last = new KeyCode[0];
		public static bool GetKey (KeyCode key) { return System.Array.IndexOf (held, key) >= 0; }
		public static bool GetKeyDown (KeyCode key) { return GetKey (key) && System.Array.IndexOf (last, key) < 0; }
		public static bool GetKeyUp (KeyCode key) { return !GetKey (key) && System.Array.IndexOf (last, key) >= 0; }
	}

	public static class Random {
		static System.Random random = new System.Random ();
		public static void InitState (int seed) { random = new System.Random (seed); }
		// Ints leave out the upper bound; floats may reach it.
		public static int Range (int min, int max) { return random.Next (min, max); }
		public static float Range (float min, float max) { return min + (float) random.NextDouble () * (max - min); }
	}

	public static class Application {
		public static int loadedLevel { get { return 0; } }
		/// <summary>
		/// This stub ignores the level and flags a rebuild of the one scene, done at the end of
		/// Engine.Frame; Unity loads the level with that index.
		/// </summary>
		public static void LoadLevel (int level) { Engine.reload = true; }
	}
}
