/*
 * Runs the production machines in a live Session and checks the money, the panels' labels and the
 * resources on the floor as wait commands advance the game time. Build goes through the build
 * list, finding a type's row by its machine id and unlocking it first when needed; Turn, Choose
 * and Starter wrap the rotate mode and the resource list in the same way. In show output x is
 * column times 1.92 and y is minus row times 1.92, so a resource between two tiles shows at a
 * half-tile value such as 0.96 or 2.88. Seen lets one text be required several times, for several
 * resources at one place.
 */
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The production line, the machine panels, routing and pause.</summary>
public class ProductionTests
{
    /// <summary>Each expected text appears in what was shown, at least as often as it is listed.</summary>
    private static void Seen(string shown, params string[] expected)
    {
        // Grouping counts duplicates, so a text listed twice must occur at least twice;
        // Regex.Escape makes the brackets and dots in positions match literally.
        foreach (IGrouping<string, string> e in expected.GroupBy(e => e))
        {
            Assert.True(Regex.Matches(shown, Regex.Escape(e.Key)).Count >= e.Count(), e.Key + " x" + e.Count() + " in\n" + shown);
        }
    }

    /// <summary>The command that presses the button at that path under UI/Panels.</summary>
    private static string C(string path) => "click UI/Panels/" + path;

    private static Session Rich()
    {
        Session s = new Session().Play();
        // A million covers every unlock and build these tests make.
        s.Economy.totalMoney = 1e6f;
        return s;
    }

    /// <summary>Builds the machine (unlocking its type first when locked) on the tiles, through the build list.</summary>
    private static void Build(Session s, string id, params (int r, int c)[] tiles)
    {
        s.Run("click UI/MenuUI/BUILD_BUTTON");
        Transform list = Commands.Find("UI/Panels/MachineBuildingList/ScrollView/List").transform;
        // The row is found by machineID, not by a fixed index, so the list's order does not matter
        // here.
        int i = Enumerable.Range(0, list.childCount).First(n => list.GetChild(n).GetComponent<MachineBuildListItem>().machineID == id);
        string row = C("MachineBuildingList/ScrollView/List/#") + i;
        // On a locked type the first click only unlocks it; the click below then picks it.
        if (!list.GetChild(i).GetComponent<MachineBuildListItem>().isUnlocked)
        {
            s.Run(row);
        }
        s.Run(tiles.Select(t => Session.Tap(t.r, t.c)).Prepend(row).Append("click UI/EditFinishButtons/ConfirmEditButton").ToArray());
    }

    /// <summary>Rotate mode: each tile is tapped quarters times (a quarter turn anticlockwise each).</summary>
    private static void Turn(Session s, int quarters, params (int r, int c)[] tiles)
    {
        s.Run("click UI/MenuUI/MOVE_BUTTON", "click UI/MoveModeButtons/RotateButton");
        // Repeats each tap quarters times, so 3 gives three quarters anticlockwise, which is one
        // quarter clockwise.
        s.Run(tiles.SelectMany(t => Enumerable.Repeat(Session.Tap(t.r, t.c), quarters)).Append("click UI/MoveModeConfirmButton").ToArray());
    }

    /// <summary>Presses a panel's select button, then the resource list's row with that name.</summary>
    private static void Choose(Session s, string slot, string name)
    {
        s.Run(C(slot));
        Transform list = Commands.Find("UI/Panels/ResourceSelectionList/ScrollView/List").transform;
        // Rows are matched by the text of their first child, the name label.
        int i = Enumerable.Range(0, list.childCount).First(n => list.GetChild(n).GetChild(0).GetComponent<TextMeshProUGUI>().text == name);
        s.Run(C("ResourceSelectionList/ScrollView/List/#") + i);
    }

    private static void Starter(Session s, int r, int c, string name)
    {
        s.Run(Session.Tap(r, c));
        Choose(s, "StarterMachineUI/Resource", name);
        s.Run(C("StarterMachineUI/CloseButton"));
    }

