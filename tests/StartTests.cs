using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void OpeningCutSceneRunsInTheFirstRoom()
    {
        Start("heya");
        Run("wait 2");
        Assert.Equal("目が覚めると見知らぬ部屋にいた。", TextOf("Message"));
    }
}
