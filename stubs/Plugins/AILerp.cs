// Stand-in for the path-following mover plug-in: while allowed, walks the object straight toward its target (no path finding).
using UnityEngine;

public class AILerp : MonoBehaviour
{
    public Transform target;
    public float speed = 2f;
    public bool canMove;

    public void MoveStart()
    {
        canMove = true;
    }

    void Update()
    {
        if (canMove)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
        }
    }
}
