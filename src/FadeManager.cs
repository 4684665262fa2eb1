/*
 * Persistent singleton that hides scene changes behind a full-screen image. TransScene tweens the
 * image alpha from 0 to 1. When that ends, SceneChange starts a coroutine that asks MySceneManager
 * to move to the scene and checks its async entry at each frame end. Once loading is done, the
 * image fades back to 0, and FadeComplete stops it from blocking input. While isNowLoading is set,
 * Update cycles a loading label through dots. The class also carries position, direction and chase
 * data into the next scene, which Initialize resets.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
public class FadeManager : SingletonMonoBehaviour<FadeManager>
{
    public string dir = string.Empty;
    //フェード時のテクスチャ_Alpha値
    public Image image;
    public Text text;
    private float time = 0, fadeAlpha;
    private bool isBusy;
    private float r, g, b;
    private string scene;
    public List<string> sceneHistory = new List<string>();
    private bool isNowLoading;
    private float fadeInInterval;
    public bool isTakeOver;
    public Vector2 position;
    public bool isRun;
    public bool isChase;
    public float player_Enemy_distance;
    public bool isLoad = true;
    public bool isSuccessEscape;
    public Vector2 enemyPosition = new Vector2();

    // Use this for initialization
    protected void Awake()
    {
        // Copies created by later scene loads destroy themselves, so only the first instance
        // survives.
        if (this != Instance)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(this);
    }

    public void Initialize()
    {
        isTakeOver = false;
        isRun = false;
        isChase = false;
        sceneHistory.Clear();
        isLoad = true;
        player_Enemy_distance = 0;
        isSuccessEscape = false;
    }

    void Update()
    {
        if (!isNowLoading)
        {
            return;
        }
        // time runs from 0 to just over 4 seconds. It shows no dots below 1, one dot below 2, two
        // below 3 and three after that, then wraps to 0.
        if (time >= 3)
        {
            text.text = "NowLoading...";
        }
        else if (time >= 2)
        {
            text.text = "NowLoading..";
        }
        else if (time >= 1)
        {
            text.text = "NowLoading.";
        }
        else if (time >= 0)
        {
            text.text = "NowLoading";
        }
        time += Time.deltaTime;
        if (time > 4)
        {
            time = 0;
        }
    }

    void SetColor(string hex)
    {
        // Reads the first six hex characters as RGB bytes scaled to 0..1, so "FF8000" gives 1,
        // about 0.502 and 0. The string must have at least six characters.
        r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) / 255f;
        g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber) / 255f;
        b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber) / 255f;
    }

    public void LoadLevel(string scene, float interval, string hex, bool isNowLoading)
    {
        SetColor(hex);
        TransScene(scene, interval, interval, isNowLoading);
    }

    public void LoadLevel(string scene, float fadeOutInterval, float fadeInInterval, string hex, bool isNowLoading = false)
    {
        SetColor(hex);
        TransScene(scene, fadeOutInterval, fadeInInterval, isNowLoading);
    }

    /// <summary>
    /// Also stores the spawn position, direction and run state for the next scene, and sets
    /// isTakeOver to show that this data was supplied.
    /// </summary>
    public void LoadLevel(string scene, float fadeOutInterval, float fadeInInterval, string hex, bool isNowLoading, Vector2 position, string dir, bool isRun)
    {
        this.position = position;
        this.dir = dir;
        this.isRun = isRun;
        SetColor(hex);
        TransScene(scene, fadeOutInterval, fadeInInterval, isNowLoading);
        isTakeOver = true;
    }

    void TransScene(string scene, float fadeOutInterval, float fadeInInterval, bool isNowLoading)
    {
        // Blocking raycasts keeps clicks from reaching the scene while the fade runs.
        image.raycastTarget = true;
        this.scene = scene;
        this.fadeInInterval = fadeInInterval;
        this.isNowLoading = isNowLoading;
        // Keeps the two most recent targets: after A and B, loading C leaves B and C.
        sceneHistory.Add(scene);
        if (sceneHistory.Count > 2)
        {
            sceneHistory.RemoveAt(0);
        }
        // oncompletetarget makes iTween call SceneChange on this object when the fade-out ends.
        iTween.ValueTo(gameObject,
        iTween.Hash("from", 0, "to", 1, "time", fadeOutInterval,
        "onupdate", "SetValue",
        "oncomplete", "SceneChange",
        "oncompletetarget", gameObject));
    }

    void SceneChange()
    {
        StartCoroutine(_SceneChange());
    }

    IEnumerator _SceneChange()
    {
        MySceneManager.Instance.MoveTo(scene);
        while (true)
        {
            // Polled once per frame end until MySceneManager reports the target scene as done.
            if (MySceneManager.Instance.asyncs[scene].isDone)
            {
                if (isNowLoading)
                {
                    isNowLoading = false;
                    text.color = new Color(1, 1, 1, 0);
                }
                // A negative fadeInInterval skips the fade-in. The image stays opaque and only
                // stops blocking raycasts.
                if (fadeInInterval >= 0)
                {
                    iTween.ValueTo(gameObject,
                    iTween.Hash("from", 1, "to", 0, "time", fadeInInterval,
                    "onupdate", "SetValue",
                    "oncomplete", "FadeComplete",
                    "oncompletetarget", gameObject));
                }
                else
                {
                    FadeComplete();
                }
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Tweens from the image's current alpha to targetValue, after recolouring it with hex.
    /// </summary>
    public void Fade(float interval, float targetValue, string hex)
    {
        image.raycastTarget = true;
        SetColor(hex);
        float alpha = image.color.a;
        iTween.ValueTo(gameObject,
        iTween.Hash("from", alpha, "to", targetValue, "time", interval,
        "onupdate", "SetValue",
        "oncomplete", "FadeComplete",
        "oncompletetarget", gameObject));
    }

    void SetValue(float alpha)
    {
        image.color = new Color(r, g, b, alpha);
        // The label fades together with the screen only while loading is shown.
        if (isNowLoading)
        {
            text.color = new Color(1, 1, 1, alpha);
        }
    }

    void FadeComplete()
    {
        image.raycastTarget = false;
    }

    /// <summary>
    /// Shows the label in opaque black and starts the dot cycle in Update.
    /// </summary>
    public void NowLoading()
    {
        isNowLoading = true;
        text.color = new Color(0, 0, 0, 1);
    }

    public void StopNowLoading()
    {
        isNowLoading = false;
        text.color = new Color(0, 0, 0, 0);
    }
}
