/*
 * Lets a ball be dragged and dropped on a hole to start a cut scene. The ball's object name is its
 * number. Dropping it on Hole plus that number counts as correct, and dropping it on any other
 * hole counts as wrong. Touch starts the drag, and Update follows the pointer and raycasts the UI
 * on release. Back clears the puzzle flag and fades back to the previous room. Touch and Back are
 * both ignored while a cut scene runs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class Billiard : MonoBehaviour
{
    CutScene cutScene;
    string correctCutSceneName;
    string failedCutSceneName;
    string number;
    Vector2 movePosition;
    bool isTouch = false;
    bool isHole = false;
    bool isCorrect = false;
    List<RaycastResult> raycastResults = new List<RaycastResult>();
    
    void Start () {
        // For a ball named 3, this gives Correct3 and Incorrect3, and the target hole is Hole3.
        this.number = this.gameObject.name;
        this.correctCutSceneName = "Correct" + this.number;
        this.failedCutSceneName = "Incorrect" + this.number;
        
        this.cutScene = GameObject.Find("CutScene").GetComponent<CutScene>();
    }
    
    public void Touch()
    {
        if (this.cutScene.isStart) {
            return;
        }
        
        this.isTouch = true;
    }
    
    void Update()
    {
        if (this.isTouch) {
            if (Application.platform == RuntimePlatform.IPhonePlayer && Application.platform == RuntimePlatform.Android) {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Moved) {
                    this.movePosition = touch.position;
                }
            } else {
                this.movePosition = Input.mousePosition;
            
                // リリース
                if (Input.GetMouseButtonUp(0))
                {
                    this.isTouch = false;
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        
                    PointerEventData pointer = new PointerEventData(EventSystem.current);
                    pointer.position = Input.mousePosition;
                    // RaycastAll clears and refills the shared list, so it holds only this
                    // release's hits.
                    EventSystem.current.RaycastAll(pointer, this.raycastResults);
    
                    for (int i=0; i<this.raycastResults.Count; i++) {
                        Debug.Log(this.raycastResults[i].gameObject.name);
                        if (this.raycastResults[i].gameObject.name == "Hole" + this.number) {
                            this.isHole = true;
                            this.isCorrect = true;
                            this.Release();
                            break;
                        } else if (this.raycastResults[i].gameObject.name.IndexOf("Hole") != -1) {
                            this.isHole = true;
                            this.isCorrect = false;
                            this.Release();
                            break;
                        }
                    }
                }
            }
            // This still runs on the release frame, so a ball dropped outside any hole stays where
            // it was let go.
            this.transform.position = movePosition;
        }

    }
    
    void Release()
    {
        // With no hole hit, nothing happens and the ball stays active for another try.
        if (this.isHole && this.isCorrect) {
            this.cutScene.SetStart(this.correctCutSceneName);
            this.gameObject.SetActive(false);
        } else if (this.isHole) {
            this.cutScene.SetStart(this.failedCutSceneName);
            this.gameObject.SetActive(false);
        }
    }
    
    public void Back()
    {
        if (this.cutScene.isStart) {
            return;
        }

        // Clears the billiard flag, then fades to black over 0.5 seconds each way. It reuses the
        // fade manager's stored position, direction and run state.
        SingletonMonoBehaviour<FlagManager>.Instance.SetFlag("billiard", 0);
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("cancel");
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("yuugisitu", 0.5f, 0.5f, "000000", false, SingletonMonoBehaviour<FadeManager>.Instance.position, SingletonMonoBehaviour<FadeManager>.Instance.dir, SingletonMonoBehaviour<FadeManager>.Instance.isRun);
    }
}
