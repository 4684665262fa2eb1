/*
 * Slides a drawer to a fixed local position when its button is pressed and snaps it back to its
 * starting position on release.
 */
using UnityEngine;

public class DrawerGimmick : MonoBehaviour {

	private bool isButtonDown = false;
	private Vector3 initPos;

	void Start () {
		// Recorded once here; the snap back in Update returns to this point in 0.01 s.
		initPos = gameObject.transform.localPosition;
	}

	//		UI ButtonのイベントトリガーのDownで呼ばれる
	public void ButtonDown() {
		SoundManager.Instance.PlaySE("swishR");
		isButtonDown = true;
		iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(-6.305f, -4.262f, -0.3839996f), "time", 0.5f, "islocal",
			true, "easeType", "easeInOutQuad"));
	}

	void Update () {
		if (isButtonDown) {
			if (Application.platform == RuntimePlatform.Android) {
				// Release is checked only on Android, from the first touch ending or being
				// canceled; on other platforms the drawer stays where ButtonDown moved it.
				if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled) {
					SoundManager.Instance.PlaySE("close09");
					iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(initPos.x, initPos.y, initPos.z), "time", 0.01f, "islocal",
						true, "easeType", "easeInOutQuad"));
					isButtonDown = false;
				}
			}
		}
	}
}
