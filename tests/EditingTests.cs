/*
 * Drives the editing modes through a Session's typed commands: menu clicks open the build,
 * destroy, move and unlock modes, Session.Tap selects grid tiles, and the confirm or cancel button
 * ends the edit. The helpers only build command arrays, so a test can read the pending price label
 * or the confirm button's state before it sends the confirm. Results are read from the text that
 * show prints (money, machine count, locked tiles, each machine's row, column, rotation and
 * position) and from the game's counters and grid. Quitting and calling Start reloads the saved
 * game, which shows what a confirm keeps.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Build, unlock machine types, destroy, move and rotate, unlock tiles.</summary>
public class EditingTests
{
    private const string List = "UI/Panels/MachineBuildingList/ScrollView/List/";
    private const string Confirm = "click UI/EditFinishButtons/ConfirmEditButton";
    private const string Cancel = "click UI/EditFinishButtons/CancelEditButton";
    private const string Starter = "#0", Roller = "#1", Seller = "#2", Cutter = "#3", WireDrawer = "#4", TransporterInput = "#17", TransporterOutput = "#18";

    private static string[] Build(string row, params (int row, int col)[] tiles)
    {
        // Opens the build menu, picks the row and taps each tile, leaving the confirm or cancel to
        // the caller so the pending price can be checked first.
        return new[] { "click UI/MenuUI/BUILD_BUTTON", "click " + List + row }.Concat(tiles.Select(t => Session.Tap(t.row, t.col))).ToArray();
    }

    private static string[] Taps(params (int row, int col)[] tiles) => tiles.Select(t => Session.Tap(t.row, t.col)).ToArray();

    /// <summary>
    /// The edit's pending cost: negative for what building or unlocking spends, a plus for a
    /// destroy refund.
    /// </summary>
    private static string Price(Session s) => s.Get<UnityEngine.UI.Text>("UI/ModeActionMoney/Value").text;

    /// <summary>
    /// show marks a button that can't be interacted with as "(can't be pressed)".
    /// </summary>
    private static bool CanConfirm(Session s) => s.Get<UnityEngine.UI.Button>("UI/EditFinishButtons/ConfirmEditButton").IsInteractable();

    [Fact]
    public void BuildListShowsEveryTypeByUnlockPriceAndConfirmPlacesTheSelectedTiles()
    {
        using Session s = new Session().Play();
        string list = s.Run("click UI/MenuUI/BUILD_BUTTON", "show");
        // 20 rows, one for each type; an unlocked type shows its name and build price, a locked
        // one adds the name again with its unlock price.
        Assert.Equal(20, list.Split('\n').Count(l => l.Contains(List + "#")));
        Assert.Contains(List + "#0 \"Starter | 100\"", list);
        Assert.Contains(List + "#3 \"Cutter | 300 | Cutter | 1000\"", list);
        Assert.Contains(List + "#19 \"Crafter | 5000 | Crafter | 250K\"", list);

        s.Run("click " + List + Starter, Session.Tap(0, 0), Session.Tap(0, 1));
        // Two starters at 100 each; nothing is spent before the confirm.
        Assert.Equal("-200", Price(s));
        string built = s.Run(Confirm, "show");
        Assert.Contains("money: 800 ", built);
        Assert.Contains("STARTER row 0 col 0 rotation 0 at (0, 0)", built);
        // Tiles are 1.92 apart: column 1 lies at x 1.92, and rows go downwards as negative y.
        Assert.Contains("STARTER row 0 col 1 rotation 0 at (1.92, 0)", built);
        Assert.Equal(2, s.Game.starterCount);
        // The confirm and cancel buttons go away once the edit is done.
        Assert.DoesNotContain("ConfirmEditButton", built);
    }

    [Fact]
    public void BuildRefusesTakenAndLockedTilesCancelPlacesNothingAndConfirmNeedsTheMoney()
    {
        using Session s = new Session().Play();
        s.Run(Build(Roller, (0, 0)));
        // The roller costs 10, leaving 990.
        s.Run(Confirm);
        // (0, 0) is taken and (0, 6) and (6, 0) lie outside the unlocked area, so only (1, 0) is
        // selected, at one seller's 100.
        s.Run(Build(Seller, (0, 0), (0, 6), (6, 0), (1, 0)));
        Assert.Equal("-100", Price(s));
        string cancelled = s.Run(Cancel, "show");
        Assert.Contains("money: 990 ", cancelled);
        Assert.Contains("machines: 1", cancelled);

        // Eleven sellers cost 1100 with 990 in hand; one fewer fits.
        s.Run(Build(Seller, (1, 0), (1, 1), (1, 2), (1, 3), (1, 4), (1, 5), (2, 0), (2, 1), (2, 2), (2, 3), (2, 4)));
        Assert.Equal("-1100", Price(s));
        Assert.False(CanConfirm(s));
        Assert.Contains("can't be pressed", s.Run(Confirm));
        // Tapping a selected tile again deselects it: nine sellers at 900 fit in 990.
        s.Run(Session.Tap(2, 4), Session.Tap(2, 3));
        Assert.True(CanConfirm(s));
        Assert.Contains("money: 90 ", s.Run(Confirm, "show"));
        // Counted by machineId, since the roller built first is also tagged Machine.
        Assert.Equal(9, GameObject.FindGameObjectsWithTag("Machine").Count(m => m.GetComponent<MachineController>().machineId == "SELLER"));
    }

    [Fact]
    public void StarterLimitRefusesTheTileTooManyAndDisablesTheRowUntilOneIsDestroyed()
    {
        using Session s = new Session().Play();
        s.Run(Build(Starter, (0, 0), (0, 1), (0, 2), (0, 3), (0, 4), (0, 5)));
        s.Run(Confirm);
        s.Run(Build(Starter, (1, 0), (1, 1), (1, 2)));
        // Six starters stand already, so only two of the three taps are accepted, reaching eight.
        Assert.Equal("-200", Price(s));
        string full = s.Run(Confirm, "click UI/MenuUI/BUILD_BUTTON", "show");
        Assert.Contains("machines: 8", full);
        Assert.Contains(List + "#0 \"Starter | 100\" (can't be pressed)", full);

        s.Run("click UI/Panels/MachineBuildingList/CloseButton", "click UI/MenuUI/DESTROY_BUTTON", Session.Tap(0, 0), Confirm);
        Assert.Equal(7, s.Game.starterCount);
        // Destroying one starter drops the count to seven and enables the row again.
        Assert.DoesNotContain("Starter | 100\" (can't", s.Run("click UI/MenuUI/BUILD_BUTTON", "show"));
    }

    [Fact]
    public void TransporterLimitsRefuseTheTileTooManyOnEitherEnd()
    {
        using Session s = new Session().Play();
        s.Economy.totalMoney = 1e6f;
        // The limits are set in PlayerPrefs after Play and still apply to these builds.
        PlayerPrefs.SetInt("MAX_TRANSPORTER_INPUT", 2);
        PlayerPrefs.SetInt("MAX_TRANSPORTER_OUTPUT", 1);
        s.Run("click UI/MenuUI/BUILD_BUTTON", "click " + List + TransporterInput, "click " + List + TransporterOutput, "click UI/Panels/MachineBuildingList/CloseButton");
        s.Run(Build(TransporterInput, (0, 0), (0, 1), (0, 2)));
        // Three taps against a limit of two: 2 x 2000.
        Assert.Equal("-4000", Price(s));
        s.Run(Confirm);
        s.Run(Build(TransporterOutput, (1, 0), (1, 1)));
        // The limit of one output accepts only the first of the two tiles.
        Assert.Equal("-2000", Price(s));
        string built = s.Run(Confirm, "click UI/MenuUI/BUILD_BUTTON", "show");
        Assert.Equal(2, s.Game.transporterInputCount);
        Assert.Equal(1, s.Game.transporterOutputCount);
        Assert.Contains(List + "#17 \"Transporter Input | 2000\" (can't be pressed)", built);
        Assert.Contains(List + "#18 \"Transporter Output | 2000\" (can't be pressed)", built);
    }

    [Fact]
    public void LockedMachineTypeUnlocksOnlyWhenTheMoneyCoversItAndCanThenBeBuilt()
    {
        using Session s = new Session().Play();
        // The wire drawer's 2000 unlock exceeds the 1000 held, so the click changes nothing.
        string refused = s.Run("click UI/MenuUI/BUILD_BUTTON", "click " + List + WireDrawer, "show");
        Assert.Contains("money: 1000 ", refused);
        Assert.Contains(List + "#4 \"Wire Drawer | 400 | Wire Drawer | 2000\"", refused);

        // The cutter's 1000 unlock equals the money and is allowed, leaving 0; the row then shows
        // only its build price.
        string unlocked = s.Run("click " + List + Cutter, "show");
        Assert.Contains("money: 0 ", unlocked);
        Assert.Contains(List + "#3 \"Cutter | 300\"", unlocked);

        s.Economy.totalMoney = 300f;
        // Once unlocked, the row selects the type like any other; 300 pays for one cutter.
        s.Run("click " + List + Cutter, Session.Tap(0, 0), Confirm);
        Assert.Contains("CUTTER row 0 col 0", s.Show());
        s.Run("quit");
        s.Start();
        // The unlock is kept through quit and reload.
        Assert.Contains(List + "#3 \"Cutter | 300\"", s.Run("click UI/Panels/OfflineMoneyGained/CloseButton", "click UI/MenuUI/BUILD_BUTTON", "show"));
    }

    [Fact]
    public void DestroyShowsTheRefundPaysItsShareAndMarksTheLineWithoutSeller()
    {
        using Session s = new Session().Play();
        s.Run(Build(Starter, (0, 0)));
        s.Run(Confirm);
        s.Run(Build(Seller, (1, 0)));
        s.Run(Confirm);
        s.Run(Build(Roller, (0, 1)));
        s.Run(Confirm);
        Assert.True(s.Game.assemblyLineSelected.ContainsSeller);

        // (2, 2) is empty and adds nothing to the refund.
        s.Run("click UI/MenuUI/DESTROY_BUTTON", Session.Tap(0, 0), Session.Tap(1, 0), Session.Tap(2, 2));
        // Half of what the machines cost: the starter's and seller's 100 each give 100.
        Assert.Equal("+100", Price(s));
        string after = s.Run(Confirm, "show");
        // 790 after the three builds, plus the 100 refund.
        Assert.Contains("money: 890 ", after);
        Assert.Contains("machines: 1", after);
        Assert.Contains("ROLLER row 0 col 1", after);
        Assert.Equal(0, s.Game.starterCount);
        Assert.False(s.Game.assemblyLineSelected.ContainsSeller);
    }

    [Fact]
    public void DestroyConfirmCanBePressedAfterAnUnaffordableBuildWasCancelled()
    {
        using Session s = new Session().Play();
        s.Run(Build(Roller, (0, 0)));
        s.Run(Confirm);
        s.Economy.totalMoney = 50f;
        s.Run(Build(Seller, (1, 0)));
        // A 100 seller with 50 held can't be confirmed.
        Assert.False(CanConfirm(s));
        s.Run(Cancel, "click UI/MenuUI/DESTROY_BUTTON", Session.Tap(0, 0));
        // Half the roller's 10 comes back.
        Assert.Equal("+5", Price(s));
        Assert.True(CanConfirm(s));
        Assert.Contains("money: 55 ", s.Run(Confirm, "show"));
    }

    [Fact]
    public void RotateTurnsAndMoveRelocatesAMachineAndDoneSavesTheLayout()
    {
        using Session s = new Session().Play();
        s.Run(Build(Roller, (0, 0), (0, 1)));
        s.Run(Confirm);
        // In rotate mode each tap turns the machine by 90 degrees; the tap on the empty (1, 1)
        // does nothing.
        s.Run("click UI/MenuUI/MOVE_BUTTON", "click UI/MoveModeButtons/RotateButton", Session.Tap(0, 0), Session.Tap(1, 1));
        Assert.Contains("ROLLER row 0 col 0 rotation 90", s.Show());

        // An empty tile is no machine to pick; a taken or locked tile is no place to drop it.
        s.Run("click UI/MoveModeButtons/MoveButton", Session.Tap(2, 2), Session.Tap(0, 0), Session.Tap(0, 1), Session.Tap(0, 6), Session.Tap(2, 3));
        string moved = s.Run("click UI/MoveModeConfirmButton", "show");
        // Row 2 and column 3 give x 3 x 1.92 = 5.76 and y -2 x 1.92 = -3.84; the rotation moves
        // with the machine.
        Assert.Contains("ROLLER row 2 col 3 rotation 90 at (5.76, -3.84)", moved);
        Assert.Contains("ROLLER row 0 col 1 rotation 0", moved);
        // gameGrid is indexed column first, so row 2, column 3 is gameGrid[3, 2]; the old tile is
        // emptied.
        Assert.Same(GameObject.FindGameObjectsWithTag("Machine").First(m => m.transform.position.x > 3f), s.Game.gameGrid[3, 2]);
        Assert.Null(s.Game.gameGrid[0, 0]);

        s.Run("quit");
        s.Start();
        // After reload the roller is picked at its moved tile, so the move confirm had saved the
        // layout; moving it back keeps rotation 90.
        string loaded = s.Run("click UI/Panels/OfflineMoneyGained/CloseButton", "click UI/MenuUI/MOVE_BUTTON", "click UI/MoveModeButtons/MoveButton", Session.Tap(2, 3), Session.Tap(0, 0), "click UI/MoveModeConfirmButton", "show");
        Assert.Contains("ROLLER row 0 col 0 rotation 90 at (0, 0)", loaded);
        Assert.Contains("ROLLER row 0 col 1 rotation 0", loaded);
    }

    [Fact]
    public void UnlockingTilesCostsMoreForEachTileRemovesTheCoversAndIsKept()
    {
        using Session s = new Session().Play();
        Assert.Contains("locked tiles: 220", s.Show());
        // (0, 6) is locked and, as the first tile, costs 100; (0, 0) is already unlocked and adds
        // nothing.
        s.Run("click UI/MenuUI/UNLOCK_BUTTON", Session.Tap(0, 6), Session.Tap(0, 0));
        Assert.Equal("-100", Price(s));
        s.Run(Session.Tap(6, 0));
        // The second tile costs 200, making 300: each tile costs 100 more than the one before.
        Assert.Equal("-300", Price(s));
        string unlocked = s.Run(Confirm, "show");
        Assert.Contains("money: 700 ", unlocked);
        Assert.Contains("locked tiles: 218", unlocked);
        // The unlocked tile's cover under LockedSpaces, found by its arrayPosition, is gone.
        Assert.DoesNotContain(GameObject.Find("LockedSpaces").transform.Cast<Transform>(), c => c.GetComponent<EditingGridLockedSpace>().arrayPosition == new Vector2(0, 6));

        s.Run(Build(Roller, (0, 6), (6, 0), (0, 7)));
        // Only the two newly unlocked tiles take a roller at 10 each; (0, 7) is still locked.
        Assert.Equal("-20", Price(s));
        s.Run(Confirm, "quit");
        s.Start();
        Assert.Contains("locked tiles: 218", s.Show());
        s.Run("click UI/Panels/OfflineMoneyGained/CloseButton", "click UI/MenuUI/UNLOCK_BUTTON", Session.Tap(0, 7));
        // Two tiles count as unlocked after reload, so (0, 7), the third, costs 300.
        Assert.Equal("-300", Price(s));
    }
}
