/*
 * Assembly lines and the transporters between them, driven through the host's
 * scenes with the commands a player types.
 */
using UnityEngine;
using Xunit;

public class AssemblyLineTests
{
    /// <summary>
    /// Paths of the assembly line menu, the build list rows and the transporter panel, prefixed to
    /// the names the commands press.
    /// </summary>
    private const string Lines = "UI/Panels/AssemblyLineList/";
    private const string BuildList = "UI/Panels/MachineBuildingList/ScrollView/List/";
    private const string Panel = "UI/Panels/TransporterMachineUI/";
    /// <summary>
    /// Build list rows, as EditingTests finds them: #0 starter, #2 seller, #17 transporter input,
    /// #18 transporter output; the bare 1 passed to Build below is the roller.
    /// </summary>
    private const int Starter = 0, Seller = 2, Input = 17, Output = 18;

    /// <summary>
    /// Reads the transporter line from the game's singleton at the moment of the call, so it
    /// reflects the session's state as it runs.
    /// </summary>
    private static TransporterLine Line(int id) => TransporterLineValues.Instance.transporterLines[id];

    /// <summary>The starter at (r, c) spawns iron.</summary>
    private static void SpawnIron(Session s, int r, int c)
    {
        // Picks row #1 of the resource list by position, not by name as ProductionTests does; the
        // starter then spawns every two seconds.
        s.Run(Session.Tap(r, c), "click UI/Panels/StarterMachineUI/Resource", "click UI/Panels/ResourceSelectionList/ScrollView/List/#1", "click UI/Panels/StarterMachineUI/CloseButton");
    }

    private static void ChooseLine(Session s, int index)
    {
        // Pressing a row chooses that line and closes the list; the 0.1 s wait lets the game run
        // before the caller inspects the floor.
        s.Run("click UI/MenuUI/ASSEMBLY_LINE_BUTTON", "click " + Lines + "ScrollView/List/#" + index, "wait 0.1");
    }

    /// <summary>A rich game with both transporter types unlocked and a second line bought.</summary>
    private static Session Rich(bool secondLine = true)
    {
        Session s = new Session().Play();
        s.Economy.totalMoney = 1e7f;
        // Clicking a locked type's row unlocks it when the money covers it, so these two clicks
        // unlock the input and output types without building anything.
        s.Run("click UI/MenuUI/BUILD_BUTTON", "click " + BuildList + "#" + Input, "click " + BuildList + "#" + Output, "click UI/Panels/MachineBuildingList/CloseButton");
        if (secondLine)
        {
            s.Run("click UI/MenuUI/ASSEMBLY_LINE_BUTTON", "click " + Lines + "NewAssemblyLine", "click " + Lines + "CloseButton");
        }
        return s;
    }

    /// <summary>A starter at (2, 1) spawning iron into a transporter input at (1, 1).</summary>
    private static void FeedInput(Session s)
    {
        // A starter at rotation 0 sends its resources to the row above, so the starter below feeds
        // the input, which is the first placed and takes transporter id 0.
        s.Build(Input, (1, 1));
        s.Build(Starter, (2, 1));
        SpawnIron(s, 2, 1);
    }

