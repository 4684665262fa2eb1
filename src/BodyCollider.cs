/*
 * When this body's trigger meets a child of an Enemy-tagged object, this character dies and the
 * enemy's path following stops. This requires a parent on both objects.
 */
using UnityEngine;

public class BodyCollider : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.transform.parent.tag == "Enemy") {
            this.transform.parent.GetComponent<MyCharacterController>().Dead(true);
            collider.transform.parent.GetComponent<AILerp>().canMove = false;
        }
    }
}
