/*
 * Runs the in-game pause menu and the end-of-play screens. Start lays out the on-screen controls
 * from saved settings, sets the text speed, loads the native ad, finds the player among the
 * EventObjects children and wires the ItemUse button. Open and Close slide the menu panel in and
 * out, swapping it with the control panel and rotating which ad view is shown. The item screens
 * rebuild their buttons from ItemManager, with the selected item in equipItem linking the detail
 * and combination steps, and saving runs OpenSave, SaveConfirm, SaveConfirmYes and then a delayed
 * write. Dead and EndTweet set the share text, then start a screenshot coroutine chain that ends
 * in the game-over panel or a share.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NendUnityPlugin.AD.Native;
using NendUnityPlugin.AD.Native.Utils;

public class Menu : MonoBehaviour
{
    public SaveManager saveManager;
    public NendAdNative nendAd;
    public NendAdNativeView[] nendAdView;
    public GameObject controlPanel;
    public GameObject menuPanel;
    public GameObject menuTopPanel;
    public GameObject itemPanel;
    public Text itemPanelText;
    public GameObject itemScrollViewContent;
    public GameObject itemDetailPanel;
    /// <summary>
    /// Flag name of the item opened in OpenItemDetail; OpenItemCombination and ItemCombination use
    /// it as the first item of the pair.
    /// </summary>
    public string equipItem;
    public Text itemDetailName;
    public Text itemDetailDescription;
    public GameObject savePanel;
    public GameObject saveConfirmPanel;
    public Text saveDataNumber;
    /// <summary>
    /// Slot chosen in SaveConfirm and written later by _SaveConfirmYes, so the confirm step must
    /// run before the write.
    /// </summary>
    private string saveNumber;
    public GameObject saveSuccessPanel;
    public GameObject exitPanel;
    public GameObject gameOverPanel;
    public GameObject eventText;
    public GameObject hidePanel;
    private GameObject player;
    private CutScene cutScene;
    /// <summary>
    /// Screenshot file passed to SocialConnector.Share; only ScreenShot sets it, and only on
    /// Android or iPhone.
    /// </summary>
    private string path = string.Empty;
    private string escapeGame;
    /// <summary>
    /// Share text, set by Dead or EndTweet before the screenshot chain that ends in Tweet.
    /// </summary>
    private string tweet = string.Empty;
    /// <summary>
    /// Index of the ad view Open will show next; it wraps back to 0 after the last view.
    /// </summary>
    private int nextAdViewIndex;
    /// <summary>
    /// Stored by Dead because ShowGameOverPanel and GameOver read it only after their delays.
    /// </summary>
    private bool isEnemyAttack;

    private void Start()
    {
        escapeGame = "\n#オウルヘッド #脱出ゲーム";
        SettingsData settingsData = saveManager.LoadSettingsData();

        // Children are matched by name and any other name is left alone; Walk takes the Run
        // button's size and position, so both sit on the same spot.
        for (int i = 0; i < controlPanel.transform.childCount; i++)
        {
            Transform panel = controlPanel.transform.GetChild(i);
            switch (panel.name)
            {
                case "CrossKey":
                    panel.localScale = new Vector2(settingsData.crossKeySize, settingsData.crossKeySize);
                    panel.localPosition = settingsData.GetCrossKeyPosition();
                    break;
                case "Check":
                    panel.localScale = new Vector2(settingsData.checkButtonSize, settingsData.checkButtonSize);
                    panel.localPosition = settingsData.GetCheckButtonPosition();
                    break;
                case "Run":
                    panel.localScale = new Vector2(settingsData.runButtonSize, settingsData.runButtonSize);
                    panel.localPosition = settingsData.GetRunButtonPosition();
                    break;
                case "Walk":
                    panel.localScale = new Vector2(settingsData.runButtonSize, settingsData.runButtonSize);
                    panel.localPosition = settingsData.GetRunButtonPosition();
                    break;
                case "MenuOpen":
                    panel.localScale = new Vector2(settingsData.menuButtonSize, settingsData.menuButtonSize);
                    panel.localPosition = settingsData.GetMenuButtonPosition();
                    break;
            }
        }

        // The slider value is scaled by 0.1, so a slider at 0.5 gives an interval of 0.05.
        eventText.GetComponent<EventText>().intervalForCharacterDisplay = settingsData.sliderValue * 0.1f;

        nendAd.LoadAd();

        // The first child whose MyCharacterController has isPlayer set becomes the player, and the
        // search stops there.
        Transform eventObjects = GameObject.Find("EventObjects").transform;
        for (int i = 0; i < eventObjects.childCount; i++)
        {
            if (eventObjects.GetChild(i).GetComponent<MyCharacterController>() && eventObjects.GetChild(i).GetComponent<MyCharacterController>().isPlayer)
            {
                player = eventObjects.GetChild(i).gameObject;
                break;
            }
        }

        for (int i = 0; i < itemDetailPanel.transform.childCount; i++)
        {
            Transform menu = itemDetailPanel.transform.GetChild(i);
            switch (menu.name)
            {
                case "ItemUse":
                    // The lambda reads the player field when clicked, not when it is registered.
                    menu.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        player.GetComponent<MyCharacterController>().ItemCheck();
                    });
                    break;
            }
        }

        // ItemCombination and EndTweet depend on this CutScene reference.
        cutScene = GameObject.Find("CutScene").GetComponent<CutScene>();
    }

    public void AdLoaded()
    {
        NendAdLogger.LogLevel = NendAdLogger.NendAdLogLevel.Info;
    }

    public void AdFailed()
    {
        NendAdLogger.LogLevel = NendAdLogger.NendAdLogLevel.Info;
    }

    public void Open()
    {
        controlPanel.SetActive(false);
        menuPanel.SetActive(true);

        // Exactly one ad view is active after this loop, the one at nextAdViewIndex.
        for (int i = 0; i < nendAdView.Length; i++)
        {
            if (i == nextAdViewIndex)
            {
                nendAdView[i].gameObject.SetActive(true);
            }
            else
            {
                nendAdView[i].gameObject.SetActive(false);
            }
        }

        // With three views, successive Opens show views 0, 1, 2, 0 and so on.
        nextAdViewIndex++;
        if (nextAdViewIndex >= nendAdView.Length)
        {
            nextAdViewIndex = 0;
        }

        iTween.MoveTo(menuPanel, iTween.Hash("position", new Vector3(0, -250, 0), "time", 0.4f, "islocal", true, "easeType", "easeInOutQuad"));
    }

    public void Close()
    {
        iTween.MoveTo(menuPanel, iTween.Hash("position", new Vector3(0, -1610, 0), "time", 0.4f, "islocal", true, "easeType", "easeInOutQuad"));
        // The delay matches the 0.4 s tween, so the controls come back only once the panel has
        // slid out of view to y -1610.
        Invoke("DerayOnControl", 0.4f);
    }

    public void DerayOnControl()
    {
        menuPanel.SetActive(false);
        controlPanel.SetActive(true);
    }

    public void Close_ItemUse()
    {
        // A time of 0 snaps the panel to its hidden position at once, and the top panel is
        // restored so the next Open starts from the main menu.
        iTween.MoveTo(menuPanel, iTween.Hash("position", new Vector3(0, -1610, 0), "time", 0f, "islocal", true, "easeType", "easeInOutQuad"));
        itemDetailPanel.SetActive(false);
        menuTopPanel.SetActive(true);
        menuPanel.SetActive(false);
    }

    public void OpenItem()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");
        itemPanelText.text = "アイテム一覧";

        // Destroy takes effect at the end of the frame, so childCount does not shrink during this
        // loop and every old button is removed.
        for (int i = 0; i < itemScrollViewContent.transform.childCount; i++)
        {
            Destroy(itemScrollViewContent.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < SingletonMonoBehaviour<ItemManager>.Instance.itemList.Count; i++)
        {
            // itemList holds flag names in display order, and items maps each flag name to its
            // MyItem.
            MyItem item = SingletonMonoBehaviour<ItemManager>.Instance.items[SingletonMonoBehaviour<ItemManager>.Instance.itemList[i]];
            GameObject itemButtonPrefab = (GameObject)Resources.Load("Prefabs/ItemButton");
            GameObject itemButton = Instantiate(itemButtonPrefab);
            itemButton.GetComponentInChildren<Text>().text = item.name;
            // item is declared inside the loop, so each button's lambda keeps its own item.
            itemButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                OpenItemDetail(item.flagName);
            });
            itemButton.transform.SetParent(itemScrollViewContent.transform, false);
        }

        menuTopPanel.SetActive(false);
        itemPanel.SetActive(true);
    }

    public void CloseItem()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("cancel");
        menuTopPanel.SetActive(true);
        itemPanel.SetActive(false);
    }

    public void OpenItemDetail(string name)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");

        equipItem = name;

        MyItem item = SingletonMonoBehaviour<ItemManager>.Instance.items[name];
        itemPanel.SetActive(false);
        itemDetailPanel.SetActive(true);
        itemDetailName.text = item.name;
        // Backslashes in the stored description become line breaks.
        itemDetailDescription.text = item.description.Replace("\\", Environment.NewLine);
    }

    public void CloseItemDetail()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("cancel");
        itemPanel.SetActive(true);
        itemDetailPanel.SetActive(false);
    }

    public void OpenItemCombination()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");
        itemPanelText.text = SingletonMonoBehaviour<ItemManager>.Instance.items[equipItem].name + "と…";

        for (int i = 0; i < itemScrollViewContent.transform.childCount; i++)
        {
            Destroy(itemScrollViewContent.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < SingletonMonoBehaviour<ItemManager>.Instance.itemList.Count; i++)
        {
            // The selected item is skipped, so it cannot be combined with itself.
            if (equipItem == SingletonMonoBehaviour<ItemManager>.Instance.itemList[i])
            {
                continue;
            }

            MyItem item = SingletonMonoBehaviour<ItemManager>.Instance.items[SingletonMonoBehaviour<ItemManager>.Instance.itemList[i]];
            GameObject itemButtonPrefab = (GameObject)Resources.Load("Prefabs/ItemButton");
            GameObject itemButton = Instantiate(itemButtonPrefab);
            itemButton.GetComponentInChildren<Text>().text = item.name;
            itemButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                ItemCombination(item.flagName);
            });
            itemButton.transform.SetParent(itemScrollViewContent.transform, false);
        }

        itemPanel.SetActive(true);
        itemDetailPanel.SetActive(false);
    }

    public void ItemCombination(string flagName)
    {
        // Both orders are built so that a pair matches whichever way round it was stored. Example:
        // with equipItem "A" and flagName "B", the entry ["A","B","x"] has key "AB", which matches
        // reversedPairKey and starts cut scene "COMBINATION/x". The loop does not stop at the
        // first match.
        string pairKey = flagName + equipItem;
        string reversedPairKey = equipItem + flagName;

        bool isExist = false;

        for (int i = 0; i < SingletonMonoBehaviour<ItemManager>.Instance.combinations.Count; i++)
        {
            List<string> combination = SingletonMonoBehaviour<ItemManager>.Instance.combinations[i];
            string combinationKey = combination[0] + combination[1];

            if (pairKey == combinationKey || reversedPairKey == combinationKey)
            {
                cutScene.SetCutSceneMessage("COMBINATION");
                cutScene.SetStart("COMBINATION/" + combination[2]);
                isExist = true;
            }
        }

        if (!isExist)
        {
            // Backslashes here are the same break marker that MessageUtil.GetScenario splits lines
            // on.
            string message = "ナレ,ナレ," + SingletonMonoBehaviour<ItemManager>.Instance.items[equipItem].name
                + "と\\" + SingletonMonoBehaviour<ItemManager>.Instance.items[flagName].name + "\\を組み合わせた。\\しかし何も起こらなかった。";
            cutScene.Message(message);
        }

        // The menu is snapped hidden and reset to its top panel, so the cut scene or message plays
        // with the menu closed.
        iTween.MoveTo(menuPanel, iTween.Hash("position", new Vector3(0, -1610, 0), "time", 0f, "islocal", true, "easeType", "easeInOutQuad"));
        itemPanel.SetActive(false);
        menuTopPanel.SetActive(true);
        menuPanel.SetActive(false);
    }

    public void OpenSave()
    {
        // Saving is refused while FadeManager reports a chase; it returns without a sound.
        if (SingletonMonoBehaviour<FadeManager>.Instance.isChase)
        {
            return;
        }

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");

        menuTopPanel.SetActive(false);
        savePanel.SetActive(true);
        SetSaveData();
    }

    public void SetSaveData()
    {
        // Child i of the save panel is shown as slot i + 1, so the child order must match the slot
        // numbers. Grandchildren named Time, Name or Date are filled in, and a slot with no data
        // keeps its current texts.
        for (int i = 0; i < savePanel.transform.childCount; i++)
        {
            Transform data = savePanel.transform.GetChild(i);

            for (int j = 0; j < data.childCount; j++)
            {
                Transform detail = data.GetChild(j);

                for (int k = 0; k < detail.childCount; k++)
                {
                    SaveData saveData = saveManager.LoadSaveData((i + 1).ToString());
                    if (saveData != null)
                    {
                        Transform obj = detail.GetChild(k);
                        switch (obj.name)
                        {
                            case "Time":
                                obj.gameObject.GetComponent<Text>().text = saveData.GetTime();
                                break;
                            case "Name":
                                obj.gameObject.GetComponent<Text>().text = saveData.playerName;
                                break;
                            case "Date":
                                obj.gameObject.GetComponent<Text>().text = saveData.dateTime;
                                break;
                        }
                    }
                }
            }
        }
    }

    public void CloseSave()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("cancel");
        menuTopPanel.SetActive(true);
        savePanel.SetActive(false);
    }

    public void SaveConfirm(string saveNumber)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");
        saveDataNumber.text = "データ" + saveNumber;
        this.saveNumber = saveNumber;
        saveConfirmPanel.SetActive(true);
    }

    public void SaveConfirmYes()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("save");

        // The 0.1 s delay lets the save sound start before the write.
        Invoke("_SaveConfirmYes", 0.1f);
    }

    public void _SaveConfirmYes()
    {
        saveManager.MySave(saveNumber);
        SingletonMonoBehaviour<AdMobManager>.Instance.ShowInterstitial();

        saveConfirmPanel.SetActive(false);
        saveSuccessPanel.SetActive(true);
        // The slot list is refreshed so the new save's time, name and date appear.
        SetSaveData();
    }

    public void SaveSuccessOK()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");
        saveSuccessPanel.SetActive(false);
    }

    public void SaveConfirmNo()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("cancel");
        saveConfirmPanel.SetActive(false);
    }

    public void TitleConfirm()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");
        menuTopPanel.SetActive(false);
        exitPanel.SetActive(true);
    }

    public void TitleYes()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("ok");
        SingletonMonoBehaviour<SoundManager>.Instance.StopAllBGM();
        // The flag is reset before the title scene loads.
        SingletonMonoBehaviour<FlagManager>.Instance.SetFlag("OwlHeadChasing", 0);
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("TitleMenu", 1f, 1f, "000000", false);
    }

    public void TitleNo()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("cancel");
        menuTopPanel.SetActive(true);
        exitPanel.SetActive(false);
    }

    public void Dead(bool isEnemyAttack)
    {
        tweet = "このあと滅茶苦茶喰われた" + "\n";
        this.isEnemyAttack = isEnemyAttack;
        controlPanel.SetActive(false);

        SingletonMonoBehaviour<SoundManager>.Instance.StopAllBGM();

        // The chain runs ScreenShot(true), then WaitForScreenshot, then ShowGameOverPanel.
        StartCoroutine(ScreenShot(true));
    }

    private IEnumerator ScreenShot(bool isDead)
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath + "/Screenshot.png";
            // The old file is deleted first, so the size poll in WaitForScreenshot only succeeds
            // once the new capture has been written to path.
            File.Delete(path);
            Application.CaptureScreenshot("Screenshot.png");

            yield return new WaitForEndOfFrame();
        }

        StartCoroutine(WaitForScreenshot(isDead));
    }

    private IEnumerator WaitForScreenshot(bool isDead)
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            long filesize = 0;
            // Polls every 0.3 s until the file exists with a non-zero length. On other platforms
            // this is skipped and the result follows at once.
            while (filesize == 0)
            {
                yield return new WaitForSeconds(0.3f);
                if (File.Exists(path))
                {
                    FileInfo fileInfo = new FileInfo(path);
                    if (fileInfo != null)
                    {
                        filesize = fileInfo.Length;
                    }
                }
            }
        }

        if (isDead)
        {
            StartCoroutine(ShowGameOverPanel());
        }
        else
        {
            Tweet();
        }
    }

    private IEnumerator ShowGameOverPanel()
    {
        yield return new WaitForSeconds(0.3f);

        gameOverPanel.SetActive(true);
        gameOverPanel.GetComponent<FadeImageManagerAttach>().FadeIn(0f, 1f, 1f);
        if (isEnemyAttack)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("roar2");
        }

        // The panel's children appear 1 s after its fade-in starts.
        Invoke("GameOver", 1f);
    }

    private void GameOver()
    {
        if (isEnemyAttack)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("eating", true);
        }

        for (int i = 0; i < gameOverPanel.transform.childCount; i++)
        {
            gameOverPanel.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    public void Tweet()
    {
        // With no network the share is skipped and nothing is shown.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        string url = "\nhttps://play.google.com/store/apps/details?id=jp.lorvirex." + TitleMenu.packageName + escapeGame;
        SocialConnector.Share(tweet, url, path);
    }

    public void EndTweet()
    {
        // The text is built from the ending pattern and clear time that the cut scene holds at the
        // time of the call.
        tweet = "オウルヘッドを" + cutScene.endingPattern + "でクリア！" + "\n" + "クリアタイム " + cutScene.clearTime;

        StartCoroutine(ScreenShot(false));
    }
}
