using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

public class Ending : MonoBehaviour {

	public Text time;
	public Text tap;
	public Text rank;
	public Text tweet;
	public Text osusume;
	public Text review;
	public Text title;
	public GameObject progress;

	public string packageName;
	string path = string.Empty;

	private bool isButtonPressed = false;

	string successEscape;
	string escapeTime;
	string taps;
	string rank1;
	string rank2;
	string rank3;
	string rank4;
	string rank5;
	string rank6;
	string rank7;
	string rank8;
	string rank9;
	string rank10;
	string escapeGame;

	void Start () {
	}

	void OnEnable() {
		tweet.GetComponent<TextLocalizer>().Set();
		osusume.GetComponent<TextLocalizer>().Set();
		review.GetComponent<TextLocalizer>().Set();
		title.GetComponent<TextLocalizer>().Set();
		tweet.GetComponent<TextLocalizer>().SetText();
		osusume.GetComponent<TextLocalizer>().SetText();
		review.GetComponent<TextLocalizer>().SetText();
		title.GetComponent<TextLocalizer>().SetText();

		if (LanguageManager.Instance.language == SystemLanguage.Japanese) {
			successEscape = "ゴーストキャビンからの脱出に成功！";
			escapeTime = "脱出タイム - ";
			taps = "タップ回数 - ";
			rank1 = "ランク1 - SSS+";
			rank2 = "ランク2 - SSS";
			rank3 = "ランク3 - SS";
			rank4 = "ランク4 - S";
			rank5 = "ランク5 - A+";
			rank6 = "ランク6 - A";
			rank7 = "ランク7 - B";
			rank8 = "ランク8 - C";
			rank9 = "ランク9 - D";
			rank10 = "ランク10 - E";
			escapeGame = "脱出ゲーム";
		} else {
			successEscape = "Success to escape from the detective office!";
			escapeTime = "TIME - ";
			taps = "TAPS - ";
			rank1 = "Rank1 - SSS+";
			rank2 = "Rank2 - SSS";
			rank3 = "Rank3 - SS";
			rank4 = "Rank4 - S";
			rank5 = "Rank5 - A+";
			rank6 = "Rank6 - A";
			rank7 = "Rank7 - B";
			rank8 = "Rank8 - C";
			rank9 = "Rank9 - D";
			rank10 = "Rank10 - E";
			escapeGame = "EscapeGame";
		}

		time.text = escapeTime + GameTimer.Instance.GetClearTime();
		tap.text = taps + GameTimer.Instance.GetTapCount();

		int min = GameTimer.Instance.GetClearTimeMinute();
		int tapCount = GameTimer.Instance.GetTapCountInt();

		if (min <= 30) {
			if (tapCount <= 400)
				rank.text = rank1;
			else
				rank.text = rank2;
		} else if (min <= 60) {
			if (tapCount <= 500)
				rank.text = rank3;
			else
				rank.text = rank4;
		} else if (min <= 90) {
			if (tapCount <= 1000)
				rank.text = rank5;
			else
				rank.text = rank6;
		} else if (min <= 120) {
			if (tapCount <= 1500)
				rank.text = rank7;
			else
				rank.text = rank8;
		} else {
			if (tapCount <= 2000)
				rank.text = rank9;
			else
				rank.text = rank10;
		}
	}

	public void GotoTitle() {
		if (isButtonPressed) {
			return;
		}

		isButtonPressed = true;
		SoundManager.Instance.StopAllBGM();
		SoundManager.Instance.PlaySE("ok");
		FadeManager.Instance.LoadLevel("TitleMenu", 1F, 1F, "000000");
	}

	public void Osusume() {
		if (isButtonPressed) {
			return;
		}
		SoundManager.Instance.PlaySE("ok");
		StartCoroutine(_Osusume());
	}

	IEnumerator _Osusume() {
		yield return new WaitForSeconds(0.5F);

		var plugin = new AndroidJavaObject("jp.basicinc.gamefeat.android.sdk.controller.GameFeatAppController");
		var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		plugin.Call("show",new object[]{activity});
	}
	
	public void Review() {
		if (isButtonPressed) {
			return;
		}
		SoundManager.Instance.PlaySE("ok");
		StartCoroutine(_Review());
	}

	IEnumerator _Review() {
		yield return new WaitForSeconds(0.5F);
		Application.OpenURL("https://play.google.com/store/apps/details?id=jp.lorvirex." + packageName);
	}
	
	public void Tweet() {
		if (isButtonPressed) {
			return;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}
		
		path = Application.persistentDataPath + "/Screenshot.png";
		
		File.Delete(path);
		SoundManager.Instance.PlaySE("ok");

		StartCoroutine(_Tweet());
	}

	IEnumerator _Tweet() {
		yield return new WaitForSeconds(0.2F);
		StartCoroutine(ScreenShot());
	}

	IEnumerator ScreenShot() {
		Application.CaptureScreenshot ("Screenshot.png");
		yield return new WaitForEndOfFrame ();
		StartCoroutine(ShowIndicator());
	}

	IEnumerator ShowIndicator() {
		progress.SetActive(true);
		long filesize = 0;
		while (filesize == 0) {
			yield return new WaitForSeconds(0.3F);
			if (File.Exists(path)) {
				FileInfo f = new FileInfo(path);
				if(f != null) {
					filesize = f.Length;
				}
			}
		}
		StartCoroutine(HideIndicator());
	}

	IEnumerator HideIndicator() {
		progress.SetActive(false);
		yield return new WaitForSeconds(0.3F);

		string shareText = successEscape + "\n" + time.text + "\n" + tap.text + "\n" 
			+ rank.text + "\n";
		string url = "https://play.google.com/store/apps/details?id=jp.lorvirex." + packageName + "\n#" + escapeGame;

		#if UNITY_EDITOR
		#elif UNITY_ANDROID
		SocialConnector.Share(shareText, url, path);
		#endif
	}
}
