/*
 * Drives room3d objects through scene commands and checks camera switching, colour fades on
 * images, texts and meshes, a flag-driven starting alpha for a material, the ghost's neck turn,
 * pressed-button tints and the editor task check. Tests that depend on saved state first write the
 * save data and flags while the title menu is up, and then load room3d. The objects therefore read
 * those values as they would after resuming a save. Colours are compared as RGBA hex strings, so
 * an alpha such as 33 means 51/255.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ObjectTests : GameTest
{
    /// <summary>タイトルでセーブの中身を入れてから room3d を読み込む (セーブから再開したのと同じ)</summary>
    void StartRoom3dFromSave(string camera = "", string filmColor = "", int windowOpen = 0)
    {
        // The values are written after the title scene starts and before room3d loads, so room3d
        // sees them when its objects start. The 1.6 s wait runs before any check.
        Start("TitleMenu");
        FlagManager.Instance.saveData.camera = camera;
        FlagManager.Instance.saveData.filmColor = filmColor;
        FlagManager.Instance.flags["windowOpen"] = windowOpen;
        Run("load room3d", "wait 1.6");
    }

    /// <summary>
    /// The three names keep this fixed order. An expected array holding one name therefore also
    /// proves that the other two cameras are inactive.
    /// </summary>
    static string[] CamerasOn() =>
        new[] { "Camera1", "Camera2", "MenuCamera" }.Where(c => Find(c).activeSelf).ToArray();

    /// <summary>
    /// Reads a UI Graphic's colour when the object has one, and otherwise the colour of the first
    /// shared material on its MeshRenderer. FFFFFF33, for example, is white at alpha 0.2.
    /// </summary>
    static string ColorOf(string name) => ColorUtility.ToHtmlStringRGBA(
        Find(name).GetComponent<Graphic>()?.color ?? Get<MeshRenderer>(name).sharedMaterials[0].color);

    [Fact]
    public void CameraManagerKeepsTheSavedCameraOnAndSwitchesByNameAndToTheMenu()
    {
        // After the load, the saved Camera2 is the only active camera rather than a default one.
        StartRoom3dFromSave(camera: "Camera2");
        Assert.Equal(new[] { "Camera2" }, CamerasOn());
        Run("call CameraManager ChangeCamera Camera1");
        Assert.Equal(new[] { "Camera1" }, CamerasOn());
        Run("call CameraManager MenuCamera");
        Assert.Equal(new[] { "MenuCamera" }, CamerasOn());
        // BackMenuCamera returns to Camera1, the camera chosen before the menu, and not to the
        // saved Camera2. currentCameraName still reports Camera1.
        Run("call CameraManager BackMenuCamera");
        Assert.Equal(new[] { "Camera1" }, CamerasOn());
        Assert.Equal("Camera1", Get<CameraManager>("CameraManager").currentCameraName);
    }

    [Fact]
    public void FadesTintImagesTextsAndMeshesAndTheFilmTakesTheSavedColour()
    {
        StartRoom3dFromSave(filmColor: "FF000080");
        // FF000080 has alpha 128/255, so the film keeps the saved colour together with its
        // transparency.
        Assert.Equal("FF000080", ColorUtility.ToHtmlStringRGBA(Get<SpriteRenderer>("Film").color));
        Assert.Equal("FFFFFF33", ColorOf("Window"));

        // Both fades get 0.6 s, which is past the 0.5 passed as the last argument. PanelText, a
        // child of Panel, fades out along with it.
        Run("call Panel FadeOut 1 0 0.5", "call Window FadeOut 1 0 0.5", "wait 0.6");
        Assert.Equal("FFFFFF00", ColorOf("Panel"));
        Assert.Equal("FFFFFF00", ColorOf("PanelText"));
        Assert.Equal("FFFFFF00", ColorOf("Window"));

        // With isParentOnly set, FadeIn changes only Panel's own image. PanelText stays at alpha 0
        // until FadeInCanvas brings it in.
        Get<FadeImageManagerAttach>("Panel").isParentOnly = true;
        Run("call Panel FadeIn 0 1 0.5", "wait 0.6");
        Assert.Equal("FFFFFFFF", ColorOf("Panel"));
        Assert.Equal("FFFFFF00", ColorOf("PanelText"));
        Run("call Panel FadeInCanvas 0.5", "wait 0.6");
        Assert.Equal("FFFFFFFF", ColorOf("PanelText"));

        // At 0.3 s into FadeInMaterial the glass is mid-fade, and its red and blue track the alpha
        // instead of staying at 1.
        Run("call Window FadeInMaterial 1", "wait 0.3");
        Color glass = Get<MeshRenderer>("Window").sharedMaterials[0].color;
        Assert.True(glass.a > 0 && glass.a < 1 && glass.r == glass.a && glass.b == glass.a);

        // FadeOutDestroy removes the Panel object once its fade has run, so it is gone after 1.1
        // s.
        Run("call Panel FadeOutDestroy", "wait 1.1");
        Assert.DoesNotContain(Object.FindObjectsOfType<FadeImageManagerAttach>(), f => f.name == "Panel");
    }

    [Fact]
    public void MaterialInitializerUsesEndAlphaOnlyWhenTheFlagMatches()
    {
        // A windowOpen value of 1 makes the window start fully opaque. A value of 2 leaves it at
        // the 0x33 alpha.
        StartRoom3dFromSave(windowOpen: 1);
        Assert.Equal("FFFFFFFF", ColorOf("Window"));
        StartRoom3dFromSave(windowOpen: 2);
        Assert.Equal("FFFFFF33", ColorOf("Window"));
    }

    [Fact]
    public void GhostTurnsItsNeckWithTheAnimatorStoppedAndTurnsBackFiveSecondsLater()
    {
        Start("room3d");
        // After 2.1 s the animator is paused and the neck has turned to 192 degrees about y.
        Run("call Ghost RollNeck", "wait 2.1");
        Assert.Equal(0, Get<Animator>("Ghost").speed);
        Assert.Equal(192f, Find("Neck").transform.localEulerAngles.y, 1);
        // These checks fall 4.8 s and 5.1 s after RollNeck, bracketing the five-second mark. At
        // that mark the neck turns back to 0 about y and keeps its 18.3 degree tilt about x.
        Run("wait 2.7");
        Assert.Equal(192f, Find("Neck").transform.localEulerAngles.y, 1);
        Run("wait 0.3");
        Assert.Equal(0f, Find("Neck").transform.localEulerAngles.y, 1);
        Assert.Equal(18.3f, Find("Neck").transform.localEulerAngles.x, 1);
    }

    [Fact]
    public void ButtonsTintWhilePressedAndRestoreOnReleaseExitOrReset()
    {
        Start("room3d");
        // Pressing and releasing at 340,660 leaves OkButton at its resting alpha 0x40, about 0.25.
        // Pressing again makes it opaque, and moving the pointer off to 540,960 restores the
        // resting tint without a release.
        Run("wait 1.6", "press 340 660", "release");
        Assert.Equal("FFFFFF40", ColorOf("OkButton"));
        Run("press 340 660");
        Assert.Equal("FFFFFFFF", ColorOf("OkButton"));
        Run("move 540 960");
        Assert.Equal("FFFFFF40", ColorOf("OkButton"));
        // ResetButton restores the resting tint even while the press is still held.
        Run("release", "press 340 660", "call OkButton ResetButton");
        Assert.Equal("FFFFFF40", ColorOf("OkButton"));
        Run("release");

        // The button at 740,660 tints Label and Sub orange while pressed. Both a release and a
        // pointer exit set them back to black.
        Run("press 740 660");
        Assert.Equal("FF8000FF", ColorOf("Label"));
        Assert.Equal("FF8000FF", ColorOf("Sub"));
        Run("release");
        Assert.Equal("000000FF", ColorOf("Sub"));
        Run("press 740 660", "move 540 960");
        Assert.Equal("000000FF", ColorOf("Label"));
        Assert.Equal("000000FF", ColorOf("Sub"));
    }

    [Fact]
    public void EditorScriptRunsOneTaskAndLogsAnErrorWhenTheDefaultFactoryChanges()
    {
        Start("room3d");
        Run("wait 0.5");
        // Exactly one editor task runs in the first 0.5 s, and no mismatch is logged while the
        // factory is untouched.
        Assert.Single(output, o => o.Contains("Running editor task"));
        Assert.False(Logged("Task Factory not the same"));
        // Replaces the private field f with a fresh TaskFactory that is not the default one. The
        // mismatch is then logged as an error within 0.1 s.
        typeof(EditorScript).GetField("f", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(Get<EditorScript>("EditorScript"), new System.Threading.Tasks.TaskFactory());
        Run("wait 0.1");
        Assert.True(Logged("Error: Task Factory not the same"));
    }
}
