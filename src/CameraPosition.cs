/*
 * A serializable copy of a camera's local position as three floats, so it can be stored and turned
 * back into a Vector3.
 */
using UnityEngine;

[System.Serializable]
public class CameraPosition
{
    public float positionX;
    public float positionY;
    public float positionZ;

    public CameraPosition(Camera mainCamera)
    {
        // This uses the local position, so restoring it only matches when the camera has the same
        // parent.
        this.SetPosition(mainCamera.transform.localPosition);
    }

    public void SetPosition(Vector3 position)
    {
        this.positionX = position.x;
        this.positionY = position.y;
        this.positionZ = position.z;
    }
    
    public Vector3 GetPosition()
    {
        return new Vector3(this.positionX, this.positionY, this.positionZ);
    }
}
