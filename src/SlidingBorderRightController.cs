/*
 * A solid edge kept 9 units right of the camera. It ignores collisions with anything but the
 * player from then on, so it blocks only the player from leaving the right side.
 */
using UnityEngine;

public class SlidingBorderRightController : MonoBehaviour {

	private CameraController cam;
	private Transform camTransform;

	void Start () {
		cam = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraController> ();
		camTransform = GameObject.FindGameObjectWithTag ("MainCamera").transform;
	}

	void Update () {
		transform.position = new Vector3 (camTransform.position.x + 9, 0, 0);
	}

	void OnCollisionEnter2D (Collision2D collision) {
		if (collision.gameObject.tag != "Player") {
			Physics2D.IgnoreCollision(collision.gameObject.GetComponent<Collider2D>(), GetComponent<Collider2D>());
		}
	}
}
