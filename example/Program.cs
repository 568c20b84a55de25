// Does the engine's part for the game: builds its scene with the real scripts, plays the keys typed
// in (one line a frame, such as "D Space"; "100 D" holds D for 100 frames) and prints what the
// screen shows after each line. Blank sprites and clips stand in for the art and the music.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

	/// <summary>
	/// Loads the scene once, then reads lines until input ends; each line runs its frames and then
	/// prints the screen, so a blank line runs one frame with no keys.
	/// </summary>
	static void Main () {
		Engine.Load (BuildScene);
		string line;
		while ((line = Console.ReadLine ()) != null) {
			// Dropping empty entries keeps double spaces from making empty words that would be
			// reported as "not a key".
			List<string> words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries).ToList ();
			int repeat;
			// Only a leading number counts as a repeat: "100 D" gives 100 frames of D, but "D 100"
			// holds D for one frame and reports "not a key: 100"; a count of 0 or less runs no
			// frame but still prints the screen.
			if (words.Count > 0 && int.TryParse (words[0], out repeat)) {
				words.RemoveAt (0);
			} else {
				repeat = 1;
			}
			List<KeyCode> keys = new List<KeyCode> ();
			foreach (string word in words) {
				// Words are matched against the KeyCode names without regard to case, so "space"
				// finds Space; a number such as "3" matches no name and is never taken as an enum
				// value.
				string key = Enum.GetNames<KeyCode> ().FirstOrDefault (n => n.Equals (word, StringComparison.OrdinalIgnoreCase));
				if (key != null) {
					keys.Add (Enum.Parse<KeyCode> (key));
				} else {
					Console.WriteLine ("not a key: " + word);
				}
			}
			// The same keys are held for every repeated frame, so a key counts as newly pressed
			// only on the first of them.
			for (int i = 0; i < repeat; i++) {
				Engine.Frame (keys.ToArray ());
			}
			Show ();
		}
	}

	static void Show () {
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text> ()) {
			Console.WriteLine (text.gameObject.name + ": " + text.text);
		}
		foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image> ()) {
			Console.WriteLine (image.gameObject.name + ": " + image.color);
		}
		// Music and the camera position come from the first active object tagged MainCamera, the
		// one BuildScene makes.
		GameObject camera = GameObject.FindGameObjectWithTag ("MainCamera");
		AudioSource audio = camera.GetComponent<AudioSource> ();
		Console.WriteLine ("music: " + (audio.isPlaying ? audio.clip.name : "none") + (audio.loop ? ", looping" : ""));
		float x = camera.transform.position.x;
		Console.WriteLine ("camera x: " + x.ToString ("F2"));
		foreach (SpriteRenderer s in UnityEngine.Object.FindObjectsOfType<SpriteRenderer> ()) {
			// Only sprites within 9 units of the camera's x are listed: with the camera at 5, x
			// from -4 to 14.
			if (Math.Abs (s.transform.position.x - x) <= 9) {
				string sprite = s.sprite == null ? "" : " " + s.sprite.name;
				Console.WriteLine ("  " + s.gameObject.name + " " + s.transform.position + " " + s.color + sprite + (s.transform.localScale.x < 0 ? " mirrored" : ""));
			}
		}
		Console.WriteLine ();
	}

	/// <summary>The game's scene, as the engine would load it.</summary>
	public static void BuildScene () {
		// z of -10 keeps the camera behind the scene; only its x is printed and tested.
		GameObject camera = Make ("camera", "MainCamera", null);
		camera.transform.position = new Vector3 (0, 0, -10);
		// Adding the source while the camera is in the scene runs its Awake at once, so the first
		// clip is already playing when the first frame runs.
		camera.AddComponent<AudioSource> ().clip = new AudioClip { name = "first half", length = 4 };
		CameraController cameraController = camera.AddComponent<CameraController> ();
		// Both clips last 4 seconds, which is 200 frames of 0.02 s.
		cameraController.secondHalf = new AudioClip { name = "second half", length = 4 };

		// A prefab is kept out of the scene, so the parts added to it get no Awake here; each copy
		// made by Instantiate sends Awake to its own components.
		GameObject parcel = Body (Engine.Prefab ("parcel"), false);
		parcel.tag = "Package";
		parcel.AddComponent<PackageController> ();
		GameObject pigeon = Body (Make ("pigeon", "Player", null), false);
		PlayerController player = pigeon.AddComponent<PlayerController> ();
		// The chained assignment puts one Sprite object both on the renderer and in player.pigeon,
		// so the two are the same object.
		player.pigeon = pigeon.GetComponent<SpriteRenderer> ().sprite = new Sprite { name = "pigeon" };
		player.pigeon_flap = new Sprite { name = "pigeon_flap" };
		player.package = parcel;
		cameraController.player = pigeon.transform;

		// The tag lets the tests find the controller with FindGameObjectWithTag.
		GameController game = Make ("game", "GameController", null).AddComponent<GameController> ();
		// Kinematic bodies get no gravity and are never pushed by Contact, so doors stay where
		// they are placed.
		game.door = Body (Engine.Prefab ("door"), true);
		game.door.tag = "Delivery";
		game.door.AddComponent<DeliveryController> ();
		game.person = Obstacle ("person");
		game.bird = Obstacle ("bird");
		game.building = Engine.Prefab ("building");
		game.building.AddComponent<SpriteRenderer> ();
		game.porch = Engine.Prefab ("porch");
		game.porch.AddComponent<SpriteRenderer> ();
		// The timer and score texts are children of mainCanvas, so deactivating the canvas hides
		// them from FindObjectsOfType through activeInHierarchy.
		game.mainCanvas = Make ("mainCanvas", "Untagged", null);
		game.timerText = Make ("timerText", "Untagged", game.mainCanvas);
		game.timerText.AddComponent<Text> ();
		game.scoreText = Make ("scoreText", "Untagged", game.mainCanvas);
		game.scoreText.AddComponent<Text> ();
		GameObject swatch = Make ("swatch", "Untagged", game.mainCanvas);
		swatch.AddComponent<Image> ();
		swatch.AddComponent<PackageColorIndicatorController> ();
		game.HUD = Make ("HUD", "Untagged", null);
		game.HUD.AddComponent<SpriteRenderer> ();
		// HUD and HUDCanvas start inactive, so HUDText is not found or printed until they are
		// switched on.
		game.HUD.SetActive (false);
		game.HUDCanvas = Make ("HUDCanvas", "Untagged", null);
		game.HUDCanvas.SetActive (false);
		game.HUDText = Make ("HUDText", "Untagged", game.HUDCanvas);
		game.HUDText.AddComponent<Text> ();
		game.gameoverText = Make ("gameoverText", "Untagged", game.HUDCanvas);

		// The left border is a trigger, so it only sends enter messages; the right one is solid
		// and pushes the pigeon back.
		Border ("left border", -9, true).AddComponent<SlidingBorderLeftController> ();
		Border ("right border", 9, false).AddComponent<SlidingBorderRightController> ();
		GameObject street = Make ("street", "Untagged", null);
		street.transform.position = new Vector3 (0, -4.4f, 0);
		// A box 1 high centred at y = -4.4 has its top at -3.9, so a body 1 high resting on it
		// sits with its centre at -3.4.
		street.AddComponent<Collider2D> ().size = new Vector2 (100000, 1);
	}

	static GameObject Make (string name, string tag, GameObject parent) {
		GameObject g = new GameObject (name);
		g.tag = tag;
		g.transform.parent = parent == null ? null : parent.transform;
		return g;
	}

	/// <summary>
	/// The collider keeps its default 1 by 1 box.
	/// </summary>
	static GameObject Body (GameObject g, bool kinematic) {
		g.AddComponent<SpriteRenderer> ();
		g.AddComponent<Rigidbody2D> ().isKinematic = kinematic;
		g.AddComponent<Collider2D> ();
		return g;
	}

	static GameObject Obstacle (string name) {
		GameObject g = Body (Engine.Prefab (name), true);
		g.AddComponent<PersonController> ();
		g.AddComponent<ObstacleController> ();
		return g;
	}

	// As tall as the view, held 9 units either side of the camera by its script.
	static GameObject Border (string name, float x, bool trigger) {
		GameObject g = Make (name, "Untagged", null);
		g.transform.position = new Vector3 (x, 0, 0);
		g.AddComponent<Rigidbody2D> ().isKinematic = true;
		Collider2D box = g.AddComponent<Collider2D> ();
		// A box 1 wide and 10 high; with the camera at x = 8.5, the left border spans -1 to 0 and
		// the right one 17 to 18.
		box.size = new Vector2 (1, 10);
		box.isTrigger = trigger;
		return g;
	}
}
