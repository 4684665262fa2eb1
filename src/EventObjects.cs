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
			Transform t1 = parentObj.transform.GetChild(i);
			if (t1.GetComponent<OnEvent>()) {
				for (int j = 0; j < keyList.Count; ++j) {
					string k = keyList[j];
					if (sceneName + t1.name == k) {
						if (t1.GetComponent<MyCharacterController>()) {
							if (t1.GetComponent<MyCharacterController>().isPlayer && FadeManager.Instance.isLoad) {
								FadeManager.Instance.isLoad = false;
								float x = ObjectPositionManager.Instance.eventObjects[k].positionX;
								float y = ObjectPositionManager.Instance.eventObjects[k].positionY;
								float z = ObjectPositionManager.Instance.eventObjects[k].positionZ;
								t1.localPosition = new Vector3(x, y, z);
								
								float angleX = ObjectPositionManager.Instance.eventObjects[k].angleX;
								float angleY = ObjectPositionManager.Instance.eventObjects[k].angleY;
								float angleZ = ObjectPositionManager.Instance.eventObjects[k].angleZ;
								t1.localEulerAngles = new Vector3(angleX, angleY, angleZ);
								
								float scaleX = ObjectPositionManager.Instance.eventObjects[k].scaleX;
								float scaleY = ObjectPositionManager.Instance.eventObjects[k].scaleY;
								float scaleZ = ObjectPositionManager.Instance.eventObjects[k].scaleZ;
								t1.localScale = new Vector3(scaleX, scaleY, scaleZ);
								
								t1.gameObject.SetActive(ObjectPositionManager.Instance.eventObjects[k].isActive);
								
								string dir = ObjectPositionManager.Instance.eventObjects[k].dir;
								if (t1.gameObject.GetComponent<MyCharacterController>().animator == null) {
									t1.gameObject.GetComponent<MyCharacterController>().Awake();
								}
								t1.gameObject.GetComponent<MyCharacterController>().SetDir(dir);
							}
							if (!t1.GetComponent<MyCharacterController>().isPlayer && !t1.GetComponent<MyCharacterController>().isEnemy) {
								float x = ObjectPositionManager.Instance.eventObjects[k].positionX;
								float y = ObjectPositionManager.Instance.eventObjects[k].positionY;
								float z = ObjectPositionManager.Instance.eventObjects[k].positionZ;
								t1.localPosition = new Vector3(x, y, z);
								
								float angleX = ObjectPositionManager.Instance.eventObjects[k].angleX;
								float angleY = ObjectPositionManager.Instance.eventObjects[k].angleY;
								float angleZ = ObjectPositionManager.Instance.eventObjects[k].angleZ;
								t1.localEulerAngles = new Vector3(angleX, angleY, angleZ);
								
								float scaleX = ObjectPositionManager.Instance.eventObjects[k].scaleX;
								float scaleY = ObjectPositionManager.Instance.eventObjects[k].scaleY;
								float scaleZ = ObjectPositionManager.Instance.eventObjects[k].scaleZ;
								t1.localScale = new Vector3(scaleX, scaleY, scaleZ);
								
								t1.gameObject.SetActive(ObjectPositionManager.Instance.eventObjects[k].isActive);
								
								string dir = ObjectPositionManager.Instance.eventObjects[k].dir;
								if (t1.gameObject.GetComponent<MyCharacterController>().animator == null) {
									t1.gameObject.GetComponent<MyCharacterController>().Awake();
								}
								t1.gameObject.GetComponent<MyCharacterController>().SetDir(dir);
							}
						} else {
							float x = ObjectPositionManager.Instance.eventObjects[k].positionX;
							float y = ObjectPositionManager.Instance.eventObjects[k].positionY;
							float z = ObjectPositionManager.Instance.eventObjects[k].positionZ;
							t1.localPosition = new Vector3(x, y, z);
							
							float angleX = ObjectPositionManager.Instance.eventObjects[k].angleX;
							float angleY = ObjectPositionManager.Instance.eventObjects[k].angleY;
							float angleZ = ObjectPositionManager.Instance.eventObjects[k].angleZ;
							t1.localEulerAngles = new Vector3(angleX, angleY, angleZ);
							
							float scaleX = ObjectPositionManager.Instance.eventObjects[k].scaleX;
							float scaleY = ObjectPositionManager.Instance.eventObjects[k].scaleY;
							float scaleZ = ObjectPositionManager.Instance.eventObjects[k].scaleZ;
							t1.localScale = new Vector3(scaleX, scaleY, scaleZ);
							
							t1.gameObject.SetActive(ObjectPositionManager.Instance.eventObjects[k].isActive);
						}
						break;
					}
				}

				OnEvent[] onEvents = t1.GetComponents<OnEvent>();
				foreach (OnEvent onEvent in onEvents) {
					//アクティブパターン1をもとに非アクティブにするDestroyパターン1
					if (onEvent.confirmFlag != string.Empty && FlagManager.Instance.flags[onEvent.confirmFlag] == -1) {
						t1.gameObject.SetActive(false);
					}
					//アクティブパターン1、2をもとにアクティブにするSetActiveパターン1
					else if (onEvent.confirmFlag != string.Empty && FlagManager.Instance.flags[onEvent.confirmFlag] == -2) {
						t1.gameObject.SetActive(true);
					}
				}
			}
			if (t1.childCount > 0 && hierarchy < limit) {
				hierarchy++;
				LoadPosition(sceneName, t1.gameObject, keyList);
			}
		}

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
			Transform t1 = parentObj.transform.GetChild(i);
			if (t1.GetComponent<OnEvent>() && t1.GetComponent<OnEvent>().isPositionSave) {
				Position_Angle pa;
				if (t1.GetComponent<MyCharacterController>()) {
					string dir = string.Empty;
					switch(t1.GetComponent<MyCharacterController>().dirState) {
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
					pa = new Position_Angle(t1.localPosition, t1.localEulerAngles, t1.localScale, t1.gameObject.activeSelf, dir);
				} else {
					pa = new Position_Angle(t1.localPosition, t1.localEulerAngles, t1.localScale, t1.gameObject.activeSelf);
				}

				ObjectPositionManager.Instance.SetEventObject(sceneName + t1.name, pa);
			}

			if (t1.childCount > 0 && hierarchy < limit) {
				hierarchy++;
				SavePosition(sceneName, t1.gameObject);
			}
		}

		hierarchy--;
	}
}
