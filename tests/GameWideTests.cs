// シーンをまたいで残るもの: 旗・アイテム・時間・言語・場面の切り替え・音・保存・広告
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameWideTests : GameTest
{
    /// <summary>
    /// Read fresh on each use, so it gives the fade colour at that moment.
    /// </summary>
    static Color Fade => Get<Image>("FadeImage").color;
    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void FlagsLoadFromTheCsvAndKeepTheirValuesAcrossScenes()
    {
        Start("TitleMenu");
        // 17 flags are read at start; the value set here must survive loading another scene.
        Assert.Equal(17, FlagManager.Instance.flags.Count);
        FlagManager.Instance.SetFlag("doorOpen", 2);
        Run("load DifficultyScreen");
        Assert.Equal(2, Flag("doorOpen"));
        FlagManager.Instance.ResetFlags();
        Assert.All(FlagManager.Instance.flags.Values, v => Assert.Equal(0, v));
    }

    [Fact]
    public void ItemsAndRecipesLoadAndTheHeldListFollowsSetAndRemove()
    {
        Start("TitleMenu");
        ItemManager items = ItemManager.Instance;
        MyItem key = items.items["key"];
        // The description holds a raw backslash, which MessageUtil shows as a line break.
        Assert.Equal(("鍵", "小さな古い鍵。\\どこかの扉に使えそうだ。", false), (key.name, key.description, key.isSelf));
        // Exactly one recipe: key and tape give KeyTape.
        Assert.Equal(new[] { "key", "tape", "KeyTape" }, items.combinations.Single());
        items.SetValue("key", 1);
        items.SetValue("tape", 1);
        // The second argument is the value written, not an amount: key leaves the held list with
        // flagValue 2, and the save test later removes it with 0.
        items.RemoveValue("key", 2);
        Assert.Equal(new[] { "tape" }, items.itemList);
        Assert.Equal(2, key.flagValue);
        items.ResetFlags();
        Assert.All(items.items.Values, i => Assert.Equal(0, i.flagValue));
    }

    [Fact]
    public void TimerAddsTimedIntervalsAndCountsEachTap()
    {
        Start("TitleMenu");
        GameTimer timer = GameTimer.Instance;
        timer.StartTimer();
        Run("wait 2", "tap 100 100", "tap 300 300");
        // Compared to one decimal place, so anything that rounds to 2.1 passes: the 2 s wait plus
        // whatever time the two tap commands advance.
        Assert.Equal(2.13f, timer.GetTotalTime(), 1);
        Assert.Equal(2, timer.tapCount);
        timer.totalTime = 3725.9f;
        // 3725.9 s is 1 h 2 min 5.9 s, shown as 01:02:05 with the fraction dropped; 3725.9 / 60 =
        // 62.1 gives 62 minutes.
        Assert.Equal(("01:02:05", 62), (timer.GetClearTime(), timer.GetClearTimeMinute()));
        timer.tapCount = 12;
        Assert.Equal("12回", timer.GetTapCount());
        timer.Reset();
        Assert.Equal(0, timer.totalTime);
    }

    [Fact]
    public void LanguageComesFromTheSystem()
    {
        Start("TitleMenu", language: SystemLanguage.English);
        Assert.Equal(SystemLanguage.English, LanguageManager.Instance.language);
    }

    [Fact]
    public void LoadLevelFadesInItsColourShowsNowLoadingAndHandsThePlayerOn()
    {
        Start("TitleMenu");
        Run("wait 2");
        FadeManager.Instance.LoadLevel("DifficultyScreen", 3.5f, "ff0000", true);
        Run("wait 0.5", "wait 1", "wait 0.25");
        // 1.75 s into a 3.5 s fade, the screen is red at half alpha.
        Assert.Equal((1f, 0f, 0f, 0.5f), (Fade.r, Fade.g, Fade.b, MathF.Round(Fade.a, 1)));
        Run("wait 0.5", "wait 1", "wait 0.3");
        // 3.55 s after the call, the new scene is active.
        Assert.Equal("DifficultyScreen", Scene);
        Assert.Equal(new[] { "NowLoading", "NowLoading.", "NowLoading..", "NowLoading..." },
            output.Where(o => o.StartsWith("[Text] FadeManager/NowLoading")).Select(o => o.Split(": ")[1]).Take(4));
        Assert.Equal(0, Get<Text>("NowLoading").color.a);
        Run("wait 3.6");
        // 3.6 s later the fade has cleared.
        Assert.Equal(0, Fade.a);

        // This overload also places the player at (1, 2), facing left and running, which is
        // checked half a second later.
        FadeManager.Instance.LoadLevel("yuugisitu", 0.1f, 0.1f, "000000", false, new Vector2(1, 2), "Left", true);
        Run("wait 0.5");
        MyCharacterController player = Get<MyCharacterController>("Player");
        Assert.Equal((1f, 2f, MyCharacterController.DirState.Left, true), (player.transform.localPosition.x, player.transform.localPosition.y, player.dirState, player.isRun));

        Run("load heya", "wait 2");
        // Skip leaves the room: its music stops and yuugisitu loads.
        Run("click Skip", "wait 1.1");
        Assert.True(Logged("[BGM] stop room"));
        Assert.Equal("yuugisitu", Scene);
    }

    [Fact]
    public void FadeKeepsTwoScenesOfHistoryAndANegativeFadeInLeavesTheScreenCovered()
    {
        Start("TitleMenu");
        FadeManager fade = FadeManager.Instance;
        Run("wait 2");
        foreach (string scene in new[] { "DifficultyScreen", "SettingsScreen", "Ending" })
        {
            // A fade-in time of -1 leaves the screen covered, so it stays opaque black after each
            // load.
            fade.LoadLevel(scene, 0.1f, -1, "000000");
            Run("wait 0.3");
        }
        // Three loads, and only the last two scene names are kept.
        Assert.Equal(new[] { "SettingsScreen", "Ending" }, fade.sceneHistory);
        Assert.Equal("000000FF", ColorUtility.ToHtmlStringRGBA(Fade));
        // The covering image does not catch clicks.
        Assert.False(Get<Image>("FadeImage").raycastTarget);
        fade.NowLoading();
        Run("wait 1.1");
        // After 1.1 s, one dot is shown and the text is opaque.
        Assert.Equal(("NowLoading.", 1f), (TextOf("NowLoading"), Get<Text>("NowLoading").color.a));
        fade.StopNowLoading();
        Assert.Equal(0, Get<Text>("NowLoading").color.a);
        fade.Fade(0.5f, 0.25f, "00ff00");
        Run("wait 0.6");
        // 0.25 alpha × 255 = 63.75, which the string gives as 40 (64).
        Assert.Equal("00FF0040", ColorUtility.ToHtmlStringRGBA(Fade));
        fade.isLoad = false;
        fade.Initialize();
        Assert.Empty(fade.sceneHistory);
        // Initialize clears the history and sets isLoad back to true.
        Assert.True(fade.isLoad);
    }

    [Fact]
    public void SoundManagerLoadsEverySoundAndPlaysAtMostTwoTracks()
    {
        Start("TitleMenu");
        Run("wait 0.75");
        // 0.75 s into the title, a white fade stands at half alpha.
        Assert.Equal((1f, 1f, 1f, 0.5f), (Fade.r, Fade.g, Fade.b, MathF.Round(Fade.a, 1)));
        // Every file under Resources/SE next to the test binaries, by name without extension.
        string[] names = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "SE")).Select(Path.GetFileNameWithoutExtension).ToArray();
        Run(names.Select(n => "call SoundManager PlaySE " + n).ToArray());
        Assert.All(names, n => Assert.True(Logged("[Sound] " + n)));
        SoundManager sound = SoundManager.Instance;
        sound.isSE = false;
        // With isSE off, PlaySE reports no sound.
        Assert.DoesNotContain(Run("call SoundManager PlaySE ok"), o => o.StartsWith("[Sound]"));

        Run("call SoundManager PlayBGM room True", "call SoundManager PlayBGM eating False", "call SoundManager PlayBGM nightmare False");
        // Three tracks are asked for, but only the two newest are listed and only two AudioSources
        // exist; keeping a name only if its scene is TitleMenu also checks the scene each track
        // was started in.
        Assert.Equal(new[] { "eating", "nightmare" }, sound.GetSoundDataList().Select(d => d.sceneName == "TitleMenu" ? d.name : null));
        Assert.Equal(2, sound.GetComponents<AudioSource>().Length);
        Run("call SoundManager Stop eating");
        sound.Stop("nightmare", true, 1);
        Run("wait 0.5");
        // A stop with a 1 s fade-out is halfway done after 0.5 s.
        Assert.Equal(0.5f, sound.sourcesBGM[1].volume, 1);
        Run("wait 0.6");
        // This overload takes the object that holds the sources; after it, no track is listed.
        sound.Stop(sound.gameObject, "room");
        Assert.Empty(sound.GetSoundDataList());
        sound.PlayFadeBGM("room", true, true, 1, 0.8f);
        Run("wait 0.5");
        // Fading up to 0.8 over 1 s: 0.8 × 0.5 = 0.4 halfway, 0.8 at the end.
        Assert.Equal(0.4f, sound.sourcesBGM[1].volume, 1);
        Run("wait 0.6");
        Assert.Equal(0.8f, sound.sourcesBGM[1].volume, 3);
        // Kept by reference before the cross-fade, so the checks follow the same sources whatever
        // index they hold afterwards.
        AudioSource room = sound.sourcesBGM[1], nightmare = sound.sourcesBGM[0];
        sound.Stop("room", true, 1);
        Run("wait 0.5");
        sound.PlayFadeBGM("nightmare", false, true, 1, 1);
        Run("wait 1.1");
        // room has faded out and stopped; nightmare has faded in to full volume.
        Assert.Equal((false, true, 1f), (room.isPlaying, nightmare.isPlaying, nightmare.volume));
        sound.SetVolume("room", 0.3f);
        Assert.Equal(0.3f, sound.sourcesBGM[1].volume);
        sound.AllBGMVolume0();
        Assert.All(sound.sourcesBGM, s => Assert.Equal(0, s.volume));
        sound.AllBGMVolume1();
        Assert.All(sound.sourcesBGM, s => Assert.Equal(1, s.volume));
        sound.StopAllBGM();
        Assert.Empty(sound.GetSoundDataList());

        sound.saveManager.SaveSettingsData(new SettingsData { isBGM = false });
        // Settings reads the saved settings back; with BGM off, a new track still plays, but at
        // volume 0.
        sound.Settings();
        sound.PlayBGM("eating", false);
        Assert.Equal((true, 0f), (sound.sourcesBGM[1].isPlaying, sound.sourcesBGM[1].volume));

        Dictionary<string, int> registered = new Dictionary<string, int>();
        FadeManager.Instance.NowLoading();
        Get<SoundRegister>("SoundRegister").Load(registered, new List<string> { "ok", "save" });
        // The loop alternates 10 ms of real sleep with 0.01 s of game time, up to 500 times, until
        // the loading text is hidden.
        for (int i = 0; i < 500 && Get<Text>("NowLoading").color.a != 0; i++)
        {
            System.Threading.Thread.Sleep(10);
            Run("wait 0.01");
        }
        Assert.Equal(0, Get<Text>("NowLoading").color.a);
        // Both names are registered, in the order given.
        Assert.Equal(new[] { "ok", "save" }, registered.Keys);
        Run("wait 1.6");
        // 1.6 s on, the white fade is fully clear.
        Assert.Equal("FFFFFF00", ColorUtility.ToHtmlStringRGBA(Fade));
    }

    [Fact]
    public void SaveKeepsTheGameStateAndLoadPutsItBackInTheSavedRoom()
    {
        Start("heya");
        FlagManager.Instance.saveData.playerName = "太郎";
        FlagManager.Instance.saveData.difficulty = "Easy";
        FlagManager.Instance.SetFlag("opening", 1);
        ItemManager.Instance.SetValue("key", 1);
        Find("Player").transform.localPosition = new Vector3(1, 2, 0);
        Get<SpriteRenderer>("Film").color = new Color(1, 0, 0, 0.5f);
        // Name, difficulty, flag, item, player position, film colour and music volume are all set
        // before saving to slot 2.
        SoundManager.Instance.SetVolume("room", 0.4f);
        Run("call SaveManager MySave 2");
        SaveData data = Get<SaveManager>("SaveManager").LoadSaveData("2");
        Assert.Equal(("太郎", "heya", "Easy"), (data.playerName, data.sceneName, data.difficulty));
        // The time is written as yyyy/MM/dd, two spaces, then HH:mm.
        Assert.Matches(@"^\d{4}/\d\d/\d\d  \d\d:\d\d$", data.dateTime);

        // All of that state is then cleared on the title, so the load has to bring each part back.
        Run("load TitleMenu");
        SoundManager.Instance.StopAllBGM();
        FlagManager.Instance.ResetFlags();
        ItemManager.Instance.RemoveValue("key", 0);
        FlagManager.Instance.saveData = new SaveData();
        // MyLoad is called through the SoundManager object, which also carries a SaveManager.
        Run("call SoundManager MyLoad 2", "wait 3");
        Assert.True(Logged("[Text] FadeManager/NowLoading: NowLoading"));
        Assert.Equal("heya", Scene);
        Assert.Equal((1, 1, "太郎"), (Flag("opening"), ItemManager.Instance.items["key"].flagValue, FlagManager.Instance.saveData.playerName));
        Assert.Equal(new[] { "key" }, ItemManager.Instance.itemList);
        Assert.Equal((1f, 2f), (Find("Player").transform.localPosition.x, Find("Player").transform.localPosition.y));
        // 0.5 alpha × 255 = 127.5, which is given as 80 (128).
        Assert.Equal("FF000080", ColorUtility.ToHtmlStringRGBA(Get<SpriteRenderer>("Film").color));
        AudioSource room = SoundManager.Instance.sourcesBGM.Single(s => s.clip.name == "room");
        Assert.Equal((true, 0.4f), (room.isPlaying, room.volume));
    }

    [Fact]
    public void SaveAndLoadKeepTheTapsAndTheRoomCamera()
    {
        Start("room3d");
        // Camera2 and three taps are saved in slot 1 before leaving.
        Run("call CameraManager ChangeCamera Camera2", "tap 100 100", "tap 100 100", "tap 100 100", "call SaveManager MySave 1", "load TitleMenu");
        // Zeroed so that a count of 3 afterwards can only come from the save.
        GameTimer.Instance.tapCount = 0;
        Run("call SoundManager MyLoad 1", "wait 3");
        Assert.Equal("room3d", Scene);
        Assert.Equal((false, true), (Find("Camera1").activeSelf, Find("Camera2").activeSelf));
        Assert.Equal(3, GameTimer.Instance.tapCount);
    }

    [Fact]
    public void ALoadedGameTimesFromTheLoad()
    {
        Start("heya");
        GameTimer.Instance.StartTimer();
        GameTimer.Instance.totalTime = 26;
        Run("call SaveManager MySave 2", "load TitleMenu", "wait 30", "call SoundManager MyLoad 2", "wait 3");
        // 26 s are saved, 30 s pass on the title, then 3 s after the load: 26 + 3 gives 29 to 30,
        // so the title time is not counted.
        Assert.InRange(GameTimer.Instance.GetTotalTime(), 29f, 30f);
    }

    [Fact]
    public void AnUnsavedSlotIsEmptyAndUnsavedSettingsAreTheDefaults()
    {
        Start("TitleMenu");
        SaveManager save = Get<SaveManager>("SoundManager");
        // Slot 3 was never saved in this test's fresh folder, so nothing loads.
        Assert.Null(save.LoadSaveData("3"));
        SettingsData s = save.LoadSettingsData();
        // These are the defaults when no settings have been written.
        Assert.Equal((0.8f, 0f, -695f, 0.8f, 445f, true, true, true, 0.5f),
            (s.crossKeySize, s.crossKeyX, s.crossKeyY, s.menuButtonSize, s.menuButtonX, s.isBGM, s.isSE, s.isVibrate, s.sliderValue));
    }

    [Fact]
    public void AdsShowTheTopBannerReRequestClosedInterstitialsAndTurnTheMenuAdViews()
    {
        Start("TitleMenu");
        AdMobManager ads = AdMobManager.Instance;
        AdMobInterstitialManager other = Get<AdMobInterstitialManager>("AdMobInterstitialManager");
        ads.ShowBanner();
        ads.HideBanner();
        ads.ShowInterstitial();
        ads.ShowInterstitial();
        other.ShowInterstitial();
        other.ShowInterstitial();
        ads.Exit();
        Run("wait 0");
        Assert.True(Logged("[Ads] banner shown at Top") && Logged("[Ads] banner hidden") && Logged("[Ads] banner YOUR_ANDROID_BANNER_AD_UNIT_ID destroyed"));
        // Two interstitials from each manager, each logged as shown and closed.
        Assert.Equal(4, output.Count(o => o.EndsWith("shown and closed")));

        Run("load yuugisitu", "wait 0.1");
        Assert.True(Logged("[Ads] native ad loaded"));
        foreach (string view in new[] { "NendView1", "NendView2", "NendView1" })
        {
            Run("click MenuOpen");
            Assert.Equal(view, Object.FindObjectsOfType<NendUnityPlugin.AD.Native.NendAdNativeView>().Single().name);
            Run("click Close", "wait 0.5");
        }
    }

    static int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;

    [Fact]
    public void ASecondTitleMenuLeavesOneOfEachPersistentObject()
    {
        Start("TitleMenu");
        FlagManager.Instance.SetFlag("doorOpen", 1);
        Run("load DifficultyScreen", "load TitleMenu", "wait 0.1");
        // The flag set before leaving is still 1 after coming back to the title.
        Assert.Equal(1, Flag("doorOpen"));
        // Each of the eight managers exists once after the second title menu, as does the ads
        // manager, and the banner has loaded only once.
        Assert.Equal(Enumerable.Repeat(1, 8), new[] { Count<FlagManager>(), Count<ItemManager>(), Count<GameTimer>(), Count<LanguageManager>(),
            Count<ObjectPositionManager>(), Count<MySceneManager>(), Count<SoundManager>(), Count<FadeManager>() });
        Assert.Equal(1, Count<AdMobManager>());
        Assert.Single(output, o => o.StartsWith("[Ads] banner") && o.EndsWith("loaded"));
    }
}
