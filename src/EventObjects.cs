/*
 * Restores and saves the local position, rotation, scale, active state and facing of scene objects
 * that carry OnEvent, keyed by scene name plus object name in ObjectPositionManager. Start
 * restores saved values below this object, applies flag-driven activation, then starts the scene's
 * BGM. SaveObjectPosition walks the same tree and records objects marked isPositionSave. Both
 * walks share hierarchy and limit as a depth counter and go at most three levels below this
 * object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class EventObjects : MonoBehaviour {

	private int hierarchy = 0;
	private int limit;

	void Start () {
		//アクティブオブジェクトに位置関係保存クラスがついてたらDictionaryと比較
		List<string> keyList = new List<string>(ObjectPositionManager.Instance.eventObjects.Keys);
		string sceneName = SceneManager.GetActiveScene().name;
		hierarchy = 0;
		// A walk starts at depth 0, each recursive call raises hierarchy and each call lowers it
		// on exit. With limit 2, children found at depth 0 and 1 are descended into and those at
		// depth 2 are not, so three levels below this object are visited.
		limit = 2;
		LoadPosition(sceneName, gameObject, keyList);

		//位置関係の後にBGMを適用する
		for (int i = 0; i < SoundManager.Instance.soundDataList.Count; ++i) {
			BGMData data = SoundManager.Instance.soundDataList[i];
			if (sceneName == data.sceneName) {
				SoundManager.Instance.PlayBGM(data.name, data.isLoop);
				SoundManager.Instance.SetVolume(data.name, data.volume);
				SoundManager.Instance.soundDataList.Clear();
			}
		}
	}

	private void LoadPosition(string sceneName, GameObject parentObj, List<string> keyList) {
		for (int i = 0; i < parentObj.transform.childCount; ++i) {
			Transform child = parentObj.transform.GetChild(i);
			if (child.GetComponent<OnEvent>()) {
				for (int j = 0; j < keyList.Count; ++j) {
					string k = keyList[j];
					// Keys are scene name plus child name, so same-named children in one scene
					// share one saved entry; the break stops at the first match.
					if (sceneName + child.name == k) {
						if (child.GetComponent<MyCharacterController>()) {
							// The player is restored only while FadeManager.isLoad is set, and the
							// flag is cleared at once, so only one restore happens per load.
							if (child.GetComponent<MyCharacterController>().isPlayer && FadeManager.Instance.isLoad) {
								FadeManager.Instance.isLoad = false;
								float x = ObjectPositionManager.Instance.eventObjects[k].positionX;
								float y = ObjectPositionManager.Instance.eventObjects[k].positionY;
								float z = ObjectPositionManager.Instance.eventObjects[k].positionZ;
								child.localPosition = new Vector3(x, y, z);
								
								float angleX = ObjectPositionManager.Instance.eventObjects[k].angleX;
								float angleY = ObjectPositionManager.Instance.eventObjects[k].angleY;
								float angleZ = ObjectPositionManager.Instance.eventObjects[k].angleZ;
								child.localEulerAngles = new Vector3(angleX, angleY, angleZ);
								
								float scaleX = ObjectPositionManager.Instance.eventObjects[k].scaleX;
								float scaleY = ObjectPositionManager.Instance.eventObjects[k].scaleY;
								float scaleZ = ObjectPositionManager.Instance.eventObjects[k].scaleZ;
								child.localScale = new Vector3(scaleX, scaleY, scaleZ);
								
								child.gameObject.SetActive(ObjectPositionManager.Instance.eventObjects[k].isActive);
								
								string dir = ObjectPositionManager.Instance.eventObjects[k].dir;
								// Awake is called by hand while animator is still null, so that
								// setup has run before SetDir.
								if (child.gameObject.GetComponent<MyCharacterController>().animator == null) {
									child.gameObject.GetComponent<MyCharacterController>().Awake();
								}
								child.gameObject.GetComponent<MyCharacterController>().SetDir(dir);
							}
							// Characters that are neither player nor enemy are restored on every
							// matching key, with no isLoad check; enemies are not restored.
							if (!child.GetComponent<MyCharacterController>().isPlayer && !child.GetComponent<MyCharacterController>().isEnemy) {
								float x = ObjectPositionManager.Instance.eventObjects[k].positionX;
								float y = ObjectPositionManager.Instance.eventObjects[k].positionY;
								float z = ObjectPositionManager.Instance.eventObjects[k].positionZ;
								child.localPosition = new Vector3(x, y, z);
								
								float angleX = ObjectPositionManager.Instance.eventObjects[k].angleX;
								float angleY = ObjectPositionManager.Instance.eventObjects[k].angleY;
								float angleZ = ObjectPositionManager.Instance.eventObjects[k].angleZ;
								child.localEulerAngles = new Vector3(angleX, angleY, angleZ);
								
								float scaleX = ObjectPositionManager.Instance.eventObjects[k].scaleX;
								float scaleY = ObjectPositionManager.Instance.eventObjects[k].scaleY;
								float scaleZ = ObjectPositionManager.Instance.eventObjects[k].scaleZ;
								child.localScale = new Vector3(scaleX, scaleY, scaleZ);
								
								child.gameObject.SetActive(ObjectPositionManager.Instance.eventObjects[k].isActive);
								
								string dir = ObjectPositionManager.Instance.eventObjects[k].dir;
								if (child.gameObject.GetComponent<MyCharacterController>().animator == null) {
									child.gameObject.GetComponent<MyCharacterController>().Awake();
								}
								child.gameObject.GetComponent<MyCharacterController>().SetDir(dir);
							}
						} else {
							// Objects without a character controller get their transform and
							// active state back, but no facing.
							float x = ObjectPositionManager.Instance.eventObjects[k].positionX;
							float y = ObjectPositionManager.Instance.eventObjects[k].positionY;
							float z = ObjectPositionManager.Instance.eventObjects[k].positionZ;
							child.localPosition = new Vector3(x, y, z);
							
							float angleX = ObjectPositionManager.Instance.eventObjects[k].angleX;
							float angleY = ObjectPositionManager.Instance.eventObjects[k].angleY;
							float angleZ = ObjectPositionManager.Instance.eventObjects[k].angleZ;
							child.localEulerAngles = new Vector3(angleX, angleY, angleZ);
							
							float scaleX = ObjectPositionManager.Instance.eventObjects[k].scaleX;
							float scaleY = ObjectPositionManager.Instance.eventObjects[k].scaleY;
							float scaleZ = ObjectPositionManager.Instance.eventObjects[k].scaleZ;
							child.localScale = new Vector3(scaleX, scaleY, scaleZ);
							
							child.gameObject.SetActive(ObjectPositionManager.Instance.eventObjects[k].isActive);
						}
						break;
					}
				}

				OnEvent[] onEvents = child.GetComponents<OnEvent>();
				foreach (OnEvent onEvent in onEvents) {
					//アクティブパターン1をもとに非アクティブにするDestroyパターン1
					if (onEvent.confirmFlag != string.Empty && FlagManager.Instance.flags[onEvent.confirmFlag] == -1) {
						child.gameObject.SetActive(false);
					}
					//アクティブパターン1、2をもとにアクティブにするSetActiveパターン1
					else if (onEvent.confirmFlag != string.Empty && FlagManager.Instance.flags[onEvent.confirmFlag] == -2) {
						child.gameObject.SetActive(true);
					}
				}
			}
			// The same rule decides whether this child is descended into: hierarchy must still be
			// below limit.
			if (child.childCount > 0 && hierarchy < limit) {
				hierarchy++;
				LoadPosition(sceneName, child.gameObject, keyList);
			}
		}

		// Returning lowers the counter to the caller's depth; the outermost call leaves it at -1,
		// which is why both entry points set it back to 0.
		hierarchy--;
	}

	public void SaveObjectPosition() {
		string sceneName = SceneManager.GetActiveScene().name;
		hierarchy = 0;
		limit = 2;
		SavePosition(sceneName, gameObject);
	}

	private void SavePosition(string sceneName, GameObject parentObj) {
		for (int i = 0; i < parentObj.transform.childCount; ++i) {
			Transform child = parentObj.transform.GetChild(i);
			if (child.GetComponent<OnEvent>() && child.GetComponent<OnEvent>().isPositionSave) {
				Position_Angle pa;
				if (child.GetComponent<MyCharacterController>()) {
					string dir = string.Empty;
					// Only the four listed directions are stored, and any other state leaves dir
					// empty.
					switch(child.GetComponent<MyCharacterController>().dirState) {
					case MyCharacterController.DirState.Left:
						dir = "Left";
						break;
					case MyCharacterController.DirState.Right:
						dir = "Right";
						break;
					case MyCharacterController.DirState.Top:
						dir = "Top";
						break;
					case MyCharacterController.DirState.Bottom:
						dir = "Bottom";
						break;
					}
					pa = new Position_Angle(child.localPosition, child.localEulerAngles, child.localScale, child.gameObject.activeSelf, dir);
				} else {
					pa = new Position_Angle(child.localPosition, child.localEulerAngles, child.localScale, child.gameObject.activeSelf);
				}

				// Uses the same scene-plus-name key that LoadPosition matches against.
				ObjectPositionManager.Instance.SetEventObject(sceneName + child.name, pa);
			}

			if (child.childCount > 0 && hierarchy < limit) {
				hierarchy++;
				SavePosition(sceneName, child.gameObject);
			}
		}

		hierarchy--;
	}
}
