// Plays the scene that example/ builds through the stand-in's frame loop, with keys, the game's
// own scripts doing the work: one test a job, then the rules the jobs rest on.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {
	/// <summary>
	/// Tested below as the colours that getColor gives for parcel types 1 and 2.
	/// </summary>
	static readonly Color pink = new Color (1f, .455f, .851f, 1f), yellow = new Color (.969f, 1f, .455f, 1f);
	static readonly Color red = new Color (1, 0, 0, 1), white = new Color (1, 1, 1, 1);
	GameController game;
	GameObject pigeon;
	Rigidbody2D body;

	/// <summary>
	/// Seed 7 fixes the Random draws, so every test gets the same street; the one frame runs Start
	/// on every script before the test begins.
	/// </summary>
	void Play () {
		Random.InitState (7);
		Engine.Load (Program.BuildScene);
		game = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
		pigeon = GameObject.FindGameObjectWithTag ("Player");
		body = pigeon.GetComponent<Rigidbody2D> ();
		Engine.Frame ();
	}

	static void Frames (int count, params KeyCode[] keys) {
		for (int i = 0; i < count; i++) {
			Engine.Frame (keys);
		}
	}

	static string Shown (string name) {
		return Object.FindObjectsOfType<Text> ().Single (t => t.gameObject.name == name).text;
	}

	static float CameraX () {
		return GameObject.FindGameObjectWithTag ("MainCamera").transform.position.x;
	}

	static DeliveryController DoorAtStart () {
		// The door at x = 0; Single throws unless exactly one door sits there.
		return Object.FindObjectsOfType<DeliveryController> ().Single (d => d.transform.position.x == 0);
	}

	static PackageController[] Parcels () {
		return Object.FindObjectsOfType<PackageController> ();
	}

	static void MoveTo (GameObject g, float x, float y) {
		g.transform.position = new Vector3 (x, y, 0);
	}

	// Picks the parcel colour with E until it is the given type.
	void Choose (int type) {
		// E is pressed and then released, because GetKeyDown fires only on a frame after one where
		// the key was up.
		while (game.getActivePackageType () != type) {
			Engine.Frame (KeyCode.E);
			Engine.Frame ();
		}
	}

	// Puts an obstacle on the pigeon for one frame, then takes it well away.
	void Hit (GameObject obstacle) {
		// Placing the obstacle on the pigeon makes the boxes overlap, so the enter message is
		// sent; moving it to -50 drops the pair from the touching set, so the next Hit sends it
		// again.
		MoveTo (obstacle, pigeon.transform.position.x, pigeon.transform.position.y);
		Engine.Frame ();
		MoveTo (obstacle, -50, 0);
		Engine.Frame ();
	}

	// Takes the pigeon to x = 8.5, where the left border reaches the unserved door at x = 0.
	void FreezeCamera () {
		MoveTo (pigeon, 7, 0);
		Engine.Frame ();
		// At x = 7 the camera still follows the pigeon.
		Assert.Equal (pigeon.transform.position.x, CameraX ());
		// The camera then stops at 8.5, where the left border, spanning -1 to 0, touches the door,
		// whose box spans -0.5 to 0.5.
		MoveTo (pigeon, 8.5f, 0);
		Frames (2);
	}

	[Fact]
	public void Fly () {
		Play ();
		SpriteRenderer sprite = pigeon.GetComponent<SpriteRenderer> ();
		PlayerController player = pigeon.GetComponent<PlayerController> ();
		float vy = body.velocity.y;
		Engine.Frame (KeyCode.W);
		// One W frame adds gravity of -9.81 × 0.02 = -0.1962 and then +4 to the vertical speed,
		// checked to 3 decimals.
		Assert.Equal (vy - 9.81f * 0.02f + 4, body.velocity.y, 3);
		Assert.Same (player.pigeon_flap, sprite.sprite);
		// The flap sprite lasts through the first ten W frames, and the plain one is back on the
		// eleventh.
		Frames (9, KeyCode.W);
		Assert.Same (player.pigeon_flap, sprite.sprite);
		Engine.Frame (KeyCode.W);
		Assert.Same (player.pigeon, sprite.sprite);

		vy = body.velocity.y;
		Engine.Frame (KeyCode.DownArrow);
		// DownArrow adds -0.3 on top of gravity.
		Assert.Equal (vy - 9.81f * 0.02f - 0.3f, body.velocity.y, 3);
		Engine.Frame (KeyCode.D);
		// Moving right mirrors the sprite (scale -1), and moving left turns it back.
		Assert.Equal (-1, pigeon.transform.localScale.x);
		Engine.Frame (KeyCode.LeftArrow);
		Assert.Equal (1, pigeon.transform.localScale.x);
		Frames (60, KeyCode.A);
		// After 60 frames of A the horizontal speed has settled between -15.3 and -15.
		Assert.InRange (body.velocity.x, -15.3f, -15f);
	}

	[Fact]
	public void DropParcel () {
		Play ();
		Frames (20, KeyCode.A);
		Engine.Frame (KeyCode.Space);
		Engine.Frame ();
		PackageController parcel = Parcels ().Single ();
		Rigidbody2D fall = parcel.GetComponent<Rigidbody2D> ();
		// The first parcel has the colour of type 1, the starting type.
		Assert.Equal (pink, parcel.GetComponent<SpriteRenderer> ().color);
		Assert.Equal (body.velocity.x, fall.velocity.x);
		// The parcel leaves with the pigeon's horizontal speed and -5 down, plus one frame of
		// gravity.
		Assert.Equal (-5 - 9.81f * 0.02f, fall.velocity.y, 3);
		Assert.Equal (pigeon.transform.position.x, parcel.transform.position.x, 3);
		Frames (60);
		// No parcel is left after 60 more frames (1.2 s).
		Assert.Empty (Parcels ());
	}

	[Fact]
	public void SwitchColour () {
		Play ();
		Engine.Frame (KeyCode.Space);
		// Switching with E recolours the swatch but not the parcel already dropped.
		Engine.Frame (KeyCode.E);
		Image swatch = Object.FindObjectsOfType<Image> ().Single ();
		Assert.Equal (yellow, swatch.color);
		Assert.Equal (pink, Parcels ().Single ().GetComponent<SpriteRenderer> ().color);
		Engine.Frame ();
		Engine.Frame (KeyCode.C);
		Assert.Equal (pink, swatch.color);
	}

	[Fact]
	public void Deliver () {
		Play ();
		DeliveryController door = DoorAtStart ();
		Choose (door.deliveryType);
		Engine.Frame (KeyCode.Space);
		Frames (30);
		Assert.Empty (Parcels ());
		// A served door turns this brown and the score goes to 1.
		Assert.Equal (new Color (0.427f, 0.2f, 0.075f, 1f), door.GetComponent<SpriteRenderer> ().color);
		Assert.Equal ("1", Shown ("scoreText"));
	}

	[Fact]
	public void Countdown () {
		Play ();
		Assert.Equal ("0:45", Shown ("timerText"));
		// Together with Play's frame this is 2045 frames (40.9 s).
		Frames (2044);
		Assert.Equal ("0:05", Shown ("timerText"));
		Frames (254);
		// After 2299 frames (45.98 s) the game is still running; the next frame ends it.
		Assert.False (game.isGameOver ());
		Engine.Frame ();
		Assert.Equal ("YOU DELIVERED 0 PACKAGES!\nPRESS 'P' TO PLAY AGAIN", Shown ("HUDText"));
		Assert.False (game.mainCanvas.activeInHierarchy);
		Vector3 at = pigeon.transform.position;
		Frames (10, KeyCode.D);
		// Once the game is over, holding D no longer moves the pigeon.
		Assert.Equal (at, pigeon.transform.position);
	}

	[Fact]
	public void ObstaclesCostLives () {
		Play ();
		SpriteRenderer sprite = pigeon.GetComponent<SpriteRenderer> ();
		GameObject obstacle = Object.FindObjectsOfType<ObstacleController> ().First ().gameObject;
		for (int hit = 1; hit <= 3; hit++) {
			Hit (obstacle);
			Assert.Equal (red, sprite.color);
			Assert.Equal (hit == 3, game.isGameOver ());
			// Ten clear frames between hits; each hit still leaves the pigeon red, and only the
			// third ends the game.
			Frames (10);
		}
		Assert.Equal (red, sprite.color);
		Assert.Equal ("YOU DELIVERED 0 PACKAGES!\nPRESS 'P' TO PLAY AGAIN", Shown ("HUDText"));
	}

	[Fact]
	public void EndlessStreet () {
		Play ();
		float[] doors = Object.FindObjectsOfType<DeliveryController> ().Select (d => d.transform.position.x).OrderBy (x => x).ToArray ();
		float[] buildings = Object.FindObjectsOfType<SpriteRenderer> ().Where (s => s.gameObject.name == "building").Select (s => s.transform.position.x).ToArray ();
		Assert.Equal (0, doors[0]);
		// Doors run from 0 up to below 93, 8 to 14 apart, each with a building at the same x.
		Assert.True (doors.Last () < 93);
		Assert.All (doors.Zip (doors.Skip (1), (a, b) => b - a), gap => Assert.InRange (gap, 8, 14));
		Assert.Equal (doors, buildings.OrderBy (x => x));
		MoveTo (pigeon, 49, 0);
		// With the pigeon at 49 nothing is placed at 100 or beyond; at 51 a door appears at
		// exactly 100.
		Engine.Frame ();
		Assert.DoesNotContain (Object.FindObjectsOfType<DeliveryController> (), d => d.transform.position.x >= 100);
		MoveTo (pigeon, 51, 0);
		Engine.Frame ();
		Assert.Contains (Object.FindObjectsOfType<DeliveryController> (), d => d.transform.position.x == 100);
	}

	[Fact]
	public void Walkers () {
		Play ();
		PersonController[] all = Object.FindObjectsOfType<PersonController> ();
		// Walkers are the ones placed at y = -3.4 and perched birds the ones at y = 2.
		PersonController[] people = all.Where (p => p.transform.position.y == -3.4f).ToArray ();
		PersonController[] perched = all.Where (p => p.transform.position.y == 2f).ToArray ();
		Assert.NotEmpty (people);
		Assert.NotEmpty (perched);
		float[] spawn = people.Select (p => p.transform.position.x).ToArray ();
		Vector3[] perch = perched.Select (p => p.transform.position).ToArray ();
		float[][] track = new float[people.Length][];
		for (int i = 0; i < people.Length; i++) {
			track[i] = new float[1000];
		}
		for (int f = 0; f < 1000; f++) {
			Engine.Frame ();
			for (int i = 0; i < people.Length; i++) {
				track[i][f] = people[i].transform.position.x - spawn[i];
			}
		}
		foreach (float[] t in track) {
			// A peak is a frame where the offset from the spawn point rises and then holds or
			// falls.
			float[] peaks = Enumerable.Range (1, 998).Where (f => t[f] > t[f - 1] && t[f] >= t[f + 1]).Select (f => t[f]).ToArray ();
			Assert.True (peaks.Length >= 2);
			// The first turn comes about 4 units right of the spawn point; later turns lie between
			// 0.9 and 4.1, are not all the same, and a walker never goes more than 0.06 left of
			// its spawn point.
			Assert.InRange (peaks[0], 3.9f, 4.1f);
			Assert.All (peaks, p => Assert.InRange (p, 0.9f, 4.1f));
			Assert.True (peaks.Distinct ().Count () > 1);
			Assert.InRange (t.Min (), -0.06f, 0);
		}
		// Perched birds never move.
		Assert.Equal (perch, perched.Select (p => p.transform.position));
	}

	[Fact]
	public void CameraAndMisses () {
		Play ();
		Frames (20, KeyCode.A);
		Assert.True (pigeon.transform.position.x < 0);
		// The camera does not follow the pigeon left of 0.
		Assert.Equal (0, CameraX ());
		Frames (20, KeyCode.D);

		SpriteRenderer door = DoorAtStart ().GetComponent<SpriteRenderer> ();
		Color colour = door.color;
		FreezeCamera ();
		float frozen = CameraX ();
		// A door left behind unserved is marked red.
		Assert.Equal (red, door.color);
		MoveTo (pigeon, 12, 0);
		Frames (24);
		// It stays red for 24 frames, and on the 25th it gets its old colour back.
		Assert.Equal (frozen, CameraX ());
		Assert.Equal (red, door.color);
		Engine.Frame ();
		Assert.Equal (colour, door.color);
		// With the pigeon just left of the frozen camera, the camera follows again.
		MoveTo (pigeon, frozen - 0.5f, 0);
		Frames (2);
		Assert.Equal (pigeon.transform.position.x, CameraX ());
	}

	[Fact]
	public void RightBorder () {
		Play ();
		FreezeCamera ();
		MoveTo (pigeon, 15.5f, 4.5f);
		Frames (20, KeyCode.D);
		// The camera stops at 8.5, which puts the right border at 17.5; the two 1-wide boxes meet
		// when the pigeon's centre is at 17.5 - 0.5 - 0.5 = 16.5.
		Assert.Equal (16.5f, pigeon.transform.position.x, 3);
		Engine.Frame (KeyCode.D, KeyCode.Space);
		Frames (20, KeyCode.D);
		Assert.Equal (16.5f, pigeon.transform.position.x, 3);
		// A parcel dropped there still ends up past the border.
		Assert.True (Parcels ().Single ().transform.position.x > 16.6f);
	}

	[Fact]
	public void Music () {
		Play ();
		AudioSource audio = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<AudioSource> ();
		AudioClip first = audio.clip;
		Assert.True (audio.isPlaying);
		Assert.False (audio.loop);
		// 200 frames is 4 s, the length of the first clip; the second clip then plays and loops.
		Frames (200);
		Assert.NotSame (first, audio.clip);
		Assert.Same (GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraController> ().secondHalf, audio.clip);
		Assert.True (audio.loop);
	}

	[Fact]
	public void Restart () {
		Play ();
		Choose (DoorAtStart ().deliveryType);
		Engine.Frame (KeyCode.Space);
		Frames (30);
		// The delivery is scored, then the timer runs out.
		Frames (2300);
		Assert.Equal ("YOU DELIVERED 1 PACKAGES!\nPRESS 'P' TO PLAY AGAIN", Shown ("HUDText"));
		DeliveryController door = DoorAtStart ();
		Engine.Frame (KeyCode.P);
		// P flags a rebuild at the end of that frame; the next frame runs Start on the new
		// scripts.
		Engine.Frame ();
		Assert.NotSame (pigeon, GameObject.FindGameObjectWithTag ("Player"));
		Assert.DoesNotContain (door, Object.FindObjectsOfType<DeliveryController> ());
		Assert.Equal ("0:45", Shown ("timerText"));
		Assert.Equal ("0", Shown ("scoreText"));
		// After the rebuild the HUD is inactive again, so HUDText is not found.
		Assert.DoesNotContain (Object.FindObjectsOfType<Text> (), t => t.gameObject.name == "HUDText");
	}

	[Fact]
	public void ColoursAndCycling () {
		Play ();
		Assert.Equal (pink, game.getColor (1));
		Assert.Equal (yellow, game.getColor (2));
		Assert.Equal (new Color (0, 0, 0, 1), game.getColor (3));
		// 1 moves the type forward from 1 to 2, and 0 moves it back.
		game.cycleColor (1);
		Assert.Equal (2, game.getActivePackageType ());
		game.cycleColor (0);
		Assert.Equal (1, game.getActivePackageType ());
	}

	[Fact]
	public void GameEndsOnceAndCountsNoDamageAfter () {
		Play ();
		PlayerController player = pigeon.GetComponent<PlayerController> ();
		FieldInfo health = typeof (PlayerController).GetField ("health", BindingFlags.NonPublic | BindingFlags.Instance);
		GameObject obstacle = Object.FindObjectsOfType<ObstacleController> ().First ().gameObject;
		Hit (obstacle);
		Hit (obstacle);
		Frames (2300);
		Assert.True (game.isGameOver ());
		player.TakeDamage ();
		// Damage taken after the game ends leaves health where the two hits put it.
		Assert.Equal (1f, health.GetValue (player));
		game.incrementDelivered ();
		// A delivery counted after the end and a second call to setGameOver leave the HUD text
		// unchanged.
		game.setGameOver ();
		Assert.Equal ("YOU DELIVERED 0 PACKAGES!\nPRESS 'P' TO PLAY AGAIN", Shown ("HUDText"));
	}

	[Fact]
	public void DoorTakesOneParcelOfItsColourOnly () {
		Play ();
		DeliveryController door = DoorAtStart ();
		// With types 1 and 2, 3 minus the door's type picks the other colour.
		Choose (3 - door.deliveryType);
		Engine.Frame (KeyCode.Space);
		Frames (25);
		// A parcel of the wrong colour lands on the street at y = -3.4 and scores nothing.
		Assert.Equal (-3.4f, Parcels ().Single ().transform.position.y, 2);
		Assert.Equal ("0", Shown ("scoreText"));
		Engine.Frame (KeyCode.W);
		Choose (door.deliveryType);
		Engine.Frame (KeyCode.Space);
		Frames (25);
		Assert.Equal ("1", Shown ("scoreText"));
		Engine.Frame (KeyCode.W);
		Engine.Frame (KeyCode.Space);
		Frames (25);
		// A second parcel of the right colour scores nothing, and it comes to rest low on the
		// street.
		Assert.Equal ("1", Shown ("scoreText"));
		Assert.Contains (Parcels (), p => p.transform.position.y < -2.9f);
	}

	[Fact]
	public void ObstaclesCopyCanTakeDamageOnce () {
		Random.InitState (7);
		Engine.Load (Program.BuildScene);
		game = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
		pigeon = GameObject.FindGameObjectWithTag ("Player");
		// Damage is switched off for the first frame, when Start runs, and on again before the
		// hit.
		game.canTakeDamage = false;
		Engine.Frame ();
		game.canTakeDamage = true;
		Hit (Object.FindObjectsOfType<ObstacleController> ().First ().gameObject);
		// The pigeon stays white after the hit.
		Assert.Equal (white, pigeon.GetComponent<SpriteRenderer> ().color);
	}
}
