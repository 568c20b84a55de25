using UnityEngine;

public class ObstacleController : MonoBehaviour {

	private bool canTakeDamage = true;

	void Start () {
		// Copied once at spawn, so changing GameController.canTakeDamage later has no effect on
		// existing obstacles.
		canTakeDamage = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ().canTakeDamage;
	}

	void Update () {

	}

	void OnCollisionEnter2D (Collision2D collision) {
		//Check if this trigger should damage the player and if the collision is with the player
		if (canTakeDamage && collision.gameObject.tag == "Player") {
			collision.gameObject.GetComponent<PlayerController> ().TakeDamage ();
		}
	}
}
