/*
 * A serializable save slot: the player's name, when it was saved, the play time, the scene, the
 * difficulty, the flags, the items, the saved event object positions, the camera, the playing
 * BGM, the film colour and the tap count.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class SaveData
{
    public string playerName = string.Empty;
    public string dateTime = string.Empty;      // セーブした日時
    public float gameTime;                      // プレイ時間(秒)
    public string sceneName = string.Empty;
    public string difficulty = string.Empty;
    public Dictionary<string, int> flags;
    public Dictionary<string, MyItem> items;
    public List<string> itemList;
    public Dictionary<string, Position_Angle> eventObjects;
    public CameraPosition cameraPosition;
    public List<BGMData> soundDataList;
    public string filmColor = string.Empty;     // フィルムの色(RRGGBBAA)
    public string camera = string.Empty;        // 部屋のカメラ名
    public int tapCount;

    /// <summary>
    /// Shows the play time as GameTimer.GetClearTime does; 3725.9 seconds shows as "01:02:05".
    /// </summary>
    public string GetTime()
    {
        return new TimeSpan(0, 0, (int)gameTime).ToString();
    }
}
