// 画面: 難易度・設定・エンディング
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest
{
    /// <summary>
    /// Read again on every use, so it reports whichever scene is active at that moment.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;
    static Transform At(string name) => Find(name).transform;
    /// <summary>
    /// Image colour as RGBA hex; an alpha of 80 means 128/255.
    /// </summary>
    static string Tint(string name) => ColorUtility.ToHtmlStringRGBA(Get<Image>(name).color);

    [Fact]
    public void DifficultyStartsOnNormalMovesTheMarkerAndStartsTheTimedGame()
    {
        Start("DifficultyScreen");
        // Back from the difficulty screen reaches NamingScreen within 0.6 s.
        Run("click Back", "wait 0.6");
        Assert.Equal("NamingScreen", Scene);

        Start("DifficultyScreen");
        // A fresh start selects Normal. Each difficulty button moves the Choose marker to its own
        // spot, Easy at (-302,0) and Normal at (-302,300), and stores its name.
        Assert.Equal("Normal", FlagManager.Instance.saveData.difficulty);
        Run("click Easy");
        Assert.Equal((new Vector3(-302, 0, 0), "Easy"), (At("Choose").localPosition, FlagManager.Instance.saveData.difficulty));
        Run("click Normal");
        Assert.Equal((new Vector3(-302, 300, 0), "Normal"), (At("Choose").localPosition, FlagManager.Instance.saveData.difficulty));
        Run("click Start", "wait 2.1");
        Assert.Equal("heya", Scene);
        // After the Start click and a 2.1 s wait, the game timer's total is expected between 2.05
        // and 2.2.
        Assert.InRange(GameTimer.Instance.GetTotalTime(), 2.05f, 2.2f);
    }

    [Fact]
    public void SettingsPlaceTheSavedControlsAndBackSavesTheChanges()
    {
        Start("TitleMenu");
        SaveManager save = Get<SaveManager>("SoundManager");
        // Settings are stored through the SaveManager on the SoundManager object before
        // SettingsScreen loads. The screen shows the cross key at scale 1.2, CheckButton at x 100
        // and SE off.
        save.SaveSettingsData(new SettingsData { crossKeySize = 1.2f, checkButtonX = 100, isSE = false });
        Run("load SettingsScreen", "wait 0.1");
        Assert.Equal(1.2f, At("CrossKey").localScale.x, 3);
        Assert.Equal(new Vector3(100, -455, 0), At("CheckButton").localPosition);
        Assert.Equal(("ON", "OFF", "ON"), (TextOf("BGM"), TextOf("SE"), TextOf("Vibration")));

        // Pressing and lifting on CheckButton selects it: it is tinted 0048FF at half alpha while
        // Left stays white at half alpha. One SizeUp then takes its scale from 0.8 to 0.9.
        Run("call SettingsScreen pressButton CheckButton", "call SettingsScreen upButton", "click SizeUp");
        Assert.Equal(("0048FF80", "FFFFFF80"), (Tint("CheckButton"), Tint("Left")));
        Assert.Equal(0.9f, At("CheckButton").localScale.x, 3);
        // The sound tab hides the control panel and moves Choose to x 120. The BGM button then
        // turns music off.
        Run("click SoundTab", "click BGMButton");
        Assert.Equal((false, true, 120f), (Find("ControlPanel").activeSelf, Find("SoundPanel").activeSelf, At("Choose").localPosition.x));
        Assert.Equal(("OFF", false), (TextOf("BGM"), SoundManager.Instance.isBGM));

        // Reset restores CheckButton to (280,-455) at scale 0.8 and turns both BGM and SE back on.
        Run("click Reset");
        Assert.Equal((new Vector3(280, -455, 0), 0.8f), (At("CheckButton").localPosition, At("CheckButton").localScale.x));
        Assert.Equal(("ON", "ON", true), (TextOf("BGM"), TextOf("SE"), SoundManager.Instance.isBGM));

        // Back stores the current state on leaving. The saved data therefore has the reset layout,
        // BGM off from the last toggle and SE on.
        Run("click BGMButton", "click ControlTab", "click Back", "wait 0.6");
        Assert.Equal("TitleMenu", Scene);
        SettingsData saved = save.LoadSettingsData();
        Assert.Equal((0.8f, 280f, false, true), (saved.crossKeySize, saved.checkButtonX, saved.isBGM, saved.isSE));
    }

    [Fact]
    public void ControlSizeStaysInBoundsAndALongPressMovesInsteadOfSelecting()
    {
        Start("SettingsScreen");
        Run("call SettingsScreen pressButton CheckButton", "call SettingsScreen upButton");
        // Twenty SizeUp clicks reach a cap between 2 and 2.1, beyond which SizeUp changes nothing.
        // Thirty SizeDown clicks reach a floor between 0.05 and 0.1.
        Run(Enumerable.Repeat("click SizeUp", 20).ToArray());
        float largest = At("CheckButton").localScale.x;
        Assert.InRange(largest, 2f, 2.1f);
        Run("click SizeUp");
        Assert.Equal(largest, At("CheckButton").localScale.x);
        Run(Enumerable.Repeat("click SizeDown", 30).ToArray());
        Assert.InRange(At("CheckButton").localScale.x, 0.05f, 0.1f);

        // A press held 1.4 s gives no vibration, but one held 1.6 s logs 250 ms. The button then
        // follows the pointer to (700,300) and keeps the white half-alpha tint.
        Assert.DoesNotContain(Run("call SettingsScreen pressButton RunButton", "wait 1.4"), o => o.StartsWith("[Vibration]"));
        Run("wait 0.2", "move 700 300", "call SettingsScreen upButton");
        Assert.True(Logged("[Vibration] 250 ms"));
        Assert.Equal(new Vector3(700, 300, 0), At("RunButton").position);
        Assert.Equal("FFFFFF80", Tint("RunButton"));

        // With vibration turned off in the sound tab, a long press still moves MenuButton but logs
        // no vibration.
        Run("click SoundTab", "click VibrationButton", "click ControlTab");
        Assert.DoesNotContain(Run("call SettingsScreen pressButton MenuButton", "wait 1.6", "move 300 300", "call SettingsScreen upButton"), o => o.StartsWith("[Vibration]"));
        Assert.Equal(new Vector3(300, 300, 0), At("MenuButton").position);
    }

    [Fact]
    public void EndingShowsTimeTapsAndRankAndItsButtonsWork()
    {
        Start("TitleMenu");
        // 1500 s shows as 00:25:00, and together with 300 taps it gives rank 1, SSS+.
        GameTimer.Instance.totalTime = 1500;
        GameTimer.Instance.tapCount = 300;
        Run("load Ending", "wait 0.1");
        Ending ending = Get<Ending>("EndingPanel");
        Assert.Equal(("結果をシェア", "おすすめ", "レビュー", "タイトルへ"), (ending.tweet.text, ending.osusume.text, ending.review.text, ending.title.text));
        Assert.Equal(("脱出タイム - 00:25:00", "タップ回数 - 300回", "ランク1 - SSS+"), (TextOf("Time"), TextOf("Tap"), TextOf("Rank")));

        Run("click Review", "wait 0.6", "click Osusume", "wait 0.6", "click Tweet", "wait 1.5");
        Assert.True(Logged("[URL] https://play.google.com/store/apps/details?id=jp.lorvirex.roomescape"));
        Assert.True(Logged("[Java] new jp.basicinc.gamefeat.android.sdk.controller.GameFeatAppController"));
        Assert.True(Logged("[Java] jp.basicinc.gamefeat.android.sdk.controller.GameFeatAppController.show(com.unity3d.player.UnityPlayer.currentActivity)"));
        Assert.True(Logged("[Share] ゴーストキャビンからの脱出に成功！\n脱出タイム - 00:25:00\nタップ回数 - 300回\nランク1 - SSS+\n | https://play.google.com/store/apps/details?id=jp.lorvirex.roomescape\n#脱出ゲーム | " + Application.persistentDataPath + "/Screenshot.png"));

        // After the first Title click, later clicks do nothing: only one sound is logged, Review
        // opens no URL, and the title scene loads.
        List<string> after = Run("click Title", "click Title", "click Review", "wait 1.1");
        Assert.Single(after, o => o.StartsWith("[Sound]"));
        Assert.DoesNotContain(after, o => o.StartsWith("[URL]"));
        Assert.Equal("TitleMenu", Scene);
    }

    [Fact]
    public void EndingRankTurnsAtEachMinuteAndTapThreshold()
    {
        Start("TitleMenu", language: SystemLanguage.English);
        Run("load Ending", "wait 0.1");
        GameObject panel = Find("EndingPanel");
        // The rank goes up by one when the time reaches 1860, 3660, 5460 or 7260 s (31, 61, 91 and
        // 121 minutes), or when taps pass 400, 500, 1000, 1500 or 2000. Each case crosses one more
        // of these lines than the case before.
        var cases = new (int seconds, int taps, int rank)[] { (1859, 400, 1), (1859, 401, 2), (1860, 500, 3), (3659, 501, 4), (3660, 1000, 5),
            (5459, 1001, 6), (5460, 1500, 7), (7259, 1501, 8), (7260, 2000, 9), (7260, 2001, 10) };
        foreach (var (seconds, taps, rank) in cases)
        {
            // The panel is switched off and on so that it refills its texts from the new time and
            // taps.
            GameTimer.Instance.StartTimer();
            GameTimer.Instance.totalTime = seconds;
            GameTimer.Instance.tapCount = taps;
            panel.SetActive(false);
            panel.SetActive(true);
            Assert.StartsWith("Rank" + rank + " - ", TextOf("Rank"));
        }
        // In English the labels change, and the last case shows 7260 s as 02:01:00.
        Assert.Equal(("Title", "TIME - 02:01:00", "TAPS - 2001"), (Get<Ending>("EndingPanel").title.text, TextOf("Time"), TextOf("Tap")));
    }
}
