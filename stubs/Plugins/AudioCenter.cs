// Stand-in for the phone's native sound player: numbers each loaded sound and logs each sound played.
using System.Collections.Generic;
using UnityEngine;

public static class AudioCenter
{
    static readonly List<string> names = new List<string>();

    public static int loadSound(string name)
    {
        lock (names)
        {
            names.Add(name);
            return names.Count - 1;
        }
    }

    public static void playSound(int id)
    {
        string name;
        lock (names)
        {
            name = names[id];
        }
        Debug.Log("[Sound] " + name);
    }
}
