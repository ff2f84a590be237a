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
        // Boot copies the shipped data into a fresh folder and runs five seconds of frames, so the
        // main menu has to be reached within that time.
        EOA4Application app = GameRun.Boot();
        Assert.Equal("GameMenuState", GameRun.StateName(app));
        string[,] labels = { { "labelNewGame", "New Game" }, { "labelLoadGame", "Load Game" }, { "labelOption", "Options" }, { "labelQuitGame", "Quit" }, { "labelStaff", "Staff" } };
        // Each row pairs an object name with its expected label text, and GetLength(0) counts the
        // five rows.
        for (int i = 0; i < labels.GetLength(0); i++)
            Assert.Equal(labels[i, 1], GameRun.Find(labels[i, 0]).GetComponent<UILabel>().text);
        Assert.Equal("Ver 1.00", GameRun.Find("labelVersion").GetComponent<UILabel>().text);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void QuitOnTheMainMenuAsksTheEngineToQuit()
    {
        GameRun.Boot();
        GameObject quit = GameRun.Find("buttonQuitGame");
        // The click goes straight to the engine loop without running a frame, so the quit request
        // must be raised by the click itself.
        EngineLoop.Click(quit);
        Assert.True(EngineLoop.QuitPending);
        EngineLoop.Reset();
    }
}
