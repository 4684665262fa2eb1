/*
 * Plays scripted cut scenes. Start picks the first entry whose flag condition holds, and
 * CutSceneUtil turns it into timed steps of tagged commands that Update fires once the script
 * clock reaches each step's wait time. Play dispatches each command by its tag to audio, fades,
 * flags, items, text, choices and scene changes, while SetAction moves the camera or named event
 * objects, mostly through iTween. The script clock pauses while a text box or document waits on
 * the player, and a choice starts another script through ChooseStart. The class also runs the
 * enemy chase: it pauses the enemy during scripts, records the gap on scene changes and brings the
 * enemy back after a delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class CutScene : MonoBehaviour
{
    /// <summary>
    /// Parallel arrays read by index in Start. Entry i names a script, the flag that gates it and
    /// the value that flag must hold. An empty confirmFlag entry makes the script unconditional,
    /// and an empty name skips the entry.
    /// </summary>
    public string[] cutSceneName;
    public string[] confirmFlag;
    public int[] confirmValue;
    public MyCharacterController player;
    public GameObject controller;

    /// <summary>
    /// The loaded script. Each outer entry is one timed step whose first row carries the wait time
    /// at index 1. Every later row is a command whose index 0 is the tag passed to Play, and whose
    /// further entries are that command's fields.
    /// </summary>
    private List<List<List<string>>> cutScenes = new List<List<List<string>>>();
    /// <summary>
    /// Number of steps already fired in the current script. Update resumes scanning from here, and
    /// every start or stop path resets it to 0.
    /// </summary>
    private int cutSceneCount;
    /// <summary>
    /// True while a script is running. Update only fires steps and advances time while it is set,
    /// and the chase respawn branch only runs while it is clear.
    /// </summary>
    public bool isStart;
    public GameObject eventObjects;
    public GameObject eventText;
    public GameObject eventDocument;

    private string tempCamera;
    /// <summary>
    /// Per-object saves for the object TempPositionSave/TempPositionLoad actions, keyed by
    /// GameObject name. The camera uses the single tempCameraPosition/tempCameraRotation slot
    /// instead.
    /// </summary>
    private Dictionary<string, Vector3> tempObjPosition = new Dictionary<string, Vector3>();
    private Vector3 tempCameraPosition;
    private Dictionary<string, Vector3> tempObjRotation = new Dictionary<string, Vector3>();
    private Vector3 tempCameraRotation;

    /// <summary>
    /// State for the RotateAround action. SetAction sets it, and Update consumes it until the
    /// object's z angle lands in the window between rotateAroundBottom and rotateAroundTop.
    /// </summary>
    private bool isRotateAround;
    private GameObject rotateAroundObj;
    private float aroundX;
    private float aroundY;
    private float aroundZ;
    private float rotateAroundSpeed;
    private float rotateAroundTop;
    private float rotateAroundBottom;
    /// <summary>
    /// While isLookAt is set, Update turns the main camera toward lookAtObject every frame at
    /// lookAtSpeed.
    /// </summary>
    private bool isLookAt;
    private GameObject lookAtObject;
    private float lookAtSpeed = 1;

    /// <summary>
    /// Lines of the current message file, addressed by the index given in MESSAGE: and CHOOSE:
    /// steps. currentMessageScene records which file they came from, so END: and the cancel path
    /// can switch back to the active scene's file.
    /// </summary>
    private string[] messageList;
    private string currentMessageScene;

    /// <summary>
    /// Seconds elapsed since the current script started, compared against each step's wait time. It
    /// only grows while no text box or document is waiting on the player.
    /// </summary>
    private float time;

    /// <summary>
    /// Separator arrays for string.Split; the message file is split on "\n" only.
    /// </summary>
    private string[] newLine = { "\n" };
    private string[] comma = { "," };

    /// <summary>
    /// When isChase is set and no script runs, Update adds frame time to chaseWaitTime. Once it
    /// reaches enemyAppearTime, Update reactivates the enemy named by enemyName.
    /// </summary>
    public bool isChase;
    public string enemyName = "OwlHead";
    private System.Random rand = new System.Random();
    private float chaseWaitTime;
    private float enemyAppearTime;

    public GameObject chooseCanvas;

    /// <summary>
    /// Reused buffers, so RandomChase and Message do not allocate a new vector or list on each
    /// call.
    /// </summary>
    private Vector2 tempVector2 = new Vector2();
    private List<string> tempMessageList = new List<string>();

    /// <summary>
    /// Set by the ENDING: step. A flag value other than 3, 4 or 5 leaves endingPattern at whatever
    /// it already held.
    /// </summary>
    public string endingPattern;
    public string clearTime;

    void Start()
    {
        // The choice buttons are the children of this object's first child, and CHOOSE: addresses
        // them by position.
        chooseCanvas = this.gameObject.transform.GetChild(0).gameObject;

        // Messages are loaded before any script is picked, so MESSAGE: steps in an auto-started
        // script find messageList filled.
        SetCutSceneMessage(SceneManager.GetActiveScene().name);

        // Only the first matching entry starts, because break stops later entries from replacing
        // it. Example: with names {A, B} and flags {"door", ""}, A plays if flags["door"] equals
        // confirmValue[0]; otherwise B plays unconditionally.
        for (int i = 0; i < cutSceneName.Length; i++)
        {
            if (cutSceneName[i] != string.Empty && confirmFlag[i] != string.Empty && SingletonMonoBehaviour<FlagManager>.Instance.flags[confirmFlag[i]] == confirmValue[i])
            {
                cutScenes = CutSceneUtil.GetCutSceneData(cutSceneName[i]);
                CutScenesStart();

                break;
            }
            else if (cutSceneName[i] != string.Empty && confirmFlag[i] == string.Empty)
            {
                cutScenes = CutSceneUtil.GetCutSceneData(cutSceneName[i]);
                CutScenesStart();

                break;
            }
            else
            {
                // isStart is cleared for each non-matching entry, so with no match the scene
                // starts with no script running.
                isStart = false;
            }
        }

        // When the scene is entered during a chase, the distance FadeManager carried over from
        // SCENECHANGE: becomes the delay in seconds before Update brings the enemy back.
        if (SingletonMonoBehaviour<FadeManager>.Instance.isChase)
        {
            isChase = true;
            enemyAppearTime = SingletonMonoBehaviour<FadeManager>.Instance.player_Enemy_distance;
        }
    }

    /// <summary>
    /// Loads Resources/CutScenes/&lt;sceneName&gt;/message, puts the saved player name in place of
    /// every [NAME] token and splits the text into lines. If the asset is missing, messageList
    /// keeps its previous lines while currentMessageScene still changes to sceneName.
    /// </summary>
    public void SetCutSceneMessage(string sceneName)
    {
        currentMessageScene = sceneName;

        TextAsset loadText = (TextAsset)Resources.Load("CutScenes/" + sceneName + "/message");
        if (loadText != null)
        {
            string currentText = loadText.text;
            currentText = currentText.Replace("[NAME]", SingletonMonoBehaviour<FlagManager>.Instance.saveData.playerName);
            messageList = currentText.Split(newLine, StringSplitOptions.None);
        }
    }

    /// <summary>
    /// Reloads the active scene's message file after a GENERAL script or a choice has switched to
    /// another file.
    /// </summary>
    public void ResetCutSceneMessage()
    {
        SetCutSceneMessage(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Starts a named script at once, replacing any running one. Names containing GENERAL also swap
    /// in the GENERAL message file, which END: later swaps back.
    /// </summary>
    public void SetStart(string cutSceneName)
    {
        cutScenes = CutSceneUtil.GetCutSceneData(cutSceneName);

        //共通メッセージに書き換え
        if (cutSceneName.IndexOf("GENERAL") != -1)
        {
            SetCutSceneMessage("GENERAL");
        }

        CutScenesStart();
    }

    /// <summary>
    /// Shared start routine: it freezes the player, hides the on-screen controller, resets the step
    /// counter and clock, and pauses a moving enemy. It loads no data, so callers assign cutScenes
    /// first.
    /// </summary>
    void CutScenesStart()
    {
        if (player != null)
        {
            player.isControl = false;
            player.StopDir();
            player.StopMove();
        }

        if (controller != null)
        {
            controller.SetActive(false);
        }

        cutSceneCount = 0;
        time = 0;
        isStart = true;

        //敵が出現中なら移動を止める
        if (GetObject(enemyName) && GetObject(enemyName).GetComponent<AILerp>().canMove)
        {
            // isChase is set so that, after the script ends, the Update chase branch reactivates
            // the enemy at FadeManager.enemyPosition once chaseWaitTime reaches enemyAppearTime.
            GetObject(enemyName).GetComponent<AILerp>().canMove = false;
            isChase = true;
        }

        //ボタン戻す
        if (controller != null)
        {
            // Walks only the direct children of the CrossKey child and calls ResetButton on each
            // one that has an AndroidButton_UI.
            for (int i = 0; i < controller.transform.childCount; i++)
            {
                if (controller.transform.GetChild(i).name == "CrossKey")
                {
                    for (int ii = 0; ii < controller.transform.GetChild(i).childCount; ii++)
                    {
                        if (controller.transform.GetChild(i).GetChild(ii).GetComponent<AndroidButton_UI>())
                        {
                            controller.transform.GetChild(i).GetChild(ii).GetComponent<AndroidButton_UI>().ResetButton();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Click handler wired by CHOOSE:. It first closes the text box and every choice button. A
    /// target of "NULL" is the cancel choice: it plays the cancel sound and ends the script the
    /// same way END: does. Any other name starts that script.
    /// </summary>
    public void ChooseStart(string cutSceneName)
    {
        eventText.SetActive(false);
        eventText.GetComponent<EventText>().isChoose = false;

        chooseCanvas.SetActive(false);
        for (int i = 0; i < chooseCanvas.transform.childCount; i++)
        {
            chooseCanvas.transform.GetChild(i).gameObject.SetActive(false);
        }

        if (cutSceneName != "NULL")
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");
            cutScenes = CutSceneUtil.GetCutSceneData(cutSceneName);
            CutScenesStart();
        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("cancel");

            // If the choice came from a GENERAL script, the message file is switched back to the
            // active scene's.
            if (currentMessageScene != SceneManager.GetActiveScene().name)
            {
                ResetCutSceneMessage();
            }

            isStart = false;
            cutSceneCount = 0;
            time = 0;

            if (controller != null)
            {
                controller.SetActive(true);
            }

            if (player != null)
            {
                player.isControl = true;
            }
        }
    }

    /// <summary>
    /// Each frame: fires due script steps, advances the script clock, runs the chase respawn, and
    /// applies the RotateAround and LookAt motions. Those two motions keep running even after the
    /// script stops.
    /// </summary>
    void Update()
    {
        if (isStart == true)
        {
            // 途中で別のカットシーンが始まったら、前のカットシーンの残りは流さない
            List<List<List<string>>> playing = cutScenes;
            // Every unfired step whose wait time has been reached fires this frame. Wait times are
            // absolute offsets from the script start. Because cutSceneCount counts fired steps
            // rather than pointing at one, resuming at the right step relies on wait times being
            // in ascending order. Example: steps at 0, 0.5 and 2.0 with time at 0.6 fire the first
            // two and leave cutSceneCount at 2.
            for (int i = cutSceneCount; i < cutScenes.Count && cutScenes == playing; i++)
            {
                float waitTime = float.Parse(cutScenes[i][0][1]);
                if (time >= waitTime)
                {
                    // Counted before the commands run, so a step whose commands throw is still
                    // treated as fired and is not retried.
                    cutSceneCount++;

                    try
                    {
                        // リストのデータを再生
                        for (int ii = 1; ii < cutScenes[i].Count && cutScenes == playing; ii++)
                        {
                            string tag = cutScenes[i][ii][0];

                            // Play receives the whole row, so its fields start at index 1 after
                            // the tag.
                            Play(tag, cutScenes[i][ii]);
                        }
                    }
                    catch (ArgumentOutOfRangeException e)
                    {
                        // A row with too few fields ends its step here: later rows of the same
                        // step are skipped, but later steps still run.
                        print(e);
                    }
                }
            }

            // The clock stops while a text box or document is open, unless the text box
            // auto-advances. Steps after a message are therefore timed from when it closes, not
            // from when it opened.
            if ((eventText.activeSelf == false && eventDocument.activeSelf == false) ||
                (eventText.activeSelf == true && eventText.GetComponent<EventText>().isAutoNextLine == true))
            {
                time += Time.deltaTime;
            }
        }
        else if (isChase == true && isStart == false)
        {
            chaseWaitTime += Time.deltaTime;

            if (chaseWaitTime >= enemyAppearTime)
            {
                isChase = false;

                // Reached only when no script runs. The enemy gets the facing and position
                // FadeManager stored, then its pathfinding restarts with a roar.
                GetObject(enemyName).SetActive(true);
                GetObject(enemyName).GetComponent<MyCharacterController>().SetDir(SingletonMonoBehaviour<FadeManager>.Instance.dir);
                GetObject(enemyName).transform.localPosition = SingletonMonoBehaviour<FadeManager>.Instance.enemyPosition;
                GetObject(enemyName).GetComponent<AILerp>().MoveStart();
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("roar2");
            }
        }

        if (isRotateAround)
        {
            // Rotates about the world point (aroundX, aroundY, aroundZ), around the object's own
            // forward axis, at rotateAroundSpeed degrees per second.
            rotateAroundObj.transform.RotateAround(new Vector3(aroundX, aroundY, aroundZ), rotateAroundObj.transform.forward, rotateAroundSpeed * Time.deltaTime);

            // eulerAngles.z is reported in 0..360, so the window bounds are compared in that
            // range. Once the angle lands inside, the object snaps to the midpoint and the
            // rotation ends. With top 10 and bottom 0, it ends at z = 5.
            if (rotateAroundObj.transform.eulerAngles.z <= rotateAroundTop && rotateAroundObj.transform.eulerAngles.z >= rotateAroundBottom)
            {
                rotateAroundObj.transform.eulerAngles = new Vector3(0, 0, (rotateAroundTop + rotateAroundBottom) / 2);
                isRotateAround = false;
            }
        }

        if (isLookAt)
        {
            // Slerp by deltaTime * lookAtSpeed closes a fraction of the remaining angle each
            // frame. The camera eases toward the target and keeps tracking it as it moves, until
            // StopLookAt clears isLookAt.
            Camera.main.transform.rotation = Quaternion.Slerp(
                Camera.main.transform.rotation,
                Quaternion.LookRotation(lookAtObject.transform.position - Camera.main.transform.position), // 注視点へのベクトル
                Time.deltaTime * lookAtSpeed
            );
        }
    }

    /// <summary>
    /// Dispatches one script command by its tag. values[0] is the tag itself, and the command's
    /// fields start at values[1]. Unknown tags fall through the switch and do nothing.
    /// </summary>
    void Play(string tag, List<string> values)
    {
        switch (tag)
        {
            //アクション
            case "ACTION:":
                SetAction(values);
                break;
            //フェードアウト
            case "FADEOUT:":
                // FADEOUT: and FADEIN: both forward the same three fields to FadeManager.Fade, so
                // the field values rather than the tag decide the fade.
                SingletonMonoBehaviour<FadeManager>.Instance.Fade(float.Parse(values[1]), float.Parse(values[2]), values[3]);
                break;
            //フェードイン
            case "FADEIN:":
                SingletonMonoBehaviour<FadeManager>.Instance.Fade(float.Parse(values[1]), float.Parse(values[2]), values[3]);
                break;
            //SE再生
            case "PLAYSE:":
                PlaySE(values);
                break;
            //BGM再生
            case "PLAYBGM:":
                PlayBGM(values);
                break;
            //フェードBGM再生
            case "PLAYFADEBGM:":
                PlayFadeBGM(values);
                break;
            //再生してる音を停止
            case "STOPSOUND:":
                StopSound(values);
                break;
            //フェードアウト後の再生してる音を停止
            case "STOPFADESOUND:":
                StopFadeSound(values);
                break;
            //効果音
            case "SETSTOPSOUND:":
                SetStopSound(values);
                break;
            //フェードアウト後の効果音
            case "STOPFADESETSOUND:":
                StopFadeSetSound(values);
                break;
            //適応サウンドのボリュームを変更
            case "SETVOLUME:":
                SetVolume(values);
                break;
            //動画再生
            case "PLAYMOVIE:":
                // Handheld.PlayFullScreenMovie shows values[1] on a black background and lets any
                // input cancel it.
                Handheld.PlayFullScreenMovie(values[1], Color.black, FullScreenMovieControlMode.CancelOnInput);
                break;
            //メッセージ表示
            case "TEXT:":
                Text(values);
                break;
            //通常メッセージ表示
            case "MESSAGE:":
                // Shows the message block that starts at line values[1] of the current message
                // file, without auto-advance.
                Message(int.Parse(values[1]), false);
                break;
            //ドキュメント表示
            case "DOCUMENT:":
                Document(values);
                break;
            //シーン変更
            case "SCENECHANGE:":
                // During a chase, leaving the scene records how far behind the enemy is. The value
                // goes in FadeManager.player_Enemy_distance and sets the next scene's respawn
                // delay.
                if (SingletonMonoBehaviour<FadeManager>.Instance.isChase)
                {
                    if (GetObject(enemyName).activeSelf)
                    {
                        // The distance in local units is scaled by 5/16 and floored at 1.5.
                        // Example: 8 units apart gives 2.5; 3 units gives 0.9375, which is raised
                        // to 1.5.
                        float tempEnemy_Player_distance = Vector2.Distance((Vector2)player.transform.localPosition, (Vector2)GetObject(enemyName).transform.localPosition) * 5.0f / 16.0f;
                        if (tempEnemy_Player_distance < 1.5f)
                        {
                            tempEnemy_Player_distance = 1.5f;
                        }

                        SingletonMonoBehaviour<FadeManager>.Instance.player_Enemy_distance = tempEnemy_Player_distance;
                    }
                    else
                    {
                        // With the enemy not active, each further scene change adds 3. Going to
                        // the scene named by FadeManager.sceneHistory[0] resets the gap to 0.
                        SingletonMonoBehaviour<FadeManager>.Instance.player_Enemy_distance += 3;

                        if (values[1] == SingletonMonoBehaviour<FadeManager>.Instance.sceneHistory[0])
                        {
                            SingletonMonoBehaviour<FadeManager>.Instance.player_Enemy_distance = 0;
                        }
                    }

                    // A gap of 8 or more marks the escape as successful. Starting from 0 with the
                    // enemy hidden, that takes three scene changes (3, 6, 9).
                    if (SingletonMonoBehaviour<FadeManager>.Instance.player_Enemy_distance >= 8)
                    {
                        SingletonMonoBehaviour<FadeManager>.Instance.isSuccessEscape = true;
                    }
                }

                // Event object positions are saved before the load begins.
                eventObjects.GetComponent<EventObjects>().SaveObjectPosition();

                string scene = values[1];
                float fadeTime = float.Parse(values[2]);
                float fadeWaitTime = float.Parse(values[3]);
                string fadeName = values[4];
                // Fields: 1 scene, 2 fade time, 3 fade wait, 4 fade name, 5 loading flag.
                // Optionally, 6 and 7 give the spawn x and y and 8 the facing. "current" keeps the
                // player's own position or facing.
                bool isLoading = bool.Parse(values[5]);

                if (values.Count > 6)
                {
                    Vector2 position;
                    if (values[6] == "current")
                    {
                        // Assigning the Vector3 localPosition to a Vector2 drops z.
                        position = player.transform.localPosition;

                    }
                    else
                    {
                        position = new Vector2(float.Parse(values[6]), float.Parse(values[7]));
                    }

                    string dir = string.Empty;
                    if (values[8] == "current")
                    {
                        dir = player.dirState.ToString();
                    }
                    else
                    {
                        dir = values[8];
                    }

                    // The player's current run state is forwarded along with the spawn data.
                    SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel(scene, fadeTime, fadeWaitTime, fadeName, isLoading, position, dir, player.isRun);
                }
                else
                {
                    // Without spawn fields, LoadLevel gets only the scene and fade settings.
                    SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel(scene, fadeTime, fadeWaitTime, fadeName, isLoading);
                }
                break;
            //フラグ設定
            case "SETFLAG:":
                // flagvalue is declared in the switch's shared scope, so IFSETFLAG: and
                // IFSETNOTFLAG: assign this same variable; moving or removing this declaration
                // breaks them. "++" and "--" step the current value, so a flag at 3 becomes 4 or
                // 2. Anything else is parsed as the new value.
                int flagvalue = 0;
                if (values[2] == "++")
                {
                    flagvalue = SingletonMonoBehaviour<FlagManager>.Instance.flags[values[1]] + 1;
                }
                else if (values[2] == "--")
                {
                    flagvalue = SingletonMonoBehaviour<FlagManager>.Instance.flags[values[1]] - 1;
                }
                else
                {
                    flagvalue = int.Parse(values[2]);
                }

                SingletonMonoBehaviour<FlagManager>.Instance.SetFlag(values[1], flagvalue);
                break;
            case "IFSETFLAG:":
                // Conditional set: when flags[values[1]] equals values[2], flag values[3] is set
                // from values[4] by the same ++/--/number rule.
                if (SingletonMonoBehaviour<FlagManager>.Instance.flags[values[1]] == int.Parse(values[2]))
                {
                    flagvalue = 0;
                    if (values[4] == "++")
                    {
                        flagvalue = SingletonMonoBehaviour<FlagManager>.Instance.flags[values[3]] + 1;
                    }
                    else if (values[4] == "--")
                    {
                        flagvalue = SingletonMonoBehaviour<FlagManager>.Instance.flags[values[3]] - 1;
                    }
                    else
                    {
                        flagvalue = int.Parse(values[4]);
                    }

                    SingletonMonoBehaviour<FlagManager>.Instance.SetFlag(values[3], flagvalue);
                }
                break;
            case "IFSETNOTFLAG:":
                // Same as IFSETFLAG:, but it fires when the tested flag differs from values[2].
                if (SingletonMonoBehaviour<FlagManager>.Instance.flags[values[1]] != int.Parse(values[2]))
                {
                    flagvalue = 0;
                    if (values[4] == "++")
                    {
                        flagvalue = SingletonMonoBehaviour<FlagManager>.Instance.flags[values[3]] + 1;
                    }
                    else if (values[4] == "--")
                    {
                        flagvalue = SingletonMonoBehaviour<FlagManager>.Instance.flags[values[3]] - 1;
                    }
                    else
                    {
                        flagvalue = int.Parse(values[4]);
                    }

                    SingletonMonoBehaviour<FlagManager>.Instance.SetFlag(values[3], flagvalue);
                }
                break;
            case "SETITEMFLAG:":
                SingletonMonoBehaviour<ItemManager>.Instance.SetValue(values[1], int.Parse(values[2]));
                break;
            case "GETITEM:":
                // Without an amount field, the count set is 1.
                if (values.Count >= 3)
                {
                    SingletonMonoBehaviour<ItemManager>.Instance.SetValue(values[1], int.Parse(values[2]));
                }
                else
                {
                    SingletonMonoBehaviour<ItemManager>.Instance.SetValue(values[1], 1);
                }
                break;
            case "GETITEMDETAIL:":
                SingletonMonoBehaviour<ItemManager>.Instance.SetValue(values[1], int.Parse(values[2]));
                break;
            case "REMOVEITEM:":
                if (values.Count >= 3)
                {
                    SingletonMonoBehaviour<ItemManager>.Instance.RemoveValue(values[1], int.Parse(values[2]));
                }
                else
                {
                    SingletonMonoBehaviour<ItemManager>.Instance.RemoveValue(values[1], 0);
                }
                break;
            case "SETITEM:":
                SetItem(values);
                break;
            case "SETACTIVE:":
                // GetObject also finds inactive objects, so this can turn back on an object an
                // earlier step hid.
                GetObject(values[1]).SetActive(bool.Parse(values[2]));
                break;
            case "SETACTIVEALL:":
                // Only direct children of eventObjects are toggled; nested objects follow their
                // parent's active state through the hierarchy.
                for (int i = 0; i < eventObjects.transform.childCount; i++)
                {
                    eventObjects.transform.GetChild(i).gameObject.SetActive(bool.Parse(values[1]));
                }
                break;
            case "STARTPARTICLE:":
                GetObject(values[1]).GetComponent<ParticleSystem>().Play();
                break;
            case "STOPPARTICLE:":
                GetObject(values[1]).GetComponent<ParticleSystem>().Stop();
                break;
            case "PLAYMETHOD:":
                // Fields: object, component type name, method name and an optional single string
                // argument. Component.SendMessage reaches every MonoBehaviour on that GameObject,
                // not only the named component.
                if (values.Count < 5)
                {
                    GetObject(values[1]).GetComponent(values[2]).SendMessage(values[3]);
                }
                else
                {
                    GetObject(values[1]).GetComponent(values[2]).SendMessage(values[3], values[4]);
                }
                break;
            case "DETAILMODE:":
                // Stops the script without giving control back or showing the controller, unlike
                // END:.
                isStart = false;
                cutSceneCount = 0;
                time = 0;
                break;
            case "IFEVENT:":
                // Branch on one flag. If flag values[1] equals values[2], script values[3] runs.
                // Otherwise, when a sixth field exists and the flag equals values[4], script
                // values[5] runs. The old counters are cleared before SetStart reloads.
                if (SingletonMonoBehaviour<FlagManager>.Instance.flags[values[1]] == int.Parse(values[2]))
                {
                    isStart = false;
                    cutSceneCount = 0;
                    time = 0;
                    SetStart(values[3]);
                }
                else if (values.Count > 5 && SingletonMonoBehaviour<FlagManager>.Instance.flags[values[1]] == int.Parse(values[4]))
                {
                    isStart = false;
                    cutSceneCount = 0;
                    time = 0;
                    SetStart(values[5]);
                }
                break;
            case "IFEVENT+3:":
                // Runs script values[1] when three flags add up to values[2]. Example: flags 1, 0
                // and 1 with values[2] = 2 start it. Otherwise nothing starts and the current
                // script carries on.
                int expectedSum = int.Parse(values[2]);
                int flagSum = SingletonMonoBehaviour<FlagManager>.Instance.flags[values[3]] + SingletonMonoBehaviour<FlagManager>.Instance.flags[values[4]] + SingletonMonoBehaviour<FlagManager>.Instance.flags[values[5]];
                if (expectedSum == flagSum)
                {
                    SetStart(values[1]);
                }
                break;
            case "CHOOSE:":
                eventText.GetComponent<EventText>().isChoose = true;

                // values[1] is the prompt's message line, followed by label/script pairs from
                // values[2]. Loop i maps to button i - 2 and to labelIndex = 2i - 2: i = 2 uses
                // values[2] and values[3], and i = 3 uses values[4] and values[5]. With six fields
                // the loop stops at i = 4, so two buttons show.
                for (int i = 2; i < values.Count; i++)
                {
                    int labelIndex = i * 2 - 2;

                    if (labelIndex >= values.Count)
                    {
                        break;
                    }

                    GameObject button = chooseCanvas.transform.GetChild(i - 2).gameObject;
                    button.SetActive(true);

                    // Listeners are cleared because the same buttons are reused across choices.
                    // labelIndex is declared inside the loop, so each lambda captures its own
                    // pair.
                    button.GetComponent<Button>().onClick.RemoveAllListeners();
                    button.GetComponent<Button>().onClick.AddListener(() => ChooseStart(values[labelIndex + 1]));

                    Transform child = button.transform.GetChild(0);
                    Text txt = child.GetComponentInChildren<Text>();
                    txt.text = values[labelIndex];
                }

                // The prompt is shown after the buttons are set up. Script time then pauses while
                // the text box is open, until a button runs ChooseStart.
                Message(int.Parse(values[1]), false);
                break;
            //隠れるボタン出し隠し
            case "HIDE:":
                // Passes whether the enemy object is currently active.
                player.Hide(GetObject(enemyName).activeSelf);
                break;
            //バイブ
            case "VIBRATE:":
                if (SingletonMonoBehaviour<SoundManager>.Instance.isVibrate)
                {
                    // Converts seconds to whole milliseconds, truncated, so 0.25 becomes 250. The
                    // whole step is skipped when vibration is turned off in SoundManager.
                    float milliSec = float.Parse(values[1]) * 1000;
                    long millis = (long)milliSec;
                    Vibration.Vibrate(millis);
                }
                break;
            case "RESETCUTSCENEMESSAGE:":
                ResetCutSceneMessage();
                break;
            case "CONTROL:":
                // values[2] drives both the object's isControl and the on-screen controller's
                // visibility.
                GetObject(values[1]).GetComponent<MyCharacterController>().isControl = bool.Parse(values[2]);
                controller.SetActive(bool.Parse(values[2]));
                break;
            case "ENDING:":
                #region エンディング
                {
                    // Writes the difficulty and clear time into the Result text. The text under
                    // EndTweet's first child is then set from the nakaniwa2Exit flag, where 5, 4
                    // and 3 map to the three endings.
                    clearTime = SingletonMonoBehaviour<GameTimer>.Instance.GetClearTime();

                    //クリア情報取得
                    GetObject("Result").GetComponent<Text>().text = "難易度\n" + SingletonMonoBehaviour<FlagManager>.Instance.saveData.difficulty + "\n\n\nクリアタイム\n" + clearTime;


                    int exitFlag = SingletonMonoBehaviour<FlagManager>.Instance.flags["nakaniwa2Exit"];

                    GameObject endingTweet = GetObject("EndTweet");
                    Transform child = endingTweet.transform.GetChild(0);
                    Text txt = child.GetComponentInChildren<Text>();
                    switch (exitFlag)
                    {
                        case 5:
                            endingPattern = "HAPPY END";
                            break;
                        case 4:
                            endingPattern = "BAD END 2";
                            break;
                        case 3:
                            endingPattern = "BAD END 1";
                            break;
                    }
                    txt.text = endingPattern;
                }
                #endregion
                break;
            case "END:":
                // A GENERAL or other switched message file is swapped back before the script ends.
                if (currentMessageScene != SceneManager.GetActiveScene().name)
                {
                    ResetCutSceneMessage();
                }

                // Resets the counters and hands control back. This is the normal end of a script,
                // and it matches the cancel path in ChooseStart.
                isStart = false;
                cutSceneCount = 0;
                time = 0;

                if (controller != null)
                {
                    controller.SetActive(true);
                }

                if (player != null)
                {
                    player.isControl = true;
                }
                break;
        }
    }

    /// <summary>
    /// Runs an ACTION: command. values[1] is "Camera" for the main camera or else an event object's
    /// name, values[2] is the action, and later fields are its arguments. Most motion goes through
    /// iTween with local coordinates and a named ease type.
    /// </summary>
    void SetAction(List<string> values)
    {
        if (values[1] == "Camera")
        {
            switch (values[2])
            {
                case "MoveTo":

                    float x = float.Parse(values[3]);
                    float y = float.Parse(values[4]);
                    float z = float.Parse(values[5]);
                    float t = float.Parse(values[6]);
                    string easeType = values[7];

                    // Duration rule shared by the move actions. A t between -2 and -1 means
                    // walking pace; -2 or less means running pace. Either one is the longer of the
                    // x and y distances in 0.5-unit cells, times moveCellWalk or moveCellRun, with
                    // z ignored. Example: a 2-unit x move at walking pace takes 4 × moveCellWalk.
                    // Any other t is used as seconds.
                    float tempXMove = Camera.main.transform.localPosition.x - x;
                    if (tempXMove < 0)
                    {
                        tempXMove = tempXMove * -1;
                    }

                    float tempYMove = Camera.main.transform.localPosition.y - y;
                    if (tempYMove < 0)
                    {
                        tempYMove = tempYMove * -1;
                    }


                    float maxMove;
                    if (tempXMove > tempYMove)
                    {
                        maxMove = tempXMove;
                    }
                    else
                    {
                        maxMove = tempYMove;
                    }

                    if (t <= -2)
                    {
                        t = maxMove / 0.5f * MyCharacterController.moveCellRun;
                    }
                    else if (t <= -1)
                    {
                        t = maxMove / 0.5f * MyCharacterController.moveCellWalk;
                    }

                    // The camera moves in full 3D, unlike object MoveTo, which passes only x and
                    // y.
                    iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(x, y, z), "time", t, "islocal", true, "easeType", easeType));
                    break;
                case "MoveAdd":
                    float moveX = float.Parse(values[3]);
                    float moveY = float.Parse(values[4]);
                    float moveZ = float.Parse(values[5]);
                    t = float.Parse(values[6]);

                    // MoveAdd measures the offset itself, not the distance to a target.
                    tempXMove = moveX >= 0 ? moveX : moveX * -1;
                    tempYMove = moveY >= 0 ? moveY : moveY * -1;

                    maxMove = tempXMove > tempYMove ? tempXMove : tempYMove;

                    if (t <= -2)
                    {
                        t = maxMove / 0.5f * MyCharacterController.moveCellRun;
                    }
                    else if (t <= -1)
                    {
                        t = maxMove / 0.5f * MyCharacterController.moveCellWalk;
                    }

                    easeType = values[7];

                    iTween.MoveAdd(Camera.main.gameObject, iTween.Hash("amount", new Vector3(moveX, moveY, moveZ), "time", t, "islocal", true, "easeType", easeType));
                    break;
                case "RotateTo":
                    x = float.Parse(values[3]);
                    y = float.Parse(values[4]);
                    z = float.Parse(values[5]);
                    t = float.Parse(values[6]);
                    easeType = values[7];

                    iTween.RotateTo(Camera.main.gameObject, iTween.Hash("rotation", new Vector3(x, y, z), "time", t, "islocal", true, "easeType", easeType));
                    break;
                case "RotateAdd":
                    float rotateX = float.Parse(values[3]);
                    float rotateY = float.Parse(values[4]);
                    float rotateZ = float.Parse(values[5]);
                    t = float.Parse(values[6]);
                    easeType = values[7];

                    iTween.RotateAdd(Camera.main.gameObject, iTween.Hash("amount", new Vector3(rotateX, rotateY, rotateZ), "time", t, "islocal", true, "easeType", easeType));
                    break;
                case "FOVTo":
                    float fov = float.Parse(values[3]);
                    t = float.Parse(values[4]);

                    // iTween.ValueTo tweens the field of view and calls UpdateFieldOfView on this
                    // object by name on each update. That method must keep its name and its single
                    // float parameter.
                    iTween.ValueTo(this.gameObject, iTween.Hash(
                        "from", Camera.main.GetComponent<Camera>().fieldOfView,
                        "to", fov,
                        "time", t,
                        "onUpdate", "UpdateFieldOfView"));
                    break;
                case "LookAt":
                    lookAtObject = GetObject(values[3]);
                    // The look stays on until a StopLookAt action, and Update does the turning.
                    lookAtSpeed = float.Parse(values[4]);
                    isLookAt = true;
                    break;
                case "StopLookAt":
                    #region カメラ傾き修正
                    // Zeroes the camera's local z angle and keeps x and y, so the camera ends the
                    // look level.
                    Vector3 tempAngle = Camera.main.transform.localEulerAngles;
                    Camera.main.transform.localEulerAngles = new Vector3(tempAngle.x, tempAngle.y, 0);
                    #endregion

                    lookAtObject = null;
                    isLookAt = false;
                    break;
                case "Animation":
                    Camera.main.gameObject.GetComponent<Animation>().Play(values[3]);
                    break;
                case "TempPositionSave":
                    // A single slot: a second save overwrites the first, and TempPositionLoad does
                    // not clear it.
                    tempCameraPosition = Camera.main.transform.localPosition;
                    tempCameraRotation = Camera.main.transform.localEulerAngles;
                    break;
                case "TempPositionLoad":
                    t = float.Parse(values[3]);
                    easeType = values[4];

                    iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(tempCameraPosition.x, tempCameraPosition.y, tempCameraPosition.z), "time", t, "islocal", true, "easeType", easeType));
                    iTween.RotateTo(Camera.main.gameObject, iTween.Hash("rotation", new Vector3(tempCameraRotation.x, tempCameraRotation.y, tempCameraRotation.z), "time", t, "islocal", true, "easeType", easeType));
                    break;
                case "SetFilmColor":
                    // Tints the first SpriteRenderer under the camera and stores the hex string in
                    // saveData.filmColor.
                    Camera.main.GetComponentInChildren<SpriteRenderer>().color = HexToColor(values[3]);
                    SingletonMonoBehaviour<FlagManager>.Instance.saveData.filmColor = values[3];
                    break;
                case "LightOn":
                    // Only direct children of the camera that carry a Light are switched.
                    for (int i = 0; i < Camera.main.transform.childCount; i++)
                    {
                        if (Camera.main.transform.GetChild(i).GetComponent<Light>())
                        {
                            Camera.main.transform.GetChild(i).gameObject.SetActive(true);
                        }
                    }
                    break;
                case "LightOff":
                    for (int i = 0; i < Camera.main.transform.childCount; i++)
                    {
                        if (Camera.main.transform.GetChild(i).GetComponent<Light>())
                        {
                            Camera.main.transform.GetChild(i).gameObject.SetActive(false);
                        }
                    }
                    break;
            }
        }
        else
        {
            GameObject obj = GetObject(values[1]);

            switch (values[2])
            {
                case "MoveTo":

                    float x = float.Parse(values[3]);
                    float y = float.Parse(values[4]);
                    float z = float.Parse(values[5]);
                    float t = float.Parse(values[6]);
                    string easeType = values[7];


                    float tempX = obj.transform.localPosition.x;
                    float tempY = obj.transform.localPosition.y;

                    float tempXMove = tempX - x;
                    if (tempXMove < 0)
                    {
                        tempXMove = tempXMove * -1;
                    }

                    float tempYMove = tempY - y;
                    if (tempYMove < 0)
                    {
                        tempYMove = tempYMove * -1;
                    }

                    // Duration follows the same walk (-1) and run (-2) rule as the camera moves,
                    // with a tie between the axes going to the y distance.
                    if (tempXMove <= tempYMove)
                    {
                        if (t <= -2)
                        {
                            t = tempYMove / 0.5f * MyCharacterController.moveCellRun;
                        }
                        else if (t <= -1)
                        {
                            t = tempYMove / 0.5f * MyCharacterController.moveCellWalk;
                        }
                    }
                    else
                    {
                        if (t <= -2)
                        {
                            t = tempXMove / 0.5f * MyCharacterController.moveCellRun;
                        }
                        else if (t <= -1)
                        {
                            t = tempXMove / 0.5f * MyCharacterController.moveCellWalk;
                        }
                    }

                    // Only x and y are given to iTween, so the object's z stays unchanged.
                    iTween.MoveTo(obj, iTween.Hash("x", x, "y", y, "time", t, "islocal", true, "easeType", easeType));
                    break;
                case "MoveAdd":
                    float moveX = float.Parse(values[3]);
                    float moveY = float.Parse(values[4]);
                    t = float.Parse(values[5]);

                    tempXMove = moveX < 0 ? moveX * -1 : moveX;
                    tempYMove = moveY < 0 ? moveY * -1 : moveY;

                    float maxMove = tempXMove > tempYMove ? tempXMove : tempYMove;

                    if (t <= -2)
                    {
                        t = maxMove / 0.5f * MyCharacterController.moveCellRun;
                    }
                    else if (t <= -1)
                    {
                        t = maxMove / 0.5f * MyCharacterController.moveCellWalk;
                    }

                    easeType = values[6];

                    // The offset is 2D, with z fixed at 0. The ease type comes from values[6], one
                    // field earlier than in the camera's MoveAdd.
                    iTween.MoveAdd(obj, iTween.Hash("amount", new Vector3(moveX, moveY, 0), "time", t, "islocal", true, "easeType", easeType));
                    break;
                case "AngleAdd":
                    float angle = float.Parse(values[3]);
                    t = float.Parse(values[4]);
                    easeType = values[5];


                    // Adds angle degrees about z only.
                    iTween.RotateAdd(obj, iTween.Hash("z", angle, "time", t, "islocal", true, "easeType", easeType));
                    break;
                case "CharaMove":
                    x = float.Parse(values[3]);
                    y = float.Parse(values[4]);
                    t = float.Parse(values[5]);

                    // Optional trailing fields: values[6] is a bool, and values[7] and values[8]
                    // are strings. Each missing one defaults to false or an empty string.
                    if (values.Count >= 9)
                    {
                        obj.GetComponent<MyCharacterController>().SetEventMove(x, y, t, bool.Parse(values[6]), values[7], values[8]);
                    }
                    else if (values.Count >= 8)
                    {
                        obj.GetComponent<MyCharacterController>().SetEventMove(x, y, t, bool.Parse(values[6]), values[7], string.Empty);
                    }
                    else if (values.Count >= 7)
                    {
                        obj.GetComponent<MyCharacterController>().SetEventMove(x, y, t, bool.Parse(values[6]), string.Empty, string.Empty);
                    }
                    else
                    {
                        obj.GetComponent<MyCharacterController>().SetEventMove(x, y, t, false, string.Empty, string.Empty);
                    }

                    break;
                case "CharaMoveAdd":
                    x = float.Parse(values[3]);
                    y = float.Parse(values[4]);
                    t = float.Parse(values[5]);

                    if (values.Count >= 9)
                    {
                        obj.GetComponent<MyCharacterController>().SetEventMoveAdd(x, y, t, bool.Parse(values[6]), values[7], values[8]);
                    }
                    else if (values.Count >= 8)
                    {
                        obj.GetComponent<MyCharacterController>().SetEventMoveAdd(x, y, t, bool.Parse(values[6]), values[7], string.Empty);
                    }
                    else if (values.Count >= 7)
                    {
                        obj.GetComponent<MyCharacterController>().SetEventMoveAdd(x, y, t, bool.Parse(values[6]), string.Empty, string.Empty);
                    }
                    else
                    {
                        obj.GetComponent<MyCharacterController>().SetEventMoveAdd(x, y, t, false, string.Empty, string.Empty);
                    }

                    break;
                case "CharaFixMove":
                    float distance = float.Parse(values[3]);
                    t = float.Parse(values[4]);

                    // Moves distance along the axis of the object's current facing: x for Left or
                    // Right, y for Top or Bottom. The sign is left as given, and the facing name
                    // is passed for both string arguments. Any other DirState does nothing.
                    switch (obj.GetComponent<MyCharacterController>().dirState)
                    {
                        case MyCharacterController.DirState.Left:
                            obj.GetComponent<MyCharacterController>().SetEventMoveAdd(distance, 0, t, bool.Parse(values[5]), "Left", "Left");
                            break;
                        case MyCharacterController.DirState.Right:
                            obj.GetComponent<MyCharacterController>().SetEventMoveAdd(distance, 0, t, bool.Parse(values[5]), "Right", "Right");
                            break;
                        case MyCharacterController.DirState.Top:
                            obj.GetComponent<MyCharacterController>().SetEventMoveAdd(0, distance, t, bool.Parse(values[5]), "Top", "Top");
                            break;
                        case MyCharacterController.DirState.Bottom:
                            obj.GetComponent<MyCharacterController>().SetEventMoveAdd(0, distance, t, bool.Parse(values[5]), "Bottom", "Bottom");
                            break;
                    }
                    break;
                case "CharaDir":
                    string dir = values[3];
                    obj.GetComponent<MyCharacterController>().SetEventDir(dir);
                    break;
                case "TalkDir":
                    // Turns the object to face the player by taking the opposite of the player's
                    // facing. A player facing Left makes the object face Right.
                    switch (player.dirState)
                    {
                        case MyCharacterController.DirState.Left:
                            obj.GetComponent<MyCharacterController>().SetEventDir("Right");
                            break;
                        case MyCharacterController.DirState.Right:
                            obj.GetComponent<MyCharacterController>().SetEventDir("Left");
                            break;
                        case MyCharacterController.DirState.Top:
                            obj.GetComponent<MyCharacterController>().SetEventDir("Bottom");
                            break;
                        case MyCharacterController.DirState.Bottom:
                            obj.GetComponent<MyCharacterController>().SetEventDir("Top");
                            break;
                    }
                    break;
                case "RotateAdd":
                    float rotateX = float.Parse(values[3]);
                    float rotateY = float.Parse(values[4]);
                    float rotateZ = float.Parse(values[5]);
                    t = float.Parse(values[6]);
                    easeType = values[7];

                    iTween.RotateAdd(obj, iTween.Hash("amount", new Vector3(rotateX, rotateY, rotateZ), "time", t, "islocal", true, "easeType", easeType));
                    break;
                case "RotateAround":
                    // Only stores parameters; Update rotates the object each frame until its z
                    // angle reaches the window.
                    rotateAroundObj = obj;
                    aroundX = float.Parse(values[3]);
                    aroundY = float.Parse(values[4]);
                    aroundZ = float.Parse(values[5]);
                    rotateAroundSpeed = float.Parse(values[6]);
                    rotateAroundTop = float.Parse(values[7]);
                    rotateAroundBottom = float.Parse(values[8]);
                    isRotateAround = true;
                    break;
                case "RotateTo":
                    x = float.Parse(values[3]);
                    y = float.Parse(values[4]);
                    z = float.Parse(values[5]);
                    t = float.Parse(values[6]);
                    easeType = values[7];

                    iTween.RotateTo(obj, iTween.Hash("rotation", new Vector3(x, y, z), "time", t, "islocal", true, "easeType", easeType));
                    break;
                case "ScaleTo":
                    x = float.Parse(values[3]);
                    y = float.Parse(values[4]);
                    z = float.Parse(values[5]);
                    t = float.Parse(values[6]);
                    easeType = values[7];

                    iTween.ScaleTo(obj, iTween.Hash("scale", new Vector3(x, y, z), "time", t, "islocal", true, "easeType", easeType));
                    break;
                case "FadeIn":
                    // The three float fields are forwarded to FadeImageManagerAttach unchanged.
                    obj.GetComponent<FadeImageManagerAttach>().FadeIn(float.Parse(values[3]), float.Parse(values[4]), float.Parse(values[5]));
                    break;
                case "FadeOut":
                    obj.GetComponent<FadeImageManagerAttach>().FadeOut(float.Parse(values[3]), float.Parse(values[4]), float.Parse(values[5]));
                    break;
                case "SortOrder":
                    obj.GetComponent<Canvas>().sortingOrder = int.Parse(values[3]);
                    break;
                case "TempPositionSave":
                    // Dictionary.Add throws on an existing key, so an object must be loaded before
                    // it is saved again. Objects sharing a name also share a key.
                    tempObjPosition.Add(obj.name, obj.transform.localPosition);
                    tempObjRotation.Add(obj.name, obj.transform.localEulerAngles);
                    break;
                case "TempPositionLoad":

                    t = float.Parse(values[3]);
                    easeType = values[4];

                    // The indexer throws if no save exists for this name. Both entries are removed
                    // after the tweens start, so the next save can Add again.
                    Vector3 savedPosition = tempObjPosition[obj.name];
                    iTween.MoveTo(obj, iTween.Hash("position", new Vector3(savedPosition.x, savedPosition.y, savedPosition.z), "time", t, "islocal", true, "easeType", easeType));

                    Vector3 savedRotation = tempObjRotation[obj.name];
                    iTween.RotateTo(obj, iTween.Hash("rotation", new Vector3(savedRotation.x, savedRotation.y, savedRotation.z), "time", t, "islocal", true, "easeType", easeType));

                    tempObjPosition.Remove(obj.name);
                    tempObjRotation.Remove(obj.name);
                    break;
                case "Animation":
                    break;
                case "Animator":
                    obj.GetComponent<Animator>().SetBool(values[3], bool.Parse(values[4]));
                    break;
                case "AnimatorPlay":
                    Animator animator = obj.GetComponent<Animator>();
                    // Speed is set before Play, so the state starts at that rate.
                    animator.speed = float.Parse(values[4]);
                    animator.Play(values[3]);
                    break;
                case "RigidbodyGravity":
                    obj.GetComponent<Rigidbody>().useGravity = bool.Parse(values[3]);
                    break;
                case "RigidbodyKinematic":
                    obj.GetComponent<Rigidbody>().isKinematic = bool.Parse(values[3]);
                    break;
                case "PositionSave":
                    obj.GetComponent<OnEvent>().isPositionSave = bool.Parse(values[3]);
                    break;
                case "RollNeck":
                    obj.GetComponent<GhostController>().RollNeck();
                    break;
                case "ChaseStart":
                    // Starts a chase: sets OwlHeadChasing to 1, starts the object's pathfinding
                    // and tells FadeManager a chase is on, so scene changes track the distance.
                    SingletonMonoBehaviour<FlagManager>.Instance.SetFlag("OwlHeadChasing", 1);
                    obj.GetComponent<AILerp>().MoveStart();
                    SingletonMonoBehaviour<FadeManager>.Instance.isChase = true;
                    break;
                case "ChaseContinue":
                    if (SingletonMonoBehaviour<FadeManager>.Instance.isChase)
                    {
                        // Resumes an enemy paused by CutScenesStart, but only while FadeManager
                        // still reports a chase.
                        obj.GetComponent<AILerp>().canMove = true;
                    }
                    break;
                case "RandomChase":
                    #region 隠れ先をランダムで探して捕食する
                    // rand.Next(10) returns 0 to 9, so an ambush happens on one call in ten;
                    // otherwise nothing happens.
                    if (rand.Next(10) == 0)
                    {
                        obj.SetActive(true);

                        float tempEnemyX = float.Parse(values[3]);
                        float tempEnemyY = float.Parse(values[4]);

                        bool isLeftDir = bool.Parse(values[5]);
                        bool isRightDir = bool.Parse(values[6]);
                        bool isTopDir = bool.Parse(values[7]);
                        bool isBottomDir = bool.Parse(values[8]);
                        bool isDir = false;

                        // Allowed directions are checked in the order Left, Right, Top, Bottom
                        // against the player's movement or facing. The first match offsets the
                        // spawn point by +9 x, -9 x, -16 y or +14 y. Example: spawn (2, 3), Left
                        // allowed and the player facing Left put the enemy at (11, 3), facing
                        // Left.
                        if (isLeftDir == true && (player.moveState == MyCharacterController.MoveState.Left || player.dirState == MyCharacterController.DirState.Left))
                        {
                            isDir = true;
                            tempEnemyX += 9;
                            obj.GetComponent<MyCharacterController>().SetDir("Left");
                        }
                        else if (isRightDir == true && (player.moveState == MyCharacterController.MoveState.Right || player.dirState == MyCharacterController.DirState.Right))
                        {
                            isDir = true;
                            tempEnemyX -= 9;
                            obj.GetComponent<MyCharacterController>().SetDir("Right");
                        }
                        else if (isTopDir == true && (player.moveState == MyCharacterController.MoveState.Top || player.dirState == MyCharacterController.DirState.Top))
                        {
                            isDir = true;
                            tempEnemyY -= 16;
                            obj.GetComponent<MyCharacterController>().SetDir("Top");
                        }
                        else if (isBottomDir == true && (player.moveState == MyCharacterController.MoveState.Bottom || player.dirState == MyCharacterController.DirState.Bottom))
                        {
                            isDir = true;
                            tempEnemyY += 14;
                            obj.GetComponent<MyCharacterController>().SetDir("Bottom");
                        }

                        // With no matching direction, the object activated above is hidden again.
                        if (isDir == true)
                        {
                            isDir = false;

                            //オウルヘッドの配置
                            SingletonMonoBehaviour<FlagManager>.Instance.SetFlag("OwlHeadChasing", 1);
                            tempVector2.x = tempEnemyX;
                            tempVector2.y = tempEnemyY;
                            obj.transform.localPosition = tempVector2;

                            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("roar2");

                            // Chase is invoked by name after 0.6 s, so the roar plays before the
                            // enemy starts moving; renaming Chase breaks this call.
                            Invoke("Chase", 0.6f);
                        }
                        else
                        {
                            obj.SetActive(false);
                        }
                    }
                    #endregion
                    break;
                case "Dead":
                    obj.GetComponent<MyCharacterController>().Dead(false);
                    break;
            }
        }
    }

    /// <summary>
    /// Delayed second half of RandomChase: switches to the nightmare BGM, starts the enemy's
    /// pathfinding and flags the chase in FadeManager.
    /// </summary>
    void Chase()
    {
        //チェイス時のBGM再生
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("nightmare", true);
        GetObject(enemyName).GetComponent<AILerp>().MoveStart();
        SingletonMonoBehaviour<FadeManager>.Instance.isChase = true;
    }

    Vector3 LerpAngle(Quaternion a, Quaternion b, float t)
    {
        float angleX = Mathf.LerpAngle(a.x, b.x, t);
        float angleY = Mathf.LerpAngle(a.y, b.y, t);
        float angleZ = Mathf.LerpAngle(a.z, b.z, t);

        return new Vector3(angleX, angleY, angleZ);
    }

    /// <summary>
    /// Parses "RRGGBB" or "RRGGBBAA" hex, with alpha 255 unless given. Example: "FF000080" yields
    /// red at alpha 128.
    /// </summary>
    Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte a = byte.Parse("ff", System.Globalization.NumberStyles.HexNumber);
        if (hex.Length > 6)
        {
            a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        }

        return new Color32(r, g, b, a);
    }

    /// <summary>
    /// Target of the FOVTo tween's onUpdate; it is reached by name, not by a direct call.
    /// </summary>
    private void UpdateFieldOfView(float fieldOfView)
    {
        Camera.main.GetComponent<Camera>().fieldOfView = fieldOfView;
    }

    /// <summary>
    /// Finds an event object by exact name, at most three levels below eventObjects. Each object is
    /// checked before its children, and the first match in child order is returned, or null. It
    /// walks transforms, so inactive objects are found too, unlike GameObject.Find.
    /// </summary>
    GameObject GetObject(string objectName)
    {
        GameObject obj = null;

        for (int i = 0; i < eventObjects.transform.childCount; i++)
        {
            GameObject child = eventObjects.transform.GetChild(i).gameObject;
            if (child.name == objectName)
            {
                obj = child;
            }

            if (obj == null && child.transform.childCount > 0)
            {
                for (int ii = 0; ii < child.transform.childCount; ii++)
                {
                    GameObject child2 = child.transform.GetChild(ii).gameObject;
                    if (child2.name == objectName)
                    {
                        obj = child2;
                    }

                    if (obj != null)
                    {
                        break;
                    }

                    if (obj == null && child2.transform.childCount > 0)
                    {
                        for (int iii = 0; iii < child2.transform.childCount; iii++)
                        {
                            GameObject child3 = child2.transform.GetChild(iii).gameObject;
                            if (child3.name == objectName)
                            {
                                obj = child3;
                            }

                            if (obj != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            if (obj != null)
            {
                break;
            }
        }

        return obj;
    }

    void PlaySE(List<string> values)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(values[1]);
    }

    void StopSound(List<string> values)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Stop(values[1]);
    }

    /// <summary>
    /// values[1] is resolved to an event GameObject and passed to SoundManager.Stop together with
    /// values[2].
    /// </summary>
    void SetStopSound(List<string> values)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Stop(GetObject(values[1]), values[2]);
    }

    void PlayBGM(List<string> values)
    {
        // The second field is optional and defaults to false.
        if (values.Count >= 3)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(values[1], bool.Parse(values[2]));
        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(values[1], false);
        }
    }

    void PlayFadeBGM(List<string> values)
    {
        // Fields: 1 name, 2 bool, then 3 and 4 as floats; the third argument is fixed at true.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayFadeBGM(values[1], bool.Parse(values[2]), true, float.Parse(values[3]), float.Parse(values[4]));
    }

    void StopFadeSound(List<string> values)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Stop(values[1], true, float.Parse(values[2]));
    }

    void StopFadeSetSound(List<string> values)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Stop(values[1], true, float.Parse(values[2]));
    }

    void SetVolume(List<string> values)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.SetVolume(values[1], float.Parse(values[2]));
    }

    void SetItem(List<string> values)
    {
        string itemName = values[1];

        // Only the "Player" target spawns anything. The prefab from
        // Resources/Prefabs/Object/<name> goes under eventObjects and keeps its world position.
        // Unity names the copy "<name>(Clone)", and GetObject must be given that name to find it.
        if (values[2] == "Player")
        {
            GameObject prefab = (GameObject)Resources.Load("Prefabs/Object/" + itemName);
            GameObject getItem = Instantiate(prefab);
            getItem.transform.SetParent(eventObjects.transform, true);
        }
    }

    /// <summary>
    /// TEXT: command. "NextLine" advances the open box. Otherwise the tag and an optional AUTO
    /// field are stripped, and each remaining non-empty field becomes a line. Example: [TEXT:,
    /// AUTO, Hi, "", Bye] shows Hi and Bye with auto-advance.
    /// </summary>
    public void Text(List<string> values)
    {
        eventText.SetActive(true);

        if (values[1] == "NextLine")
        {
            eventText.GetComponent<EventText>().NextLine();
        }
        else
        {
            bool isAuto = false;
            if (values[1] == "AUTO")
            {
                isAuto = true;
                // Removing index 0 twice drops both the tag and AUTO.
                values.RemoveAt(0);
            }
            values.RemoveAt(0);

            // values is the step's own row from cutScenes, so these removals edit the loaded
            // script in place. The i-- re-checks the entry that shifted into the removed slot.
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i] == string.Empty)
                {
                    values.RemoveAt(i);
                    i--;
                }
            }

            eventText.GetComponent<EventText>().SetTextStart(values, isAuto);
        }
    }

    public void Message(int number, bool isAutoNextLine)
    {
        eventText.SetActive(true);
        // tempMessageList is reused, so it is cleared on each call before being handed to
        // EventText.
        tempMessageList.Clear();
        for (int i = number; i < messageList.Length; i++)
        {
            if (messageList[i].IndexOf(",,") != -1)
            {
                break;
            }

            tempMessageList.Add(messageList[i]);
        }


        eventText.GetComponent<EventText>().Message(tempMessageList, isAutoNextLine);
    }

    /// <summary>
    /// Shows one message outside any script. It loads a short inline script through CutSceneUtil so
    /// the normal Update loop runs, pauses a moving enemy as CutScenesStart does, and shows the
    /// text. Unlike CutScenesStart, it leaves the player's control and the controller as they are.
    /// </summary>
    public void Message(string message)
    {
        cutScenes = CutSceneUtil.GetCutSceneData_String("TIME:0.1_,END:_,");
        cutSceneCount = 0;
        time = 0;
        isStart = true;

        //敵が出現中なら移動を止める
        if (GetObject(enemyName) && GetObject(enemyName).GetComponent<AILerp>().canMove)
        {
            GetObject(enemyName).GetComponent<AILerp>().canMove = false;
            isChase = true;
        }

        eventText.SetActive(true);
        tempMessageList.Clear();
        tempMessageList.Add(message);
        eventText.GetComponent<EventText>().Message(tempMessageList, false);
    }

    /// <summary>
    /// Opens the document view and forwards eight fields: seven parsed as floats and the last as a
    /// bool. Script time pauses while the view is open.
    /// </summary>
    void Document(List<string> values)
    {
        eventDocument.SetActive(true);
        eventDocument.GetComponent<EventDocument>().DocumentStart(values[1], float.Parse(values[2]), float.Parse(values[3]), float.Parse(values[4]), float.Parse(values[5]), float.Parse(values[6]), float.Parse(values[7]), bool.Parse(values[8]));
    }
}
