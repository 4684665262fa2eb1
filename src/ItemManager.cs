/*
 * Loads the item catalogue and combination recipes from CSV text resources into a persistent
 * singleton, then tracks held items and their flag values; SetValue and RemoveValue update both
 * the held list and the item's flag.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class ItemManager : SingletonMonoBehaviour<ItemManager> {
	public Dictionary<string, MyItem> items;

	public List<string> itemList;

    /// <summary>
    /// 合成可能なアイテムが入ってしまう
    /// </summary>
    public List<List<string>> combinations = new List<List<string>>();

    void Awake() {
		if (this == Instance) {
            Initialize();
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	public void Initialize() {
        items = new Dictionary<string, MyItem>();
        itemList = new List<string>();

        // Rows are flagName,flagValue,isSelf,name,description with no header; the plain comma
        // split means no field may hold a comma, and a repeated flagName makes Add throw.
        TextAsset csv = Resources.Load("CSV/items") as TextAsset;
        StringReader reader = new StringReader(csv.text);
        while (reader.Peek() > -1) {
            string line = reader.ReadLine();
            string[] values = line.Split(',');
            MyItem item = new MyItem();
            item.flagName = values[0];
            item.flagValue = int.Parse(values[1]);
            item.isSelf = bool.Parse(values[2]);
            item.name = values[3];
            item.description = values[4];

            items.Add(item.flagName, item);
        }

        //組み合わせ可能なアイテムの取得
        csv = Resources.Load("CSV/combinations") as TextAsset;
        reader = new StringReader(csv.text);
        while (reader.Peek() > -1) {
            string line = reader.ReadLine();
            string[] values = line.Split(',');

            // Only the first three columns are kept; combinations is not cleared here, so calling
            // Initialize again appends every row again.
            List<string> recipe = new List<string>();
            recipe.Add(values[0]);
            recipe.Add(values[1]);
            recipe.Add(values[2]);

            combinations.Add(recipe);
        }
	}

    [ContextMenu("ResetFlags")]
    public void ResetFlags() {
        foreach (string itemName in items.Keys) {      
            items[itemName].flagValue = 0;
        }
    }

    /// <summary>
    /// itemName must be a flagName from the items CSV or the indexer throws; itemList keeps
    /// duplicates, and RemoveValue drops only the first match.
    /// </summary>
    public void SetValue(string itemName, int itemValue) {
		itemList.Add (itemName);
        items[itemName].flagValue = itemValue;
    }

	public void RemoveValue(string itemName, int itemValue) {
		itemList.Remove (itemName);
		items[itemName].flagValue = itemValue;
	}
}
