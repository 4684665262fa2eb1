/*
 * Holds inspector-set data with no logic: a target camera position, rotation, move time, field of
 * view, axis limits, a look-at point, a delayed animation, and follow-up cut scene and area names.
 */
using UnityEngine;

public class MovePoint : MonoBehaviour
{
    public GameObject mainCamera;
    public Vector3 position;
    public Vector3 rotation;
    public float moveTime = 1;
    public float fieldOfView = 60.0f;

    public float xUpperLimit;
    public float xLowerLimit;
    public float yUpperLimit;
    public float yLowerLimit;
    public bool isFixed;

    public bool isLookAt;
    public Vector3 lookAtPosition;

    public string animName = string.Empty;
    public float animDelay;

    public string afterCutSceneName = string.Empty;
    public string areaName = string.Empty;
}
