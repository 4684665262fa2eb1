/*
 * Keeps one persistent timer and tap counter across scene loads; StartTimer and StopTimer add each
 * timed interval to totalTime, which the getters report.
 */
using UnityEngine;
using System;

public class GameTimer : SingletonMonoBehaviour<GameTimer>
{
	public float startTime;

	public float endTime;

	public float totalTime;

	public int tapCount;

	// Use this for initialization
	void Awake()
	{
		if (this == Instance) {
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	void Update() {
		if (Input.GetMouseButtonDown(0)) {
			tapCount++;
		}
	}

    /// <summary>
    /// Counts from startTime, so StartTimer must run first; started at 10.0 and stopped at 25.5
    /// adds 15.5.
    /// </summary>
    public void StopTimer() {
		endTime = Time.time;
		totalTime += endTime - startTime;
		startTime = 0;
		endTime = 0;
    }

    public void StartTimer() {
		startTime = Time.time;
    }

	public void Reset() {
		startTime = 0;
		endTime = 0;
		totalTime = 0;
	}

	/// <summary>
	/// Stopping and restarting banks the running interval so the total is current while timing
	/// continues.
	/// </summary>
	public float GetTotalTime() {
		StopTimer ();
		StartTimer ();

		return totalTime;
	}

	public string GetClearTime() {
		StopTimer();
	
		// The cast drops fractions, so 3725.9 seconds shows as "01:02:05".
		int totalSeconds = (int)totalTime;
		TimeSpan timeSpan = new TimeSpan(0, 0, totalSeconds);
		// 四捨五入されとるんかな？
		return timeSpan.ToString();
	}

	public int GetClearTimeMinute() {
		return ((int)totalTime) / 60;
	}

	public string GetTapCount() {
		if (LanguageManager.Instance.language == SystemLanguage.Japanese) {
			return tapCount + "回";
		}

		return tapCount.ToString();
	}

	public int GetTapCountInt() {
		return tapCount;
	}
}
