/*
 * A serializable item record read from the items CSV: its flag name and value, its isSelf column,
 * and its display name and description.
 */
[System.Serializable]
public class MyItem
{
    public string flagName;
    public int flagValue;
    public bool isSelf;
    public string name;
    public string description;
}
