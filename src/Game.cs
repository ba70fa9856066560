using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Game : MonoBehaviour
{
    // INPUT OUTPUT STORAGE
    public int starterCount;
    public int transporterInputCount;
    public int transporterOutputCount;
    public bool isMaxTransporterInputs;
    public bool isMaxTransporterOutputs;
    public bool hasCompletedCycle;
    public bool assemblyLinePaused;

    // Variable controlling the save time of resources in game
    public float saveTime;

    public GameObject[,] gameGrid = new GameObject[20, 20]; // Array of all units used to build in the game
    public List<Sprite> resourceSprites = new List<Sprite>();
    public string mode; // Variable that controls the current mode being used (BuildMode, DestroyMode, RotateMode, etc)
    public GameObject editingGrid; // The panel that has grid of are of the assembly that can be modified

    // Variable that saves the active assembly line
    public AssemblyLine assemblyLineSelected;

    private int avgTimer;
    private bool hasLoaded;
    // Variable that controls the timer of when to save the resources in game elapsed time
    private float saveTimer;

    private float eachSecondTime;

    private float avgCount = 0;

    private float avgMoney;

    private Data data;
    private Economy economy;

    private UIManager uiManager;

    // Functions ***********************************************************

    // OnApplicationPause
    private void OnApplicationPause(bool isPaused)
    {
        if (hasLoaded)
        {
            try
            {
                if (isPaused)
                {
                    AdjustTransporterResourceTimers();
                    data.SaveEverything();
                }
                else
                {
                    data.LoadPlayerInfo("PAUSED");
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    // ON APPLICATION QUIT
    private void OnApplicationQuit()
    {
        try
        {
            AdjustTransporterResourceTimers();
            data.SaveEverything();
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
    }

    // AWAKE FUNCTION
    private void Awake()
    {
        if (PlayerPrefs.HasKey("RESTART"))
        {
            PlayerPrefs.DeleteAll();
        }

        hasLoaded = false;

        // Gets all values of all machines and game objects
        MachineValues.Instance.SetValues();
        UpgradeValues.Instance.SetValues();
        ResourceValues.Instance.SetValues();
        BlueprintValues.Instance.SetValues();
        AssemblyLineValues.Instance.SetValues();
        MachineInformationValues.Instance.SetValues();

        data = gameObject.GetComponent<Data>();

        editingGrid = GameObject.Find("EditingGrid");

        UnityEngine.Object[] sprites = Resources.LoadAll("Sprites/Resources/", typeof(Sprite));

        foreach (UnityEngine.Object spr in sprites)
        {
            resourceSprites.Add((spr as Sprite));
        }

        assemblyLineSelected = AssemblyLineValues.Instance.assemblyLines[0];
    }

    // START FUNCTION
    private void Start()
    {
        mode = "GAMEMODE";

        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
        economy = gameObject.GetComponent<Economy>();

        avgCount = 0;
        avgTimer = 0;
        saveTimer = 0;
        eachSecondTime = 0;

        if (PlayerPrefs.HasKey("FIRST_TIME"))
        {
            data.LoadMachineValues();
            data.LoadResourceValues();
            data.LoadUpgradeValues();
            data.LoadBlueprintValues();
            data.LoadAssemblyLineValues();
            assemblyLineSelected = AssemblyLineValues.Instance.assemblyLines[0];

            data.LoadPlayerInfo("OFFLINE");

            uiManager.CloseUI("TUTORIAL");
            uiManager.OpenUI("OFFLINE_MONEY_GAINED");
        }
        else
        {
            uiManager.CloseUI("OFFLINE_MONEY_GAINED");
            PlayerPrefs.SetInt("SOUND", 1);
        }

        // Loads the maximum value of starters allowed, if the player is not using it, set it as the initial value (8)
        if (!PlayerPrefs.HasKey("MAX_STARTERS"))
        {
            PlayerPrefs.SetInt("MAX_STARTERS", 8);
        }

        // Loads the initial amount of items of starters (1)
        if (!PlayerPrefs.HasKey("STARTER_SPAWN"))
        {
            PlayerPrefs.SetInt("STARTER_SPAWN", 1);
        }

        // Loads the transporter variables, if the player is not using it, set with the initial values
        if (PlayerPrefs.HasKey("TRANSPORTER_UPDATE"))
        {
            data.LoadTransporterValues();
        }
        else
        {
            PlayerPrefs.SetInt("MAX_TRANSPORTER_INPUT", 20);
            PlayerPrefs.SetInt("MAX_TRANSPORTER_OUTPUT", 20);
            PlayerPrefs.SetInt("TRANSPORTER_UPDATE", 1);
        }

        hasLoaded = true;

        uiManager.UpdateAverage();

        if (PlayerPrefs.HasKey("FIRST_TIME"))
        {
            data.LoadMachinesInGame();
            data.LoadResourcesInGame();
            data.LoadUnlockedSpaces();
        }

        ResourceValues.Instance.resources.Where(r => r.id == "CIRCUIT").First().isUnlocked = true;
        ResourceValues.Instance.resources.Where(r => r.id == "DIAMOND_PLATE").First().isUnlocked = true;
        ResourceValues.Instance.resources.Where(r => r.id == "GOLD_PLATE").First().isUnlocked = true;
        ResourceValues.Instance.resources.Where(r => r.id == "COPPER_PLATE").First().isUnlocked = true;
        ResourceValues.Instance.resources.Where(r => r.id == "ALUMINIUM_PLATE").First().isUnlocked = true;
        ResourceValues.Instance.resources.Where(r => r.id == "IRON_PLATE").First().isUnlocked = true;
    }

    // FIXED UPDATE FUNCTION ---------------------------------------------------------------------------------------
    private void FixedUpdate()
    {
        saveTimer += Time.deltaTime;
        if (saveTimer >= saveTime)
        {
            data.SaveResourcesInGame();
            saveTimer = 0;
        }

        eachSecondTime += Time.deltaTime;
        if (eachSecondTime >= 1)
        {
            avgTimer += 1;

            // ADD INCOME FROM OTHER ASSEMBLY LINES
            float totalOtherAssemblyLinesAvg = 0;
            foreach (AssemblyLine assemblyLine in AssemblyLineValues.Instance.assemblyLines)
            {
                if (assemblyLine.Id != assemblyLineSelected.Id)
                {
                    totalOtherAssemblyLinesAvg += assemblyLine.AvgGain;
                }
            }

            economy.AddValue(totalOtherAssemblyLinesAvg, "OFFLINE_GAINED");

            avgMoney = economy.totalMoneyAvg / avgTimer;

            if (avgMoney > assemblyLineSelected.AvgGain)
            {
                SetAverageValues(avgMoney);
            }

            if (avgTimer == 5)
            {
                SetAverageValues(avgMoney);
            }
            else if (avgTimer == 15)
            {
                avgMoney = economy.totalMoneyAvg / avgTimer;
                SetAverageValues(avgMoney);

                economy.totalMoneyAvg = 0;
                avgTimer = 0;
                avgCount = 0;
                hasCompletedCycle = true;
            }

            eachSecondTime = 0;
        }
    }

    // OTHER FUNCTIONS ------------------------------------------------------------------------
    private void SetAverageValues(float avgMoney)
    {
        assemblyLineSelected.AvgGain = avgMoney;
        AssemblyLineValues.Instance.assemblyLines[assemblyLineSelected.Id].AvgGain = avgMoney;
        uiManager.UpdateAverage();
    }

    public void SetIsMaxStarters(bool value)
    {
        assemblyLineSelected.IsMaxStarters = value;
        AssemblyLineValues.Instance.assemblyLines[assemblyLineSelected.Id].IsMaxStarters = value;
    }

    public void SetPlayerInfo(Player playerInfo, string source)
    {
        economy.totalMoney = playerInfo.Money;

        int secondsSinceLastSave = (int)(DateTime.Now
                                         - DateTime.ParseExact(playerInfo.LastTimeSaved,
                                             "yyyyMMddHHmmss",
                                             System.Globalization.CultureInfo.InvariantCulture)
                                             ).TotalSeconds;

        float totalAvg = 0;

        foreach (AssemblyLine assemblyLine in AssemblyLineValues.Instance.assemblyLines)
        {
            totalAvg += assemblyLine.AvgGain * secondsSinceLastSave * 0.1f;
        }

        economy.totalMoney += totalAvg;

        if (source == "OFFLINE")
        {
            uiManager.SetOfflineMoneyGained(totalAvg);
        }
    }

    public void UpdateMachinesInGameValues()
    {
        GameObject[] machinesInGame = GameObject.FindGameObjectsWithTag("Machine");

        foreach (GameObject machineInGame in machinesInGame)
        {
            machineInGame.GetComponent<MachineController>().UpdateValues();
        }
    }

    // ---------------------------------------BUILD STUFF----------------------------------------------------

    // Function that calls the build mode passing the id of the machine
    public void BuildModeOn(string machineID)
    {
        BuildModeOff();
        mode = "BUILDMODE";

        // Active the build stuff in build script
        gameObject.GetComponent<Build>().BuildModeOn(machineID);

        uiManager.OpenUI("EDITING_GRID");
        uiManager.OpenUI("EDIT_FINISH_BUTTONS");
        uiManager.OpenUI("MODE_ACTION_MONEY");
        uiManager.CloseUI("MACHINE_BUILDING_LIST");
        uiManager.menu.DeactivateButtons(string.Empty);

        ShowDirectionArrows();
    }

    // Function that turns off build mode
    public void BuildModeOff()
    {
        mode = "GAMEMODE";

        uiManager.CloseUI("EDITING_GRID");
        uiManager.CloseUI("EDIT_FINISH_BUTTONS");
        uiManager.CloseUI("MODE_ACTION_MONEY");
        uiManager.menu.ActivateButtons();
        HideDirectionArrows();

        data.SaveMachinesInGame();
    }

    // ---------------------------------------DESTROY STUFF---------------------------------------------------

    // Function that calls the destroy mode
    public void DestroyModeOn()
    {
        mode = "DESTROYMODE";

        uiManager.OpenUI("EDITING_GRID");
        uiManager.OpenUI("EDIT_FINISH_BUTTONS");
        uiManager.OpenUI("MODE_ACTION_MONEY");
    }

    // Function that turns off destroy mode
    public void DestroyModeOff()
    {
        mode = "GAMEMODE";

        uiManager.CloseUI("EDITING_GRID");
        uiManager.CloseUI("EDIT_FINISH_BUTTONS");
        uiManager.CloseUI("MODE_ACTION_MONEY");

        data.SaveMachinesInGame();
    }

    // ---------------------------------------ROTATE STUFF----------------------------------------------------

    // Function that calls the rotate mode
    public void RotateModeOn()
    {
        mode = "ROTATEMODE";

        // Active rotate stuff in rotate script
        gameObject.GetComponent<Rotate>().RotateModeOn();

        uiManager.OpenUI("EDITING_GRID");

        ShowDirectionArrows();
    }

    // Function that turns off rotate mode
    public void RotateModeOff()
    {
        mode = "GAMEMODE";

        uiManager.CloseUI("EDITING_GRID");

        HideDirectionArrows();

        data.SaveMachinesInGame();
    }

    // ---------------------------------------MOVE STUFF----------------------------------------------------

    // Function that calls the move mode
    public void MoveModeOn()
    {
        mode = "MOVEMODE";

        // Active move stuff in move script
        gameObject.GetComponent<Move>().MoveModeOn();
        uiManager.OpenUI("EDITING_GRID");

        ShowDirectionArrows();
    }

    // Function that turns off move mode
    public void MoveModeOff()
    {
        mode = "GAMEMODE";
        uiManager.CloseUI("EDITING_GRID");

        HideDirectionArrows();

        data.SaveMachinesInGame();
    }
    
    // ---------------------------------------UNLOCK STUFF----------------------------------------------------
    
     // Function that calls the unlock mode
    public void UnlockModeOn()
    {
        mode = "UNLOCKMODE";

        uiManager.OpenUI("EDITING_GRID");
        uiManager.OpenUI("EDIT_FINISH_BUTTONS");
        uiManager.OpenUI("MODE_ACTION_MONEY");
    }

    // Function that turns off unlock mode
    public void UnlockModeOff()
    {
        mode = "GAMEMODE";

        data.SaveUnlockedSpaces();

        uiManager.CloseUI("EDITING_GRID");
        uiManager.CloseUI("EDIT_FINISH_BUTTONS");
        uiManager.CloseUI("MODE_ACTION_MONEY");
        uiManager.menu.ActivateButtons();
    }

    // ---------------------------------------OTHER STUFF----------------------------------------------------

    // Function that turns off the build, destroy, rotate and unlock modes
    public void TurnOffAllModes()
    {
        BuildModeOff();
        DestroyModeOff();
        RotateModeOff();
        UnlockModeOff();
    }

    public void ChangeAssemblyLine(AssemblyLine assemblyLine)
    {
        AdjustTransporterResourceTimers();
        data.SaveEverything();

        starterCount = 0;
        assemblyLineSelected = assemblyLine;
        economy.totalMoneyAvg = 0;
        avgTimer = 0;
        avgCount = 0;

        GameObject[] machinesInGame = GameObject.FindGameObjectsWithTag("Machine");
        GameObject[] resourcesInGame = GameObject.FindGameObjectsWithTag("Resource");
        GameObject[,] editingGrids = editingGrid.GetComponent<EditingGridCreation>().editingGrid;

        foreach (GameObject machine in machinesInGame)
        {
            Destroy(machine);
        }

        foreach (GameObject resource in resourcesInGame)
        {
            Destroy(resource);
        }

        foreach (GameObject gEditingGrid in editingGrids)
        {
            Destroy(gEditingGrid);
        }

        gameObject.GetComponent<Unlock>().unlockCount = 0;
        editingGrid.GetComponent<EditingGridCreation>().CreateGrid();

        if (PlayerPrefs.HasKey("MACHINES_IN_GAME_" + assemblyLineSelected.Id))
        {
            data.LoadMachinesInGame();
            data.LoadResourcesInGame();
            data.LoadUnlockedSpaces();
        }

        uiManager.UpdateAverage();

        uiManager.CloseUI("ASSEMBLY_LINE_LIST");
    }

    // Function that shows the arrows of the direction machines
    private void ShowDirectionArrows()
    {
        GameObject[] machinesInGame = GameObject.FindGameObjectsWithTag("Machine");

        foreach (GameObject machine in machinesInGame)
        {
            machine.GetComponent<MachineController>().ShowDirectionArrow();
        }
    }

    // Function that hides the arrows of the direction machines
    private void HideDirectionArrows()
    {
        GameObject[] machinesInGame = GameObject.FindGameObjectsWithTag("Machine");

        foreach (GameObject machine in machinesInGame)
        {
            machine.GetComponent<MachineController>().HideDirectionArrow();
        }
    }

    // Function to temporarily pause the assembly line
    public void PauseAssemblyLine()
    {
        assemblyLinePaused = true;
    }

    // Function to resume the assembly line after temporarily pausing it
    public void ResumeAssemblyLine()
    {
        assemblyLinePaused = false;
    }

    // Function to add an extra 30 seconds on transport resources leaving the selected assembly line, so
    // the player doesn't lose the resources time spent outside the game
    public void AdjustTransporterResourceTimers()
    {
        TransporterLine[] transporterLines = TransporterLineValues
            .Instance.transporterLines.Where(tl => tl.input.assemblyLineId == assemblyLineSelected.Id
                                                   && tl.input.assemblyLineId != tl.output.assemblyLineId).ToArray();

        foreach (var tl in transporterLines)
        {
            if (tl.resources.Count > 0)
            {
                if (tl.resources.Count <= 2)
                {
                    tl.resources.Peek().timeAfterPrevious += 30f;
                }
                else
                {
                    tl.resources.Peek().timeAfterPrevious = tl.resources.Peek().initialTimeAfterPrevious;
                }
            }
        }
    }
}
