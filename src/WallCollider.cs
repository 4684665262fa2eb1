/*
 * A character's side trigger. Tracks whether it is touching a Wall-tagged collider, and keeps the
 * OnEvent components of what it touches now so the character can check them. Any collider named
 * like its own parent is ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class WallCollider : MonoBehaviour
{
    public bool isCollision = false;
    public List<OnEvent> onEvents = new List<OnEvent>();
    
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.name != this.transform.parent.name) {
            if (collider.gameObject.tag == "Wall") {
                this.isCollision = true;
            }
            this.onEvents.AddRange(collider.GetComponents<OnEvent>());
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        // Leaving any wall clears the flag, even if another wall is still overlapping.
        if (collider.gameObject.name != this.transform.parent.name) {
            if (collider.gameObject.tag == "Wall") {
                this.isCollision = false;
            }
            foreach (OnEvent onEvent in collider.GetComponents<OnEvent>()) {
                this.onEvents.Remove(onEvent);
            }
        }
    }
}
