/*
 * A dropped package takes GameController's active type and color when it spawns. It starts falling
 * with the player's horizontal speed and ignores the player for half a second. After that,
 * touching the player destroys it. DeliveryController reads its type on contact to decide whether
 * it counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PackageController : MonoBehaviour {

	private int packageType;
	private GameObject player;
	private Color currentColor;
	private bool ignorePlayer = true;

	void Start () {
		GameController gameController = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
		packageType = gameController.getActivePackageType ();
		currentColor = gameController.getColor (packageType);
		GetComponent<SpriteRenderer>().color = currentColor;

		// Find player and set package velocity to player velocity in order to not get package pushed around
		player = GameObject.FindGameObjectWithTag("Player");
		GetComponent<Rigidbody2D> ().velocity = new Vector2(player.GetComponent<Rigidbody2D>().velocity.x, -5);
		Physics2D.IgnoreCollision(player.GetComponent<Collider2D>(), GetComponent<Collider2D>());

		// Wait turns collision with the player back on after 0.5 s. Only from then does touching
		// the player destroy the package.
		StartCoroutine ("Wait");
	}

	void Update () {

	}

	void OnCollisionEnter2D (Collision2D collision) {
		if (collision.gameObject.tag == "Player" && !ignorePlayer) {
			Destroy (gameObject);
		}
	}
	//-----GETTERS AND SETTER-----
	public int getPackageType() {
		return packageType;
	}

	private IEnumerator Wait() {
		yield return new WaitForSeconds (0.5f);
		Physics2D.IgnoreCollision (player.GetComponent <Collider2D>(), GetComponent <Collider2D>(), false);
		ignorePlayer = false;
	}

	public Color getCurrentColor() {
		return currentColor;
	}
}
