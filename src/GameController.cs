/*
 * Runs a round. It counts a 46-second timer down to game over, shows the time and the delivered
 * count, switches the active package type between 1 and 2, and builds the street in 100-unit
 * chunks ahead of the player. Other scripts read the active type and its color, report deliveries
 * through incrementDelivered, and end the round through setGameOver, which shows the end screen
 * and stops time. Pressing P reloads the scene at any moment.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

	public GameObject building;
	public GameObject porch;
	public GameObject door;
	public GameObject person;
	public GameObject bird;
	public GameObject mainCanvas;
	public GameObject gameoverText;
	public GameObject timerText;
	public GameObject scoreText;
	public GameObject HUD;
	public GameObject HUDCanvas;
	public GameObject HUDText;

	/// <summary>
	/// The type the next dropped package takes; only 1 and 2 have colors in getColor.
	/// </summary>
	private int activePackageType = 1;
	private float timer = 46f;
	private KeyCode switchColor = KeyCode.E;
	private KeyCode switchColor2 = KeyCode.C;
	private bool gameOver;
	/// <summary>
	/// Each obstacle reads this once in its Start, so a later change affects only obstacles created
	/// after it.
	/// </summary>
	public bool canTakeDamage = true;
	private int packagesDelivered;

	private int minBuildingSpace = 8;
	private int maxBuildingSpace = 15;

	//Vars used in infinite level generation
	private int currentLevelChunk;
	/// <summary>
	/// Width of one chunk in world units; each spawnLevel call fills one chunk.
	/// </summary>
	private int levelChunkSize = 100;
	private GameObject player;

	void Start () {
		spawnLevel();

		player = GameObject.FindGameObjectWithTag ("Player");
	}

	/// <summary>
	/// Awake runs before Start, so the counters are reset before spawnLevel first reads
	/// currentLevelChunk.
	/// </summary>
	void Awake() {
		currentLevelChunk = 0;
		activePackageType = 1;
		packagesDelivered = 0;
	}

	void Update () {
		if (!gameOver) {
			timer -= Time.deltaTime;

			if (timer < 0) {
				timer = 0;
			}

			// Example: a timer of 65.4 gives seconds 5 and minutes 1, and the zero padding shows
			// 1:05.
			int seconds = (int) (timer % 60);
			int minutes = (int) (timer / 60);

			string extra = seconds < 10 ? "0" : "";
			timerText.GetComponent<Text> ().text = (minutes + ":" + extra + seconds);

			if (timer <= 0) {
				setGameOver ();
			}

			if (Input.GetKeyDown (switchColor) || Input.GetKeyDown (switchColor2)) {
				cycleColor (activePackageType);
			}

			// currentLevelChunk is the right edge of the street built so far. A new chunk is added
			// once the player passes that chunk's midpoint; with an edge of 100, that happens
			// beyond x = 50.
			if (player.transform.position.x > currentLevelChunk - (levelChunkSize/2)) {
				spawnLevel ();
			}

			scoreText.GetComponent<Text> ().text = ("" + packagesDelivered);
		}

		// This check sits outside the gameOver branch, so restarting works after game over.
		// freezeScene(false) sets Time.timeScale back to 1, which a scene reload alone does not
		// do.
		if (Input.GetKeyDown (KeyCode.P)) {
			Application.LoadLevel (Application.loadedLevel);
			freezeScene (false);
		}
	}

	/// <summary>
	/// Builds the end screen: hides the main canvas, freezes the player and time, and shows the HUD
	/// with the final count.
	/// </summary>
	public void GameOver() {
		mainCanvas.SetActive (false);
		freezeScene (true);
		HUD.GetComponent<SpriteRenderer> ().color = new Color (1f,1f,1f,0.8f);
		HUD.SetActive (true);
		HUDCanvas.SetActive (true);
		HUDText.GetComponent<Text> ().text = "YOU DELIVERED " + packagesDelivered + " PACKAGES!" + "\n" + "PRESS 'P' TO PLAY AGAIN";
	}

	/// <summary>
	/// Pauses or resumes play by switching the player's physics, its controller and Time.timeScale.
	/// Resuming also resets the chunk, active type and delivered counters.
	/// </summary>
	private void freezeScene(bool freeze) {
		GameObject player = GameObject.FindGameObjectWithTag ("Player");

		if (freeze) {
			player.GetComponent<Rigidbody2D> ().isKinematic = true;
			player.GetComponent<PlayerController> ().enabled = false;
			Time.timeScale = 0;
		} else {
			player.GetComponent<Rigidbody2D> ().isKinematic = false;
			player.GetComponent<PlayerController> ().enabled = true;
			Time.timeScale = 1;
			currentLevelChunk = 0;
			activePackageType = 1;
			packagesDelivered = 0;
		}

	}

	//Spawns new levels for infinite level generation
	private void spawnLevel() {
		// The chunk's left edge is saved before currentLevelChunk moves on 100, so the loop fills
		// from the old edge while the next trigger point moves ahead.
		int xPos = currentLevelChunk;

		setCurrentLevelChunk (currentLevelChunk + levelChunkSize);

		// Buildings are 8 to 14 units apart, because integer Random.Range excludes 15. They stop 7
		// units (15/2 in integer division) before the chunk end, so a chunk starting at 0 places
		// its last building below 93.
		for (int i = xPos; i < xPos + levelChunkSize - (maxBuildingSpace/2); i += Random.Range (minBuildingSpace, maxBuildingSpace)) {
			Instantiate (building, new Vector3 (i, -1.5f, 0), Quaternion.identity);

			//Add 50% of porches
			float chance = Random.Range (0f, 1f);
			if (chance < 0.5) {
				Instantiate (porch, new Vector3 (i, 0.3f, 0), Quaternion.identity);
			}

			Instantiate (door, new Vector3 (i, -3.4f, 0), Quaternion.identity);

			//Add people and birds
			float personChance = Random.Range (0f, 1f);
			float offset = Random.Range (2f, 6f);
			// About 60% of buildings get a person 2 to 6 units to their right, at door height.
			if (personChance < 0.6) {
				Instantiate (person, new Vector3 (i + offset, -3.4f, 0), Quaternion.identity);
			}

			//Determine if there is a birdhouse or a stationary bird
			float birdChance = Random.Range (0f, 1f);
			float birdOffset;
			GameObject stationaryBird;
			// One roll picks among three cases: below 0.3, a stationary bird near the building's
			// top; from 0.3 to 0.7, a moving bird 2 to 6 units right at a height of 1.1 to 2.5;
			// otherwise no bird.
			if (birdChance < 0.3) {			
				birdOffset = Random.Range (-1f, 1f);

				stationaryBird = (GameObject) Instantiate (bird, new Vector3 (i + birdOffset, 2f, 0), Quaternion.identity);
				// The bird prefab carries a PersonController, so it paces back and forth like a
				// person unless set stationary.
				stationaryBird.GetComponent<PersonController>().setStationary(true);
			} else if (birdChance < 0.7) {
				birdOffset = Random.Range (2f, 6f);
				float birdHeight = Random.Range (1.1f, 2.5f);

				Instantiate (bird, new Vector3 (i + birdOffset, birdHeight, 0), Quaternion.identity);
			}
		}
	}

	/// <summary>
	/// Switches between 1 and 2 based on the type passed in; any other value resets to 1.
	/// </summary>
	public void cycleColor(int current) {
		switch (current) {
		case 1:
			activePackageType = 2;
			break;
		case 2:
			activePackageType = 1;
			break;
		default:
			activePackageType = 1;
			break;
		}
	}

	public void incrementDelivered() {
		packagesDelivered++;
	}

	/// <summary>
	/// The timer and the player's health can both end the round; the gameOver flag makes sure
	/// GameOver runs once.
	/// </summary>
	public void setGameOver() {
		if (!gameOver) {
			GameOver ();
			gameOver = true;
		}
	}

	//-----GETTERS AND SETTERS-----

	public int getActivePackageType() {
		return activePackageType;
	}

	public Color getActiveColor() {
		return getColor (activePackageType);
	}

	public bool isGameOver() {
		return gameOver;
	}

	public void setCurrentLevelChunk(int levelChunk) {
		currentLevelChunk = levelChunk;
	}

	public Color getColor(int type) {
		switch (type) {
		case 1:
			// Pink
			return new Color(1f, .455f, .851f, 1f);
		case 2:
			//Yellow
			return new Color(.969f, 1f, .455f, 1f);
		default:
			return Color.black;
		}
	}

	private void spawnBuildings() {
		Instantiate (building, new Vector3 (0, -1.5f, 0), Quaternion.identity);
		Instantiate (building, new Vector3 (8, -1.5f, 0), Quaternion.identity);
		Instantiate (building, new Vector3 (22, -1.5f, 0), Quaternion.identity);
		Instantiate (building, new Vector3 (30, -1.5f, 0), Quaternion.identity);
		Instantiate (building, new Vector3 (41, -1.5f, 0), Quaternion.identity);
		Instantiate (building, new Vector3 (55, -1.5f, 0), Quaternion.identity);
		Instantiate (building, new Vector3 (62, -1.5f, 0), Quaternion.identity);

		Instantiate (porch, new Vector3 (0, 0.3f, 0), Quaternion.identity);
		Instantiate (porch, new Vector3 (8, 0.3f, 0), Quaternion.identity);
		Instantiate (porch, new Vector3 (22, 0.3f, 0), Quaternion.identity);
		Instantiate (porch, new Vector3 (30, 0.3f, 0), Quaternion.identity);
		Instantiate (porch, new Vector3 (41, 0.3f, 0), Quaternion.identity);
		Instantiate (porch, new Vector3 (55, 0.3f, 0), Quaternion.identity);
		Instantiate (porch, new Vector3 (62, 0.3f, 0), Quaternion.identity);

		Instantiate (door, new Vector3(0, -3.4f, 0), Quaternion.identity);
		Instantiate (door, new Vector3(8, -3.4f, 0), Quaternion.identity);
		Instantiate (door, new Vector3(22, -3.4f, 0), Quaternion.identity);
		Instantiate (door, new Vector3(30, -3.4f, 0), Quaternion.identity);
		Instantiate (door, new Vector3(41, -3.4f, 0), Quaternion.identity);
		Instantiate (door, new Vector3(55, -3.4f, 0), Quaternion.identity);
		Instantiate (door, new Vector3(62, -3.4f, 0), Quaternion.identity);

		Instantiate (person, new Vector3(10, -3.4f, 0), Quaternion.identity);
		Instantiate (person, new Vector3(16, -3.4f, 0), Quaternion.identity);
		Instantiate (person, new Vector3(25, -3.4f, 0), Quaternion.identity);
		Instantiate (person, new Vector3(33, -3.4f, 0), Quaternion.identity);
		Instantiate (person, new Vector3(47, -3.4f, 0), Quaternion.identity);
		Instantiate (person, new Vector3(60, -3.4f, 0), Quaternion.identity);

		Instantiate (bird, new Vector3 (5, 2.5f, 0), Quaternion.identity);
		Instantiate (bird, new Vector3 (16, 1.1f, 0), Quaternion.identity);
		Instantiate (bird, new Vector3 (29, 1.4f, 0), Quaternion.identity);
		Instantiate (bird, new Vector3 (43, 2.5f, 0), Quaternion.identity);
		Instantiate (bird, new Vector3 (57, 2.2f, 0), Quaternion.identity);
	}

}