    [Fact]
    public void StarterRollerAndSellerEarnTheValueLessTheCostAndElectricity()
    {
        using Session s = new Session().Play();
        Build(s, "STARTER", (2, 0));
        Build(s, "ROLLER", (1, 0));
        Build(s, "SELLER", (0, 0));
        Starter(s, 2, 0, "Iron");
        // 1000 less the starter's and seller's 100 and the roller's 10.
        Assert.Contains("money: 790 ", s.Show());
        // Spawn: iron costs 5 and the starter's electricity 2; the roller takes 1; the seller adds 12.
        Assert.Contains("money: 783 ", s.Run("wait 2.1", "show"));
        // 783 - 1 + 12 = 794, once the first iron has crossed the roller and been sold.
        Assert.Contains("money: 794 ", s.Run("wait 1.5", "show"));
        // The second spawn and its sale in these two seconds: 794 - 5 - 2 - 1 + 12 = 798.
        Assert.Contains("money: 798 ", s.Run("wait 2", "show"));
        Assert.Matches(new Regex("average: [1-9]"), s.Run("wait 12", "show"));
    }

    [Fact]
    public void StarterPanelPicksAndClearsTheResourceAndStepsTheSpawnQuantityWithinItsLimit()
    {
        using Session s = Rich();
        // The upgrade raises the starter's spawn quantity limit to two.
        s.Buy("Starters spawn 1 more resource (I)");
        Build(s, "STARTER", (2, 0));
        Build(s, "ROLLER", (1, 0));
        Build(s, "SELLER", (0, 0));
        float built = s.Economy.totalMoney;
        string panel = s.Run(Session.Tap(2, 0), "show");
        // A new starter has no resource, shown as Select, with a 2 s action time and electricity
        // 2.
        Seen(panel, "StarterMachineUI/Resource \"Select\"", "StarterMachineUI/ElectricityCost: \"2\"", "StarterMachineUI/ActionTime: \"2s\"");
        Choose(s, "StarterMachineUI/Resource", "Gold");
        Assert.Contains("StarterMachineUI/Resource \"Gold\"", s.Show());
        string up = C("StarterMachineUI/SpawnQuantity/UpButton"), down = C("StarterMachineUI/SpawnQuantity/DownButton");
        // Two presses up stop at the limit of 2; two down stop at 1.
        Assert.Contains("Quantity: \"2\"", s.Run(up, up, "show"));
        Assert.Contains("Quantity: \"1\"", s.Run(down, down, "show"));
        s.Run(up, C("StarterMachineUI/CloseButton"), "wait 2.1");
        Assert.Contains("GOLD x2", s.Show());
        // One spawn of two: the cost 10 and electricity 2 once, the roller 1, and the seller 2 x 25.
        s.Run("wait 1.5");
        Assert.Equal(built - 10 - 2 - 1 + 50, s.Economy.totalMoney);

        s.Run(Session.Tap(2, 0));
        Choose(s, "StarterMachineUI/Resource", "None");
        Assert.Contains("StarterMachineUI/Resource \"Select\"", s.Show());
        float money = s.Economy.totalMoney;
        // With None chosen the starter spawns nothing: no resources appear and the money stays.
        Assert.Contains("resources on the floor: 0", s.Run(C("StarterMachineUI/CloseButton"), "wait 3", "show"));
        Assert.Equal(money, s.Economy.totalMoney);
    }

    [Fact]
    public void CutterPanelShowsItsWorkAndQueueAndClearsTheQueue()
    {
        using Session s = Rich();
        Build(s, "STARTER", (3, 0));
        Build(s, "CUTTER", (2, 0));
        Build(s, "ROLLER", (1, 0));
        Starter(s, 3, 0, "Iron");
        // The first iron, spawned at 2 s, is being cut by 2.4 s; the next, spawned while the panel
        // is open, waits in the queue.
        string panel = s.Run("wait 2.4", Session.Tap(2, 0), "wait 2", "show");
        Seen(panel, "Input/Name: \"Iron\"", "Output/Name: \"Iron Gear\"", "Queue/Slot1 RESOURCES_IRON", "ElectricityCost: \"3\"", "ActionTime: \"3s\"");
        Assert.DoesNotContain("Queue/Slot1", s.Run(C("CutterMachineUI/ClearQueueButton"), "show"));
        // Clearing the queue keeps the iron already being cut, which comes out as a gear.
        Assert.Contains("IRON_GEAR x1", s.Run(C("CutterMachineUI/CloseButton"), "wait 1.2", "show"));
    }