    [Fact]
    public void NewLineCostsTenTimesMoreAndChoosingALineSwapsTheFloorAndGridWhileOtherLinesEarn()
    {
        using Session s = new Session().Play();
        s.Economy.totalMoney = 1e6f;
        s.Build(Seller, (1, 1));
        s.Build(Starter, (3, 3));
        SpawnIron(s, 3, 3);
        // Unlocks the one tile (6, 6) for 100; the 2.5 s wait covers one iron spawn at two
        // seconds.
        s.Run("click UI/MenuUI/UNLOCK_BUTTON", Session.Tap(6, 6), "click UI/EditFinishButtons/ConfirmEditButton", "wait 2.5");
        s.Run("click UI/MenuUI/ASSEMBLY_LINE_BUTTON");
        Assert.Contains(Lines + "NewAssemblyLine \"New line | 100K\"", s.Show());

        s.Run("click " + Lines + "NewAssemblyLine");
        string bought = s.Show();
        // The 100000 line, then 300 for the seller, the starter and the tile at 100 each, and the
        // one spawn: 5 for the iron and 2 for the starter's electricity.
        Assert.Equal(1e6f - 100000f - 300f - 5f - 2f, s.Economy.totalMoney);
        Assert.Contains(Lines + "ScrollView/List/#1 \"Assembly Line Nr.2\"", bought);
        // Each further line costs ten times the last: 100K, then 1M, and 10M once three exist.
        Assert.Contains(Lines + "NewAssemblyLine \"New line | 1M\"", bought);
        // Buying writes the lines to PlayerPrefs at once, without a quit.
        Assert.Contains("Assembly Line Nr.2", UnityEngine.PlayerPrefs.GetString("ASSEMBLY_LINES"));

        AssemblyLineValues.Instance.assemblyLines[0].AvgGain = 50f;
        s.Run("click " + Lines + "ScrollView/List/#1", "wait 0.1");
        string second = s.Show();
        Assert.Contains("machines: 0", second);
        Assert.DoesNotContain("AssemblyLineList", second);
        float before = s.Economy.totalMoney;
        s.Run("wait 2");
        float earned = s.Economy.totalMoney - before;
        // Payments come in steps of 50, at least two in two seconds, so the sum is a multiple of
        // 50 and at least 100.
        Assert.True(earned >= 100f && earned % 50f == 0f, "earned " + earned);
        // Tile (6, 6) is locked again on the new line, at its higher price.
        s.Run("click UI/MenuUI/UNLOCK_BUTTON", Session.Tap(6, 6));
        Assert.Contains("UI/ModeActionMoney/Value: \"-1000\"", s.Show());
        s.Run("click UI/EditFinishButtons/CancelEditButton");

        ChooseLine(s, 0);
        string back = s.Show();
        Assert.Contains("SELLER row 1 col 1", back);
        Assert.Contains("STARTER row 3 col 3", back);
        Assert.Contains("IRON x1 at (5.76, -4.8)", back);
        s.Run("click UI/MenuUI/UNLOCK_BUTTON", Session.Tap(6, 6), Session.Tap(6, 7));
        Assert.Contains("UI/ModeActionMoney/Value: \"-200\"", s.Show());
    }

    [Fact]
    public void ChoosingALineCarriesNeitherTheLeftLinesResourcesNorItsAverageOver()
    {
        using Session s = Rich();
        ChooseLine(s, 1);
        s.Build(Seller, (4, 0));
        ChooseLine(s, 0);
        s.Build(Starter, (5, 0));
        s.Build(1, (4, 0));
        s.Build(Seller, (3, 0));
        SpawnIron(s, 5, 0);
        s.Run("wait 8.5");
        int floor = GameObject.FindGameObjectsWithTag("Resource").Length;

        ChooseLine(s, 1);
        s.Run("wait 3");
        Assert.Equal(0f, AssemblyLineValues.Instance.assemblyLines[1].AvgGain);
        ChooseLine(s, 0);
        Assert.Equal(floor, GameObject.FindGameObjectsWithTag("Resource").Length);
    }

    [Fact]
    public void NewLineIsRefusedWithoutTheMoneyAndItsPriceFollowsTheSavedLines()
    {
        using Session s = new Session().Play();
        s.Economy.totalMoney = 100000f;
        s.Run("click UI/MenuUI/ASSEMBLY_LINE_BUTTON", "click " + Lines + "NewAssemblyLine");
        // Holding exactly the 100K price buys nothing and takes nothing.
        Assert.Equal(100000f, s.Economy.totalMoney);
        Assert.DoesNotContain(Lines + "ScrollView/List/#1", s.Show());

        s.Economy.totalMoney = 2e6f;
        // 100K and 1M fit in the 2M; after quit and Start the saved lines give three rows and the
        // 10M price, once the offline money panel is closed.
        s.Run("click " + Lines + "NewAssemblyLine", "click " + Lines + "NewAssemblyLine", "quit");
        s.Start();
        s.Run("click UI/Panels/OfflineMoneyGained/CloseButton", "click UI/MenuUI/ASSEMBLY_LINE_BUTTON");
        string loaded = s.Show();
        Assert.Contains(Lines + "ScrollView/List/#2 \"Assembly Line Nr.3\"", loaded);
        Assert.Contains(Lines + "NewAssemblyLine \"New line | 10M\"", loaded);
    }

    [Fact]
    public void DetailsShowTheChosenLinesAverageAndRenameIt_AlsoOnALoadedSave()
    {
        using Session s = new Session().Play();
        s.Run("click UI/MenuUI/ASSEMBLY_LINE_BUTTON", "click " + Lines + "DetailsButton");
        Assert.Contains("[input] UI/Panels/AssemblyLineDetails/NameInput \"Assembly Line Nr.1\"", s.Show());
        // The typed name renames the chosen line, and its list item shows it when the list is
        // reopened.
        s.Run("type UI/Panels/AssemblyLineDetails/NameInput Main", "click UI/Panels/AssemblyLineDetails/CloseButton", "click " + Lines + "CloseButton", "click UI/MenuUI/ASSEMBLY_LINE_BUTTON");
        Assert.Contains(Lines + "ScrollView/List/AssemblyLineListItem(Clone) \"Main\"", s.Show());

        AssemblyLineValues.Instance.assemblyLines[0].AvgGain = 7f;
        s.Run("quit");
        s.Start();
        s.Run("click UI/Panels/OfflineMoneyGained/CloseButton", "click UI/MenuUI/ASSEMBLY_LINE_BUTTON", "click " + Lines + "DetailsButton");
        string loaded = s.Show();
        Assert.Contains("[input] UI/Panels/AssemblyLineDetails/NameInput \"Main\"", loaded);
        Assert.Contains("UI/Panels/AssemblyLineDetails/LineAverage: \"7\"", loaded);
    }

