/*
 * Marks a delivery target that starts hungry for one of two package types and is tinted with
 * GameController's color for that type. If a package of the matching type collides with it, the
 * package is destroyed, the delivery count goes up, and the target loses its collider and
 * rigidbody. Any other object that touches it is ignored from then on. currentColor, which the
 * left border reads, holds the hungry or normal color as set in the last Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeliveryController : MonoBehaviour {

	public int deliveryType;
	private GameController gameController;
	private Color currentColor;
	private Color hungry;
	private Color normal = new Color (0.427f, 0.2f, 0.075f, 1f);
	public bool isHungry = true;

	void Start () {
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		Physics2D.IgnoreCollision(player.GetComponent<Collider2D>(), GetComponent<Collider2D>());

		gameController = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
		// Integer Random.Range excludes its upper bound, so the type is 1 or 2, the two types
		// getColor gives real colors for.
		deliveryType = Random.Range (1, 3);
		hungry = gameController.getColor (deliveryType);
		GetComponent<SpriteRenderer> ().color = hungry;
	}

	void Update () {
		if (!isHungry) {
			GetComponent<SpriteRenderer> ().color = normal;
			currentColor = normal;
		} else {
			currentColor = hungry;
		}
	}

	void OnCollisionEnter2D (Collision2D collision) {
		if (collision.gameObject.tag != "Package") {
			Physics2D.IgnoreCollision(collision.gameObject.GetComponent<Collider2D>(), GetComponent<Collider2D>());
		}

		else if (isHungry && collision.gameObject.tag == "Package") {
			int packageType = collision.gameObject.GetComponent<PackageController> ().getPackageType ();
			if (deliveryType == packageType) {
				Destroy (collision.gameObject);
				isHungry = false;
				gameController.incrementDelivered ();
				// Once the collider and rigidbody are removed, the satisfied target takes part in
				// no further collisions.
				Destroy (GetComponent<Collider2D> ());
				Destroy (GetComponent<Rigidbody2D> ());
			}
			else {
				Physics2D.IgnoreCollision(collision.gameObject.GetComponent<Collider2D>(), GetComponent<Collider2D>());
			}
		} 

		else if (collision.gameObject.tag == "Package") {
			Physics2D.IgnoreCollision(collision.gameObject.GetComponent<Collider2D>(), GetComponent<Collider2D>());
		}
	}

	public Color getCurrentColor() {
		return currentColor;
	}

	public bool getIsHungry() {
		return isHungry;
	}

	public void setNotHungry() {
		isHungry = false;
	}
}
