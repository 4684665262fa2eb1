/*
 * Shows a paged document over a fading background, one page per click. DocumentStart loads the
 * pages, shows the first and fades background and text in. Each click while no fade runs either
 * fades the text out and back in with the next page or, after the last page, fades both out and
 * hides the object. iTween drives every fade and calls SetValue, SetBGValue and the completion
 * methods by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventDocument : MonoBehaviour {

	public Text uiText;
	public string[] scenarios;
	private int currentLine = 0;

	private string documentName;
	private bool isFade = false;
	private bool isEnd = false;
	private bool isSetNext = false;
	private float bgfrom;
	private float bgto;
	private float bgtime;
	private float from;
	private float to;
	private float time;

	#region 初期化

	public void DocumentStart(string documentName, float bgfrom, float bgto, float bgtime,  float from, float to, float time, bool isCenter) {
		isEnd = false;
		uiText.text = string.Empty;
        // Pages come from CutScenes/Document/ and are split on the page separator.
        scenarios = CutSceneUtil.GetDocumentData(documentName);
		gameObject.SetActive(true);
		DStart();
		this.documentName = documentName;
		this.bgfrom = bgfrom;
		this.bgto = bgto;
		this.bgtime = bgtime;
		this.from = from;
		this.to = to;
		this.time = time;
		
		if (isCenter) {
			gameObject.GetComponentInChildren<Text>().alignment = TextAnchor.UpperCenter;
		} else {
			gameObject.GetComponentInChildren<Text>().alignment = TextAnchor.UpperLeft;
		}
		BGFadeIn();
		FadeIn();
	}

	/// <summary>
	/// Shows the page at currentLine and advances it; currentLine starts at 0 and is reset only in
	/// End.
	/// </summary>
	private void DStart() {
		uiText.text = scenarios[currentLine];
		currentLine++;
	}

	void Update() {
		if (isEnd) {
			return;
		}

			// isFade ignores clicks while a text fade runs; with pages left the click turns the
			// page, otherwise it closes the document.
			if (currentLine < scenarios.Length && Input.GetMouseButtonDown(0) && isFade == false) {
				SetNextLine();
			} else if (currentLine >= scenarios.Length && Input.GetMouseButtonDown(0) && isFade == false) {
				FadeOut();
			}
	}
	#endregion

	#region 終了

	private void End() {
		isEnd = true;
		uiText.text = string.Empty;
		currentLine = 0;
		gameObject.SetActive(false);
	}
	#endregion

	#region 表示

	public void SetNextLine() {
		// isSetNext makes FadeOutComplete fade the next page in instead of ending, and keeps
		// FadeOut from fading the background.
		isSetNext = true;
		FadeOut();
	}

	private void BGFadeIn() {
		isFade = true;
		iTween.ValueTo(gameObject, iTween.Hash("from", bgfrom, "to", bgto, "time", bgtime, 
			"onupdate", "SetBGValue"));
	}

	private void FadeIn() {
		if (isSetNext) {
			uiText.text = scenarios[currentLine];
			currentLine++;
		}
		isFade = true;
		iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to, "time", time, 
			"onupdate", "SetValue", "oncomplete", "FadeInComplete"));
	}

	private void FadeOut() {
		isFade = true;
		// The text tween runs backwards from to to from; the background fade-out uses time, not
		// bgtime.
		iTween.ValueTo(gameObject, iTween.Hash("from", to, "to", from, "time", time, 
			"onupdate", "SetValue", "oncomplete", "FadeOutComplete"));
		if (isSetNext == false) {
			iTween.ValueTo(gameObject, iTween.Hash("from", bgto, "to", bgfrom, "time", time, 
				"onupdate", "SetBGValue"));
		}
	}

	private void FadeInComplete() {
		isFade = false;
		if (isSetNext) {
			isSetNext = false;
		}
	}

	private void FadeOutComplete() {
		isFade = false;
		if (isSetNext) {
			FadeIn();
		} else {
			End();
		}
	}

	private void SetBGValue(float alpha) {
		if (gameObject.GetComponent<Image>()) {
			Color color = gameObject.GetComponent<Image>().color;
			// Background alpha is capped at the text target: with bgto 0.8 and to 0.5 it never
			// exceeds 0.5.
			float bgAlpha = alpha > to ? to : alpha;
			gameObject.GetComponent<Image>().color = new Color(color.r, color.g, color.b, bgAlpha);
		} 
	}

	private void SetValue(float alpha) {
		if (gameObject.GetComponent<Text>()) {
			Color color = gameObject.GetComponent<Text>().color;
			gameObject.GetComponent<Text>().color = new Color(color.r, color.g, color.b, alpha);
		}
		SetValueChild(gameObject, alpha);
	}

	/// <summary>
	/// Recurses through every descendant so each nested Text gets the same alpha.
	/// </summary>
	private void SetValueChild(GameObject obj, float alpha) {
		if (obj.transform.childCount > 0) {
			for (int i = 0; i < obj.transform.childCount; ++i) {
				Transform child = obj.transform.GetChild(i);
				if (child.GetComponent<Text>()) {
					Color color = child.GetComponent<Text>().color;
					child.GetComponent<Text>().color = new Color(color.r, color.g, color.b, alpha);
				}

				if (child.childCount > 0) {
					SetValueChild(child.gameObject, alpha);
				}
            }
		}
	}

	#endregion
}
