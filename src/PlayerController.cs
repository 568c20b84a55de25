/*
 * Reads the keyboard each frame to fly the player. W or Up gives one upward impulse per press and
 * shows the flap sprite briefly. S/Down, A/Left and D/Right push with small impulses while held,
 * until the speed in that direction reaches MAX_SPEED. Space drops a package at the player's
 * position. Obstacles call TakeDamage, which lowers health and ends the round through
 * GameController on the last hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour {

	//Global variables
	private static float MAX_SPEED = 15;
	private float acceleration = .3f;
	private float downAcceleration = .3f;
	private float upThrust = 4;
	private bool facingRight;
	private float upCounter;

	private float health = 3;
	private float flickerCounter;
	private bool fullOpacity = true;

	private KeyCode up = KeyCode.W;
	private KeyCode down = KeyCode.S;
	private KeyCode left = KeyCode.A;
	private KeyCode right = KeyCode.D;
	private KeyCode up2 = KeyCode.UpArrow;
	private KeyCode down2 = KeyCode.DownArrow;
	private KeyCode left2 = KeyCode.LeftArrow;
	private KeyCode right2 = KeyCode.RightArrow;
	private KeyCode packageSpawn = KeyCode.Space;

	public Sprite pigeon;
	public Sprite pigeon_flap;
	public GameObject package;
	public GameController gameController;

	void Start () {
		gameController = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
	}

	void Update () {

		//Move up on key down
		if (Input.GetKeyDown (up) || Input.GetKeyDown (up2)) {
			GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, upThrust), ForceMode2D.Impulse);
		}

		//flapping animation on and off
		if (Input.GetKey (up) || Input.GetKey (up2)) {
			// While up is held, the flap sprite shows for the first 10 frames and then the normal
			// sprite. Releasing the key resets the counter, so the next press flaps again.
			if (upCounter < 10) {
				GetComponent<SpriteRenderer> ().sprite = pigeon_flap;
				upCounter++;
			} else {
				GetComponent<SpriteRenderer> ().sprite = pigeon;
			}
		}
		if (Input.GetKeyUp (up) || Input.GetKeyUp (up2)) {
			GetComponent<SpriteRenderer> ().sprite = pigeon;
			upCounter = 0;
		}
			
		//Move left and right
		if (Input.GetKey (down) || Input.GetKey (down2)) {
			// The speed cap only stops further impulses. It doesn't slow a faster body, and one
			// push can leave the velocity slightly past 15.
			if (GetComponent<Rigidbody2D>().velocity.y > (-1 * MAX_SPEED)){
				GetComponent <Rigidbody2D> ().AddForce (new Vector2 (0, downAcceleration * -1), ForceMode2D.Impulse);
			}
		}
		// The sprite flips only on the frame the key is pressed and only when facing the other
		// way, so holding a key doesn't flip it again.
		if (Input.GetKeyDown(left) || Input.GetKeyDown(left2)) {
			if (facingRight) {
				Flip ();
			}
		}
		if (Input.GetKey(left) || Input.GetKey(left2)) {
			if (GetComponent<Rigidbody2D> ().velocity.x > (-1 * MAX_SPEED)) {
				GetComponent<Rigidbody2D> ().AddForce (new Vector2 (-1 * acceleration, 0), ForceMode2D.Impulse);
			}
		} 

		if (Input.GetKeyDown(right) || Input.GetKeyDown(right2)) {
			if (!facingRight) {
				Flip ();
			}
		}
		if (Input.GetKey(right) || Input.GetKey(right2)) {
			if (GetComponent<Rigidbody2D> ().velocity.x < MAX_SPEED) {
				GetComponent<Rigidbody2D> ().AddForce (new Vector2 (acceleration, 0), ForceMode2D.Impulse);
			}
		} 
			
		//Spawn package
		if (Input.GetKeyDown(packageSpawn)) {
			Instantiate (package, new Vector3 (transform.position.x, transform.position.y, 0), Quaternion.identity);
		}
	}

	public void TakeDamage() {
		// With health at 3, the first two hits bring it to 2 and then 1, and the third ends the
		// round. After game over, health stays the same but the red flash still plays.
		if (health <= 1 && !gameController.isGameOver()) {
			gameController.setGameOver ();
		}
		else if (!gameController.isGameOver()) {
			health -= 1;
		}
		StartCoroutine("FlashRed");
	}

	private IEnumerator FlashRed() {
		GetComponent<SpriteRenderer> ().color = Color.red;

		yield return new WaitForSeconds (.1f);

		GetComponent<SpriteRenderer> ().color = Color.white;
	}


	/// <summary>
	/// Mirrors the sprite by negating its x scale. facingRight starts false, so the first right
	/// press flips it.
	/// </summary>
	private void Flip() {
		facingRight = !facingRight;
		Vector3 theScale = transform.localScale;
		theScale.x *= -1;
		transform.localScale = theScale;
	}
}
