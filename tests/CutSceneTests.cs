// カットシーン: 台本の実行・メッセージ・書類、台本とメッセージの読み分け
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CutSceneTests : GameTest
{
    /// <summary>
    /// Looked up on each use, so after a load it finds the new scene's Player.
    /// </summary>
    static MyCharacterController Player => Get<MyCharacterController>("Player");

    [Fact]
    public void TheOpeningRunsByItsFlagLineByLineAndEndHandsControlBack()
    {
        Start("heya");
        Run("wait 4");
        Assert.Equal("目が覚めると見知らぬ部屋にいた。", TextOf("Message"));
        Assert.True(Logged("[BGM] play room"));
        // Four seconds in, the first line is up with the control panel hidden and no player
        // control; the opening flag stays 0 until the taps and the half second that end the
        // script.
        Assert.False(Find("ControlPanel").activeSelf || Player.isControl);
        Assert.Equal(0, Flag("opening"));
        Run("tap", "tap", "tap", "wait 0.5");
        Assert.Equal(1, Flag("opening"));
        Assert.True(Find("ControlPanel").activeSelf && Player.isControl);
        // With the flag at 1, a second load of the room shows no text and leaves control with the
        // player.
        Run("load heya", "wait 1");
        Assert.False(Find("EventText").activeSelf);
        Assert.True(Player.isControl);
    }

    [Fact]
    public void MessagesShowTheSpeakerLetterByLetterAndATapShowsTheRestThenTheNextPage()
    {
        Start("TitleMenu");
        FlagManager.Instance.saveData.playerName = "ユウ";
        Run("load heya", "wait 1");
        Assert.False(Find("NameArea").activeSelf || Find("Face").activeSelf);
        // 0.2 s after the tap only three letters are out; the next tap shows the whole page.
        Run("tap", "wait 0.2");
        Assert.Equal("「ここ", TextOf("Message"));
        Run("tap");
        Assert.Equal("「ここはどこだ……？\n　早く出ないと。」", TextOf("Message"));
        Assert.Equal("ユウ", TextOf("Name"));
        Assert.Same(Get<EventText>("EventText").graphics[3], Get<Image>("Face").sprite);
        Run("tap");
        Assert.False(Find("EventText").activeSelf);
    }

    [Fact]
    public void ChooseShowsItsButtonsWhenTheLineIsOutAndRunsTheChosenScene()
    {
        Start("TitleMenu");
        FlagManager.Instance.saveData.playerName = "ユウ";
        // The key presses and Space lead into the talk whose speaker and face are checked next.
        Run("load heya", "wait 1", "tap", "tap", "tap", "wait 0.5", "key W 2", "key D 1.5", "wait 0.2", "key W", "key Space", "wait 0.3");
        Assert.Equal("ケンジ", TextOf("Name"));
        Assert.Same(Get<EventText>("EventText").graphics[6], Get<Image>("Face").sprite);
        // The choice buttons stay hidden while the line is being typed and appear a second later.
        Assert.False(Find("ChooseCanvas").activeSelf);
        Run("wait 1");
        // 「ユウ、手伝ってくれるか？ is 13 letters, a full line, so 」 wraps behind the full-width indent that
        // quoted lines take; the answer below wraps after 0 in the same way.
        Assert.Equal("「ユウ、手伝ってくれるか？　」", TextOf("Message"));
        Assert.True(Find("ChooseCanvas").activeSelf);
        Run("click はい", "wait 1.5");
        Assert.Equal("「助かるよ。金庫の番号は0　742だ。」", TextOf("Message"));
        Run("tap", "wait 0.5");
        Assert.Equal(1, Flag("kenjiHelped"));
    }

    [Fact]
    public void ASecondChooseRunsOnlyItsOwnChoice()
    {
        Start("heya");
        Run("wait 1", "tap", "tap", "tap", "wait 0.5", "key W 2", "key D 1.5", "wait 0.2", "key W", "key Space", "wait 1.3", "click いいえ", "wait 1.5", "key Space", "wait 1.3");
        // After an いいえ and a second talk, clicking はい must give exactly one ok sound, so only this
        // choice's scene runs.
        Assert.Single(Run("click はい"), l => l == "[Sound] ok");
    }

    [Fact]
    public void AnIfEventPlaysTheOtherSceneFromItsFirstStep()
    {
        Start("heya");
        Run("wait 1", "tap", "tap", "tap", "wait 0.5", "call CutScene SetStart IfEvent", "wait 0.5");
        Assert.Equal((1, 1), (Flag("kenjiShown"), Flag("kenjiHelped")));
        Assert.True(Player.isControl);
    }

    [Fact]
    public void AutoTextLetsTheScriptRunOn()
    {
        Start("heya");
        // \\ in C# is one backslash, which becomes a line break; AUTO lets the script run on to
        // its end without a tap.
        Run("wait 1", "call CutScene Text TEXT:,AUTO,一行目\\二行目", "wait 1");
        Assert.Equal("一行目\n二行目\n", TextOf("Message"));
        Assert.Equal(1, Flag("opening"));
        Assert.True(Player.isControl);
    }

    [Fact]
    public void NextLineShowsTheNextPageThenClosesTheText()
    {
        Start("heya");
        // NextLine turns to the second page; with no page left it closes the text.
        Run("wait 1", "call CutScene Text TEXT:,AUTO,一枚目,二枚目", "call CutScene Text TEXT:,NextLine", "wait 1");
        Assert.Equal("二枚目\n", TextOf("Message"));
        Run("call CutScene Text TEXT:,NextLine");
        Assert.False(Find("EventText").activeSelf);
    }

    [Fact]
    public void TheMemoShowsPageByPageWithFadesAndTheLastTapFadesItOut()
    {
        Start("heya");
        Run("wait 1", "tap", "tap", "tap", "wait 0.5", "key A 2", "key W 2", "key Space", "wait 1");
        Assert.Equal("古びたメモ\r\n金庫の番号は\r\nケンジが知っている。", TextOf("DocumentText"));
        // The third argument is the number of decimal places compared.
        Assert.Equal(0.8f, Get<Image>("EventDocument").color.a, 3);
        Assert.Equal(1f, Get<Text>("DocumentText").color.a, 3);
        Run("tap", "wait 0.25");
        Assert.InRange(Get<Text>("DocumentText").color.a, 0.1f, 0.9f);
        Run("wait 1");
        Assert.Equal("裏にも何か書いてある。\r\n「水に気をつけろ」", TextOf("DocumentText"));
        Assert.Equal(1f, Get<Text>("DocumentText").color.a, 3);
        Run("tap", "wait 1");
        Assert.False(Find("EventDocument").activeSelf);
        Assert.True(Player.isControl);
    }

    [Fact]
    public void MessageUtilWrapsThirteenLettersFourLinesAPageIndentsQuotesAndBreaksAtBackslashes()
    {
        // One page holds 13 × 4 = 52 letters, so 55 leaves 3 for a second page.
        Assert.Equal(new[] { new string('あ', 52), "あああ" }, MessageUtil.GetScenario(new string('あ', 55)));
        // 「 counts as a letter, so the lines hold 「 plus 12, then a full-width space plus 12, then
        // a space, the last 6 and 」, joined without breaks.
        Assert.Equal(new[] { "「" + new string('あ', 12) + "　" + new string('あ', 12) + "　ああああああ」" },
            MessageUtil.GetScenario("「" + new string('あ', 30) + "」"));
        Assert.Equal(new[] { "「一\n　二\n　三」" }, MessageUtil.GetScenario("「一\\二\\三」"));
        // Outside quotes, lines get no indent; four lines make a page, each ending in a break.
        Assert.Equal(new[] { "一\n二\n三\n四\n", "五" }, MessageUtil.GetScenario("一\\二\\三\\四\\五"));
    }

    [Fact]
    public void CutSceneUtilSplitsTimesTagsAndUnderscoresDroppingEmptyEntries()
    {
        // Blank lines drop out (two scenes), commas split steps and underscores split a step's
        // words, dropping empty pieces; the tag keeps its colon and is split from the number after
        // it.
        List<List<List<string>>> data = CutSceneUtil.GetCutSceneData_String("TIME:0.1_,,SETFLAG:__ball1_1_,\n\nTIME:2_,END:_,");
        Assert.Equal(2, data.Count);
        Assert.Equal(new[] { "TIME:", "0.1" }, data[0][0]);
        Assert.Equal(new[] { "SETFLAG:", "ball1", "1" }, data[0][1]);
        Assert.Equal(new[] { "END:" }, data[1][1]);
        Start("yuugisitu");
        Assert.Equal(new[] { "ACTION:", "OwlHead", "RandomChase", "3", "13", "true", "true", "true", "true" }, CutSceneUtil.GetCutSceneData("Locker")[1][2]);
        Assert.Equal(new[] { "SETFLAG:", "FirstEncount", "1" }, CutSceneUtil.GetCutSceneData("GENERAL/FirstEncount")[1][1]);
        Assert.Equal(new[] { "GETITEM:", "keytape" }, CutSceneUtil.GetCutSceneData("COMBINATION/KeyTape")[1][2]);
    }
}
