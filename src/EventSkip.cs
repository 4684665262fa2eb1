/*
 * Skips an event by stopping all BGM and fading to sceneName.
 */
using UnityEngine;

public class EventSkip : MonoBehaviour {

	public string sceneName;
	
	public void Skip() {
        SoundManager.Instance.StopAllBGM();
        FadeManager.Instance.LoadLevel(sceneName, 1F, 1F, "000000");
	}		
}
