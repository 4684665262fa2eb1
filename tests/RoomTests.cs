// 部屋の中: 歩く・足もと・重なり順・調べる・メニュー・ゲームオーバー・部屋の状態・追いかけっこ
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoomTests : GameTest
{
    /// <summary>
    /// Looked up again on every use, since this is an expression-bodied property.
    /// </summary>
    static MyCharacterController Player => Get<MyCharacterController>("Player");
    /// <summary>
    /// Local position with z dropped, so that grid positions compare as 2D points.
    /// </summary>
    static Vector2 At => Find("Player").transform.localPosition;

    /// <summary>最初の部屋に入り、オープニングの二つのメッセージを読み終える</summary>
    void Enter(bool phone = false)
    {
        // Three taps after the 1 s wait clear the opening text, so the player has control when
        // each test begins.
        Start("heya", phone);
        Run("wait 1", "tap", "tap", "tap", "wait 0.5");
    }

    [Fact]
    public void KeysWalkOnTheHalfCellGridAndRunningStopsAtTheWall()
    {
        Enter();
        // Holding W for 0.6 s ends at y 1.5, which lies on the half-cell grid.
        Run("key W 0.6", "wait 0.5");
        Assert.Equal(new Vector2(0, 1.5f), At);
        // With running switched on by R, one second of A ends at x -3 at the wall, and the Run
        // sprite replaces Walk.
        Run("key R", "key A 1", "wait 0.5");
        Assert.Equal(new Vector2(-3, 1.5f), At);
        Assert.True(Find("Run").activeSelf && !Find("Walk").activeSelf);
    }

    [Fact]
    public void CrossKeyTouchWalksOnAPhoneUntilTheFingerLifts()
    {
        Enter(phone: true);
        // Holding the cross key at 420,265 for 1 s walks the player to x -2.5. The release is
        // logged as a pointer-up and ends the walk.
        Run("press 420 265", "wait 1", "release", "wait 1");
        Assert.Equal(new Vector2(-2.5f, 0), At);
        Assert.True(Logged("OnPointerUp"));
    }

    [Fact]
    public void EventMovesGoToAPointOrByAnAmountThenTurn()
    {
        Enter();
        // SetEventMove targets the point (2,0). The player is still on the way at 0.9 s and has
        // arrived by 1.1 s, then faces Bottom as passed.
        Player.SetEventMove(2, 0, -1, false, "Bottom", string.Empty);
        Run("wait 0.9");
        Assert.NotEqual(new Vector2(2, 0), At);
        Run("wait 0.2");
        Assert.Equal(new Vector2(2, 0), At);
        Assert.Equal(MyCharacterController.DirState.Bottom, Player.dirState);
        // SetEventMoveAdd moves by an amount instead of to a point, so -1 on x from 2 ends at 1
        // and the state returns to Stop.
        Player.SetEventMoveAdd(-1, 0, -2, true, string.Empty, string.Empty);
        Run("wait 0.2");
        Assert.Equal(new Vector2(1, 0), At);
        Assert.Equal(MyCharacterController.MoveState.Stop, Player.moveState);
    }

    [Fact]
    public void StopReadyStopsOnTheNextHalfCellOnBothSidesOfZero()
    {
        Enter();
        // Each case starts off the grid and calls StopReady while moving. The player stops on the
        // next half-cell line ahead, so moving left from 1.3 stops at 1 and from -1.3 at -1.5.
        // Rounding follows the direction of travel, not zero.
        foreach (var (dir, from, to) in new[] {
            ("Left", 1.3f, 1f), ("Left", 1.7f, 1.5f), ("Left", -1.3f, -1.5f), ("Left", -1.7f, -2f),
            ("Right", 1.3f, 1.5f), ("Right", 1.7f, 2f), ("Right", -1.3f, -1f), ("Right", -1.7f, -1.5f),
            ("Top", 1.3f, 1.5f), ("Top", 1.7f, 2f), ("Top", -1.3f, -1f), ("Top", -1.7f, -1.5f),
            ("Bottom", 1.3f, 1f), ("Bottom", 1.7f, 1.5f), ("Bottom", -1.3f, -1.5f), ("Bottom", -1.7f, -2f) })
        {
            bool across = dir == "Left" || dir == "Right";
            // Vertical cases keep x at -1, which is on the grid, so only y is under test.
            Find("Player").transform.localPosition = across ? new Vector3(from, 0, 0) : new Vector3(-1, from, 0);
            Commands.Call("Player", "Move" + dir);
            Player.StopReady();
            Run("wait 0.5");
            Assert.Equal(to, across ? At.x : At.y);
        }
    }

    [Fact]
    public void WaterSplashesAndTheTrapRunsForThePlayersStep()
    {
        Enter();
        // A child carrying a trigger collider and a SoleCollider is attached to the owl. The owl
        // is shown at (2,-2) for 0.2 s and hidden again, and no event text may appear from it.
        GameObject owl = Find("OwlHead"), sole = new GameObject("Sole");
        sole.transform.SetParent(owl.transform, false);
        sole.AddComponent<BoxCollider2D>().isTrigger = true;
        sole.AddComponent<SoleCollider>();
        owl.transform.localPosition = new Vector3(2, -2, 0);
        owl.SetActive(true);
        Run("wait 0.2");
        owl.SetActive(false);
        Assert.False(Find("EventText").activeSelf);
        // The walk ends in water, which sets isWater and plays the splash. Walking right for 3 s
        // leaves the water and reaches the trap, and its message sets trapDone once tapped away.
        Run("key A 0.9", "key S 0.9", "wait 0.3");
        Assert.True(Player.isWater);
        Assert.True(Logged("[Sound] water01c"));
        Run("key D 3", "wait 1");
        Assert.False(Player.isWater);
        Assert.Equal("床の板が抜けそうになった！", TextOf("Message"));
        Run("tap", "wait 0.5");
        Assert.Equal(1, Flag("trapDone"));
    }

    [Fact]
    public void SpritesAreOrderedByTheirLowerEdgeAndFarStaticOnesHidden()
    {
        Enter();
        // Desk z is above Player z, which is above Trap z. After walking left and down, the
        // player's z falls below the trap's, so the order follows the player's position.
        float Z(string name) => Find(name).transform.localPosition.z;
        Assert.True(Z("Desk") > Z("Player") && Z("Player") > Z("Trap"));
        Run("key A 2", "key S 2");
        Assert.True(Z("Player") < Z("Trap"));
        // With the camera moved to y 23, the top wall and carpet stay active while the bottom and
        // left walls are hidden within 0.1 s.
        Find("Main Camera").transform.localPosition = new Vector3(0, 23, 0);
        Run("wait 0.1");
        Assert.True(Find("WallTop").activeSelf && Find("Carpet").activeSelf);
        Assert.False(Find("WallBottom").activeSelf || Find("WallLeft").activeSelf);
    }

    [Fact]
    public void CheckingTheDeskGivesTheKeyAndUsingItThereDoesNothing()
    {
        Enter();
        // Checking the desk first gives the key. The second check, through the Check button, gets
        // the empty-desk message.
        Run("key W 2", "key Space", "wait 1");
        Assert.Equal("机の引き出しに小さな鍵が入っていた。", TextOf("Message"));
        Run("tap", "wait 0.5", "click Check", "wait 1");
        Assert.Equal("机にはもう何もない。", TextOf("Message"));
        Run("tap", "wait 0.5", "click MenuOpen", "click Items", "click 鍵");
        Assert.Equal("小さな古い鍵。\nどこかの扉に使えそうだ。", TextOf("ItemDescription"));
        // Using the key here only shows the no-effect message and does not use it up, so the item
        // list still holds just key.
        Run("click ItemUse", "wait 1");
        Assert.Equal("鍵を使った。\nしかし何も起こらなかった。", TextOf("Message"));
        Assert.Equal(new[] { "key" }, ItemManager.Instance.itemList);
    }

    [Fact]
    public void DoorEventPicksItsSceneByItemAndFlag()
    {
        Enter();
        Run("key D 2", "key Space", "wait 1");
        Assert.Equal("扉には鍵がかかっている。", TextOf("Message"));
        Run("tap", "wait 0.5");
        // Action returns false for the tape at the door. Player.Check with the tape still shows a
        // no-effect message after 1.5 s.
        Assert.False(Get<OnEvent>("Door").Action("tape"));
        Player.Check("tape");
        Run("wait 1.5");
        Assert.Equal("テープを使った。\nしかし何も起こらなかった。", TextOf("Message"));
        Run("tap", "wait 0.5");
        Player.Check("key");
        Run("wait 1");
        Assert.Equal("鍵を使って扉を開けた。", TextOf("Message"));
        // After the key opens the door, checking it again logs the yuugisitu scene and places the
        // player at (-2.5,0) facing Right.
        Run("tap", "wait 0.5", "key Space", "wait 2");
        Assert.Equal(new Vector2(-2.5f, 0), At);
        Assert.Equal(MyCharacterController.DirState.Right, Player.dirState);
        Assert.True(Logged("[Scene] yuugisitu"));
    }

    [Fact]
    public void MenuOpensSavesToASlotAfterAConfirmAndGoesBackToTheTitle()
    {
        Enter();
        FlagManager.Instance.saveData.playerName = "ユウ";
        Run("click MenuOpen", "wait 0.5");
        // Half a second after opening, the menu panel sits at y -250.
        Assert.Equal(-250, Find("MenuPanel").transform.localPosition.y);
        Run("click Close", "wait 0.5");
        Assert.False(Find("MenuPanel").activeSelf);
        Assert.True(Find("ControlPanel").activeSelf);
        // Choosing slot Data2 shows its label before the confirm. Confirming logs an interstitial
        // ad and shows the success panel.
        Run("click MenuOpen", "click Save", "click Data2");
        Assert.Equal("データ2", TextOf("SaveDataNumber"));
        Run("click SaveYes", "wait 0.2");
        Assert.True(Logged("[Ads] interstitial"));
        Assert.True(Find("SaveSuccessPanel").activeSelf);
        string Slot(string name) => Find("Data2").GetComponentsInChildren<Text>().First(t => t.name == name).text;
        // The slot time matches 00:00:ss, since only seconds have passed. The date reads
        // year/month/day, then two spaces, then hour:minute.
        Assert.Matches(@"^00:00:\d\d$", Slot("Time"));
        Assert.Equal("ユウ", Slot("Name"));
        Assert.Matches(@"^\d{4}/\d\d/\d\d  \d\d:\d\d$", Slot("Date"));
        Run("click SaveOK", "click SaveBack", "click TitleButton", "click TitleYes", "wait 3");
        Assert.True(Logged("[Scene] TitleMenu"));
    }

    [Fact]
    public void DeathByTheEnemyFadesInTheGameOverWithRoarAndEatingAndShares()
    {
        Enter(phone: true);
        // Dead(true) here is death by the enemy. Within 2 s the roar and eating music have played,
        // the GameOver image is fully opaque and the controls are hidden.
        Player.Dead(true);
        Run("wait 2");
        Assert.True(Logged("[Sound] roar2") && Logged("[BGM] play eating"));
        Assert.Equal(1, Get<Image>("GameOver").color.a);
        Assert.False(Find("ControlPanel").activeSelf);
        Run("click DeadTweet");
        // The share line starts with the game-over text and ends with the screenshot path.
        Assert.Contains(output, l => l.StartsWith("[Share] このあと滅茶苦茶喰われた") && l.EndsWith("/Screenshot.png"));
    }

    [Fact]
    public void TheEndingSharesTheEndingPatternAndClearTime()
    {
        Start("yuugisitu");
        Run("key S 2", "key Space", "wait 1");
        Assert.Equal("HAPPY END", Find("EndTweet").GetComponentInChildren<Text>().text);
        Run("click EndTweet");
        // The clear time is only matched up to its first seconds digit.
        Assert.True(Logged("[Share] オウルヘッドをHAPPY ENDでクリア！\nクリアタイム 00:00:0"));
    }

    [Fact]
    public void LoadingPutsBackTheSavedRoomStateByConfirmFlagsWithItsMusic()
    {
        Enter();
        // 0.6 s of D leaves the player at (1.5,0), which is the position slot 1 later brings back.
        Run("key D 0.6", "wait 0.5");
        GameObject kenji = Find("Kenji");
        // Kenji is marked for position saving, hidden, and given kenjiShown -2 before slot 1 is
        // saved. Loading slot 1 from the title brings back the room music, the player's position
        // and Kenji as active.
        kenji.GetComponent<OnEvent>().isPositionSave = true;
        kenji.SetActive(false);
        FlagManager.Instance.SetFlag("kenjiShown", -2);
        Run("call SaveManager MySave 1", "click MenuOpen", "click TitleButton", "click TitleYes", "wait 3");
        Assert.Contains(Run("call SoundManager MyLoad 1", "wait 4"), l => l.StartsWith("[BGM] play room"));
        Assert.Equal(new Vector2(1.5f, 0), At);
        Assert.True(Find("Kenji").activeSelf);
        // With kenjiShown 0, a plain load of heya puts the player at the origin and leaves Kenji
        // hidden. With -1 and the stored event objects cleared, Kenji also stays hidden.
        FlagManager.Instance.SetFlag("kenjiShown", 0);
        Run("load heya", "wait 0.5");
        Assert.Equal(Vector2.zero, At);
        Assert.False(Find("Kenji").activeSelf);
        FlagManager.Instance.SetFlag("kenjiShown", -1);
        ObjectPositionManager.Instance.eventObjects.Clear();
        Run("load heya", "wait 0.5");
        Assert.False(Find("Kenji").activeSelf);
    }

    [Fact]
    public void TheOwlAppearsOnTheCarpetChasesAndKillsThePlayerOnTouch()
    {
        Enter();
        // Walking down onto the carpet shows the warning and the owl. Tapping it away sets the
        // chase flag and music, and 4 s later controls and owl movement are off, the flag is 0 and
        // GameOver is shown.
        Run("key S 2", "wait 1");
        Assert.Equal("何かの気配がする……！", TextOf("Message"));
        Assert.True(Find("OwlHead").activeSelf);
        Run("tap", "wait 0.5");
        Assert.Equal(1, Flag("OwlHeadChasing"));
        Assert.True(Logged("[BGM] play nightmare"));
        Run("wait 4");
        Assert.False(Player.isControl);
        Assert.False(Get<AILerp>("OwlHead").canMove);
        Assert.Equal(0, Flag("OwlHeadChasing"));
        Assert.True(Find("GameOver").activeSelf);
    }

    /// <summary>
    /// Overrides only the one-argument Next, so calls through that overload return 0. Other
    /// overloads are unchanged.
    /// </summary>
    class AlwaysZero : System.Random
    {
        public override int Next(int maxValue) => 0;
    }

    /// <summary>
    /// Overrides only the two-argument Next, returning its lower bound.
    /// </summary>
    class Lowest : System.Random
    {
        public override int Next(int minValue, int maxValue) => minValue;
    }

    [Fact]
    public void RandomChaseFromTheLockerBringsTheOwlFromBehindThePlayer()
    {
        Start("yuugisitu");
        // The cut scene's private rand is replaced with AlwaysZero before the locker is checked.
        // The owl then appears at (3,-3) facing Top on every run.
        typeof(CutScene).GetField("rand", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(Get<CutScene>("CutScene"), new AlwaysZero());
        Run("key D 2", "key W 2", "key Space", "wait 1", "tap", "wait 0.3");
        Assert.Equal(new Vector2(3, -3), (Vector2)Find("OwlHead").transform.localPosition);
        Assert.Equal(MyCharacterController.DirState.Top, Get<MyCharacterController>("OwlHead").dirState);
        // The owl waits still at first. Within another 0.6 s it is moving and the chase flag, roar
        // and chase music are all in place.
        Assert.False(Get<AILerp>("OwlHead").canMove);
        Run("wait 0.6");
        Assert.True(Get<AILerp>("OwlHead").canMove && FadeManager.Instance.isChase);
        Assert.True(Logged("[Sound] roar2") && Logged("[BGM] play nightmare"));
    }

    [Fact]
    public void HidingInTheClosetOutlastsTheChaseAndLeavingEndsItWithFirstEncount()
    {
        Enter();
        // Replaces the player's private rand so that two-argument range rolls give their lowest
        // value.
        typeof(MyCharacterController).GetField("rand", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Player, new Lowest());
        FadeManager.Instance.isChase = true;
        Run("key A 2", "key Space", "wait 1");
        Assert.True(Player.isHide && Find("HidePanel").activeSelf);
        Assert.False(Find("ControlPanel").activeSelf);
        // Dead(true) while hidden does not end the game. After 15 s there is no GameOver, the
        // closet sound has played and the chase is over.
        Player.Dead(true);
        Run("wait 15");
        Assert.False(Find("GameOver").activeSelf);
        Assert.True(Logged("[Sound] gatyabatan"));
        Assert.False(FadeManager.Instance.isChase);
        // Leaving the closet shows the escape message, and tapping it away sets FirstEncount to 1.
        Run("click HideExit", "wait 3");
        Assert.False(Find("HidePanel").activeSelf);
        Assert.Equal("「なんとか逃げ切った……。　」", TextOf("Message"));
        Run("tap", "wait 0.5");
        Assert.Equal(1, Flag("FirstEncount"));
        // With a chase on again, checking the closet hides the player once more and isChase stays
        // set.
        FadeManager.Instance.isChase = true;
        Run("key Space", "wait 1");
        Assert.True(Player.isHide && FadeManager.Instance.isChase);
    }

    [Fact]
    public void RecipesCombineEitherWayRoundAndOtherPairsDoNothing()
    {
        Enter();
        // Both orders are tried, each from a list holding only key and tape. Either way the same
        // message shows and the list ends as key and keytape.
        foreach (string first in new[] { "鍵", "テープ" })
        {
            ItemManager.Instance.itemList.Clear();
            ItemManager.Instance.SetValue("key", 1);
            ItemManager.Instance.SetValue("tape", 1);
            string second = first == "鍵" ? "テープ" : "鍵";
            Run("click MenuOpen", "click Items", "click " + first, "click Combine");
            Assert.Equal(first + "と…", TextOf("ItemPanelText"));
            Run("click " + second, "wait 1");
            Assert.Equal("鍵にテープを巻きつけた。", TextOf("Message"));
            Run("tap", "wait 0.5");
            Assert.Equal(new[] { "key", "keytape" }, ItemManager.Instance.itemList);
        }
        // Combining key with keytape matches no recipe and shows a no-effect message naming both
        // items. The desk check afterwards still shows the key-found message.
        ItemManager.Instance.SetValue("key", 1);
        Run("click MenuOpen", "click Items", "click 鍵", "click Combine", "click テープつきの鍵", "wait 2");
        Assert.Equal("鍵と\nテープつきの鍵\nを組み合わせた。\nしかし何も起こらなかった。", TextOf("Message"));
        Run("tap", "wait 0.5", "key W 2", "key Space", "wait 1");
        Assert.Equal("机の引き出しに小さな鍵が入っていた。", TextOf("Message"));
    }

    /// <summary>扉から入った遊戯室から裏口を通って、追われたまま最初の部屋へ逃げる</summary>
    void FleeThroughTheBackDoor(float distance, bool enemyHere)
    {
        Start("yuugisitu");
        // Clearing output first means the Logged checks see only lines written during the flight.
        output.Clear();
        // Sets up the state of arriving in yuugisitu through the door while chased: the scene
        // history, the opening flag, the chase state and distance, and the owl's presence and
        // position.
        FadeManager.Instance.sceneHistory.Add("yuugisitu");
        FlagManager.Instance.SetFlag("opening", 1);
        FadeManager.Instance.isChase = true;
        FadeManager.Instance.player_Enemy_distance = distance;
        Find("OwlHead").SetActive(enemyHere);
        Find("OwlHead").transform.localPosition = new Vector3(3, 0, 0);
        Run("key A 2", "key Space");
        // Waits in 0.1 s steps until the heya scene is logged, because the flight has no fixed
        // length.
        while (!Logged("[Scene] heya"))
        {
            Run("wait 0.1");
        }
    }

    [Fact]
    public void AChaseCarriesToTheNextRoomByDistanceOrIsEscapedFromAtEight()
    {
        // Starting from distance 0 with the owl present, arriving in heya leaves 1.875 as the
        // distance. The owl is hidden at 1.7 s and appears at (2.5,0) facing Left by 2 s.
        FleeThroughTheBackDoor(0, true);
        Assert.Equal(1.875f, FadeManager.Instance.player_Enemy_distance);
        Run("wait 1.7");
        Assert.False(Find("OwlHead").activeSelf);
        Run("wait 0.3");
        Assert.True(Find("OwlHead").activeSelf);
        Assert.Equal(new Vector2(2.5f, 0), (Vector2)Find("OwlHead").transform.localPosition);
        Assert.Equal(MyCharacterController.DirState.Left, Get<MyCharacterController>("OwlHead").dirState);

        // With distance 5 and no owl present, the chase ends within 2 s with the escape message.
        // The owl is still hidden 10 s later.
        FleeThroughTheBackDoor(5, false);
        Run("wait 2");
        Assert.False(FadeManager.Instance.isChase);
        Assert.Equal("「なんとか逃げ切った……。　」", TextOf("Message"));
        Run("wait 10");
        Assert.False(Find("OwlHead").activeSelf);
    }
}