    [Fact]
    public void InputQueuesWhatItReceivesAndTheOutputWithItsIdSpawnsItOnAnotherLine()
    {
        using Session s = Rich();
        FeedInput(s);
        // Spawns at about 2, 4 and 6 s queue three irons by 7 s; tapping the input opens its
        // panel.
        s.Run("wait 7", Session.Tap(1, 1));
        Assert.Contains(Panel + "Id: \"0\"", s.Show());
        s.Run("click " + Panel + "CloseButton");
        Assert.Equal(3, Line(0).resources.Count);

        ChooseLine(s, 1);
        s.Build(Output, (2, 1));
        Assert.Equal(1, Line(0).output.assemblyLineId);
        s.Run("wait 0.5");
        string shown = s.Show();
        Assert.Contains("TRANSPORTER_OUTPUT row 2 col 1", shown);
        // The output at column 1 puts the iron out at x 1.92.
        Assert.Contains("IRON x1 at (1.92, -", shown);
        // From another line the queue goes round: what was sent keeps its place.
        Assert.Equal(3, Line(0).resources.Count);
    }

    [Fact]
    public void OutputOnTheSameLineUsesUpTheQueue()
    {
        using Session s = Rich(false);
        FeedInput(s);
        s.Build(Output, (1, 3));
        s.Run("wait 7");
        Assert.Equal(0, Line(0).output.assemblyLineId);
        // On the same line each queued iron passes to the output soon after it arrives, so at most
        // one waits.
        Assert.True(Line(0).resources.Count <= 1);
        // The part after the floor heading must hold a resource at x 5.76, the output's column 3.
        Assert.Contains("at (5.76, ", s.Show().Split("resources on the floor")[1]);
    }

    [Fact]
    public void TheQueueKeepsTheLastTenAndALineChangeDelaysAShortQueueByThirtySeconds()
    {
        using Session s = Rich();
        FeedInput(s);
        s.Run("wait 3");
        ChooseLine(s, 1);
        Assert.Single(Line(0).resources);
        // The lone iron's wait becomes 30, compared to one decimal place.
        Assert.Equal(30f, Line(0).resources.Peek().timeAfterPrevious, 1);

        ChooseLine(s, 0);
        s.Run("wait 25");
        // At one spawn every two seconds, 25 s queue more than ten irons, and only ten stay.
        Assert.Equal(10, Line(0).resources.Count);
        // The first one, queued with no wait before it, was dropped.
        Assert.All(Line(0).resources, r => Assert.True(r.timeAfterPrevious > 1f));
    }

    [Fact]
    public void PanelStepsAmongFreeIdsAndBuildingOrDestroyingTakesOrFreesThem()
    {
        using Session s = Rich(false);
        s.Build(Input, (1, 1), (1, 3));
        // Down from id 1 finds 0 taken and shows 1; Up moves this input to the free id 2.
        s.Run(Session.Tap(1, 3), "click " + Panel + "DownButton");
        Assert.Contains(Panel + "Id: \"1\"", s.Show());
        s.Run("click " + Panel + "UpButton");
        Assert.Contains(Panel + "Id: \"2\"", s.Show());
        Assert.False(Line(1).input.isPlaced);
        Assert.True(Line(2).input.isPlaced);
        s.Run("click " + Panel + "CloseButton");

        // The next input takes the freed id 1, the lowest free one.
        s.Build(Input, (1, 5));
        Assert.True(Line(1).input.isPlaced);
        // Destroying the input at (1, 1) takes the confirm and frees id 0, which the input built
        // next takes.
        s.Run("click UI/MenuUI/DESTROY_BUTTON", Session.Tap(1, 1), "click UI/EditFinishButtons/ConfirmEditButton", "wait 0.1");
        Assert.False(Line(0).input.isPlaced);
        s.Build(Input, (3, 3));
        s.Run(Session.Tap(3, 3));
        Assert.Contains(Panel + "Id: \"0\"", s.Show());
    }
}
