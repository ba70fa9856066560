/*
 * The upgrade shop, the blueprint shop and the information list, driven through the
 * host's scenes with the commands a player types.
 */
using System.Linq;
using Xunit;

/// <summary>
/// Each test starts on a new save and buys through the list buttons. Where saving matters, the test
/// quits and calls Start on the same Session to check that the purchase came back.
/// </summary>
public class ShopTests
{
    /// <summary>
    /// These paths carry no "click " prefix, so the same string serves as a click target once the
    /// prefix is added and as text to search for in Show's output.
    /// </summary>
    private const string Upgrades = "UI/Panels/UpgradeList/ScrollView/List/";
    private const string Blueprints = "UI/Panels/BlueprintList/ScrollView/List/";
    private const string BuildList = "UI/Panels/MachineBuildingList/ScrollView/List/";

    /// <summary>
    /// First throws when no record has the id, which fails the test.
    /// </summary>
    private static Upgrade UpgradeRecord(string id) => UpgradeValues.Instance.upgrades.First(u => u.id == id);

    private static Machine MachineRecord(string id) => MachineValues.Instance.machines.First(m => m.machineID == id);

    [Fact]
    public void BuyingAnUpgradeSpeedsUpBuiltStartersTakesThePriceRemovesTheRowAndIsSaved()
    {
        using Session s = new Session();
        s.Play();
        s.Build(0, (2, 2));
        s.Run("click UI/MenuUI/UPGRADE_BUTTON");
        string list = s.Show();
        // Rows read "description | price" and are numbered from 0.
        Assert.Contains(Upgrades + "#0 \"Starters spawn 0.5s faster (I) | 500\"", list);
        Assert.Contains(Upgrades + "#1 \"Rollers use 1 less electricity | 2000\"", list);
        Assert.Contains(Upgrades + "#9 \"5 more transporter inputs and outputs (II) | 5M\"", list);

        s.Run("click " + Upgrades + "#0", "wait 0.1");
        string after = s.Show();
        // 1000 minus 100 for the starter minus 500 for the upgrade leaves 400.
        Assert.Contains("money: 400", after);
        Assert.DoesNotContain("Starters spawn 0.5s faster (I)", after);
        // The bought row is gone, so the rollers upgrade moves up from #1 to #0.
        Assert.Contains(Upgrades + "#0 \"Rollers use 1 less electricity | 2000\"", after);

        s.Run("click UI/Panels/UpgradeList/CloseButton", Session.Tap(2, 2), "wait 0.1");
        // The built starter shows 1.5s: the STARTER record's 2 seconds minus 0.5. So a machine
        // already on the grid takes the upgrade.
        Assert.Contains("UI/Panels/StarterMachineUI/ActionTime: \"1.5s\"", s.Show());

        s.Run("quit");
        s.Start();
        s.Run("click UI/Panels/OfflineMoneyGained/CloseButton", "click UI/MenuUI/UPGRADE_BUTTON");
        string loaded = s.Show();
        Assert.Contains("money: 400", loaded);
        Assert.Contains(Upgrades + "#0 \"Rollers use 1 less electricity | 2000\"", loaded);
        Assert.DoesNotContain("Starters spawn 0.5s faster (I)", loaded);
        // Start reset the records, so this 1.5 can only come from the save being applied again.
        Assert.Equal(1.5f, MachineRecord("STARTER").actionTime);
    }

    [Fact]
    public void AnUpgradeThatCostsMoreThanTheMoneyChangesNothing()
    {
        using Session s = new Session();
        s.Play();
        // Row 1 costs 2000 against 1000 money, so the click is refused.
        s.Run("click UI/MenuUI/UPGRADE_BUTTON", "click " + Upgrades + "#1", "wait 0.1");
        string shown = s.Show();
        Assert.Contains("money: 1000", shown);
        Assert.Contains(Upgrades + "#1 \"Rollers use 1 less electricity | 2000\"", shown);
        Assert.False(UpgradeRecord("ROLLER_ELECTRICITY_COST_1").isUnlocked);
        // The ROLLER record keeps its electricity cost of 1.
        Assert.Equal(1f, MachineRecord("ROLLER").electricityCost);
    }

