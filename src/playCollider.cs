/*
 * Sends the name of any trigger whose name contains both part and Collider to the view's
 * BabyCheak, but only while a controller instance exists.
 */
using UnityEngine;

public class playCollider : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other){
		if (other.name.Contains ("part") && other.name.Contains ("Collider")) {
			
			if (playController.Instance != null) {
				playController.Instance.view.BabyCheak (other.name);
			}
		}
	}

}