    [Fact]
    public void TransformingMachinesMakeTheirFormOfABasicResourceAndPassAnythingElse()
    {
        using Session s = Rich();
        // Each starter feeds the machine above it; the second press at (1, 1) sits above the wire
        // drawer.
        Build(s, "STARTER", (3, 0), (3, 1), (3, 2), (3, 3));
        Build(s, "CUTTER", (2, 0));
        Build(s, "WIRE_DRAWER", (2, 1));
        Build(s, "FURNACE", (2, 2));
        Build(s, "HYDRAULIC_PRESS", (2, 3), (1, 1));
        Starter(s, 3, 0, "Iron");
        Starter(s, 3, 1, "Gold");
        Starter(s, 3, 2, "Copper");
        Starter(s, 3, 3, "Aluminium");
        // The press above the wire drawer, its panel open, is fed the gold wire and sends it on as it is.
        string made = s.Run(Session.Tap(1, 1), "wait 6.2", "show");
        // Each basic resource comes out in its machine's form: the cutter's gear, the furnace's
        // liquid, the press's plate, at columns 0, 2 and 3, half a tile above.
        Seen(made, "IRON_GEAR x1 at (0, -2.88)", "COPPER_LIQUID x1 at (3.84, -2.88)", "ALUMINIUM_PLATE x1 at (5.76, -2.88)", "Input/Name: \"Gold Wire\"", "Output/Name: \"Gold Wire\"");
        // The gold wire leaves the upper press unchanged, above column 1.
        Assert.Contains("GOLD_WIRE x1 at (1.92, -0.96)", s.Run("wait 3.5", "show"));
    }

    [Fact]
    public void PauseStopsSpawningAndProcessingUntilResumed()
    {
        using Session s = Rich();
        Build(s, "STARTER", (3, 0));
        Build(s, "FURNACE", (2, 0));
        Starter(s, 3, 0, "Gold");
        // The gold spawned at 2 s is inside the furnace when pause is pressed.
        s.Run("wait 2.5", "click UI/PauseButton");
        float money = s.Economy.totalMoney;
        // While paused no starter spawns, no money is drawn and the furnace puts out nothing.
        Assert.Contains("resources on the floor: 0", s.Run("wait 5", "show"));
        Assert.Equal(money, s.Economy.totalMoney);
        // On resuming the liquid comes out and spawning draws money again.
        Assert.Contains("GOLD_LIQUID x1", s.Run("click UI/PauseButton", "wait 3", "show"));
        Assert.True(s.Economy.totalMoney < money);
    }

    [Fact]
    public void CrafterPanelPicksAnUnlockedBlueprintAndTheCrafterMakesItOnceEveryInputIsIn()
    {
        using Session s = Rich();
        Build(s, "STARTER", (4, 0), (1, 1));
        Build(s, "WIRE_DRAWER", (3, 0));
        Build(s, "ROLLER", (2, 0));
        Build(s, "CRAFTER", (1, 0));
        // One quarter turn points the starter at (1, 1) left, at the crafter; the copper from (4,
        // 0) climbs through the wire drawer and roller.
        Turn(s, 1, (1, 1));
        Assert.Contains("Blueprint/Result \"Select\"", s.Run(Session.Tap(1, 0), "show"));
        string list = s.Run(C("CrafterMachineUI/Blueprint/Result"), "show");
        // Each row lists three requirements as count and name, then the result; #0 is the empty
        // blueprint, and no third row is listed.
        Seen(list, "List/#0 \"0 | None | 0 | None | 0 | None | None\"", "List/#1 \"2 | Copper Wire | 1 | Gold | 0 | None | Circuit\"");
        Assert.DoesNotContain("List/#2", list);
        Seen(s.Run(C("BlueprintSelectionList/ScrollView/List/#1"), "show"), "Result \"Circuit\"", "Requirement1/Name: \"Copper Wire\"");
        s.Run(C("CrafterMachineUI/CloseButton"));
        // Each starter spawns twice, then stops: two copper wires and two gold reach the crafter.
        void Feed()
        {
            Starter(s, 4, 0, "Copper");
            Starter(s, 1, 1, "Gold");
            // Spawns at 2 and 4 s give two of each before the starters are set back to None.
            s.Run("wait 5");
            Starter(s, 4, 0, "None");
            Starter(s, 1, 1, "None");
        }
        Feed();
        string waiting = s.Run("wait 5.5", Session.Tap(1, 0), "show");
        Seen(waiting, "#0/Image RESOURCES_GOLD", "#0/Quantity: \"2\"", "#1/Image RESOURCES_COPPER_WIRE", "#1/Quantity: \"2\"");
        // Nothing was made before the second wire came in; the crafter uses two wires and one gold.
        Assert.DoesNotContain("CIRCUIT", waiting);
        // Taking the blueprint away mid-craft still finishes the craft that started.
        s.Run(C("CrafterMachineUI/Blueprint/Result"), C("BlueprintSelectionList/ScrollView/List/#0"));
        float money = s.Economy.totalMoney;
        // One gold is left in the inventory: the craft took two wires and one gold.
        Seen(s.Run("wait 5", "show"), "CIRCUIT x1 at (0, -0.96)", "Inventory/InventoryItem(Clone)/Quantity: \"1\"");
        // With both starters off, the 5 taken in these seconds falls in this craft.
        Assert.Equal(money - 5, s.Economy.totalMoney);
        // Clearing the inventory mid-craft drops that craft with its inputs.
        s.Run(C("CrafterMachineUI/Blueprint/Result"), C("BlueprintSelectionList/ScrollView/List/#1"), C("CrafterMachineUI/CloseButton"));
        Feed();
        // Clearing empties every inventory row and drops the craft in progress, as no circuit
        // follows.
        Assert.DoesNotContain("Inventory/", s.Run("wait 5.5", Session.Tap(1, 0), C("CrafterMachineUI/ClearInventoryButton"), "show"));
        Assert.DoesNotContain("CIRCUIT", s.Run("wait 5", "show"));
    }

