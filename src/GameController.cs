/*
 * Every frame, sorts the sprites under itemMap and eventObjects by the bottom edge of their bounds
 * and writes that order into z. Static sprites outside a box around the camera are turned off, and
 * static sprites inside it are turned back on. The list is built once in Start from direct
 * children that have a SpriteRenderer.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
    public GameObject itemMap;
    public GameObject eventObjects;
    /// <summary>
    /// Half-width of the visibility box around the camera position; verticalLimit is its
    /// half-height.
    /// </summary>
    public float horizontalLimit = 16; //カメラ横
    public float verticalLimit = 20; //カメラ縦
    private List<GameObject> spriteObjects = new List<GameObject>();
    private Vector3 position = new Vector3(0, 0, 0);
    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < itemMap.transform.childCount; i++)
        {
            if (itemMap.transform.GetChild(i).GetComponent<SpriteRenderer>())
            {
                spriteObjects.Add(itemMap.transform.GetChild(i).gameObject);
            }
        }

        for (int i = 0; i < eventObjects.transform.childCount; i++)
        {
            if (eventObjects.transform.GetChild(i).GetComponent<SpriteRenderer>())
            {
                spriteObjects.Add(eventObjects.transform.GetChild(i).gameObject);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        Sort();
    }

    //並び変え
    void Sort()
    {
        // Higher bottom edges sort first. Ties go to the larger left edge first.
        spriteObjects.Sort(Compare);

        Vector2 cameraPosition = Camera.main.transform.localPosition;
        float right = cameraPosition.x + horizontalLimit; //カメラ横の上限
        float left = cameraPosition.x - horizontalLimit; //カメラ横の下限
        float top = cameraPosition.y + verticalLimit; //カメラ縦の上限
        float bottom = cameraPosition.y - verticalLimit; //カメラ縦の下限

        for (int i = 0; i < spriteObjects.Count; i++)
        {
            position.x = spriteObjects[i].transform.localPosition.x;
            position.y = spriteObjects[i].transform.localPosition.y;
            // z falls by 0.01 per place in the sorted order, so the item at index 3 gets -0.03.
            position.z = -i * 0.01f;
            spriteObjects[i].transform.localPosition = position;
            // Only static objects are turned on or off, and the box includes its edges. Inactive
            // objects stay in the list and keep being sorted.
            if (spriteObjects[i].isStatic)
            {
                if (position.x >= left && position.x <= right && position.y >= bottom && position.y <= top)
                {
                    spriteObjects[i].SetActive(true);
                }
                else
                {
                    spriteObjects[i].SetActive(false);
                }
            }
        }

    }

    //比較 SpriteRenderer.boundsを使用
    int Compare(GameObject a, GameObject b)
    {
        // Bottom edge is center minus extents: a center of 2 with extents of 0.5 gives 1.5.
        float aY = a.GetComponent<SpriteRenderer>().bounds.center.y - a.GetComponent<SpriteRenderer>().bounds.extents.y;
        float bY = b.GetComponent<SpriteRenderer>().bounds.center.y - b.GetComponent<SpriteRenderer>().bounds.extents.y;
        if (aY > bY)
        {
            return -1;
        }
        else if (aY < bY)
        {
            return 1;
        }
        else
        {
            float aX = a.GetComponent<SpriteRenderer>().bounds.center.x - a.GetComponent<SpriteRenderer>().bounds.extents.x;
            float bX = b.GetComponent<SpriteRenderer>().bounds.center.x - b.GetComponent<SpriteRenderer>().bounds.extents.x;
            if (aX > bX)
            {
                return -1;
            }
            else if (aX < bX)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
}
