/*
 * The text and guided tutorials, the side menu's bonus, rate and follow
 * buttons with the ad stand-in, and the camera's pan and zoom; then the rules they rest on.
 */
using UnityEngine;
using Xunit;

public class TutorialMenuCameraTests
{
    /// <summary>
    /// Filled by string.Format with a step number from 1 to 8, the last step of the first guided
    /// phase.
    /// </summary>
    private const string Phase1 = "click UI/GuidedTutorial/Phase1/Step{0}/NextButton";
    private const string Build = "click UI/MenuUI/BUILD_BUTTON";
    private const string StarterRow = "click UI/Panels/MachineBuildingList/ScrollView/List/#0";
    private const string SellerRow = "click UI/Panels/MachineBuildingList/ScrollView/List/#2";
    private const string Confirm = "click UI/EditFinishButtons/ConfirmEditButton";

    /// <summary>
    /// Picks the guided tutorial and clicks through all eight Phase1 steps, so the returned session
    /// is waiting at Phase 2 (building a starter machine).
    /// </summary>
    private static Session Guided(Session s)
    {
        s.Run("click UI/Panels/TutorialSelection/GuidedTutorialButton");
        for (int i = 1; i <= 8; i++)
        {
            s.Run(string.Format(Phase1, i));
        }
        return s;
    }

