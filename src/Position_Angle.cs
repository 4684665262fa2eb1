/*
 * A serializable copy of an event object's local position, angles and scale as floats, with its
 * active state and, for characters, the direction it faces.
 */
using UnityEngine;

[System.Serializable]
public class Position_Angle
{
    public float positionX;
    public float positionY;
    public float positionZ;
    public float angleX;
    public float angleY;
    public float angleZ;
    public float scaleX;
    public float scaleY;
    public float scaleZ;
    public bool isActive;
    public string dir = string.Empty;   // キャラクターの向き(Left, Right, Top, Bottom)

    public Position_Angle(Vector3 position, Vector3 angles, Vector3 scale, bool isActive)
    {
        this.positionX = position.x;
        this.positionY = position.y;
        this.positionZ = position.z;
        this.angleX = angles.x;
        this.angleY = angles.y;
        this.angleZ = angles.z;
        this.scaleX = scale.x;
        this.scaleY = scale.y;
        this.scaleZ = scale.z;
        this.isActive = isActive;
    }

    public Position_Angle(Vector3 position, Vector3 angles, Vector3 scale, bool isActive, string dir) : this(position, angles, scale, isActive)
    {
        this.dir = dir;
    }
}
