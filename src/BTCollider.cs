/*
 * Destroys this object once it has left the trigger zones named TopBack and BottomBack. Enter and
 * exit events set and clear one flag per zone, and any exit that leaves both flags false destroys
 * it.
 */
using UnityEngine;

public class BTCollider : MonoBehaviour {

    private bool m_isTop;
    private bool m_isBottom;

    void OnTriggerExit2D(Collider2D other) {
        if(other.gameObject.name.Equals("TopBack")) {
            m_isTop = false;            
        }
        if(other.gameObject.name.Equals("BottomBack")) {
            m_isBottom = false;        
        }
        if(!m_isTop && !m_isBottom) {
            Destroy(gameObject);  
        }

    }

    void OnTriggerEnter2D(Collider2D other) {
        if(other.gameObject.name.Equals("TopBack")) {
            m_isTop = true;
        }
        if(other.gameObject.name.Equals("BottomBack")) {
            m_isBottom = true;
        }

    }

}
