/*
 * Stores game progress and settings in PlayerPrefs by binary-serializing an object and keeping it
 * as a Base64 string under a key. MySave gathers state from several singleton managers, the active
 * scene, the main camera and the camera's child sprite tint into one SaveData, and writes it under
 * SAVEDATA plus a slot string. MyLoad reads that back, pushes the values into the same managers
 * and then loads the saved scene. Settings use the separate fixed key "SETTINGSDATA", and fall
 * back to defaults when nothing is stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>プレイヤーセーブデータの決定と参照先のみの完成型スクリプト</summary>
public class SaveManager : MonoBehaviour {
    /// <summary>SavaDataを表すのに使用するセーブデータキー</summary>
    public const string SAVEDATA = "SAVEDATA";

    /// <summary>
    /// Must be assigned in the scene, because MySave calls SaveObjectPosition on it before it
    /// gathers anything else.
    /// </summary>
    public EventObjects eventObjects;   // イベントオブジェクト

    /// <summary>
    /// セーブメソッド
    /// </summary>
    public void MySave(string number){
        eventObjects.SaveObjectPosition();
        SaveData saveData = new SaveData();

        saveData.playerName = FlagManager.Instance.saveData.playerName;

        saveData.dateTime = System.DateTime.Now.ToString("yyyy/MM/dd  HH:mm");

        saveData.gameTime = GameTimer.Instance.GetTotalTime();
        saveData.tapCount = GameTimer.Instance.tapCount;
        saveData.sceneName = SceneManager.GetActiveScene().name;
        saveData.difficulty = FlagManager.Instance.saveData.difficulty;
        saveData.flags = FlagManager.Instance.flags;
        saveData.items = ItemManager.Instance.items;
        saveData.itemList = ItemManager.Instance.itemList;
        saveData.eventObjects = ObjectPositionManager.Instance.eventObjects;
        saveData.cameraPosition = new CameraPosition(Camera.main);
        CameraManager cameraManager = FindObjectOfType<CameraManager>();
        if (cameraManager != null) saveData.camera = cameraManager.currentCameraName;
        saveData.soundDataList = SoundManager.Instance.GetSoundDataList();
        saveData.filmColor = ColorUtility.ToHtmlStringRGBA(Camera.main.GetComponentInChildren<SpriteRenderer>().color);

        // The slot string is appended to the key, so number "1" is stored as "SAVEDATA1"; each
        // distinct string is a separate slot.
        Save(SAVEDATA + number, saveData);
    }

    /// <summary>
    /// ロードメソッド
    /// </summary>
    public void MyLoad(string number){
        // Expects an existing slot, because Load returns null when the key is missing.
        SaveData saveData = Load<SaveData>(SAVEDATA + number);

        // ゲームタイマーにロードしたデータを入れる
        GameTimer.Instance.totalTime = saveData.gameTime;
        GameTimer.Instance.StartTimer();
        GameTimer.Instance.tapCount = saveData.tapCount;

        // フラグにロードしたデータを入れる
        List<string> flagKeys = new List<string>(FlagManager.Instance.flags.Keys);
        // Only flags that FlagManager already knows are restored. Saved keys it lacks are ignored,
        // and known keys missing from the save keep their current value. Iterating over a copied
        // key list lets SetFlag write into the same dictionary without breaking enumeration.
        for (int i = 0; i < flagKeys.Count; i++)
        {
            string flagKey = flagKeys[i];
            if (saveData.flags.ContainsKey(flagKey))
            {
                FlagManager.Instance.SetFlag(flagKey, saveData.flags[flagKey]);
            }
        }
        FlagManager.Instance.saveData = saveData;
        
        // アイテムにロードしたデータを入れる
        List<string> itemKeys = new List<string>(ItemManager.Instance.items.Keys);
        // Items follow the same rule: only keys already in ItemManager are set, each from the
        // saved entry's flagValue.
        for (int i = 0; i < itemKeys.Count; i++)
        {
            string itemKey = itemKeys[i];
            if (saveData.items.ContainsKey(itemKey))
            {
                ItemManager.Instance.SetValue(itemKey, saveData.items[itemKey].flagValue);
            }
        }
        ItemManager.Instance.itemList = saveData.itemList;

        SoundManager.Instance.soundDataList = saveData.soundDataList;
        ObjectPositionManager.Instance.eventObjects = saveData.eventObjects;

        // The scene change comes last, after every manager already holds the loaded values.
        FadeManager.Instance.LoadLevel(saveData.sceneName, 1f, 2f, "000000", true);
    }

    public SaveData LoadSaveData(string number){
        return Load<SaveData>(SAVEDATA + number);
    }

    public void SaveSettingsData(SettingsData settingsData){
        Save("SETTINGSDATA", settingsData);
    }

    public SettingsData LoadSettingsData(){
        SettingsData settingsData = Load<SettingsData>("SETTINGSDATA");
        if (settingsData == null) settingsData = new SettingsData();
        return settingsData;
    }


    /// <summary>
    /// Returns false only when PlayerPrefs rejects the write; serialization errors are not caught
    /// and reach the caller.
    /// </summary>
    public static bool Save<T>(string prefKey, T obj){
        // オブジェクトをバイナリ化
        MemoryStream memoryStream = new MemoryStream();
        BinaryFormatter binaryFormatter = new BinaryFormatter();
		
        binaryFormatter.Serialize(memoryStream, obj);
        // PlayerPrefs holds strings, so the serialized bytes are Base64-encoded.
        string savedata = System.Convert.ToBase64String(memoryStream.ToArray());

        // PlayerPrefsに保存
        try {
            PlayerPrefs.SetString(prefKey, savedata);
        } catch (PlayerPrefsException) {
            return false;
        }

        return true;
    }

    public static T Load<T>(string prefKey){
        // A missing key yields default(T), which is null for the class types used here.
        // LoadSettingsData turns that into fresh defaults, while LoadSaveData passes the null on.
        if(!PlayerPrefs.HasKey(prefKey)) return default(T);
        // バイナリから復元
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        string savedata = PlayerPrefs.GetString(prefKey);
        MemoryStream memoryStream = new MemoryStream(System.Convert.FromBase64String(savedata));
        return (T)binaryFormatter.Deserialize(memoryStream);
    }
}
