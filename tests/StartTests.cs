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
        session.Run("quit");
        session.Start();
        string second = session.Show();
        Assert.Contains("money: 1000", second);
        Assert.DoesNotContain("TutorialSelection", second);
    }
}
