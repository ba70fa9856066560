/*
 * Places machine and resource objects into the level, either from the player's build-mode
 * selection or from saved records. Awake loads every machine prefab under
 * Resources/Prefabs/Machines into the machines list. Start caches the Machines parent object and
 * an array copy of that list, and looks up the guided tutorial while its saved phase is 4 or
 * lower. BuildModeOn stores the chosen machine ID. BuildMachines then creates that prefab on each
 * selected editing-grid cell, updates the Game grid and per-type counters, charges the action cost
 * and leaves build mode. BuildMachinesFromLoad and BuildResourcesFromLoad rebuild objects from
 * records that the Data component deserializes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Build : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake with each GameObject prefab found under Resources/Prefabs/Machines;
    /// BuildMachines searches it by MachineController.machineId.
    /// </summary>
    public List<GameObject> machines = new List<GameObject>();

    private GameObject machinesGO;

    /// <summary>
    /// Array copy of machines taken in Start; BuildMachinesFromLoad searches this array rather than
    /// the list, so loading needs Start to have run first.
    /// </summary>
    private GameObject[] machineGameobjects;

    /// <summary>
    /// Set by BuildModeOn; BuildMachines uses it both to find the prefab and to choose the per-type
    /// bookkeeping.
    /// </summary>
    public string machineID;

    private Game game;

    /// <summary>
    /// Assigned only in Start when the tutorial phase is 4 or lower; it is used only by the phase 2
    /// and phase 3 checks in BuildMachines.
    /// </summary>
    private GuidedTutorial guidedTutorial;

    // Part of startGame (instantiate all resources when opening level)
    public GameObject resourceGameObject;

    /// <summary>
    /// Awake runs before Start, so the prefab list is already filled when Start copies it into
    /// machineGameobjects.
    /// </summary>
    void Awake()
    {
        game = gameObject.GetComponent<Game>();

        Object[] objs = Resources.LoadAll("Prefabs/Machines", typeof(GameObject));
        foreach (Object obj in objs)
        {
            machines.Add(obj as GameObject);
        }
    }

    private void Start()
    {
        machinesGO = GameObject.Find("Machines");
        // Reads this component's own machines list through GetComponent; ToArray makes a copy, so
        // prefabs added to the list later are not in the array.
        machineGameobjects = gameObject.GetComponent<Build>().machines.ToArray();
        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh save counts as phase 0 and
        // the tutorial is looked up.
        if (PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE") <= 4)
        {
            guidedTutorial = GameObject.Find("GuidedTutorial").GetComponent<GuidedTutorial>();
        }
    }

    // Turns on build mode with a machine
    public void BuildModeOn(string machineID)
    {
        // Only records the ID; nothing is created until BuildMachines is called with the selected
        // cells.
        this.machineID = machineID;
    }

    // Turns off build mode with a machine
    private void BuildModeOff()
    {
        // Hands off to the Game component on the same object; BuildMachines calls this as its last
        // step.
        gameObject.GetComponent<Game>().BuildModeOff();
    }

    // Build all the machines at the selected position
    public void BuildMachines(Vector2[] selectedPos)
    {
        // First throws if no prefab has a MachineController with the current machineID, so
        // BuildModeOn must have set an ID that exists in the list.
        GameObject editingGridMachineGameObject = (from machine in machines
                   where machine.GetComponent<MachineController>().machineId == machineID
                   select machine.gameObject).First();

        // Every object tagged EditingGridElement is a candidate cell, and each selected position
        // is matched to one of them by its arrayPosition.
        GameObject[] editingGridElements = GameObject.FindGameObjectsWithTag("EditingGridElement");

        foreach(Vector2 position in selectedPos)
        {
            Vector3 gridPos = (from element in editingGridElements where element.GetComponent<EditingGridElement>().arrayPosition == position select element.transform.position).First();
            GameObject machine = Instantiate(editingGridMachineGameObject, gridPos, editingGridMachineGameObject.transform.rotation);
            // The Game grid is indexed by row then column, so y comes first. For a selection (3,
            // 1), the machine is stored at gameGrid[1, 3] and gameGridPosition becomes (1, 3).
            gameObject.GetComponent<Game>().gameGrid[(int)position.y, (int)position.x] = machine;
            machine.transform.SetParent(machinesGO.transform);
            machine.GetComponent<MachineController>().gameGridPosition = new Vector2(position.y, position.x);

            // Only starters and transporter ends need extra bookkeeping for each placed copy;
            // other IDs skip the switch.
            switch (machineID) {
                case "STARTER":
                    game.starterCount++;
                    // The limit flag is set when the count reaches exactly MAX_STARTERS; with a
                    // limit of 3, the third starter sets it.
                    if (game.starterCount == PlayerPrefs.GetInt("MAX_STARTERS"))
                    {
                        game.SetIsMaxStarters(true);
                    }
                    // In tutorial phase 2, each starter placed advances the tutorial one step.
                    if (PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE") == 2)
                    {
                        guidedTutorial.NextStep();
                    }
                    break;
                case "TRANSPORTER_INPUT":
                    game.transporterInputCount++;
                    if(game.transporterInputCount == PlayerPrefs.GetInt("MAX_TRANSPORTER_INPUT"))
                    {
                        game.isMaxTransporterInputs = true;
                    }
                    // Links the new input end to the first transporter line, in list order, whose
                    // input is not yet marked placed.
                    int firstAvailableTransporterLine = TransporterLineValues.Instance.transporterLines.Where(tl => !tl.input.isPlaced).FirstOrDefault().id;
                    machine.GetComponent<TransporterController>().SetId(firstAvailableTransporterLine);
                    break;
                case "TRANSPORTER_OUTPUT":
                    game.transporterOutputCount++;
                    if (game.transporterOutputCount == PlayerPrefs.GetInt("MAX_TRANSPORTER_OUTPUT"))
                    {
                        game.isMaxTransporterOutputs = true;
                    }
                    // Same choice for output ends: the first line in list order whose output is
                    // not yet placed.
                    int firstAvailableTransporterLine2 = TransporterLineValues.Instance.transporterLines.Where(tl => !tl.output.isPlaced).FirstOrDefault().id;
                    machine.GetComponent<TransporterController>().SetId(firstAvailableTransporterLine2);
                    break;
            }
        }

        // Checked once after the loop, not once per cell. Placing any number of sellers marks the
        // selected assembly line as having a seller, and in tutorial phase 3 it advances the
        // tutorial a single step.
        if(machineID == "SELLER")
        {
            gameObject.GetComponent<Game>().assemblyLineSelected.ContainsSeller = true;
            if (PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE") == 3)
            {
                guidedTutorial.NextStep();
            }
        }

        // Called once per BuildMachines call, after every selected cell has been filled.
        GameObject.Find("Game").GetComponent<Economy>().SubtractActionModeValue();

        BuildModeOff();
    }

    /// <summary>
    /// Rebuilds saved machines, unlike BuildMachines it charges no cost and does not touch the
    /// tutorial. Each record supplies a machine ID, world position, z rotation, grid cell and
    /// type-specific settings, as written by Data.SaveMachinesInGame.
    /// </summary>
    public void BuildMachinesFromLoad(MachineGameObjectValues[] machinesInfo)
    {
        // Clears the starter limit before the loop, so the flag is set again only if the loaded
        // starters bring starterCount up to MAX_STARTERS.
        gameObject.GetComponent<Game>().SetIsMaxStarters(false);

        foreach (MachineGameObjectValues machineInfo in machinesInfo) {
            // Get the machine in the machines list
            GameObject machineGO = (from m in machineGameobjects
                            where m.GetComponent<MachineController>().machineId == machineInfo.machine.machineID
                            select m.gameObject).First();

            // Uses the saved world position directly, instead of looking it up from the editing
            // grid as BuildMachines does.
            Vector2 position = new Vector2(machineInfo.positionX, machineInfo.positionY);
            // Keeps the prefab's x and y Euler angles and replaces only z, so a saved rotation of
            // 90 leaves the machine turned 90 degrees about z.
            Vector3 rotation = machineGO.transform.eulerAngles;
            rotation.z = machineInfo.rotation;

            GameObject machine = Instantiate(machineGO, position, machineGO.transform.rotation);
            machine.transform.eulerAngles = rotation;

            // The fields read for each ID mirror the ones Data.SaveMachinesInGame writes for that
            // same ID.
            switch (machineInfo.machine.machineID)
            {
                case "STARTER":
                    StarterController sc = machine.GetComponent<StarterController>();
                    sc.spawnTimer = machineInfo.actionTime;
                    // A saved quantity of 0 loads as 1; the two-way splitter limits below follow
                    // the same rule.
                    sc.spawnQuantity = machineInfo.spawnQuantity == 0 ? 1 : machineInfo.spawnQuantity;
                    // Starters save exactly one selected resource, at index 0.
                    sc.SetSelectedResource(machineInfo.resourcesSelected[0]);

                    game.starterCount++;
                    if (game.starterCount == PlayerPrefs.GetInt("MAX_STARTERS"))
                    {
                        gameObject.GetComponent<Game>().SetIsMaxStarters(true);
                    }
                    break;
                case "CRAFTER":
                    CrafterController cc = machine.GetComponent<CrafterController>();
                    cc.craftTimer = machineInfo.actionTime;
                    // The saved inventory is restored before the saved blueprint is selected.
                    cc.AddResourcesToInventory(machineInfo.resources.ToArray());
                    cc.SelectBlueprint(machineInfo.blueprintSelected);
                    break;
                case "CUTTER":
                    CutterController cuc = machine.GetComponent<CutterController>();
                    cuc.cutTimer = machineInfo.actionTime;
                    cuc.AddResourcesToQueue(machineInfo.resources.ToArray());
                    break;
                case "FURNACE":
                    FurnaceController fc = machine.GetComponent<FurnaceController>();
                    fc.meltTimer = machineInfo.actionTime;
                    fc.AddResourcesToQueue(machineInfo.resources.ToArray());
                    break;
                case "WIRE_DRAWER":
                    WireDrawerController wdc = machine.GetComponent<WireDrawerController>();
                    wdc.drawTimer = machineInfo.actionTime;
                    wdc.AddResourcesToQueue(machineInfo.resources.ToArray());
                    break;
                case "HYDRAULIC_PRESS":
                    HydraulicPressController hpc = machine.GetComponent<HydraulicPressController>();
                    hpc.pressTimer = machineInfo.actionTime;
                    hpc.AddResourcesToQueue(machineInfo.resources.ToArray());
                    break;
                case "SELECTOR_RIGHT":
                case "SELECTOR_LEFT":
                    SelectorController seleC = machine.GetComponent<SelectorController>();
                    seleC.SelectResourceToSelect(machineInfo.resourcesSelected[0]);
                    break;
                case "SELECTOR_MULTI":
                    SelectorMultiController selmC = machine.GetComponent<SelectorMultiController>();
                    // The multi selector saves two resources: index 0 is restored to the LEFT side
                    // and index 1 to the RIGHT side.
                    selmC.SetSelectedResources(machineInfo.resourcesSelected[0], "LEFT");
                    selmC.SetSelectedResources(machineInfo.resourcesSelected[1], "RIGHT");
                    break;
                case "FILTERED_ROBOTIC_ARM":
                    FilteredRoboticArmController frac = machine.GetComponent<FilteredRoboticArmController>();
                    frac.SelectResourceToSelect(machineInfo.resourcesSelected[0]);
                    break;
                case "TIMED_ROLLER":
                    TimedRollerController timedRC = machine.GetComponent<TimedRollerController>();
                    timedRC.duration = machineInfo.actionTime;
                    break;
                case "SPLITTER":
                case "SPLITTER_LEFT":
                case "SPLITTER_RIGHT":
                    SplitterController spc = machine.GetComponent<SplitterController>();
                    spc.oneDirectionLimit = machineInfo.oneDirectionLimit == 0 ? 1 : machineInfo.oneDirectionLimit;
                    spc.twoDirectionLimit = machineInfo.twoDirectionLimit == 0 ? 1 : machineInfo.twoDirectionLimit;
                    break;
                case "THREE_WAY_SPLITTER":
                    ThreeWaySplitterController twsc = machine.GetComponent<ThreeWaySplitterController>();
                    // Three-way limits are copied as saved, with no change from zero to one.
                    twsc.oneDirectionLimit = machineInfo.oneDirectionLimit;
                    twsc.twoDirectionLimit = machineInfo.twoDirectionLimit;
                    twsc.threeDirectionLimit = machineInfo.threeDirectionLimit;
                    break;
                case "TRANSPORTER_INPUT":
                    TransporterController tic = machine.GetComponent<TransporterController>();
                    // The save stores the transporter line id in spawnQuantity, so it is read back
                    // from there.
                    tic.SetId(machineInfo.spawnQuantity);
                    tic.spawnTimer = machineInfo.spawnTimer;
                    tic.timeSinceLastResource = machineInfo.timeSinceLastResource;
                    break;
                case "TRANSPORTER_OUTPUT":
                    TransporterController toc = machine.GetComponent<TransporterController>();
                    toc.SetId(machineInfo.spawnQuantity);
                    toc.spawnTimer = machineInfo.spawnTimer;
                    toc.timeSinceLastResource = machineInfo.timeSinceLastResource;
                    break;
            }

            // Saved X and Y already hold the row and column that BuildMachines put into
            // gameGridPosition, so indexing [X, Y] matches gameGrid[row, column].
            gameObject.GetComponent<Game>().gameGrid[machineInfo.gameGridPositionX, machineInfo.gameGridPositionY] = machine;
            machine.transform.SetParent(machinesGO.transform);
            machine.GetComponent<MachineController>().gameGridPosition = new Vector2(machineInfo.gameGridPositionX, machineInfo.gameGridPositionY);
        }
    }

    /// <summary>
    /// Recreates saved resources as copies of resourceGameObject, restores their data and sprite,
    /// and starts them moving toward their saved target.
    /// </summary>
    public void BuildResourcesFromLoad(ResourceGameObjectValues[] resourcesInfo)
    {
        Sprite[] resourceSprites = gameObject.GetComponent<Game>().resourceSprites.ToArray();

        foreach (ResourceGameObjectValues resourceInfo in resourcesInfo)
        {
            Vector2 initialPos = new Vector2(resourceInfo.PositionX, resourceInfo.PositionY);
            Vector2 moveToPoint = new Vector2(resourceInfo.MoveToPointX, resourceInfo.MoveToPointY);
            Vector2 nextMoveToPoint = new Vector2(resourceInfo.NextMoveToPointX, resourceInfo.NextMoveToPointY);
            GameObject resource = Instantiate(resourceGameObject, initialPos, resourceGameObject.transform.rotation);
            // Picks the sprite named RESOURCES_ followed by the resource id; First throws if Game
            // has no sprite with that name.
            resource.GetComponent<SpriteRenderer>().sprite = (from s in resourceSprites where s.name == "RESOURCES_" + resourceInfo.Resource.id select s).First();
            ResourceController resourceController = resource.GetComponent<ResourceController>();
            resourceController.SetResource(resourceInfo.Resource);
            resourceController.SetSpriteBasedOnQuantity();
            // Movement toward moveToPoint starts before the following waypoint is stored. For a
            // resource that was saved while parented, the position and first target are the same
            // deploy point.
            resourceController.Move(moveToPoint);
            resourceController.nextMovingToPosition = nextMoveToPoint;
        }
    }
}
