/*
 * Makes the camera follow the player's x position but never go left of x = 0. Another script can
 * freeze it, and a frozen camera stays put until the player moves back to its left. At start it
 * waits for the attached AudioSource's current clip to finish, then loops the secondHalf clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraController : MonoBehaviour {

	public Transform player;
	private bool frozen;
	public AudioClip secondHalf;

	void Start () {
		StartCoroutine (PlaySecondPart ());
	}

	void Update () {
		if (!frozen) {
			if (player.position.x < 0) {
				transform.position = new Vector3 (0, 0, -10);
			} else {
				transform.position = new Vector3 (player.position.x, 0, -10);
			}
		} else {
			if (player.position.x < transform.position.x) {
				unfreeze ();
			}
		}
	}

	public void freeze() {
		frozen = true;
	}
	public void unfreeze() {
		frozen = false;
	}

	private IEnumerator PlaySecondPart () {
		AudioSource audio = GetComponent<AudioSource> ();

		yield return new WaitForSeconds (audio.clip.length);

		audio.clip = secondHalf;
		audio.loop = true;
		audio.Play ();
	}
}