    [Fact]
    public void SelectorPanelsSendTheChosenResourcesAsideAndTheRestAhead()
    {
        using Session s = Rich();
        // Iron from (5, 1) climbs two rollers to the left selector at (2, 1); gold and copper
        // enter the rollers from their right, aluminium from the left.
        Build(s, "STARTER", (5, 1), (4, 2), (3, 2), (3, 0));
        Build(s, "ROLLER", (4, 1), (3, 1));
        Build(s, "SELECTOR_LEFT", (2, 1));
        Build(s, "SELECTOR_MULTI", (1, 1));
        Turn(s, 1, (4, 2), (3, 2));
        // Three quarters point the starter at (3, 0) right, into the roller at (3, 1).
        Turn(s, 3, (3, 0));
        s.Run(Session.Tap(2, 1));
        Choose(s, "LeftSelectorMachineUI/Resource", "Iron");
        Assert.Contains("LeftSelectorMachineUI/Resource \"Iron\"", s.Run("show", C("LeftSelectorMachineUI/CloseButton")));
        s.Run(Session.Tap(1, 1));
        Choose(s, "MultiSelectorMachineUI/LeftResource", "Gold");
        Choose(s, "MultiSelectorMachineUI/RightResource", "Copper");
        Seen(s.Run("show", C("MultiSelectorMachineUI/CloseButton")), "LeftResource \"Gold\"", "RightResource \"Copper\"");
        Starter(s, 5, 1, "Iron");
        Starter(s, 4, 2, "Gold");
        Starter(s, 3, 2, "Copper");
        Starter(s, 3, 0, "Aluminium");
        // Iron leaves the left selector at row 2 to the left; the multi selector at row 1 sends
        // gold left and copper right, and aluminium, picked by neither, goes straight up.
        Seen(s.Run("wait 6", "show"), "IRON x1 at (0.96, -3.84)", "GOLD x1 at (0.96, -1.92)", "COPPER x1 at (2.88, -1.92)", "ALUMINIUM x1 at (1.92, -0.96)");
    }

