/*
 * Drives one Session across several runs, from the loading screen into play. The first run shows
 * the starting money and the tutorial choice. A machine built before quitting is charged once and
 * still stands later, and the tutorial choice does not return.
 */
using System;
using Xunit;

public class StartTests
{
    [Fact]
    public void LoadingScreenGivesWayToTheGameWithTheTutorialChoiceOnlyOnTheFirstRun()
    {
        using Session session = new Session();
        string first = session.Show();
        Assert.Contains("money: 1000", first);
        Assert.Contains("TutorialSelection/TextTutorialButton", first);

        session.Play();
        // Building the row #2 machine on tile (0, 0) drops the money from 1000 to 900, and that
        // machine is asserted after the last restart.
        session.Run("click UI/MenuUI/BUILD_BUTTON", "click UI/Panels/MachineBuildingList/ScrollView/List/#2", Session.Tap(0, 0), "click UI/EditFinishButtons/ConfirmEditButton", "quit");
        // The first command after the load meets a game that has started.
        session.Start("wait 0.48");
        string second = session.Show();
        Assert.Contains("money: 900", second);
        Assert.DoesNotContain("TutorialSelection", second);
        session.Run("quit");
        session.Start();
        Assert.Contains("SELLER row 0 col 0", session.Show());
    }

    [Fact]
    public void TapOrDragOnTheLoadingScreenIsRefusedAndTheGameStillLoads()
    {
        using Session session = new Session(wait: "wait 0");
        // Pointer input during loading throws ArgumentException instead of being ignored. The
        // later wait shows the load still completes.
        Assert.Throws<ArgumentException>(() => session.Run("tap 0 0"));
        Assert.Throws<ArgumentException>(() => session.Run("drag 0 0 1 1"));
        session.Run("wait 2");
        Assert.Contains("money: 1000", session.Show());
    }
}
