/*
 * Stores the device's system language for the session, replacing the Japanese default at Awake.
 */
using UnityEngine;

public class LanguageManager : SingletonMonoBehaviour<LanguageManager> {
	public SystemLanguage language = SystemLanguage.Japanese;

	// Use this for initialization
	void Awake()
	{
		if (this == Instance) {
			language = Application.systemLanguage;

			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}
	}
}