    [Fact]
    public void SplittersDivideTheFlowByTheCountsSetInTheirPanels()
    {
        using Session s = Rich();
        Build(s, "STARTER", (3, 1), (3, 4), (5, 1), (5, 4));
        Build(s, "SPLITTER", (2, 1));
        Build(s, "THREE_WAY_SPLITTER", (2, 4));
        Build(s, "SPLITTER_LEFT", (4, 1));
        Build(s, "SPLITTER_RIGHT", (4, 4));
        Seen(s.Run(Session.Tap(2, 1), C("SplitterMachineUI/RightUp"), C("SplitterMachineUI/LeftDown"), "show"), "LeftCount: \"1\"", "RightCount: \"2\"");
        s.Run(C("SplitterMachineUI/CloseButton"), Session.Tap(2, 4), C("ThreeWaySplitterMachineUI/CenterUp"), C("ThreeWaySplitterMachineUI/CloseButton"));
        // Starters are set after both panels, so every iron meets the new counts; (2.88, -3.84),
        // listed twice, is the right edge of the splitter at (2, 1), whose right count is 2.
        foreach ((int r, int c) in new[] { (3, 1), (3, 4), (5, 1), (5, 4) })
        {
            Starter(s, r, c, "Iron");
        }
        // One iron every two seconds each; what a splitter sends out waits on its edge for five seconds.
        Seen(s.Run("wait 6.4", "show"), "IRON x1 at (2.88, -3.84)", "IRON x1 at (2.88, -3.84)", "IRON x1 at (8.64, -3.84)", "IRON x1 at (6.72, -3.84)", "IRON x1 at (1.92, -6.72)", "IRON x1 at (0.96, -7.68)", "IRON x1 at (8.64, -7.68)", "IRON x1 at (7.68, -6.72)");
        // (7.68, -2.88) lies above the three-way splitter at (2, 4), on the centre way whose count
        // CenterUp raised; it is listed twice.
        Seen(s.Run("wait 3.3", "show"), "IRON x1 at (0.96, -3.84)", "IRON x1 at (7.68, -2.88)", "IRON x1 at (7.68, -2.88)");
    }

    [Fact]
    public void TimedRollerTurnsRoundEverySetNumberOfSeconds()
    {
        using Session s = Rich();
        Build(s, "TIMED_ROLLER", (2, 1));
        string down = C("TimedRollerMachineUI/DownButton");
        // A new timed roller turns every 5 s; three presses down set 2.
        Assert.Contains("TimedRollerMachineUI/Duration: \"5\"", s.Run(Session.Tap(2, 1), "show"));
        Assert.Contains("TimedRollerMachineUI/Duration: \"2\"", s.Run(down, down, down, "show", C("TimedRollerMachineUI/CloseButton")));
        // Rotation 0 at 1.5 s, 180 at 2.5 s and 0 again at 4.5 s: a half turn every two seconds.
        Assert.Contains("TIMED_ROLLER row 2 col 1 rotation 0 ", s.Run("wait 1.5", "show"));
        Assert.Contains("TIMED_ROLLER row 2 col 1 rotation 180 ", s.Run("wait 1", "show"));
        Assert.Contains("TIMED_ROLLER row 2 col 1 rotation 0 ", s.Run("wait 2", "show"));
    }

    [Fact]
    public void ArmsLiftAResourceTurnHalfRoundAndPutItDownOnTheFarSide()
    {
        using Session s = Rich();
        Build(s, "STARTER", (3, 1), (3, 4));
        Build(s, "ROBOTIC_ARM", (2, 1));
        Build(s, "FILTERED_ROBOTIC_ARM", (2, 4));
        s.Run(Session.Tap(2, 4));
        Choose(s, "FilteredRoboticArmMachineUI/Resource", "Gold");
        Assert.Contains("FilteredRoboticArmMachineUI/Resource \"Gold\"", s.Run("show", C("FilteredRoboticArmMachineUI/CloseButton")));
        Starter(s, 3, 1, "Iron");
        Starter(s, 3, 4, "Iron");
        // By 2.5 s the plain arm has lifted the first iron and is turning.
        Assert.Matches(new Regex("ROBOTIC_ARM row 2 col 1 rotation [1-9]"), s.Run("wait 2.5", "show"));
        // At 3.5 s it is back at rotation 0 with the iron set down above it at row 1.5; the
        // filtered arm, set to Gold, leaves its iron below it at row 2.5.
        Seen(s.Run("wait 1", "show"), "ROBOTIC_ARM row 2 col 1 rotation 0 ", "IRON x1 at (1.92, -2.88)", "IRON x1 at (7.68, -4.8)");
        Starter(s, 3, 4, "Gold");
        // Once gold arrives, the filtered arm carries it to its far side.
        Assert.Contains("GOLD x1 at (7.68, -2.88)", s.Run("wait 2", "show"));
    }
}
