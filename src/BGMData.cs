/*
 * A serializable record for a background track: its name, volume and loop flag, tied either to a
 * scene name or to an object name.
 */
using UnityEngine;

[System.Serializable]
public class BGMData
{
    public string sceneName;
    public string name;
    public float volume;
    public bool isLoop;
    public string objectName = string.Empty;

    public BGMData(string sceneName, string name, float volume, bool isLoop)
    {
        this.sceneName = sceneName;
        this.name = name;
        this.volume = volume;
        this.isLoop = isLoop;
    }

    /// <summary>
    /// This form leaves sceneName null, while the other constructor leaves objectName as an empty
    /// string.
    /// </summary>
    public BGMData(string name, float volume, bool isLoop, string objectName)
    {
        this.name = name;
        this.volume = volume;
        this.isLoop = isLoop;
        this.objectName = objectName;
    }
}
