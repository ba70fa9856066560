/*
 * Test helper: one start of the game as a player runs it, through the host's scenes and typed
 * commands, on its own save file. Starting again on the same file stands for a new run of the
 * program, so the shared *Values records are cleared first, as a new process would have them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Session : IDisposable
{
    public readonly string SavePath;
    public StringWriter Log = new StringWriter();
    private Commands commands;

    public Session(string savePath = null, string wait = "wait 1")
    {
        SavePath = savePath ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        Start(wait);
    }

    /// <summary>A new run of the program on the same save file: loading screen, then the game (after the wait).</summary>
    public void Start(string wait = "wait 1")
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", SavePath);
        MachineValues.Reset();
        UpgradeValues.Reset();
        ResourceValues.Reset();
        BlueprintValues.Reset();
        AssemblyLineValues.Reset();
        MachineInformationValues.Reset();
        TransporterLineValues.Reset();
        commands = new Commands(Log);
        Scenes.Register();
        Engine.LoadScene(0);
        Engine.Frame();
        Run(wait);
    }

    /// <summary>Runs the commands and returns what they printed; a script's exception fails the test.</summary>
    public string Run(params string[] lines)
    {
        Log = new StringWriter();
        commands = new Commands(Log);
        foreach (string line in lines)
        {
            commands.Execute(line);
        }
        string printed = Log.ToString();
        Assert.DoesNotContain("error: ", printed);
        return printed;
    }

    public string Show() => commands.Show();

    /// <summary>The command that taps the tile at (row, column).</summary>
    public static string Tap(int row, int column) => string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", column * Scenes.TileSize, -row * Scenes.TileSize);

    /// <summary>Builds the machine of the build list row at each of the tiles and confirms.</summary>
    public void Build(int row, params (int r, int c)[] tiles)
    {
        Run("click UI/MenuUI/BUILD_BUTTON", "click UI/Panels/MachineBuildingList/ScrollView/List/#" + row);
        Run(tiles.Select(t => Tap(t.r, t.c)).ToArray());
        Run("click UI/EditFinishButtons/ConfirmEditButton", "wait 0.1");
    }

    /// <summary>Opens the upgrade list and buys the upgrade whose row shows the description.</summary>
    public string Buy(string description)
    {
        Run("click UI/MenuUI/UPGRADE_BUTTON");
        string path = Show().Split('\n').First(l => l.Contains(description)).Split('"')[0].Replace("[button]", "").Trim();
        return Run("click " + path, "wait 0.1", "click UI/Panels/UpgradeList/CloseButton");
    }

    public T Get<T>(string path) => Commands.Find(path).GetComponent<T>();

    public Economy Economy => GameObject.Find("Game").GetComponent<Economy>();

    public global::Game Game => GameObject.Find("Game").GetComponent<global::Game>();

    /// <summary>Past the first run's tutorial choice, with the text tutorial read and closed.</summary>
    public Session Play()
    {
        Run("click UI/Panels/TutorialSelection/TextTutorialButton", "click UI/Panels/TextTutorial/CloseButton", "wait 0.1");
        return this;
    }

    public void Dispose()
    {
        Engine.Quit();
        File.Delete(SavePath);
    }
}
