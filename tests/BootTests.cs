/*
 * Boot to the main menu, and the menu's own jobs, run through the application as the start
 * joins it.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootReachesTheMainMenuWithItsStrings()
    {
        EOA4Application app = GameRun.Boot();
        Assert.Equal("GameMenuState", GameRun.StateName(app));
        Assert.Equal("New Game", GameRun.Find("labelNewGame").GetComponent<UILabel>().text);
        Assert.Equal("Ver 1.00", GameRun.Find("labelVersion").GetComponent<UILabel>().text);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void QuitOnTheMainMenuAsksTheEngineToQuit()
    {
        GameRun.Boot();
        GameObject quit = GameRun.Find("buttonQuitGame");
        EngineLoop.Click(quit);
        Assert.True(EngineLoop.QuitPending);
        EngineLoop.Reset();
    }
}
