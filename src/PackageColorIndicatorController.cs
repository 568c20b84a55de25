/*
 * Each frame, tints the attached UI Image with GameController's active package color, so the
 * indicator follows every type switch.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackageColorIndicatorController : MonoBehaviour {

	private GameController gameController;
	private Color currentColor;

	void Start () {
		gameController = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
	}

	void Update () {
		gameObject.GetComponent<Image> ().color = gameController.getActiveColor();
	}
}
