/*
 * Keeps Position_Angle records in a public dictionary that outlives scene changes, because Awake
 * marks the object DontDestroyOnLoad when CheckInstance passes.
 */
using UnityEngine;
using System.Collections.Generic;

//イベントオブジェクトの位置関係をシーンをまたいで保持するクラス
public class ObjectPositionManager : SingletonMonoBehaviour<ObjectPositionManager>
{
    // キーはシーン名 + オブジェクト名
    public Dictionary<string, Position_Angle> eventObjects = new Dictionary<string, Position_Angle>();

    void Awake()
    {
        // 2つ目は CheckInstance が削除する
        if (CheckInstance())
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    public void SetEventObject(string key, Position_Angle pa)
    {
        // An existing key is overwritten by the new record.
        eventObjects[key] = pa;
    }
}
