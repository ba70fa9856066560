/*
 * Saves and restores game state as JSON strings in PlayerPrefs using Newtonsoft.Json. Data for
 * each assembly line (machines, loose resources and unlocked grid spaces) uses keys ending in the
 * selected line's Id, while the other tables and the player info use fixed keys. SaveEverything
 * writes all of them in one pass, and each Load method is called on its own. Machine, resource,
 * upgrade and blueprint loads merge saved fields into the existing singleton lists by id, whereas
 * assembly and transporter lines replace their lists. Machine and resource records go to the Build
 * component on this object for rebuilding, and unlocked spaces go to Unlock.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Data : MonoBehaviour
{
    private string machineValuesSavePath;
    private string resourceValuesSavePath;
    private Game game;
    private UIManager uiManager;
    /// <summary>
    /// Taken in Awake from EditingGridCreation on game.editingGrid; SaveUnlockedSpaces reads each
    /// element's isUnlocked flag.
    /// </summary>
    private GameObject[,] editingGrid;
    private NotificationSideMenuUIManager notificationSideMenu;

    /// <summary>
    /// Finds objects by name, so objects named UI and NotificationSideMenu, and Game's editing
    /// grid, must exist when Awake runs.
    /// </summary>
    void Awake()
    {
        game = gameObject.GetComponent<Game>();
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
        notificationSideMenu = GameObject.Find("NotificationSideMenu").GetComponent<NotificationSideMenuUIManager>();
        editingGrid = game.editingGrid.GetComponent<EditingGridCreation>().editingGrid;
    }

    void Start()
    {
    }

    public void SetFirstTime()
    {
        // Writes only the FIRST_TIME flag as 1; no other state is saved here.
        PlayerPrefs.SetInt("FIRST_TIME", 1);
    }

    public void SaveEverything()
    {
        // Each step writes its own PlayerPrefs key and none reads another's output. Levels come
        // first, followed by shared tables and the player info last.
        SaveMachinesInGame();
        SaveMachineValues();

        SaveResourcesInGame();
        SaveResourceValues();

        SaveUpgradeValues();
        SaveUnlockedSpaces();

        SaveBlueprintValues();
        SaveAssemblyLineValues();
        SaveTransporterLineValues();

        SavePlayerInfo();
    }

    public void SaveMachinesInGame()
    {
        List<MachineGameObjectValues> machinesInfo = new List<MachineGameObjectValues>();
        
        // Collects every object tagged Machine in the scene, whichever parent holds it.
        GameObject[] machines = GameObject.FindGameObjectsWithTag("Machine");
        foreach(GameObject machine in machines)
        {
            MachineGameObjectValues machineInfo = new MachineGameObjectValues();

            MachineController machineController = machine.GetComponent<MachineController>();
            string machineID = machineController.machineId;
            // An ID missing from MachineValues gives -1 here, and indexing the list with -1 throws
            // ArgumentOutOfRangeException.
            int index = MachineValues.Instance.machines.FindIndex(m => m.machineID == machineID);
            machineInfo.machine = MachineValues.Instance.machines[index];
            machineInfo.positionX = machine.transform.position.x;
            machineInfo.positionY = machine.transform.position.y;
            // Default saved rotation is the transform's z angle; the robotic arm cases overwrite
            // it below.
            machineInfo.rotation = machine.transform.rotation.eulerAngles.z;
            // gameGridPosition holds (row, column) as set by Build, so X is the row and Y the
            // column; BuildMachinesFromLoad indexes the grid in the same order.
            machineInfo.gameGridPositionX = (int) machineController.gameGridPosition.x;
            machineInfo.gameGridPositionY = (int) machineController.gameGridPosition.y;

            // Each case fills only the fields its machine type uses; the rest keep their defaults,
            // and BuildMachinesFromLoad reads back the same fields for each ID.
            switch (machineID)
            {
                case "STARTER":
                    StarterController starterController = machine.GetComponent<StarterController>();
                    machineInfo.actionTime = starterController.spawnTimer;
                    machineInfo.spawnQuantity = starterController.spawnQuantity;
                    // Stored as a one-element array so that every type shares the
                    // resourcesSelected field; load reads index 0.
                    machineInfo.resourcesSelected = new Resource[1]{ starterController.resourceSelected};
                    break;
                case "CRAFTER":
                    CrafterController crafterController = machine.GetComponent<CrafterController>();
                    // Crafters save their inventory list. The processing machines below save a
                    // list copy of their queue made with ToList.
                    machineInfo.resources = crafterController.inventory.inventory;
                    machineInfo.actionTime = crafterController.craftTimer;
                    machineInfo.blueprintSelected = crafterController.blueprintBeingCrafted;
                    break;
                case "CUTTER":
                     CutterController cutterController = machine.GetComponent<CutterController>();
                    machineInfo.resources = cutterController.queue.GetQueue().ToList();
                    machineInfo.actionTime = cutterController.cutTimer;
                    break;
                case "FURNACE":
                     FurnaceController furnaceController = machine.GetComponent<FurnaceController>();
                    machineInfo.resources = furnaceController.queue.GetQueue().ToList();
                    machineInfo.actionTime = furnaceController.meltTimer;
                    break;
                case "WIRE_DRAWER":
                     WireDrawerController wireDrawerController = machine.GetComponent<WireDrawerController>();
                    machineInfo.resources = wireDrawerController.queue.GetQueue().ToList();
                    machineInfo.actionTime = wireDrawerController.drawTimer;
                    break;
                case "HYDRAULIC_PRESS":
                     HydraulicPressController hydraulicPressController = machine.GetComponent<HydraulicPressController>();
                    machineInfo.resources = hydraulicPressController.queue.GetQueue().ToList();
                    machineInfo.actionTime = hydraulicPressController.pressTimer;
                    break;
                case "SELECTOR_LEFT":
                case "SELECTOR_RIGHT":
                     SelectorController selectorController = machine.GetComponent<SelectorController>();
                    machineInfo.resourcesSelected = new Resource[1]{selectorController.resourceToSelect};
                    break;
                case "SELECTOR_MULTI":
                     SelectorMultiController selectorMultiController = machine.GetComponent<SelectorMultiController>();
                    machineInfo.resourcesSelected = new Resource[2]{selectorMultiController.leftResourceToSelect, selectorMultiController.rightResourceToSelect};
                    break;
                case "ROBOTIC_ARM":
                     RoboticArmController armController = machine.GetComponent<RoboticArmController>();
                    // While isRotating is set, initialRotation is saved in place of the current
                    // transform angle; otherwise the current z angle is saved.
                    if (armController.isRotating)
                    {
                        machineInfo.rotation = armController.initialRotation;
                    }
                    else
                    {
                        machineInfo.rotation = machine.transform.eulerAngles.z;
                    }
                    break;
                case "FILTERED_ROBOTIC_ARM":
                     FilteredRoboticArmController filteredRoboticArmController = machine.GetComponent<FilteredRoboticArmController>();
                    if (filteredRoboticArmController.isRotating)
                    {
                        machineInfo.rotation = filteredRoboticArmController.initialRotation;
                    }
                    else
                    {
                        machineInfo.rotation = machine.transform.eulerAngles.z;
                    }
                    // The filtered arm also saves its one filter resource, which load restores
                    // through SelectResourceToSelect.
                    machineInfo.resourcesSelected = new Resource[1]{filteredRoboticArmController.resourceToSelect};
                    break;
                case "TIMED_ROLLER":
                    machineInfo.actionTime = machine.GetComponent<TimedRollerController>().duration;
                    break;
                case "SPLITTER":
                case "SPLITTER_LEFT":
                case "SPLITTER_RIGHT":
                    SplitterController splitterController = machine.GetComponent<SplitterController>();
                    machineInfo.oneDirectionLimit = splitterController.oneDirectionLimit;
                    machineInfo.twoDirectionLimit = splitterController.twoDirectionLimit;
                    break;
                case "THREE_WAY_SPLITTER":
                    ThreeWaySplitterController tsplitterController = machine.GetComponent<ThreeWaySplitterController>();
                    machineInfo.oneDirectionLimit = tsplitterController.oneDirectionLimit;
                    machineInfo.twoDirectionLimit = tsplitterController.twoDirectionLimit;
                    machineInfo.threeDirectionLimit = tsplitterController.threeDirectionLimit;
                    break;
                case "TRANSPORTER_INPUT":
                    TransporterController ti = machine.GetComponent<TransporterController>();
                    // The transporter line id is stored in spawnQuantity, and
                    // BuildMachinesFromLoad passes it back to SetId.
                    machineInfo.spawnQuantity = ti.id;
                    machineInfo.spawnTimer = ti.spawnTimer;
                    machineInfo.timeSinceLastResource = ti.timeSinceLastResource;
                    break;
                case "TRANSPORTER_OUTPUT":
                    TransporterController to = machine.GetComponent<TransporterController>();
                    machineInfo.spawnQuantity = to.id;
                    machineInfo.spawnTimer = to.spawnTimer;
                    machineInfo.timeSinceLastResource = to.timeSinceLastResource;
                    break;
            }

            machinesInfo.Add(machineInfo);
        }

        string json = JsonConvert.SerializeObject(machinesInfo);
        // One JSON array per assembly line: with a selected line Id of 2 the key is
        // MACHINES_IN_GAME_2, so saving one line leaves another line's layout in place.
        PlayerPrefs.SetString("MACHINES_IN_GAME_" + game.assemblyLineSelected.Id, json);
    }

    public void SaveResourcesInGame()
    {
        List<ResourceGameObjectValues> resourcesInfo = new List<ResourceGameObjectValues>();

        GameObject[] resources = GameObject.FindGameObjectsWithTag("Resource");
        foreach (GameObject resource in resources)
        {
            ResourceGameObjectValues resourceInfo = new ResourceGameObjectValues();

            ResourceController resourceController = resource.GetComponent<ResourceController>();
            // Resources with no parent save their live position and target. A parented resource
            // saves its controller's deployPosition for both, so on load it reappears and waits at
            // that point.
            if (resource.transform.parent == null)
            {
                resourceInfo.PositionX = resource.transform.position.x;
                resourceInfo.PositionY = resource.transform.position.y;
                resourceInfo.MoveToPointX = resourceController.movingToPosition.x;
                resourceInfo.MoveToPointY = resourceController.movingToPosition.y;
            }
            else
            {
                resourceInfo.PositionX = resourceController.deployPosition.x;
                resourceInfo.PositionY = resourceController.deployPosition.y;
                resourceInfo.MoveToPointX = resourceController.deployPosition.x;
                resourceInfo.MoveToPointY = resourceController.deployPosition.y;
            }
            
            resourceInfo.Resource = resourceController.resource;
            // The next waypoint is saved in both cases and restored after Move on load.
            resourceInfo.NextMoveToPointX = resourceController.nextMovingToPosition.x;
            resourceInfo.NextMoveToPointY = resourceController.nextMovingToPosition.y;

            resourcesInfo.Add(resourceInfo);
        }

        string json = JsonConvert.SerializeObject(resourcesInfo);
        PlayerPrefs.SetString("RESOURCES_IN_GAME_" + game.assemblyLineSelected.Id, json);
    }

    public void SaveUnlockedSpaces()
    {
        List<UnlockedSpacePosition> unlockedSpaces = new List<UnlockedSpacePosition>();

        // The outer loop i runs over dimension 0 and the inner loop j over dimension 1, but the
        // element read is editingGrid[j, i], and the saved pair is (j, i) in that same order.
        for (int i = 0; i < editingGrid.GetLength(0); i++)
        {
            for (int j = 0; j < editingGrid.GetLength(1); j++)
            {
                // Ignore original spaces
                if (j <= 5 && i <= 5)
                    continue;

                // The check above skips cells where both indices are between 0 and 5, which is the
                // starting 6 by 6 block: (3, 4) is skipped, but (6, 2) is checked.
                if (editingGrid[j, i].GetComponent<EditingGridElement>().isUnlocked)
                {
                    unlockedSpaces.Add(new UnlockedSpacePosition(j, i));
                }
            }
        }

        string json = JsonConvert.SerializeObject(unlockedSpaces);
        // Keyed by assembly line Id like the machine and resource saves, and read back by
        // LoadUnlockedSpaces.
        PlayerPrefs.SetString("UNLOCKED_SPACES_" + game.assemblyLineSelected.Id, json);
    }

    public void SaveMachineValues()
    {
        // Saves the whole shared machine list, although LoadMachineValues restores only
        // isUnlocked, actionTime and electricityCost from it.
        string json = JsonConvert.SerializeObject(MachineValues.Instance.machines);
        PlayerPrefs.SetString("MACHINE_VALUES", json);
    }

    public void SaveResourceValues()
    {
        // LoadResourceValues restores only isUnlocked for each resource id from this list.
        string json = JsonConvert.SerializeObject(ResourceValues.Instance.resources);
        PlayerPrefs.SetString("RESOURCE_VALUES", json);
    }

    public void SaveUpgradeValues()
    {
        // LoadUpgradeValues restores only isUnlocked for each upgrade id from this list.
        string json = JsonConvert.SerializeObject(UpgradeValues.Instance.upgrades);
        PlayerPrefs.SetString("UPGRADE_VALUES", json);
    }

    public void SaveBlueprintValues()
    {
        string json = JsonConvert.SerializeObject(BlueprintValues.Instance.blueprints);
        PlayerPrefs.SetString("BLUEPRINT_VALUES", json);
    }

    public void SaveAssemblyLineValues()
    {
        string json = JsonConvert.SerializeObject(AssemblyLineValues.Instance.assemblyLines);
        PlayerPrefs.SetString("ASSEMBLY_LINES", json);
    }

    public void SaveTransporterLineValues()
    {
        // Saved as the full array. LoadTransporterValues replaces the array and counts the placed
        // ends again.
        string json = JsonConvert.SerializeObject(TransporterLineValues.Instance.transporterLines);
        PlayerPrefs.SetString("TRANSPORTERS", json);
    }

    public void SavePlayerInfo()
    {
        // Timers are packed in the order bonus, follow, rate. The save time is local time
        // formatted as 14 digits, from year down to second.
        float[] notificationTimers = new float[3] { notificationSideMenu.bonusTimer, notificationSideMenu.followTimer, notificationSideMenu.rateTimer };
        Player player = new Player(notificationSideMenu.stopShowingRate, notificationSideMenu.stopShowingFollow, gameObject.GetComponent<Economy>().totalMoney, DateTime.Now.ToString("yyyyMMddHHmmss"), notificationTimers);

        string json = JsonConvert.SerializeObject(player);
        PlayerPrefs.SetString("PLAYER_INFO", json);
    }

    /// <summary>
    /// Hands the selected line's layout to Build. Build's Start must already have run, because
    /// BuildMachinesFromLoad searches its cached prefab array.
    /// </summary>
    public void LoadMachinesInGame()
    {
        string json = PlayerPrefs.GetString("MACHINES_IN_GAME_" + game.assemblyLineSelected.Id);
        MachineGameObjectValues[] machinesInfo = JsonConvert.DeserializeObject<MachineGameObjectValues[]>(json);

        gameObject.GetComponent<Build>().BuildMachinesFromLoad(machinesInfo);
    }

    public void LoadResourcesInGame()
    {
        string json = PlayerPrefs.GetString("RESOURCES_IN_GAME_" + game.assemblyLineSelected.Id);
        ResourceGameObjectValues[] resourcesInfo = JsonConvert.DeserializeObject<ResourceGameObjectValues[]>(json);
        gameObject.GetComponent<Build>().BuildResourcesFromLoad(resourcesInfo);
    }

    public void LoadUnlockedSpaces()
    {
        string json = PlayerPrefs.GetString("UNLOCKED_SPACES_" + game.assemblyLineSelected.Id);
        UnlockedSpacePosition[] unlockedSpaces = JsonConvert.DeserializeObject<UnlockedSpacePosition[]>(json);
        List<Vector2> unlockedSpacesPositions = new List<Vector2>();

        // A null result is treated as no unlocked spaces, so UnlockSpaces is still called with an
        // empty array.
        if (unlockedSpaces != null)
        {
            foreach (UnlockedSpacePosition unlockedSpace in unlockedSpaces)
            {
                unlockedSpacesPositions.Add(new Vector2(unlockedSpace.PositionX, unlockedSpace.PositionY));
            }
        }

        // Unlock receives the pairs exactly as saved, that is (j, i) from SaveUnlockedSpaces.
        game.gameObject.GetComponent<Unlock>().UnlockSpaces(unlockedSpacesPositions.ToArray());
    }

    public void LoadMachineValues()
    {
        string json = PlayerPrefs.GetString("MACHINE_VALUES");
        Machine[] machinesInfo = JsonConvert.DeserializeObject<Machine[]>(json);

        // Merges into the existing list by machineID instead of replacing it, so fields not copied
        // here keep their current values.
        foreach (Machine machine in machinesInfo)
        {
            int index = MachineValues.Instance.machines.FindIndex(m => m.machineID == machine.machineID);
            MachineValues.Instance.machines[index].isUnlocked = machine.isUnlocked;
            MachineValues.Instance.machines[index].actionTime = machine.actionTime;
            MachineValues.Instance.machines[index].electricityCost = machine.electricityCost;
        }
    }

    public void LoadResourceValues()
    {
        string json = PlayerPrefs.GetString("RESOURCE_VALUES");
        Resource[] resourcesInfo = JsonConvert.DeserializeObject<Resource[]>(json);

        foreach (Resource resource in resourcesInfo)
        {
            // Only the unlocked flag is merged; other resource fields stay as they are in
            // ResourceValues.
            int index = ResourceValues.Instance.resources.FindIndex(r => r.id == resource.id);
            ResourceValues.Instance.resources[index].isUnlocked = resource.isUnlocked;
        }
    }

    public void LoadUpgradeValues()
    {
        string json = PlayerPrefs.GetString("UPGRADE_VALUES");
        Upgrade[] upgradesInfo = JsonConvert.DeserializeObject<Upgrade[]>(json);

        foreach (Upgrade upgrade in upgradesInfo)
        {
            // Only the unlocked flag is merged, matched by upgrade id.
            int index = UpgradeValues.Instance.upgrades.FindIndex(u => u.id == upgrade.id);
            UpgradeValues.Instance.upgrades[index].isUnlocked = upgrade.isUnlocked;
        }
    }

    public void LoadBlueprintValues()
    {
        string json = PlayerPrefs.GetString("BLUEPRINT_VALUES");
        Blueprint[] blueprintsInfo = JsonConvert.DeserializeObject<Blueprint[]>(json);

        foreach (Blueprint blueprint in blueprintsInfo)
        {
            // Blueprints are matched by the id of their Result resource, and only IsUnlocked is
            // merged.
            int index = BlueprintValues.Instance.blueprints.FindIndex(b => b.Result.id == blueprint.Result.id);
            BlueprintValues.Instance.blueprints[index].IsUnlocked = blueprint.IsUnlocked;
        }
    }

    public void LoadAssemblyLineValues()
    {
        string json = PlayerPrefs.GetString("ASSEMBLY_LINES");
        // Replaces the whole assembly line list with the saved one, unlike the merges by id above.
        AssemblyLineValues.Instance.assemblyLines = JsonConvert.DeserializeObject<List<AssemblyLine>>(json);
    }

    public void LoadTransporterValues()
    {
        string json = PlayerPrefs.GetString("TRANSPORTERS");
        // Replaces the array, then adds one to Game's input and output counters for each end
        // marked placed. The counters are only incremented here, never reset.
        TransporterLineValues.Instance.transporterLines = JsonConvert.DeserializeObject<TransporterLine[]>(json);
        foreach (TransporterLine transporterLine in TransporterLineValues.Instance.transporterLines)
        {
            if (transporterLine.input.isPlaced)
            {
                game.GetComponent<Game>().transporterInputCount++;
            }

            if (transporterLine.output.isPlaced)
            {
                game.GetComponent<Game>().transporterOutputCount++;
            }
        }
    }


    /// <summary>
    /// source is passed unchanged to Game.SetPlayerInfo; the same Player object also restores the
    /// notification menu's flags and timers.
    /// </summary>
    public void LoadPlayerInfo(string source)
    {
        string json = PlayerPrefs.GetString("PLAYER_INFO");
        Player player = JsonConvert.DeserializeObject<Player>(json);
        gameObject.GetComponent<Game>().SetPlayerInfo(player, source);

        // Notification Menu
        notificationSideMenu.SetInfo(player);
    }
}
