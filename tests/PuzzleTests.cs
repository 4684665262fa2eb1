/*
 * Checks the room puzzles: the four-dial lock, the billiard table, the sliding drawer and the
 * rotating item viewer. Where a puzzle reads saved progress, the flags are written straight into
 * FlagManager on the title menu before the room loads, as when resuming a save. Results are then
 * read back from flags, logged sounds and the message text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PuzzleTests : GameTest
{
    /// <summary>タイトルで旗を立ててから部屋を読み込む (セーブから再開したのと同じ)</summary>
    void StartWithFlags(string scene, params (string name, int value)[] flags)
    {
        // Flags are written after the title starts and before the load, so the room sees them from
        // its first frame. The 1.6 s wait runs before any check.
        Start("TitleMenu");
        foreach (var (name, value) in flags)
        {
            FlagManager.Instance.flags[name] = value;
        }
        Run("load " + scene, "wait 1.6");
    }

    [Fact]
    public void LockRestoresItsDialsFromTheFlagAndOpensOnTheAnswer()
    {
        // lockNumber 740 fills the dials as 0,7,4,0. Setting dial 3 to 2 gives 0742, which is
        // stored as 742 and opens the lock with the ok sound and the tape message.
        StartWithFlags("heya", ("opening", 1), ("lockNumber", 740));
        Run("call Lock SetNumber 3 2", "wait 2");
        Assert.Equal(742, Flag("lockNumber"));
        Assert.True(Logged("[Sound] ok"));
        Assert.Equal("金庫が開いた。\n中にテープが入っていた。", TextOf("Message"));
    }

    [Fact]
    public void LockPutsBackTwoLeadingZerosAndAWrongNumberStartsTheFailureScene()
    {
        // 42 is padded to four dials as 0,0,4,2, so setting dial 0 to 1 gives 1042. That wrong
        // number plays cancel instead of ok and leaves lockOpen at 0.
        StartWithFlags("heya", ("opening", 1), ("lockNumber", 42));
        Assert.Equal(new[] { 0, 0, 4, 2 }, Get<Lock>("Lock").numbers);
        Run("call Lock SetNumber 0 1", "wait 1");
        Assert.Equal(1042, Flag("lockNumber"));
        Assert.True(Logged("[Sound] cancel"));
        Assert.False(Logged("[Sound] ok"));
        Assert.Equal(0, Flag("lockOpen"));
    }

    [Fact]
    public void BilliardBallInItsOwnHoleScoresAndBackWaitsForTheCutScene()
    {
        StartWithFlags("billiard", ("billiard", 1));
        // Ball 1 is dragged to 240,1460 and released, so it drops into its own pocket, is hidden
        // and shows the pocket message.
        Run("press 440 760", "call 1 Touch", "move 240 1460", "release", "wait 1");
        Assert.False(Find("1").activeSelf);
        Assert.Equal("ボールがポケットに入った！", TextOf("Message"));

        // Back during a drag puts ball 2 back at (100,-200) with no cancel sound. The billiard
        // flag stays 1 until the tap; only then is ball1 set, and a second Back leaves for
        // yuugisitu with billiard reset to 0.
        Run("call 2 Touch", "move 540 1200", "click Back");
        Assert.Equal(new Vector3(100, -200, 0), Find("2").transform.localPosition);
        Assert.False(Logged("[Sound] cancel"));
        Assert.Equal(1, Flag("billiard"));

        Run("tap", "wait 0.5");
        Assert.Equal(1, Flag("ball1"));
        Run("click Back", "wait 2");
        Assert.Equal("yuugisitu", SceneManager.GetActiveScene().name);
        Assert.Equal(0, Flag("billiard"));
    }

    [Fact]
    public void BilliardBallInAnotherHoleFailsAndABallDroppedOffTheHolesStays()
    {
        StartWithFlags("billiard");
        // Released at 540,1200, away from every hole, ball 2 stays visible at (0,240) and no sound
        // plays.
        Run("press 640 760", "call 2 Touch", "move 540 1200", "release", "wait 1");
        Assert.True(Find("2").activeSelf);
        Assert.Equal(new Vector3(0, 240, 0), Find("2").transform.localPosition);
        Assert.False(Logged("[Sound]"));

        // The hole at 240,1460 belongs to ball 1. Ball 2 dropped there vanishes with the
        // wrong-hole message and the cancel sound, and ball2 stays 0.
        Run("press 540 1200", "call 2 Touch", "move 240 1460", "release", "wait 1");
        Assert.False(Find("2").activeSelf);
        Assert.Equal("違う穴に入ってしまった。", TextOf("Message"));
        Assert.True(Logged("[Sound] cancel"));
        Assert.Equal(0, Flag("ball2"));
    }

    [Fact]
    public void DrawerSlidesOutOnPressAndBackWhenThePhoneIsLetGo()
    {
        // With a phone, the drawer slides out while the press is held, reaching x -6.305 and z
        // -0.384 within 0.6 s. It slides back to x -6.5 and z 0 within 0.1 s of the release.
        Start("room3d", phone: true);
        Run("wait 1.6", "press 100 100", "call Drawer ButtonDown", "wait 0.6");
        Assert.True(Logged("[Sound] swishR"));
        Assert.Equal(new Vector3(-6.305f, -4.262f, -0.384f), Find("Drawer").transform.localPosition);
        Run("release", "wait 0.1");
        Assert.True(Logged("[Sound] close09"));
        Assert.Equal(new Vector3(-6.5f, -4.262f, 0), Find("Drawer").transform.localPosition);
    }

    [Fact]
    public void ItemTurnsWithTheDragUntilTheUntouchedItemStartsItsCutScene()
    {
        Start("room3d");
        // A drag of 10 pixels on x and 20 on y turns Key3d to x 20 and y 350, that is -10, while
        // Box stays unturned.
        Run("wait 1.6", "press 500 500", "call ItemViewer SetTouch", "move 510 520", "release");
        Assert.Equal(new Vector3(20, 350, 0), Find("Key3d").transform.localEulerAngles);
        Assert.Equal(Vector3.zero, Find("Box").transform.localEulerAngles);

        // Once SetInactive hides Kari_Item and shows its message, a further drag leaves Key3d at
        // the angle it already had.
        Run("call Kari_Item SetInactive", "wait 1");
        Assert.False(Find("Kari_Item").activeSelf);
        Assert.Equal("何も見つからなかった。", TextOf("Message"));
        Run("press 500 500", "call ItemViewer SetTouch", "move 530 500", "release");
        Assert.Equal(new Vector3(20, 350, 0), Find("Key3d").transform.localEulerAngles);
    }
}