    [Fact]
    public void ElectricityAndCutterUpgradesChangeOnlyTheirMachineTypeIncludingBuiltOnes()
    {
        using Session s = new Session();
        s.Play();
        s.Economy.totalMoney = 1e6f;
        s.Build(1, (2, 2));
        s.Build(0, (2, 3));
        s.Buy("Rollers use 1 less electricity");
        s.Buy("Cutters cut 1s faster");

        // The roller is expected at Machines/#0 because it was built first. Its cost falls from 1
        // to 0, while the starter at #1 keeps 2.
        Assert.Equal(0f, s.Get<MachineController>("Machines/#0").electricityCost);
        Assert.Equal(2f, s.Get<MachineController>("Machines/#1").electricityCost);
        // The cutter upgrade takes its action time down to 2 and leaves its electricity at 3; the
        // STARTER record stays at 2.
        Assert.Equal(2f, MachineRecord("CUTTER").actionTime);
        Assert.Equal(3f, MachineRecord("CUTTER").electricityCost);
        Assert.Equal(2f, MachineRecord("STARTER").actionTime);
        // 10 for the roller, 100 for the starter, then 2000 and 10000 for the two upgrades.
        Assert.Equal(1e6f - 10 - 100 - 2000 - 10000, s.Economy.totalMoney);
    }

    [Fact]
    public void LimitUpgradesRaiseTheStarterLimitTheSpawnQuantityAndTheTransporterLimits()
    {
        using Session s = new Session();
        s.Play();
        s.Economy.totalMoney = 1e7f;
        s.Buy("2 more starters per assembly line");
        s.Build(0, (0, 0), (0, 1), (0, 2), (0, 3), (0, 4), (1, 0), (1, 1), (1, 2), (2, 0), (2, 1), (2, 2));
        // Eleven tiles are tapped, but only 10 starters stand: the limit of 8 per line from the
        // information text, plus the 2 bought.
        Assert.Equal(10, s.Game.starterCount);

        s.Run(Session.Tap(0, 0), "click UI/Panels/StarterMachineUI/SpawnQuantity/UpButton");
        // Before the spawn upgrade, the up button can't raise the quantity past 1.
        Assert.Contains("SpawnQuantity/Quantity: \"1\"", s.Show());
        s.Run("click UI/Panels/StarterMachineUI/CloseButton");
        s.Buy("Starters spawn 1 more resource (I)");
        s.Run(Session.Tap(0, 0), "click UI/Panels/StarterMachineUI/SpawnQuantity/UpButton", "click UI/Panels/StarterMachineUI/SpawnQuantity/UpButton");
        // After one level of the upgrade, two presses reach only 2.
        Assert.Contains("SpawnQuantity/Quantity: \"2\"", s.Show());
        s.Run("click UI/Panels/StarterMachineUI/CloseButton");

        // Both flags are set by hand so the test can see the purchase clear them.
        s.Game.isMaxTransporterInputs = true;
        s.Game.isMaxTransporterOutputs = true;
        s.Buy("5 more transporter inputs and outputs (I)");
        Assert.False(s.Game.isMaxTransporterInputs);
        Assert.False(s.Game.isMaxTransporterOutputs);
        // The purchases write these prefs at once, with no quit.
        Assert.Equal(25, UnityEngine.PlayerPrefs.GetInt("MAX_TRANSPORTER_INPUT"));
        Assert.Equal(25, UnityEngine.PlayerPrefs.GetInt("MAX_TRANSPORTER_OUTPUT"));
        Assert.Equal(10, UnityEngine.PlayerPrefs.GetInt("MAX_STARTERS"));
        Assert.Equal(2, UnityEngine.PlayerPrefs.GetInt("STARTER_SPAWN"));
    }

