/*
 * Hides its object when called; if the item was never touched it also starts the cut scene named
 * NothingItemEvent.
 */
using UnityEngine;

/// <summary>
/// 限定的に使うよ．Kari_Itemで使うモノです．
/// </summary>
public class ItemTouch : MonoBehaviour {
    public string item;
    public bool isItemTouched;
    public GameObject cutScene;
    string nothingItemEvent = "NothingItemEvent";

    public void SetInactive() {
        if (isItemTouched) {
            gameObject.SetActive(false);
        }
        else {
            gameObject.SetActive(false);
            cutScene.GetComponent<CutScene>().SetStart(nothingItemEvent);
        }
    }
}