    [Fact]
    public void TextTutorialOpensItsPagesMarksTheFirstRunAndClosingReturnsToPlay()
    {
        using Session s = new Session();
        s.Run("click UI/Panels/TutorialSelection/TextTutorialButton");
        string pages = s.Show();
        Assert.Contains("UI/Panels/TextTutorial/Page1:", pages);
        Assert.DoesNotContain("TutorialSelection", pages);
        // Choosing the text tutorial stores phase 5, the same value the guided tutorial stores
        // when it finishes, so both count as done.
        Assert.Equal(5, PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE"));
        Assert.True(PlayerPrefs.HasKey("FIRST_TIME"));
        Assert.True(s.Get<UIManager>("UI").isUIOpen);

        // The short wait lets the close take effect before the panel and the isUIOpen flag are
        // checked.
        s.Run("click UI/Panels/TextTutorial/CloseButton", "wait 0.1");
        Assert.DoesNotContain("TextTutorial", s.Show());
        Assert.False(s.Get<UIManager>("UI").isUIOpen);
    }

    [Fact]
    public void GuidedTutorialWalksThroughItsFourPhasesOnThePlayersOwnActions()
    {
        using Session s = new Session();
        s.Run("click UI/Panels/TutorialSelection/GuidedTutorialButton");
        Assert.Contains("Phase1/Step1/NextButton", s.Show());
        Assert.True(PlayerPrefs.HasKey("FIRST_TIME"));
        // Each Next click replaces its step with the following one. Steps 1 to 7 are checked here
        // and step 8 is checked after the loop, because it moves to another phase.
        for (int i = 1; i <= 7; i++)
        {
            s.Run(string.Format(Phase1, i));
            string page = s.Show();
            Assert.Contains($"Phase1/Step{i + 1}/NextButton", page);
            Assert.DoesNotContain($"Phase1/Step{i}/", page);
        }

        s.Run(string.Format(Phase1, 8));
        Assert.Contains("UI/GuidedTutorial/Phase2/Text", s.Show());
        Assert.Equal(2, PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE"));

        // A starter machine confirmed on tile (1, 0) completes Phase 2, with no Next button
        // needed.
        s.Run(Build, StarterRow, Session.Tap(1, 0), Confirm);
        string phase3 = s.Show();
        Assert.Contains("UI/GuidedTutorial/Phase3/Text", phase3);
        Assert.DoesNotContain("Phase2", phase3);

        // The seller on tile (0, 0) completes Phase 3. The wait gives the next step time to appear
        // before it is checked.
        s.Run(Build, SellerRow, Session.Tap(0, 0), Confirm, "wait 0.1");
        Assert.Contains("UI/GuidedTutorial/Phase4/Step1/Text", s.Show());

        // Tapping the starter machine on (1, 0) opens its panel, which moves to Step 2. Picking a
        // resource then closes the panel and reaches Step 3.
        s.Run(Session.Tap(1, 0));
        Assert.Contains("UI/GuidedTutorial/Phase4/Step2/Text", s.Show());
        s.Run("click UI/Panels/StarterMachineUI/Resource", "click UI/Panels/ResourceSelectionList/ScrollView/List/#1");
        string last = s.Show();
        Assert.Contains("UI/GuidedTutorial/Phase4/Step3/NextButton", last);
        Assert.DoesNotContain("StarterMachineUI", last);

        s.Run("click UI/GuidedTutorial/Phase4/Step3/NextButton");
        Assert.DoesNotContain("GuidedTutorial/Phase", s.Show());
        // Only the final Next click stores phase 5 and removes every guided page.
        Assert.Equal(5, PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE"));
    }

    [Fact]
    public void GuidedStepHidesWhileItsActionIsUnderwayAndShowsAgainWhenItIsLeft()
    {
        using Session s = Guided(new Session());
        // While the build list is open, the Phase 2 text is hidden. Cancelling the edit brings it
        // back without moving to another phase.
        s.Run(Build, StarterRow);
        Assert.DoesNotContain("Phase2", s.Show());
        s.Run("click UI/EditFinishButtons/CancelEditButton");
        Assert.Contains("UI/GuidedTutorial/Phase2/Text", s.Show());

        // This sequence repeats the actions that reach Phase 4 Step 2.
        s.Run(Build, StarterRow, Session.Tap(1, 0), Confirm, Build, SellerRow, Session.Tap(0, 0), Confirm, "wait 0.1", Session.Tap(1, 0));
        // Closing the machine panel hides Phase 4. Reopening it restores Step 2 instead of
        // returning to Step 1, and the saved phase stays 4.
        s.Run("click UI/Panels/StarterMachineUI/CloseButton");
        Assert.DoesNotContain("Phase4", s.Show());
        s.Run("wait 0.1", Session.Tap(1, 0));
        Assert.Contains("UI/GuidedTutorial/Phase4/Step2/Text", s.Show());
        Assert.Equal(4, PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE"));
    }

    [Fact]
    public void GuidedTutorialResumesItsSavedPhaseOnTheNextRun()
    {
        using Session s = Guided(new Session());
        // Quitting right after Phase 2 is finished saves phase 3, so the next start goes straight
        // to Phase 3.
        s.Run(Build, StarterRow, Session.Tap(1, 0), Confirm, "quit");
        s.Start();
        string resumed = s.Show();
        Assert.Contains("UI/GuidedTutorial/Phase3/Text", resumed);
        Assert.DoesNotContain("TutorialSelection", resumed);
        // While the guided tutorial is under way, no offline-money panel appears on restart,
        // unlike the restart in the rate test.
        Assert.DoesNotContain("OfflineMoneyGained", resumed);

        s.Run(Build, SellerRow, Session.Tap(0, 0), Confirm, "wait 0.1");
        Assert.Contains("Phase4/Step1", s.Show());
        Assert.Equal(4, PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE"));
    }

    [Fact]
    public void BonusButtonAppearsAfterItsTimeAndTheAdPaysAndRestartsIt()
    {
        using Session s = new Session().Play();
        // The bonus button is absent at 28 seconds but present by 30. With no income yet, the ad
        // offers the floor of 1000.
        s.Run("wait 28");
        Assert.DoesNotContain("BonusButton", s.Show());
        s.Run("wait 2", "click UI/NotificationSideMenu/BonusButton(Clone)");
        string panel = s.Show();
        Assert.Contains("UI/Panels/BonusAd/Amount: \"1000\"", panel);

        // Watching the ad adds 1000 to the starting 1000, closes the panel and button, and sets
        // the bonus timer back under one second.
        s.Run("click UI/Panels/BonusAd/WatchAdButton", "wait 0.1");
        string after = s.Show();
        Assert.Contains("money: 2000", after);
        Assert.DoesNotContain("BonusAd", after);
        Assert.DoesNotContain("BonusButton", after);
        Assert.False(s.Get<UIManager>("UI").isUIOpen);
        Assert.True(s.Get<NotificationSideMenuUIManager>("UI/NotificationSideMenu").bonusTimer < 1f);
    }

    [Fact]
    public void BonusPaysOneMinuteOfAverageIncomeAboveItsFloor()
    {
        using Session s = new Session().Play();
        s.Run("wait 30");
        // Setting averageGain to 50 gives 50 × 60 = 3000, which is above the 1000 floor, so the
        // minute's income is offered.
        s.Economy.averageGain = 50f;
        s.Run("click UI/NotificationSideMenu/BonusButton(Clone)");
        Assert.Contains("UI/Panels/BonusAd/Amount: \"3000\"", s.Show());
    }

    [Fact]
    public void RateAndFollowOpenTheirAddressOrStopShowingAndTheChoiceAndTimersAreSaved()
    {
        using Session s = new Session().Play();
        s.Run("wait 90");
        Assert.Contains("FollowButton", s.Show());
        // Closing the rate panel without a choice leaves its button in the menu.
        s.Run("click UI/NotificationSideMenu/RateButton(Clone)", "click UI/Panels/RateGame/CloseButton");
        Assert.Contains("RateButton(Clone)", s.Show());

        // Rate reports an open-URL line, and declining to follow opens nothing. After both
        // choices, both buttons are gone.
        string rate = s.Run("click UI/NotificationSideMenu/RateButton(Clone)", "click UI/Panels/RateGame/RateButton");
        Assert.Contains("open URL: https://", rate);
        string follow = s.Run("click UI/NotificationSideMenu/FollowButton(Clone)", "click UI/Panels/FollowTwitter/NoThanksButton");
        Assert.DoesNotContain("open URL", follow);
        string after = s.Show();
        Assert.DoesNotContain("RateButton", after);
        Assert.DoesNotContain("FollowButton", after);
        Assert.DoesNotContain("RateGame", after);

        // The saved timers carry past this restart. The bonus timer resumes above 90 seconds, so
        // its button shows at once.
        s.Run("quit");
        s.Start();
        s.Run("click UI/Panels/OfflineMoneyGained/CloseButton", "wait 0.1");
        NotificationSideMenuUIManager menu = s.Get<NotificationSideMenuUIManager>("UI/NotificationSideMenu");
        Assert.True(menu.stopShowingRate && menu.stopShowingFollow);
        Assert.True(menu.bonusTimer > 90f);
        Assert.Contains("BonusButton", s.Show());
        // After a further 95 seconds, the saved stop-showing flags still keep rate and follow
        // hidden.
        s.Run("wait 95");
        Assert.DoesNotContain("RateButton", s.Show());
        Assert.DoesNotContain("FollowButton", s.Show());
    }

    [Fact]
    public void DragPansAndPinchZoomsTheCameraOnlyWhileNoPanelIsOpen()
    {
        using Session s = new Session();
        // Before Play starts the game, drag and pinch leave the camera at its starting (4.8, -5),
        // size 10.
        s.Run("drag 4.8 -5 6.8 -5", "pinch 200");
        Assert.Contains("camera: (4.8, -5) size 10", s.Show());

        s.Play();
        // The camera moves against the drag. This 2-unit leftward drag moves x from 4.8 to 8.8.
        Assert.Contains("camera: (8.8, -5) size 10", s.Run("drag 6.8 -5 4.8 -5", "show"));
        // A positive pinch zooms in: pinch 100 takes the size from 10 to 8.
        Assert.Contains("camera: (8.8, -5) size 8", s.Run("pinch 100", "show"));
        // With the settings panel open, the same drag and pinch leave the camera unchanged.
        Assert.Contains("camera: (8.8, -5) size 8", s.Run("click UI/SettingsButton", "drag 6.8 -5 4.8 -5", "pinch 100", "show"));
    }

    [Fact]
    public void CameraStaysWithinItsBoundsAndZoomLimits()
    {
        using Session s = new Session().Play();
        // Eight long leftward drags push x to its upper bound of 15.85, and upward drags push y
        // down to -13.23. The reverse drags stop at x 2.35 and y -5, so the starting y already
        // sits on the upper bound.
        string[] right = { "drag 0 -5 -20 -5", "drag 0 -5 -20 -5", "drag 0 -5 -20 -5", "drag 0 -5 -20 -5" };
        s.Run(right);
        s.Run(right);
        s.Run("drag 0 0 0 20", "drag 0 0 0 20", "drag 0 0 0 20");
        Assert.Contains("camera: (15.85, -13.23)", s.Show());
        s.Run("drag 0 -5 20 -5", "drag 0 -5 20 -5", "drag 0 -5 20 -5", "drag 0 -5 20 -5");
        s.Run("drag 0 -5 20 -5", "drag 0 -5 20 -5", "drag 0 -5 20 -5", "drag 0 0 0 -20", "drag 0 0 0 -20", "drag 0 0 0 -20");
        Assert.Contains("camera: (2.35, -5)", s.Show());

        // Repeated pinches in each direction stop at size 5 when zooming in and at size 15 when
        // zooming out.
        s.Run("pinch 300", "pinch 300");
        Assert.Contains("size 5", s.Show());
        s.Run("pinch -300", "pinch -300");
        Assert.Contains("size 15", s.Show());
    }
}
