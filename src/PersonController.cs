/*
 * Moves a person or bird back and forth in physics steps, using offset to track its distance from
 * where it spawned. It walks left until offset drops below 0, then right until offset passes
 * maxPos, then picks a new maxPos of 1 to 4. So it paces between its spawn point and up to 4 units
 * to the right. Stationary objects don't move.
 */
using UnityEngine;

public class PersonController : MonoBehaviour {

	//Person starting at offset 0
	private float offset;
	private float maxPos = 4f;
	private bool walkLeft = true;
	private float walkSpeed = .03f;
	private bool stationary;
	
	void Start () {
		walkSpeed = Random.Range (0.02f, 0.05f);
	}
	
	// Update is called once per frame
	void Update () {

	}

	void FixedUpdate () {
		if (!stationary) {
			if (walkLeft) {
				transform.Translate (new Vector3 (-1 * walkSpeed, 0f, 0f));
				offset -= walkSpeed;
			} else {
				transform.Translate (new Vector3 (walkSpeed, 0f, 0f));
				offset += walkSpeed;
			}

			if (offset < 0) {
				walkLeft = false;
			}

			//start walking left
			if (offset > maxPos) {
				walkLeft = true;
				maxPos = Random.Range (1f, 4f);
			}
		}
	}

	public void setStationary(bool isStationary) {
		stationary = isStationary;
	}
}
