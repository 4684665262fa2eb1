/*
 * Settings screen that lets the player rearrange and resize four on-screen controls and toggle
 * sound options, then saves the result. Start applies stored SettingsData to the controls and
 * labels. A press on a control starts a timer in Update. Held for 1.5 seconds, the control becomes
 * draggable and follows the pointer until release; released sooner, it becomes the selected
 * control, is highlighted and can be resized by Size in 0.1 steps. Sound toggles update the labels
 * and SoundManager at once, but everything is written to storage only when Back is called, which
 * then returns to the title menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsScreen : MonoBehaviour
{
    public GameObject controlPanel;  // ボタンの設定のパネル
    public GameObject soundPanel;    // 音の設定のパネル

    public GameObject choose;       // 操作できるボタンを変更する時に選んだものについてくる(フレーム)
    /// <summary>
    /// Control picked by a short press; it stays selected across later presses and is the target of
    /// Size.
    /// </summary>
    private GameObject chooseButton;    // 選んだボタン
    // 今編集できるボタンたち
    public GameObject crossKey;     // 十字キー
    public GameObject checkButton;  // Yボタン
    public GameObject runButton;    // Bボタン
    public GameObject menuButton;   // メニューボタン
    /// <summary>
    /// Control currently being pressed; set by pressButton and cleared by upButton.
    /// </summary>
    private GameObject chooseMoveButton; // 動かすボタン

    private Vector3 movePosition;     // ボタンを動かす座標
    /// <summary>
    /// Seconds the current press has lasted, compared with 1.5 to switch into drag mode.
    /// </summary>
    private float time;             // 押してる時間経過
    private bool isPressed;         // 押しているかどうか
    /// <summary>
    /// True once a press has passed 1.5 seconds, which makes upButton treat the release as the end
    /// of a drag instead of a selection.
    /// </summary>
    private bool isMove;            // ボタンを変更できるかどうか
    // フレームの位置(z座標は必要ないから(0, 420), (-480, 420), (120, 420))のどちらか
    private Vector2 position = new Vector2(0f, 420f);

    /// <summary>
    /// These defaults match the initial values in SettingsData, so Reset and a first launch give
    /// the same layout.
    /// </summary>
    public Vector2 defaultCrossKeyPosition = new Vector2(0f, -695f);
    public Vector2 defaultCheckButtonPosition = new Vector2(280f, -455f);
    public Vector2 defaultRunButtonPosition = new Vector2(-400f, -815f);
    public Vector2 defaultMenuButtonPosition = new Vector2(445f, -870f);

    /// <summary>
    /// Working scale shared with the selected control: upButton copies the control's scale into it,
    /// and Size steps it and writes it back.
    /// </summary>
    private Vector3 size = new Vector3(1f, 1f, 1f);

    // サウンド設定
    private bool isBGM = true; // BGMのON、OFF
    private bool isSE = true;  // SEのON、OFF
    private bool isVibrate = true;  // 振動のON、OFF
    public Text bgm;   // BGMのテキスト(ON、OFF)
    public Text se;    // SEのテキスト(ON、OFF)
    public Text vib;    // 振動のテキスト(ON、OFF)
    public Slider slider;   // 音量

    public SaveManager saveManager; // セーブマネージャーのインスタンス

    private void Start() {
        SettingsData settingsData = saveManager.LoadSettingsData();
        // A missing settings entry still yields a full SettingsData, so every control gets a scale
        // and a position here.
        crossKey.transform.localScale = new Vector2(settingsData.crossKeySize, settingsData.crossKeySize);
        crossKey.transform.localPosition = settingsData.GetCrossKeyPosition();
        checkButton.transform.localScale = new Vector2(settingsData.checkButtonSize, settingsData.checkButtonSize);
        checkButton.transform.localPosition = settingsData.GetCheckButtonPosition();
        runButton.transform.localScale = new Vector2(settingsData.runButtonSize, settingsData.runButtonSize);
        runButton.transform.localPosition = settingsData.GetRunButtonPosition();
        menuButton.transform.localScale = new Vector2(settingsData.menuButtonSize, settingsData.menuButtonSize);
        menuButton.transform.localPosition = settingsData.GetMenuButtonPosition();

        isBGM = settingsData.isBGM;
        isSE = settingsData.isSE;
        isVibrate = settingsData.isVibrate;
        slider.value = settingsData.sliderValue;
        
        if (isBGM) bgm.text = "ON";
        else bgm.text = "OFF";

        if (isSE) se.text = "ON";
        else se.text = "OFF";

        if (isVibrate) vib.text = "ON";
        else vib.text = "OFF";
    }

    private void Update() {
        // Nothing happens between presses; pressButton opens this window and upButton closes it.
        if(isPressed){  // ボタンが押されている時
            time += Time.deltaTime;  // 押してる時間計測

            // 1.5秒押された場合
            if(!isMove){
                // Example: a press lasting 1.6 seconds crosses this test once. It sets isMove and
                // vibrates for 250 if vibration is enabled in SoundManager; later frames move the
                // control instead.
                if(time >= 1.5f){
                    isMove = true;
                    if (SoundManager.Instance.isVibrate) Vibration.Vibrate(250);
                }
            }else{
                // 移動できる場合のみ動き変更
                // スマホかどうか
                if((Application.platform == RuntimePlatform.Android) && (Application.platform == RuntimePlatform.IPhonePlayer)){  // 特定のプラットフォーム判定
                    Touch touch= Input.GetTouch(0);

                    // タッチ位置
                    if (touch.phase == TouchPhase.Moved){
                        movePosition = touch.position;
                    }

                }else{  // PCの場合
                    // タッチ位置
                    movePosition = Input.mousePosition;
                }
                
                // 指の動きにボタンを移動
                chooseMoveButton.transform.position = movePosition;
            }
            

        }
    }

    /// <summary>
    /// Restores the default layout and sound options on screen and in SoundManager; nothing is
    /// stored until Back. size becomes 0.8, so a later Size step on the still-selected control
    /// starts from 0.8.
    /// </summary>
    public void Reset(){
        SoundManager.Instance.PlaySE("ok");
        size.x = 0.8f;
        size.y = 0.8f;
        // 初めのサイズリセット

        crossKey.transform.localScale = size;
        crossKey.transform.localPosition = defaultCrossKeyPosition;

        checkButton.transform.localScale = size;
        checkButton.transform.localPosition = defaultCheckButtonPosition;

        runButton.transform.localScale = size;
        runButton.transform.localPosition = defaultRunButtonPosition;

        menuButton.transform.localScale = size;
        menuButton.transform.localPosition = defaultMenuButtonPosition;

        // 初めのサウンド設定
        isBGM = true;
        isSE = true;
        isVibrate = true;
        bgm.text = "ON";
        se.text = "ON";
        vib.text = "ON";
        slider.value = 0.5f;
        SoundManager.Instance.isBGM = true;
        SoundManager.Instance.isSE = true;
        SoundManager.Instance.isVibrate = true;
    }

    public void ChooseSettings(string settings){
        SoundManager.Instance.PlaySE("ok");
        // Any value other than "Control" falls through to the sound panel. The frame moves to x
        // -480 or x 120, while y stays at 420.
        if(settings == "Control"){  // 「コントローラー」を押された時
            // コントローラーのパネルを出力、ほか消す
            controlPanel.SetActive(true);
            soundPanel.SetActive(false);

            // 選択したものを枠で表示
            position.x = -480f;
            choose.transform.localPosition = position;
        }else{  // 「音で」を押された時
            // サウンドのパネルを出力、ほか消す
            controlPanel.SetActive(false);
            soundPanel.SetActive(true);

            // 選択したものを枠で表示
            position.x = 120f;
            choose.transform.localPosition = position;
        }
    }

    public void Size(string dir){
        // Does nothing until a control has been selected by a short press.
        if(chooseButton == null) return;

        // サイズ変更
        if(dir == "Up"){
            // The limit is tested before the step, so the scale can end slightly past 2 or below
            // 0.1. For example, 0.8 becomes 0.9 on "Up" and 0.7 on any other value.
            if(chooseButton.transform.localScale.x < 2f){
                // 拡大時
                size.x += 0.1f;
                size.y += 0.1f;
                chooseButton.transform.localScale = size;
            }
            
        }else{
            
            if(chooseButton.transform.localScale.x > 0.1f){
                // 縮小時
                size.x -= 0.1f;
                size.y -= 0.1f;
                chooseButton.transform.localScale = size;
            }
            
        }
    }

    /// <summary>
    /// Called when a control is pressed; restarting time at 0 makes each press measure its own
    /// hold.
    /// </summary>
    public void pressButton(GameObject button){   // ボタンを押した時
        isPressed = true;
        time = 0;
        
        chooseMoveButton = button;
    }

    public void upButton(){   // ボタンを押すのをやめた時
        isPressed = false;

        // 長押しで移動していた場合
        if(isMove){
            // A drag just ends, and the moved control is not selected.
            isMove = false;
            time = 0;
        }else{
            SoundManager.Instance.PlaySE("ok");
            // 短く押した場合は選択したボタンを表示してサイズを変えられるように
            for(int i = 0; i < crossKey.transform.childCount; i++){
                // The cross key's images are its children, while the other controls use their own
                // Image. All of them are reset to the unselected tint before the chosen one is
                // highlighted.
                crossKey.transform.GetChild(i).GetComponent<Image>().color = HexToColor("FFFFFF80");
            }
            
            checkButton.GetComponent<Image>().color = HexToColor("FFFFFF80");
            runButton.GetComponent<Image>().color = HexToColor("FFFFFF80");
            menuButton.GetComponent<Image>().color = HexToColor("FFFFFF80");

            chooseButton = chooseMoveButton;
            // The cross key is recognised by its GameObject name "CrossKey".
            if(chooseButton.name == "CrossKey"){
                for(int i = 0; i < crossKey.transform.childCount; i++){
                    crossKey.transform.GetChild(i).GetComponent<Image>().color = HexToColor("0048FF80");
                }
            }else{
                chooseButton.GetComponent<Image>().color = HexToColor("0048FF80");
            }

            // Copying the control's scale into size makes Size step from this control's current
            // value, not from the previously selected one's.
            size = chooseButton.transform.localScale;
        }
        // Clearing this field ends the press.
        chooseMoveButton = null;
    }

    /// <summary>
    /// "BGM" and "SE" toggle their own options, and any other value toggles vibration. Each label
    /// shows the new state, and SoundManager receives the new value immediately.
    /// </summary>
    public void SetSound(string type){
        switch(type){
            case "BGM":
                if(isBGM){
                    bgm.text = "OFF";
                }else{
                    bgm.text = "ON";
                }

                isBGM = !isBGM;
                SoundManager.Instance.isBGM = isBGM;
                break;

            case "SE":
                if(isSE){
                    se.text = "OFF";
                }else{
                    se.text = "ON";
                }

                isSE = !isSE;
                SoundManager.Instance.isSE = isSE;
                break;
            default:
                if(isVibrate){
                    vib.text = "OFF";
                }else{
                    vib.text = "ON";
                }

                isVibrate = !isVibrate;
                SoundManager.Instance.isVibrate = isVibrate;
                break;
        }
    }

    public void Back(){
        // Starts from a fresh SettingsData, so any field not copied below keeps its default. Only
        // the x of each scale is stored, and Start applies it to both axes.
        SettingsData settingsData = new SettingsData();
        settingsData.crossKeySize = crossKey.transform.localScale.x;
        settingsData.SetCrossKeyPosition(crossKey.transform.localPosition);

        settingsData.checkButtonSize = checkButton.transform.localScale.x;
        settingsData.SetCheckButtonPosition(checkButton.transform.localPosition);

        settingsData.runButtonSize = runButton.transform.localScale.x;
        settingsData.SetRunButtonPosition(runButton.transform.localPosition);

        settingsData.menuButtonSize = menuButton.transform.localScale.x;
        settingsData.SetMenuButtonPosition(menuButton.transform.localPosition);

        settingsData.isBGM = isBGM;
        settingsData.isSE = isSE;
        settingsData.isVibrate = isVibrate;
        
        settingsData.sliderValue = slider.value;

        // Saving happens before the scene load starts.
        saveManager.SaveSettingsData(settingsData);
        SoundManager.Instance.PlaySE("cancel");
        FadeManager.Instance.LoadLevel("TitleMenu", 0.5f, 0.5f, "000000", false);
    }

    // HEXをColorに
    private Color HexToColor(string hex)
    {
        // Needs at least six hex digits. A seventh and eighth digit set alpha; otherwise alpha
        // stays 255, so "A0B0C0" gives (160, 176, 192, 255).
        byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
        byte a = byte.Parse("ff", System.Globalization.NumberStyles.HexNumber);
 
        if(hex.Length > 6) {
            a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
        }
 
        return new Color32(r, g, b, a);
    }
}
