/*
 * Lets the player pick Normal or Easy, stores the choice in the save data, then starts the timed
 * game or returns to the naming screen.
 */
using UnityEngine;

public class DifficultyScreen : MonoBehaviour {

	public string sceneName;
	public static string normal = "Normal";
	public static string easy = "Easy";
	public GameObject choose;

	void Start() {
		// Each visit resets the choice to Normal.
		FlagManager.Instance.saveData.difficulty = normal;
	}

	public void SetDifficulty(string difficulty) {
		SoundManager.Instance.PlaySE("ok");
		FlagManager.Instance.saveData.difficulty = difficulty;
		// The choose marker sits at y 300 for Normal and y 0 for any other value.
		if(difficulty == normal) {
			choose.transform.localPosition = new Vector3(-302, 300, 0);        
        } else {
			choose.transform.localPosition = new Vector3(-302, 0, 0);
		}
	}

	public void GameStart() {
		SoundManager.Instance.PlaySE("dadan");
		FadeManager.Instance.LoadLevel(sceneName, 2.0F, -1, "000000");
		GameTimer.Instance.StartTimer();
	}

	public void Back() {
		SoundManager.Instance.PlaySE("cancel");
		FadeManager.Instance.LoadLevel("NamingScreen", 0.5F, 0.5F, "000000");
	}
}
