/*
 * Persistent singleton that holds saveData and a table of integer flags. Initialize rebuilds the
 * table from the Resources text asset CSV/flags, which has one "name,value" pair per line.
 * ResetFlags sets every value to zero and keeps the keys. SetFlag adds a new name or overwrites an
 * existing one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

//グローバル変数と進行状況管理クラス
public class FlagManager : SingletonMonoBehaviour<FlagManager>
{
    public Dictionary<string, int> flags;
    public SaveData saveData;
    public bool isCameraPositionLoaded;

    void Awake()
    {
        // The first instance loads the flags and persists across scenes. Later copies destroy
        // themselves.
        if (FlagManager.Instance == this)
        {
            Initialize();
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Initialize()
    {
        isCameraPositionLoaded = false;
        flags = new Dictionary<string, int>();
        TextAsset csvFile = Resources.Load("CSV/flags") as TextAsset;
        StringReader reader = new StringReader(csvFile.text);
        while (reader.Peek() > -1)
        {
            string line = reader.ReadLine();
            string[] values = line.Split(',');

            // Each line needs at least two fields with an integer second field. A name that
            // appears twice makes Add throw.
            flags.Add(values[0], int.Parse(values[1]));
        }
    }

    [ContextMenu("ResetFlags")]
    public void ResetFlags()
    {
        // The keys are copied first, because writing into the dictionary while enumerating its
        // Keys would invalidate the enumerator.
        foreach (string key in new List<string>(flags.Keys))
        {
            flags[key] = 0;
        }
    }

    public void SetFlag(string flagName, int flagValue)
    {
        // The indexer creates a missing name instead of throwing.
        flags[flagName] = flagValue;
    }

}
