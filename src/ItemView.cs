/*
 * Rotates an inspected item by dragging, with the mouse off Android and the first touch on
 * Android; SetTouch arms rotation, release ends it, and a running cut scene cancels it.
 */
using UnityEngine;

public class ItemView : MonoBehaviour {
    public CutScene cutScene;
    public GameObject itemDetail;

	public bool isController = false;

    Transform item;

    bool isTouch = false;

    float prevX, prevY;

    public bool isParent;

    Vector2 delta = new Vector2(0,0);

	// Use this for initialization
	void Start () {
        if (cutScene == null) {
            cutScene = GameObject.Find("CutScene").GetComponent<CutScene>();
        }

		// A plain view fixes its target here, this object or its parent; a controller picks it at
		// SetTouch instead.
		if (!isController) {
			if (!isParent) {
				item = this.gameObject.transform;       
			}
			else {
				item = this.gameObject.transform.parent.gameObject.transform;
			}
		}

    }

	public void SetTouch() {
		if (isController) {
			// Each pass overwrites item, so the last child of itemDetail is the one rotated.
			for (int i = 0; i < itemDetail.transform.childCount; ++i) {
				item = itemDetail.transform.GetChild(i);
			}
		}

        isTouch = true;
	}

    void Update () {
        if (cutScene.isStart) {
            isTouch = false;
            return;
        }
        //Editor
        if (Application.platform != RuntimePlatform.Android) {
            if (Input.GetMouseButtonDown(0)) {
                delta.x = 0;
                delta.y = 0;
                prevX = Input.mousePosition.x;
                prevY = Input.mousePosition.y;
            }


            if (isTouch) {
                // Delta is previous minus current: dragging right 10 pixels gives delta.x -10 and
                // turns -10 degrees about y, while dragging up 10 turns +10 about x.
                delta.x = prevX - Input.mousePosition.x;
                delta.y = prevY - Input.mousePosition.y;
                prevX = Input.mousePosition.x;
                prevY = Input.mousePosition.y;

                item.Rotate(-delta.y, delta.x, 0f);
            }
            if (Input.GetMouseButtonUp(0)) {
                isTouch = false;
            }
        }

        //実機
        if (Application.platform == RuntimePlatform.Android) {
            if (!isTouch) return;

            // Read only after SetTouch; Began resets the origin so the first move does not jump.
            Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began) {
				delta.x = 0;
				delta.y = 0;
				prevX = touch.position.x;
				prevY = touch.position.y;
			}
			else if (touch.phase == TouchPhase.Moved) {
				delta.x = prevX - touch.position.x;
				delta.y = prevY - touch.position.y;
				prevX = touch.position.x;
				prevY = touch.position.y;

				item.Rotate(-delta.y, delta.x, 0f);
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				isTouch = false;
			}
        }      
    }
}
