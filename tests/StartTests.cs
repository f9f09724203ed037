/*
 * Starts the main scene, runs one frame, and checks that the controller holds the registered
 * blocks, has entered the lobby in lobby mode, and has a 32-character device id.
 */
using ru.evrevex.durak;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartRegistersTheBlocksAndEntersTheLobbyOnTheFirstFrame()
    {
        GameMainLogic logic = Scene.StartMain();

        Scene.Frames(1);

        MainGameController controller = Assert.IsType<MainGameController>(logic.Controller);
        Assert.IsType<LobbyBlock>(controller.Active);
        Assert.IsType<GameOverBlock>(controller["gameover"]);
        Assert.Equal("LobbyBlock", logic.state);
        Assert.Equal(MainGameController.GameMode.Lobby, controller.MainGameMode);
        Assert.Equal(32, MainSettings.DeviceId.Length);
    }
}
