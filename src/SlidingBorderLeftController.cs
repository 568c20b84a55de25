/*
 * A trigger that stays 9 units left of the camera. When a package or a hungry delivery target
 * reaches it, the camera freezes so it stops scrolling, and the object flashes red for half a
 * second; a package is also stopped in place. Anything else that enters makes the trigger ignore
 * that collider from then on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlidingBorderLeftController : MonoBehaviour {

	private CameraController cam;
	private Transform camTransform;

	private GameController gameController;
	private Collider2D coll;

	void Start () {
		cam = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraController> ();
		camTransform = GameObject.FindGameObjectWithTag ("MainCamera").transform;
		gameController = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController>();
	}

	void Update () {
		transform.position = new Vector3 (camTransform.position.x - 9, 0, 0);
	}

	void OnTriggerEnter2D (Collider2D collision) {

		if (collision.gameObject.tag != "Package" && collision.gameObject.tag != "Delivery") {
			Physics2D.IgnoreCollision(collision.gameObject.GetComponent<Collider2D>(), GetComponent<Collider2D>());
		}

		else if (collision.gameObject.tag == "Package") {
			cam.freeze ();
			collision.gameObject.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
			StartCoroutine(flashRed(collision));
		}

		else if (collision.gameObject.GetComponent<DeliveryController> ().getIsHungry()) {
			cam.freeze ();
			StartCoroutine(flashRed(collision));
		}
	}

	/// <summary>
	/// Saves the object's color before painting it red, then restores it after 0.5 s. For a
	/// delivery target, the saved color is the one its Update last stored.
	/// </summary>
	public IEnumerator flashRed(Collider2D coll) {
		Color oldColor;
		if (coll.gameObject.tag == "Delivery") {
			oldColor = coll.gameObject.GetComponent<DeliveryController> ().getCurrentColor();
		} else if (coll.gameObject.tag == "Package") {
			oldColor = coll.gameObject.GetComponent<PackageController>().getCurrentColor();
		} else {
			oldColor = Color.white;
		}

		coll.gameObject.GetComponent<SpriteRenderer> ().color = Color.red;
		yield return new WaitForSeconds (.5f);
		coll.gameObject.GetComponent<SpriteRenderer> ().color = oldColor;
	}
}