    [Fact]
    public void UnlockingABlueprintTakesItsPriceUnlocksItsResourceForTheCrafterAndSelectorsAndIsSaved()
    {
        using Session s = new Session();
        s.Play();
        s.Economy.totalMoney = 1e6f;
        s.Run("click UI/MenuUI/BLUEPRINT_BUTTON");
        string list = s.Show();
        // A locked row lists each ingredient's count and name, then the result, the result again
        // and the price. Row 3 has no price and can't be pressed, since it is already unlocked.
        Assert.Contains(Blueprints + "#0 \"2 | Iron Gear | 1 | Gold Gear | 0 | None | Engine | Engine | 360K\"", list);
        Assert.Contains(Blueprints + "#3 \"2 | Copper Wire | 1 | Gold | 0 | None | Circuit\" (can't be pressed)", list);
        Assert.Contains(Blueprints + "#42 \"1 | AI Robot Head | 1 | AI Robot Body | 0 | None | AI Robot | AI Robot | 15B\"", list);

        s.Run("click " + Blueprints + "#0", "wait 0.1");
        // After the purchase, row 0 drops its price and can no longer be pressed.
        Assert.Contains(Blueprints + "#0 \"2 | Iron Gear | 1 | Gold Gear | 0 | None | Engine\" (can't be pressed)", s.Show());
        Assert.Equal(1e6f - 360000f, s.Economy.totalMoney);
        // Buying the blueprint also unlocks its result resource.
        Assert.True(ResourceValues.Instance.GetResource("ENGINE").isUnlocked);

        s.Run("click UI/Panels/BlueprintList/CloseButton", "click UI/MenuUI/BUILD_BUTTON", "click " + BuildList + "#19", "click " + BuildList + "#5", "click UI/Panels/MachineBuildingList/CloseButton");
        // Build rows 19 and 5 give the crafter and the left selector, whose panels the next taps
        // open.
        s.Build(19, (2, 2));
        s.Build(5, (2, 3));
        s.Run(Session.Tap(2, 2), "click UI/Panels/CrafterMachineUI/Blueprint/Result");
        Assert.Contains("BlueprintSelectionList/ScrollView/List/#1 \"2 | Iron Gear | 1 | Gold Gear | 0 | None | Engine\"", s.Show());
        s.Run("click UI/Panels/BlueprintSelectionList/CloseButton", "click UI/Panels/CrafterMachineUI/CloseButton");
        s.Run(Session.Tap(2, 3), "click UI/Panels/LeftSelectorMachineUI/Resource");
        // The selector's resource list now offers Engine, at row 26.
        Assert.Contains("ResourceSelectionList/ScrollView/List/#26 \"Engine\"", s.Show());

        s.Run("quit");
        s.Start();
        s.Run("click UI/Panels/OfflineMoneyGained/CloseButton", "click UI/MenuUI/BLUEPRINT_BUTTON");
        Assert.Contains(Blueprints + "#0 \"2 | Iron Gear | 1 | Gold Gear | 0 | None | Engine\" (can't be pressed)", s.Show());
        Assert.True(ResourceValues.Instance.GetResource("ENGINE").isUnlocked);
    }

    [Fact]
    public void ABlueprintThatCostsMoreThanTheMoneyStaysLocked()
    {
        using Session s = new Session();
        s.Play();
        // One below the 360K price.
        s.Economy.totalMoney = 359999f;
        s.Run("click UI/MenuUI/BLUEPRINT_BUTTON", "click " + Blueprints + "#0", "wait 0.1");
        // The row keeps its price and stays pressable text, so nothing was bought.
        Assert.Contains(Blueprints + "#0 \"2 | Iron Gear | 1 | Gold Gear | 0 | None | Engine | Engine | 360K\"", s.Show());
        Assert.Equal(359999f, s.Economy.totalMoney);
        Assert.False(BlueprintValues.Instance.blueprints.First(b => b.Result.id == "ENGINE").IsUnlocked);
        Assert.False(ResourceValues.Instance.GetResource("ENGINE").isUnlocked);
    }

    [Fact]
    public void TheInformationListDescribesEveryMachineAndEveryResource()
    {
        using Session s = new Session();
        s.Play();
        s.Run("click UI/InformationButton");
        string shown = s.Show();
        const string Rows = "UI/Panels/InformationList/ScrollView/List/";
        // Machines come first in the list, rows 0 to 19, and resources follow from row 20,
        // starting with Iron.
        Assert.Contains(Rows + "#0/Name: \"Starter\"", shown);
        Assert.Contains(Rows + "#0/Description: \"Creates the basic resources to start the assembly line, can only exist 8 per each assembly line.\"", shown);
        Assert.Contains(Rows + "#19/Name: \"Transporter Output\"", shown);
        Assert.Contains(Rows + "#20/Name: \"Iron\"", shown);
        // Removing \r lets the multi-line description match with plain \n.
        Assert.Contains(Rows + "#20/Description: \"Spawn cost: 5\nSell value: 12\nMade by: Starter\"", shown.Replace("\r", ""));
        Assert.Contains(Rows + "#45/Description: \"Spawn cost: 0\nSell value: 147\nMade by: Crafter\"", shown.Replace("\r", ""));
        int rows = ResourceValues.Instance.resources.Count + MachineValues.Instance.machines.Count;
        // One row per resource and per machine, with no other children in the list.
        Assert.Equal(rows, Commands.Find("UI/Panels/InformationList/ScrollView/List").transform.childCount);
    }
}
