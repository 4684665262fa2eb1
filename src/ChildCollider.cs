/*
 * Tracks whether this child trigger is touching a Wall-tagged collider. Any collider named like
 * its own parent is ignored.
 */
using UnityEngine;

public class ChildCollider : MonoBehaviour
{
    public bool isCollision = false;
    
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.name != this.transform.parent.name) {
            if (collider.gameObject.tag == "Wall") {
                this.isCollision = true;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        // Leaving any wall clears the flag, even if another wall is still overlapping.
        if (collider.gameObject.name != this.transform.parent.name) {
            if (collider.gameObject.tag == "Wall") {
                this.isCollision = false;
            }
        }
    }
}
