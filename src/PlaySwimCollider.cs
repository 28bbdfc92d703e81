/*
 * On touching an object named swimCollder, passes that name and this object to the play view's
 * buyoToPool.
 */
using UnityEngine;

public class PlaySwimCollider : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other){
		if (other.name.Equals ("swimCollder")) {
			playController.Instance.view.buyoToPool (other.name, this.gameObject);
		}
	}

}
