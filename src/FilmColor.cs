/*
 * On start, tints this object's SpriteRenderer with the saved film colour. An empty saved string
 * leaves the colour unchanged.
 */
using UnityEngine;

public class FilmColor : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        if (FlagManager.Instance.saveData.filmColor != string.Empty)
        {
            GetComponent<SpriteRenderer>().color = HexToColor(FlagManager.Instance.saveData.filmColor);
        }
    }

    /// <summary>
    /// Accepts RRGGBB or RRGGBBAA. Alpha defaults to 255 for six characters, and "00000080" gives
    /// black with alpha 128.
    /// </summary>
    Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte a = byte.Parse("ff", System.Globalization.NumberStyles.HexNumber);
        if (hex.Length > 6)
        {
            a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        }
        return new Color32(r, g, b, a);
    }
}
