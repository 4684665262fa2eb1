/*
 * Holds a Japanese and an English string for the Text on this object. Set picks the one for the
 * session language (Japanese, otherwise English), and SetText shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLocalizer : MonoBehaviour {
	public string japanese;
	public string english;

	string localizedText;

	public void Set() {
		if (LanguageManager.Instance.language == SystemLanguage.Japanese) {
			localizedText = japanese;
		} else {
			localizedText = english;
		}
	}

	public void SetText() {
		GetComponent<Text>().text = localizedText;
	}
}
