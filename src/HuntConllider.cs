/*
 * Destroys the object carrying this trigger when a collider named cc1, cc2 or cc3 leaves it while
 * the view's picIndex equals that same number.
 */
using UnityEngine;

public class HuntConllider : MonoBehaviour {
    void OnTriggerExit2D(Collider2D other) {
        if (other.gameObject.name.Equals("cc1") && HuntShellController.Instance.view.picIndex == 1)
        {
            Destroy(gameObject);
        }
        if (other.gameObject.name.Equals("cc2") && HuntShellController.Instance.view.picIndex == 2)
        {
            Destroy(gameObject);
        }
        if (other.gameObject.name.Equals("cc3") && HuntShellController.Instance.view.picIndex == 3)
        {
            Destroy(gameObject);
        }
    }
}
