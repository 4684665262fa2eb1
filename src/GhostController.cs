/*
 * Turns the ghost's neck away and back with iTween, taking over from the Animator, which is
 * stopped first and not restarted here.
 */
using UnityEngine;

public class GhostController : MonoBehaviour {
    public GameObject neck;

    void Start () {
		
	}
	
	void Update () {
		
	}

    /// <summary>
    /// AnimationからGhostのAIを制御する．
    /// </summary>
    public void RollNeck() {
        transform.gameObject.GetComponent<Animator>().Stop();
        iTween.RotateTo(neck,
            iTween.Hash(
            "rotation", new Vector3(18.33534f, 192f, 0f),
            "time", 2,
            "islocal", true,
            "easeType", "easeInOutQuad"));
        // Runs by name five seconds later, three seconds after the two-second turn ends, and snaps
        // the neck back at once.
        Invoke("Reset", 5);
    }

    public void Reset() {
        iTween.RotateTo(neck,
            iTween.Hash(
            "rotation", new Vector3(18.33534f, 0f, 0f),
            "time", 0,
            "islocal", true,
            "easeType", "easeInOutQuad"));
    }

    public void Chase() {

    }
}
