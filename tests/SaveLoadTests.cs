/*
 * Loading screen, save and load with the money earned away, background,
 * periodic save, sound and restart; then the rules these rest on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test plays on its own save file; calling Start again on the same Session stands for the
/// next run of the program, and checks what that run reads back from PlayerPrefs.
/// </summary>
public class SaveLoadTests
{
    /// <summary>
    /// These constants are whole click commands and can go straight to Session.Run; the ones ending
    /// in "#" still need a list row index appended.
    /// </summary>
    private const string P = "click UI/Panels/";
    private const string List = P + "MachineBuildingList/ScrollView/List/#";
    private const string Pick = P + "ResourceSelectionList/ScrollView/List/#";
    private const string Confirm = "click UI/EditFinishButtons/ConfirmEditButton";

    /// <summary>
    /// Opens the build menu, clicks each given build-list row once (so "3", "3" clicks row 3
    /// twice), taps the one tile and confirms. Build(3, 2, "0") gives the build button,
    /// ".../List/#0", Session.Tap(3, 2) and the confirm button. Unlike Session.Build, it only
    /// returns the commands and adds no wait.
    /// </summary>
    private static string[] Build(int row, int column, params string[] rows)
    {
        return new[] { "click UI/MenuUI/BUILD_BUTTON" }.Concat(rows.Select(r => List + r)).Concat(new[] { Session.Tap(row, column), Confirm }).ToArray();
    }

    /// <summary>An iron starter at (3, 2), a roller above it, then a seller if asked.</summary>
    private static void IronLine(Session s, bool seller)
    {
        // Build rows 0, 1 and 2 give the starter, roller and seller, as the first test's
        // assertions show, stacked in column 2 from row 3 up to row 1.
        s.Run(Build(3, 2, "0"));
        s.Run(Build(2, 2, "1"));
        if (seller)
        {
            s.Run(Build(1, 2, "2"));
        }
        // Taps the starter to open its panel, then picks resource-list row 1, which these tests
        // treat as iron.
        s.Run(Session.Tap(3, 2), P + "StarterMachineUI/Resource", Pick + "1", P + "StarterMachineUI/CloseButton");
    }

    /// <summary>Moves the last save's time back, as if the player had been away that long.</summary>
    private static void Away(int seconds)
    {
        // PLAYER_INFO must already hold the JSON that a quit or pause wrote. Only LastTimeSaved is
        // rewritten, in yyyyMMddHHmmss form, and every other field is kept; Away(1000) run at
        // 12:00:00 stores 11:43:20.
        JObject player = JObject.Parse(PlayerPrefs.GetString("PLAYER_INFO"));
        player["LastTimeSaved"] = DateTime.Now.AddSeconds(-seconds).ToString("yyyyMMddHHmmss");
        PlayerPrefs.SetString("PLAYER_INFO", player.ToString());
    }

    /// <summary>
    /// int.Parse reads the Amount text exactly as shown, so the panel must print a plain whole
    /// number.
    /// </summary>
    private static int OfflineAmount(Session s) => int.Parse(s.Get<TMPro.TextMeshProUGUI>("UI/Panels/OfflineMoneyGained/Amount").text);

    [Fact]
    public void QuitKeepsTheLineAndTheNextStartPaysTheMoneyEarnedAwayTwiceWithTheAd()
    {
        using Session s = new Session();
        s.Play();
        IronLine(s, true);
        s.Run("wait 3");
        AssemblyLineValues.Instance.assemblyLines[0].AvgGain = 9f;
        float money = s.Economy.totalMoney;
        s.Run("quit");
        // Away edits the PLAYER_INFO that the quit just wrote.
        Away(1000);

        s.Start();
        string shown = s.Show();
        Assert.Contains("STARTER row 3 col 2", shown);
        Assert.Contains("ROLLER row 2 col 2", shown);
        Assert.Contains("SELLER row 1 col 2", shown);
        // Matching up to the newline right after the label checks that the button has no "(can't
        // be pressed)" suffix.
        Assert.Contains("[button] UI/Panels/OfflineMoneyGained/TwoTimesButton \"x2 (watch an ad)\"\n", shown.Replace("\r", ""));
        int earned = OfflineAmount(s);
        // 9 per second over 1000 seconds is 9000, and the panel is expected to show a tenth of it,
        // 900, with one unit of slack below.
        Assert.InRange(earned, 899, 900);
        // The start has already added the amount before any button is pressed; ±30 leaves room for
        // other money changes during the start's wait.
        Assert.InRange(s.Economy.totalMoney, money + earned - 30, money + earned + 30);

        float before = s.Economy.totalMoney;
        s.Run(P + "OfflineMoneyGained/TwoTimesButton");
        // The ad pays the same amount a second time, doubling what the time away brought in.
        Assert.InRange(s.Economy.totalMoney - before, earned - 10, earned + 15);
        Assert.DoesNotContain("OfflineMoneyGained", s.Show());
    }

    [Fact]
    public void TheAdCantBePressedForNoMoneyEarnedAway()
    {
        using Session s = new Session();
        s.Play();
        s.Run("quit");
        // With no time between quit and start, nothing is earned, so the ad button is shown
        // disabled.
        s.Start();
        Assert.Contains("TwoTimesButton \"x2 (watch an ad)\" (can't be pressed)", s.Show());
    }

    [Fact]
    public void TheBackgroundSavesEverythingAndComingBackAddsTheMoneyEarnedMeanwhileWithoutThePanel()
    {
        using Session s = new Session();
        s.Play();
        s.Run(Build(3, 2, "0"));
        AssemblyLineValues.Instance.assemblyLines[0].AvgGain = 20f;
        s.Economy.totalMoney = 5000f;
        // Pausing alone writes both the machines and the money to PlayerPrefs, with no quit.
        s.Run("pause");
        Assert.Contains("STARTER", PlayerPrefs.GetString("MACHINES_IN_GAME_0"));
        Assert.Equal(5000f, (float)JObject.Parse(PlayerPrefs.GetString("PLAYER_INFO"))["Money"]);

        Away(100);
        s.Run("resume");
        // 20 per second for 100 seconds is 2000, and resuming adds a tenth of it, 200, the same
        // ratio as the quit test; the money goes in directly, with no panel.
        Assert.InRange(s.Economy.totalMoney, 5200f, 5202f);
        Assert.DoesNotContain("OfflineMoneyGained", s.Show());
    }

    [Fact]
    public void AResourceRestingOnTheFloorComesBackInPlaceAtTheNextStart()
    {
        using Session s = new Session();
        s.Play();
        // Without a seller, resources can end up resting on the floor, which the assertions below
        // count.
        IronLine(s, false);
        s.Run("wait 4.6", Session.Tap(3, 2), P + "StarterMachineUI/Resource", Pick + "0", P + "StarterMachineUI/CloseButton", "wait 1");
        // The expected text fixes the pile's count and exact position. EndsWith works because the
        // floor report closes Show's text, and removing \r lets either line ending pass.
        string pile = "resources on the floor: 1\n  IRON x2 at (3.84, -2.88)\n";
        Assert.EndsWith(pile, s.Show().Replace("\r", ""));
        s.Run("quit");

        s.Start();
        // The same tail after the start means the pile came back with the same quantity and
        // coordinates.
        Assert.EndsWith(pile, s.Show().Replace("\r", ""));
    }

    [Fact]
    public void TheFloorIsWrittenToTheSaveEverySaveTimeWithoutAQuit()
    {
        using Session s = new Session();
        s.Play();
        IronLine(s, false);
        s.Run("wait 3");
        // Three seconds in, the floor key doesn't exist yet, so the first change the loop sees is
        // the first periodic save.
        Assert.False(PlayerPrefs.HasKey("RESOURCES_IN_GAME_0"));

        List<float> times = new List<float>();
        string last = null;
        // Steps of 0.02 seconds, stopping after two changes of the saved text or 2000 steps (40
        // seconds of game time), whichever comes first.
        for (int frame = 0; times.Count < 2 && frame < 2000; frame++)
        {
            s.Run("wait 0.02");
            // The null default lets an absent key compare equal to the starting null, so it isn't
            // counted as a change.
            string saved = PlayerPrefs.GetString("RESOURCES_IN_GAME_0", null);
            if (saved != last)
            {
                times.Add(frame * 0.02f);
                last = saved;
                Assert.Contains("\"id\":\"IRON\"", saved);
            }
        }
        Assert.Equal(2, times.Count);
        // The two saves must be one saveTime apart, within 0.03 seconds, a little over the loop's
        // 0.02-second step.
        Assert.InRange(times[1] - times[0], s.Game.saveTime - 0.03f, s.Game.saveTime + 0.03f);
    }

    /// <summary>
    /// Adds a space and the component's part only when the machine has component T, so each line
    /// lists just the controllers that machine carries.
    /// </summary>
    private static string Of<T>(GameObject m, Func<T, string> part) => m.GetComponent<T>() is T c ? " " + part(c) : "";

    /// <summary>Every machine with its settings, and everything unlocked, as the scripts hold them.</summary>
    private static string State()
    {
        List<string> lines = new List<string>();
        foreach (GameObject m in GameObject.FindGameObjectsWithTag("Machine"))
        {
            MachineController c = m.GetComponent<MachineController>();
            // A starter tapped at row 5, column 4, set to copper, with its quantity raised once,
            // reads "STARTER (4, 5) 0 COPPER x2". So gameGridPosition holds column then row, and
            // the angle is rounded to whole degrees.
            string line = $"{c.machineId} ({c.gameGridPosition.x}, {c.gameGridPosition.y}) {Math.Round(m.transform.eulerAngles.z)}";
            line += Of<StarterController>(m, st => $"{(st.isResourceSelected ? st.resourceSelected.id : "-")} x{st.spawnQuantity}");
            line += Of<MachineQueue>(m, q => $"queue {q.QueueSize()}");
            // Inventory entries join id and quantity with no space, giving forms such as GOLD
            // followed by its count.
            line += Of<CrafterController>(m, cr => $"{cr.blueprintBeingCrafted?.Result.id} {string.Join(",", cr.inventory.inventory.Select(r => r.id + r.quantity))}");
            line += Of<SplitterController>(m, sp => $"{sp.oneDirectionLimit}/{sp.twoDirectionLimit}");
            line += Of<ThreeWaySplitterController>(m, t => $"{t.oneDirectionLimit}/{t.twoDirectionLimit}/{t.threeDirectionLimit}");
            line += Of<SelectorController>(m, se => $"{se.resourceToSelect?.id}");
            line += Of<SelectorMultiController>(m, mu => $"{mu.leftResourceToSelect?.id}/{mu.rightResourceToSelect?.id}");
            line += Of<FilteredRoboticArmController>(m, f => $"{f.resourceToSelect?.id}");
            line += Of<TimedRollerController>(m, tr => $"{tr.duration}s");
            line += Of<TransporterController>(m, tc => $"id {tc.id}");
            lines.Add(line);
        }
        // Sorting frees the text from the order in which FindGameObjectsWithTag returns machines,
        // so two snapshots can be compared as plain strings.
        lines.Sort();
        // Cast flattens the editing grid; null cells are skipped and the unlocked ones are
        // counted.
        lines.Add("tiles " + Commands.Find("EditingGrid").GetComponent<EditingGridCreation>().editingGrid.Cast<GameObject>().Count(g => g != null && g.GetComponent<EditingGridElement>().isUnlocked));
        lines.Add("machines " + string.Join(",", MachineValues.Instance.machines.Where(m => m.isUnlocked).Select(m => m.machineID)));
        lines.Add("blueprints " + string.Join(",", BlueprintValues.Instance.blueprints.Where(b => b.IsUnlocked).Select(b => b.Result.id)));
        lines.Add("upgrades " + string.Join(",", UpgradeValues.Instance.upgrades.Where(u => u.isUnlocked).Select(u => u.id)));
        lines.Add("lines " + string.Join(",", AssemblyLineValues.Instance.assemblyLines.Select(l => l.Name)));
        lines.Add("transporters " + string.Join(",", TransporterLineValues.Instance.transporterLines.Where(l => l.input.isPlaced || l.output.isPlaced).Select(l => $"{l.id}:{l.input.assemblyLineId}>{l.output.assemblyLineId}")));
        return string.Join("\n", lines);
    }

    [Fact]
    public void EveryMachineSettingUnlockLineAndTransporterComesBackOnceAfterAQuit()
    {
        using Session s = new Session();
        s.Play();
        // A billion lets every later purchase and build go through.
        s.Economy.totalMoney = 1e9f;
        s.Run("click UI/MenuUI/UPGRADE_BUTTON", P + "UpgradeList/ScrollView/List/#6", P + "UpgradeList/CloseButton");
        s.Run("click UI/MenuUI/BLUEPRINT_BUTTON", P + "BlueprintList/ScrollView/List/#0", P + "BlueprintList/CloseButton");
        s.Run(Build(5, 0, "0"));
        s.Run(Build(5, 2, "0"));
        s.Run(Build(5, 4, "0"));
        s.Run(Build(4, 0, "3", "3"));
        s.Run(Build(3, 0, "2"));
        s.Run(Build(4, 4, "2"));
        s.Run(Build(4, 2, "19", "19"));
        s.Run(Build(1, 1, "7", "7"));
        s.Run(Build(1, 2, "5", "5"));
        s.Run(Build(1, 4, "13", "13"));
        s.Run(Build(0, 0, "15", "15"));
        s.Run(Build(0, 1, "8", "8"));
        s.Run(Build(0, 2, "16", "16"));
        s.Run(Build(2, 1, "12", "12"));
        s.Run(Build(2, 3, "17", "17"));
        string starter = P + "StarterMachineUI/";
        s.Run(Session.Tap(5, 4), starter + "SpawnQuantity/UpButton", starter + "Resource", Pick + "3", starter + "CloseButton");
        s.Run(Session.Tap(5, 0), starter + "Resource", Pick + "1", starter + "CloseButton");
        s.Run(Session.Tap(5, 2), starter + "Resource", Pick + "2", starter + "CloseButton");
        s.Run(Session.Tap(4, 2), P + "CrafterMachineUI/Blueprint/Result", P + "BlueprintSelectionList/ScrollView/List/#2", P + "CrafterMachineUI/CloseButton");
        s.Run(Session.Tap(1, 1), P + "SplitterMachineUI/LeftUp", P + "SplitterMachineUI/LeftUp", P + "SplitterMachineUI/RightUp", P + "SplitterMachineUI/CloseButton");
        s.Run(Session.Tap(1, 2), P + "LeftSelectorMachineUI/Resource", Pick + "2", P + "LeftSelectorMachineUI/CloseButton");
        s.Run(Session.Tap(1, 4), P + "MultiSelectorMachineUI/LeftResource", Pick + "1", P + "MultiSelectorMachineUI/RightResource", Pick + "4", P + "MultiSelectorMachineUI/CloseButton");
        s.Run(Session.Tap(0, 0), P + "ThreeWaySplitterMachineUI/CenterUp", P + "ThreeWaySplitterMachineUI/LeftUp", P + "ThreeWaySplitterMachineUI/CloseButton");
        s.Run(Session.Tap(0, 1), P + "TimedRollerMachineUI/UpButton", P + "TimedRollerMachineUI/CloseButton");
        s.Run(Session.Tap(0, 2), P + "FilteredRoboticArmMachineUI/Resource", Pick + "5", P + "FilteredRoboticArmMachineUI/CloseButton");
        // One rotate in move mode turns the robotic arm at row 2, column 1, which State then
        // reports at 90 degrees.
        s.Run("click UI/MenuUI/MOVE_BUTTON", "click UI/MoveModeButtons/RotateButton", Session.Tap(2, 1), "click UI/MoveModeConfirmButton");
        s.Run("click UI/MenuUI/UNLOCK_BUTTON", Session.Tap(6, 0), Session.Tap(6, 1), Confirm);
        string lines = P + "AssemblyLineList/";
        s.Run("click UI/MenuUI/ASSEMBLY_LINE_BUTTON", lines + "NewAssemblyLine", lines + "ScrollView/List/#1");
        s.Run(Build(3, 3, "18", "18"));
        s.Run("click UI/MenuUI/ASSEMBLY_LINE_BUTTON", lines + "ScrollView/List/#0");
        // Feed the cutter's queue and the crafter's inventory, take their starters away and pause
        // until the floor is clear, so that nothing reaches a machine after the next start.
        s.Run("wait 7", "click UI/MenuUI/DESTROY_BUTTON", Session.Tap(5, 0), Session.Tap(5, 2), Confirm, "click UI/PauseButton", "wait 1.5");
        Assert.Contains("resources on the floor: 0", s.Show());

        string saved = State();
        // These checks make sure the snapshot holds a filled queue, a filled inventory, a raised
        // spawn quantity, a rotation, the unlocked tiles and a transporter, so the comparison
        // after the restart tests real state.
        Assert.Matches("CUTTER \\S+ \\S+ 0 queue [1-9]", saved);
        Assert.Matches("CRAFTER \\S+ \\S+ 0 CIRCUIT GOLD[1-9]", saved);
        Assert.Contains("STARTER (4, 5) 0 COPPER x2", saved);
        Assert.Contains("ROBOTIC_ARM (1, 2) 90", saved);
        Assert.Contains("tiles 38", saved);
        Assert.Contains("transporters 0:0>1", saved);
        s.Run("quit");
        s.Start();
        // Exact equality catches any setting that changed. A machine restored twice would add a
        // second line, and a lost one would drop its line.
        Assert.Equal(saved, State());

        s.Run(P + "OfflineMoneyGained/CloseButton", "click UI/MenuUI/ASSEMBLY_LINE_BUTTON", lines + "ScrollView/List/#1");
        string other = s.Show();
        Assert.Contains("machines: 1", other);
        Assert.Contains("TRANSPORTER_OUTPUT row 3 col 3", other);
    }

    [Fact]
    public void TheSoundButtonTurnsSoundOffAndOnAndTheNextStartKeepsIt()
    {
        using Session s = new Session();
        s.Play();
        string sound = P + "Settings/SoundButton";
        // The first press turns sound off and mutes the Game object's AudioSource.
        Assert.Contains("SoundButton \"Sound | OFF\"", s.Run("click UI/SettingsButton", sound, "show"));
        Assert.True(s.Get<AudioSource>("Game").mute);
        s.Run("quit");

        s.Start();
        // The offline panel that the start shows is closed before the settings are opened.
        Assert.Contains("SoundButton \"Sound | OFF\"", s.Run(P + "OfflineMoneyGained/CloseButton", "click UI/SettingsButton", "show"));
        Assert.True(s.Get<AudioSource>("Game").mute);
        Assert.Contains("SoundButton \"Sound | ON\"", s.Run(sound, "show"));
        Assert.False(s.Get<AudioSource>("Game").mute);
        // After sound is turned back on, the SOUND pref holds 1.
        Assert.Equal(1, PlayerPrefs.GetInt("SOUND"));
    }

    [Fact]
    public void RestartAsksFirstThenWipesTheSaveAndStartsAFreshGameBehindTheLoadingScreen()
    {
        using Session s = new Session();
        s.Play();
        s.Economy.totalMoney = 1e6f;
        s.Run(Build(3, 2, "3", "3"));
        s.Run("click UI/MenuUI/UPGRADE_BUTTON", P + "UpgradeList/ScrollView/List/#0", P + "UpgradeList/CloseButton");
        string question = s.Run("click UI/SettingsButton", P + "Settings/RestartButton", "show");
        Assert.Contains("[button] UI/Panels/RestartMessage/DeclineButton", question);
        // Declining hides the message and leaves the game as it was; the cutter still shows.
        Assert.DoesNotContain("RestartMessage", s.Run(P + "RestartMessage/DeclineButton", "show"));
        Assert.Contains("CUTTER row 3 col 2", s.Show());

        string loading = s.Run(P + "Settings/RestartButton", P + "RestartMessage/ConfirmButton", "wait 0.2", "show");
        // The "0." prefix means the loading bar is only part filled, below 1.
        Assert.Contains("[bar] LoadingScreen/LoadingBar/Fill filled 0.", loading);
        Assert.Contains("LoadingScreen/LoadingText: \"Loading\"", loading);
        // Another 0.2 seconds adds a dot to the loading text.
        Assert.Contains("LoadingScreen/LoadingText: \"Loading.\"", s.Run("wait 0.2", "show"));
        // The FIRST_TIME key is already gone during loading, so the save is wiped before the new
        // game starts.
        Assert.False(PlayerPrefs.HasKey("FIRST_TIME"));

        string fresh = s.Run("wait 1", "show");
        // A fresh game means 1000 money, the tutorial choice again, no machines, a single line, a
        // locked cutter and no upgrades.
        Assert.Contains("money: 1000   average: 0 /s", fresh);
        Assert.Contains("TutorialSelection/TextTutorialButton", fresh);
        Assert.Contains("machines: 0", fresh);
        Assert.Single(AssemblyLineValues.Instance.assemblyLines);
        Assert.False(MachineValues.Instance.machines.Single(m => m.machineID == "CUTTER").isUnlocked);
        Assert.DoesNotContain(UpgradeValues.Instance.upgrades, u => u.isUnlocked);
    }
}
