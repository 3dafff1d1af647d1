using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void StartLoadsTheGameSceneToTheSignupScreenAndItsQuitButtonEndsTheRun()
    {
        Game.StartPlayer(false);
        UnityPlayer.Run(600, () => UnityPlayer.LastScreen.Contains("[BTNlkcg]"));
        Assert.Equal("mj", Application.loadedLevelName);

        // The message box is expected to report a server connection failure.
        UnityPlayer.Run(600, () => MessageBox.IsShow());
        Assert.True(MainLogic.Instance().IsInited());
        Assert.Contains("服务器连接失败,请重新登录", UnityPlayer.LastScreen);
        // Clicking its button should quit, and ten further steps let that take effect.
        UnityPlayer.Feed("click BTNlkcg");
        UnityPlayer.Run(10);
        Assert.True(UnityPlayer.HasQuit);
        Assert.Empty(UnityPlayer.Exceptions);
    }
}
