/*
 * Owns the game's panels. It caches them by name, hides most of them at start, and shows or hides
 * them from string keys passed to OpenUI, CloseUI and OpenMachineUI. It also keeps isUIOpen, which
 * turns true at once when a panel opens. On a close it usually turns false only on the next
 * Update, and only when no child under the child at index 7 of this object is active. Machine
 * panels receive the clicked machine through their own Open methods, and the class also refreshes
 * the money text, the summed average gain display and the pause button.
 */
using System.Diagnostics;
using System.Diagnostics.Tracing;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// This field is public, so other code reads and writes it as well. A false value requested on
    /// close takes effect only in Update, one frame later.
    /// </summary>
    public bool isUIOpen;
    /// <summary>
    /// These fields are public, but Awake replaces any inspector value for menu, avgText and
    /// avgImage with objects found by name.
    /// </summary>
    public MenuUIManager menu;
    /// <summary>
    /// UpdateAverage uses these color and sprite pairs: increase for a positive sum, decrease for a
    /// negative sum, and zero for a sum of exactly zero.
    /// </summary>
    public Color increaseColor;
    public Color decreaseColor;
    public Color zeroColor;
    public Sprite increaseImage;
    public Sprite decreaseImage;
    public Sprite zeroImage;
    /// <summary>
    /// PauseButtonClick shows pauseButton while the assembly line runs and resumeButton while it is
    /// paused.
    /// </summary>
    public Sprite pauseButton;
    public Sprite resumeButton;
    public Text avgText;
    public Image avgImage;

    /// <summary>
    /// Starts false, so the first PauseButtonClick pauses.
    /// </summary>
    private bool isPaused;
    /// <summary>
    /// SetIsUIOpen sets this for a deferred close, and Update clears both isUIOpen and this flag on
    /// the next frame. The end of Start resets it, so closes made during Start never clear isUIOpen
    /// through it.
    /// </summary>
    private bool changeIsUIOpenInNextUpdate;
    private Game game;
    private Data data;
    private Economy economy;
    private AssemblyLineDetailsUIManager assemblyLineDetailsUIManager;

    private Image pauseButtonImage;


    private GameObject textTutorial;
    private GameObject guidedTutorial;
    private GameObject tutorialSelection;
    private GameObject moneyUI;

    private GameObject editingGrid;
    private GameObject editFinishButtons;
    private GameObject moveModeButtons;
    private GameObject moveModeConfirmButton;
    private GameObject modeActionMoney;

    private GameObject upgradeList;
    private GameObject blueprintList;
    private GameObject machineBuildingList;
    private GameObject resourceSelectionList;
    private GameObject blueprintSelectionList;
    private GameObject assemblyLineList;

    private GameObject informationList;
    private GameObject offlineMoneyGained;
    private GameObject settings;
    private GameObject bonus;
    private GameObject rate;
    private GameObject follow;
    private GameObject assemblyLineDetails;
    private GameObject restartMessage;

    private GameObject cutterMachineUI;
    private GameObject crafterMachineUI;
    private GameObject furnaceMachineUI;
    private GameObject wireDrawerMachineUI;
    private GameObject leftSelectorMachineUI;
    private GameObject rightSelectorMachineUI;
    private GameObject multiSelectorMachineUI;
    private GameObject starterMachineUI;
    private GameObject timedRollerMachineUI;
    private GameObject filteredRoboticArmMachineUI;
    private GameObject splitterMachineUI;
    private GameObject splitterLeftMachineUI;
    private GameObject splitterRightMachineUI;
    private GameObject threeWaySplitterMachineUI;
    private GameObject hydraulicPressMachineUI;
    private GameObject transporterMachineUI;
    private GuidedTutorial guidedTutorialScript;
    
    /// <summary>
    /// Caches references by name. GameObject.Find only returns active objects, so these panels must
    /// be active in the scene when Awake runs. Start hides many of them afterwards, and from then
    /// on only these cached references reach them.
    /// </summary>
    private void Awake()
    {
        economy = GameObject.Find("Game").GetComponent<Economy>();
        assemblyLineDetailsUIManager = GameObject.Find("AssemblyLineDetails").GetComponent<AssemblyLineDetailsUIManager>();
    
        menu = GameObject.Find("MenuUI").GetComponent<MenuUIManager>();
        avgText = GameObject.Find("AverageText").GetComponent<Text>();
        avgImage = GameObject.Find("AverageImage").GetComponent<Image>();
        
        textTutorial = GameObject.Find("TextTutorial");
        guidedTutorial = GameObject.Find("GuidedTutorial");
        tutorialSelection = GameObject.Find("TutorialSelection");
        // The starter panel code uses this cached script, while OpenUI and OpenMachineUI fetch
        // GuidedTutorial from the same object again.
        guidedTutorialScript = guidedTutorial.GetComponent<GuidedTutorial>();
        moneyUI = GameObject.Find("MoneyTxt");
        
        editingGrid = GameObject.Find("EditingGrid");
        editFinishButtons = GameObject.Find("EditFinishButtons");
        moveModeButtons = GameObject.Find("MoveModeButtons");
        moveModeConfirmButton = GameObject.Find("MoveModeConfirmButton");
        modeActionMoney = GameObject.Find("ModeActionMoney");

        upgradeList = GameObject.Find("UpgradeList");
        blueprintList = GameObject.Find("BlueprintList");
        machineBuildingList = GameObject.Find("MachineBuildingList");
        resourceSelectionList = GameObject.Find("ResourceSelectionList");
        blueprintSelectionList = GameObject.Find("BlueprintSelectionList");
        assemblyLineList = GameObject.Find("AssemblyLineList");

        informationList = GameObject.Find("InformationList");
        offlineMoneyGained = GameObject.Find("OfflineMoneyGained");
        settings = GameObject.Find("Settings");
        bonus = GameObject.Find("BonusAd");
        rate = GameObject.Find("RateGame");
        follow = GameObject.Find("FollowTwitter");
        assemblyLineDetails = GameObject.Find("AssemblyLineDetails");
        restartMessage = GameObject.Find("RestartMessage");
    }

    /// <summary>
    /// Caches each machine panel and hides it right after finding it, then hides the other panels.
    /// Each panel has to be found before it is hidden, because Find skips inactive objects.
    /// </summary>
    private void Start()
    {
        // MACHINE UIS
        cutterMachineUI = GameObject.Find("CutterMachineUI");
        cutterMachineUI.SetActive(false);
        crafterMachineUI = GameObject.Find("CrafterMachineUI");
        crafterMachineUI.SetActive(false);
        furnaceMachineUI = GameObject.Find("FurnaceMachineUI");
        furnaceMachineUI.SetActive(false);
        wireDrawerMachineUI = GameObject.Find("WireDrawerMachineUI");
        wireDrawerMachineUI.SetActive(false);
        starterMachineUI = GameObject.Find("StarterMachineUI");
        starterMachineUI.SetActive(false);
        timedRollerMachineUI = GameObject.Find("TimedRollerMachineUI");
        timedRollerMachineUI.SetActive(false);
        filteredRoboticArmMachineUI = GameObject.Find("FilteredRoboticArmMachineUI");
        filteredRoboticArmMachineUI.SetActive(false);
        splitterMachineUI = GameObject.Find("SplitterMachineUI");
        splitterMachineUI.SetActive(false);
        splitterLeftMachineUI = GameObject.Find("LeftSplitterMachineUI");
        splitterLeftMachineUI.SetActive(false);
        splitterRightMachineUI = GameObject.Find("RightSplitterMachineUI");
        splitterRightMachineUI.SetActive(false);
        threeWaySplitterMachineUI = GameObject.Find("ThreeWaySplitterMachineUI");
        threeWaySplitterMachineUI.SetActive(false);
        multiSelectorMachineUI = GameObject.Find("MultiSelectorMachineUI");
        multiSelectorMachineUI.SetActive(false);
        leftSelectorMachineUI = GameObject.Find("LeftSelectorMachineUI");
        leftSelectorMachineUI.SetActive(false);
        rightSelectorMachineUI = GameObject.Find("RightSelectorMachineUI");
        rightSelectorMachineUI.SetActive(false);
        hydraulicPressMachineUI = GameObject.Find("HydraulicPressMachineUI");
        hydraulicPressMachineUI.SetActive(false);
        transporterMachineUI = GameObject.Find("TransporterMachineUI");
        transporterMachineUI.SetActive(false);


        // OTHER UIS
        game = GameObject.Find("Game").GetComponent<Game>();
        data = GameObject.Find("Game").GetComponent<Data>();
        pauseButtonImage = GameObject.Find("PauseButton").GetComponent<Image>();

        bonus.SetActive(false);
        rate.SetActive(false);
        follow.SetActive(false);
        assemblyLineDetails.SetActive(false);
        restartMessage.SetActive(false);

        // Marks the UI open. The CloseUI call below may request a close, so the flag is set true
        // again right after it.
        SetIsUIOpen(true, "UI_MANAGER_START");
        textTutorial.SetActive(false);
        editingGrid.SetActive(false);
        editFinishButtons.SetActive(false);
        moveModeButtons.SetActive(false);
        moveModeConfirmButton.SetActive(false);
        modeActionMoney.SetActive(false);
        upgradeList.SetActive(false);
        blueprintList.SetActive(false);
        machineBuildingList.SetActive(false);
        resourceSelectionList.SetActive(false);
        blueprintSelectionList.SetActive(false);
        assemblyLineList.SetActive(false);
        informationList.SetActive(false);
        settings.SetActive(false);

        UpdateAverage();
        // editingGrid is already hidden here, so this call matters for CloseUI's shared tail: it
        // hides any open selection list and checks the list container for active children.
        CloseUI("EDITING_GRID");
        SetIsUIOpen(true, "UI_MANAGER_START");

        // PlayerPrefs.GetInt returns 0 for a missing key, so on a fresh install the phase reads 0
        // and the tutorial selection stays visible. It is hidden only when a phase above 0 was
        // saved and FIRST_TIME exists.
        if (PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE") > 0 && PlayerPrefs.HasKey("FIRST_TIME"))
        {
            tutorialSelection.SetActive(false);
        }

        // Phases 1 to 4 keep the guided tutorial visible and hide the offline money panel. Any
        // other phase hides the guided tutorial, including 0 for a missing key and 5, which
        // opening the text tutorial sets.
        if (PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE") < 1 || PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE") > 4)
        {
            guidedTutorial.SetActive(false);
        }
        else
        {
            // Closing through CloseUI uses the origin CLOSE_UI_OFFLINE_MONEY_GAINED. That origin
            // clears isUIOpen at once, not on the next frame, if the list container has no active
            // child.
            CloseUI("OFFLINE_MONEY_GAINED");
        }

        // Drops any deferred close requested by the CloseUI calls above, so Start leaves isUIOpen
        // as the last immediate setting made it.
        changeIsUIOpenInNextUpdate = false;
    }

    private void Update()
    {
        // Applies a close requested through SetIsUIOpen one frame later, so code that runs later
        // in the frame of the close still sees isUIOpen as true.
        if (changeIsUIOpenInNextUpdate)
        {
            isUIOpen = false;
            changeIsUIOpenInNextUpdate = false;
        }
    }

    /// <summary>
    /// Shows the panel for a key; unknown keys do nothing. Most list and popup panels also set
    /// isUIOpen. The editing grid, the edit and move buttons, the mode money and the guided
    /// tutorial leave it as it is.
    /// </summary>
    public void OpenUI(string ui)
    {
        switch (ui)
        {
            case "TUTORIAL":
                textTutorial.SetActive(true);
                SetIsUIOpen(true, "OPEN_UI_TUTORIAL");
                // Phase 5 is outside the 1 to 4 range that Start checks, so later starts hide the
                // guided tutorial.
                PlayerPrefs.SetInt("GUIDED_TUTORIAL_PHASE", 5);
                data.SetFirstTime();
                break;
            case "GUIDED_TUTORIAL":
                guidedTutorial.SetActive(true);
                // Opening the guided tutorial starts it but does not set isUIOpen.
                guidedTutorial.GetComponent<GuidedTutorial>().StartGuidedTutorial();
                break;
            case "TUTORIAL_SELECTION":
                tutorialSelection.SetActive(true);
                SetIsUIOpen(true, "OPEN_UI_TUTORIAL_SELECTION");
                break;
            case "EDITING_GRID":
                editingGrid.SetActive(true);
                break;
            case "EDIT_FINISH_BUTTONS":
                editFinishButtons.SetActive(true);
                break;
            case "MOVE_MODE_BUTTONS":
                moveModeButtons.SetActive(true);
                break;
            // This key toggles moveModeConfirmButton, and CloseUI uses the same key for it.
            case "MOVE_MODE_CANCEL_BUTTON":
                moveModeConfirmButton.SetActive(true);
                break;
            case "MODE_ACTION_MONEY":
                modeActionMoney.SetActive(true);
                break;
            case "MACHINE_BUILDING_LIST":
                machineBuildingList.SetActive(true);
                SetIsUIOpen(true, "OPEN_UI_MACHINE_BUILDING_LIST");
                break;
            case "UPGRADE_LIST":
                upgradeList.SetActive(true);
                SetIsUIOpen(true, "OPEN_UI_UPGRADE_LIST");
                break;
            case "BLUEPRINT_LIST":
                blueprintList.SetActive(true);
                SetIsUIOpen(true, "OPEN_UI_BLUEPRINT_LIST");
                break;
            case "ASSEMBLY_LINE_LIST":
                assemblyLineList.SetActive(true);
                SetIsUIOpen(true, "OPEN_UI_ASSEMBLY_LINE_LIST");
                break;
            case "INFORMATION_LIST":
                informationList.SetActive(true);
                SetIsUIOpen(true, "OPEN_UI_INFORMATION_LIST");
                break;
            case "OFFLINE_MONEY_GAINED":
                offlineMoneyGained.SetActive(true);
                SetIsUIOpen(true, "OPEN_UI_OFFLINE_MONEY_GAINED");
                break;
            case "SETTINGS":
                settings.SetActive(true);
                SetIsUIOpen(true, "OPEN_UI_SETTINGS");
                break;
            case "BONUS":
                bonus.SetActive(true);
                SetIsUIOpen(true, "OPEN_UI_BONUS");
                break;
            case "RATE":
                rate.SetActive(true);
                SetIsUIOpen(true, "OPEN_UI_RATE");
                break;
            case "FOLLOW":
                follow.SetActive(true);
                SetIsUIOpen(true, "OPEN_UI_FOLLOW");
                break;
            case "DETAILS":
                assemblyLineDetails.SetActive(true);
                SetIsUIOpen(true, "OPEN_UI_DETAILS");
                break;
            case "RESTART_MESSAGE":
                restartMessage.SetActive(true);
                SetIsUIOpen(true, "OPEN_UI_RESTART_MESSAGE");
                break;
        }
    }

    /// <summary>
    /// Hides the panel for a key, then always runs the shared tail, even for unknown keys. As a
    /// result, any call closes open selection lists and re-evaluates isUIOpen.
    /// </summary>
    public void CloseUI(string ui)
    {
        switch (ui)
        {
            
            case "TUTORIAL":
                textTutorial.SetActive(false);
                break;
            case "GUIDED_TUTORIAL":
                guidedTutorial.SetActive(false);
                break;
            case "TUTORIAL_SELECTION":
                tutorialSelection.SetActive(false);
                break;
            case "EDITING_GRID":
                editingGrid.SetActive(false);
                break;
            case "EDIT_FINISH_BUTTONS":
                editFinishButtons.SetActive(false);
                break;
            case "MOVE_MODE_BUTTONS":
                moveModeButtons.SetActive(false);
                break;
            case "MOVE_MODE_CANCEL_BUTTON":
                moveModeConfirmButton.SetActive(false);
                break;
            case "MODE_ACTION_MONEY":
                modeActionMoney.SetActive(false);
                break;
            // The four menu lists re-enable the menu's buttons when closed; the other panels do
            // not.
            case "MACHINE_BUILDING_LIST":
                machineBuildingList.SetActive(false);
                menu.ActivateButtons();
                break;
            case "UPGRADE_LIST":
                upgradeList.SetActive(false);
                menu.ActivateButtons();
                break;
            case "BLUEPRINT_LIST":
                blueprintList.SetActive(false);
                menu.ActivateButtons();
                break;
            case "ASSEMBLY_LINE_LIST":
                assemblyLineList.SetActive(false);
                menu.ActivateButtons();
                break;
            case "INFORMATION_LIST":
                informationList.SetActive(false);
                break;
            case "OFFLINE_MONEY_GAINED":
                offlineMoneyGained.SetActive(false);
                break;
            case "SETTINGS":
                settings.SetActive(false);
                break;
            case "BONUS":
                bonus.SetActive(false);
                break;
            case "RATE":
                rate.SetActive(false);
                break;
            case "FOLLOW":
                follow.SetActive(false);
                break;
            case "DETAILS":
                assemblyLineDetails.SetActive(false);
                break;
            case "RESTART_MESSAGE":
                restartMessage.SetActive(false);
                break;
            case "RESOURCE_SELECTION_LIST":
                resourceSelectionList.SetActive(false);
                break;
            case "BLUEPRINT_SELECTION_LIST":
                blueprintSelectionList.SetActive(false);
                break;
            case "STARTER_MACHINE_UI":
                starterMachineUI.SetActive(false);
                // In guided tutorial subphase 2, closing the starter panel disables the tutorial's
                // current step. OpenMachineUI enables it again whenever a starter panel opens.
                if (PlayerPrefs.GetInt("GUIDED_TUTORIAL_SUBPHASE") == 2)
                {
                    guidedTutorialScript.DisableCurrentStep();
                }

                break;
            case "LEFT_SELECTOR_MACHINE_UI":
                leftSelectorMachineUI.SetActive(false);
                break;
            case "RIGHT_SELECTOR_MACHINE_UI":
                rightSelectorMachineUI.SetActive(false);
                break;
            case "MULTI_SELECTOR_MACHINE_UI":
                multiSelectorMachineUI.SetActive(false);
                break;
            case "CUTTER_MACHINE_UI":
                cutterMachineUI.SetActive(false);
                break;
            case "CRAFTER_MACHINE_UI":
                crafterMachineUI.SetActive(false);
                break;
            case "WIRE_DRAWER_MACHINE_UI":
                wireDrawerMachineUI.SetActive(false);
                break;
            case "FURNACE_MACHINE_UI":
                furnaceMachineUI.SetActive(false);
                break;
            case "TIMED_ROLLER_MACHINE_UI":
                timedRollerMachineUI.SetActive(false);
                break;
             case "FILTERED_ROBOTIC_ARM_MACHINE_UI":
                filteredRoboticArmMachineUI.SetActive(false);
                break;
            case "SPLITTER_MACHINE_UI":
                splitterMachineUI.SetActive(false);
                break;
            case "SPLITTER_LEFT_MACHINE_UI":
                splitterLeftMachineUI.SetActive(false);
                break;
            case "SPLITTER_RIGHT_MACHINE_UI":
                splitterRightMachineUI.SetActive(false);
                break;
            case "THREE_WAY_SPLITTER_MACHINE_UI":
                threeWaySplitterMachineUI.SetActive(false);
                break;
            case "HYDRAULIC_PRESS_MACHINE_UI":
                hydraulicPressMachineUI.SetActive(false);
                break;
            case "TRANSPORTER_MACHINE_UI":
                transporterMachineUI.SetActive(false);
                break;
        }

        // Selection lists close along with any panel that closes. The recursive call finds the
        // list already hidden, so it does not recurse again, but it still runs its own container
        // check and may request a close too.
        if (resourceSelectionList.activeSelf)
        {
            CloseUI("RESOURCE_SELECTION_LIST");
        }

        if (blueprintSelectionList.activeSelf)
        {
            CloseUI("BLUEPRINT_SELECTION_LIST");
        }
        
        // Counts the active direct children of the child at index 7. If two of them are still
        // active after the close, the count is 2 and isUIOpen stays true; only a count of zero
        // requests a close.
        Transform listContainer = transform.GetChild(7);
        int activeElements = 0;
        int count = listContainer.childCount;
        for (int i = 0; i < count; i++)
        {
            if (listContainer.GetChild(i).gameObject.activeSelf) activeElements++;
        }

        if (activeElements == 0)
        {
            // The origin is CLOSE_UI_ plus the key, so only closing OFFLINE_MONEY_GAINED clears
            // the flag at once. Every other key, unknown ones included, defers it to the next
            // Update.
            SetIsUIOpen(false, "CLOSE_UI_" + ui);
        }
    }

    /// <summary>
    /// Opens the panel matching the machine's machineId, hands the machine to that panel's manager
    /// and marks the UI open. Unknown ids open nothing and leave isUIOpen unchanged.
    /// </summary>
    public void OpenMachineUI(GameObject machine)
    {
        switch (machine.GetComponent<MachineController>().machineId)
        {
            case "STARTER":
                starterMachineUI.SetActive(true);
                starterMachineUI.GetComponent<StarterMachineUIManager>().Open(machine);
                SetIsUIOpen(true, "OPEN_MACHINE_UI_STARTER");
                // Re-enables the tutorial step that closing the starter panel in subphase 2
                // disables. This runs on every starter open, whatever the phase.
                guidedTutorialScript.EnableCurrentStep();

                // In phase 4, subphase 1, opening a starter panel advances the guided tutorial.
                if (PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE") == 4 && PlayerPrefs.GetInt("GUIDED_TUTORIAL_SUBPHASE") == 1)
                {
                    guidedTutorial.GetComponent<GuidedTutorial>().NextStep();
                }
                break;
            case "SELECTOR_LEFT":
                leftSelectorMachineUI.SetActive(true);
                leftSelectorMachineUI.GetComponent<SingleSelectorMachineUIManager>().Open(machine);
                SetIsUIOpen(true, "OPEN_MACHINE_UI_SELECTOR_LEFT");
                break;
            case "SELECTOR_RIGHT":
                rightSelectorMachineUI.SetActive(true);
                rightSelectorMachineUI.GetComponent<SingleSelectorMachineUIManager>().Open(machine);
                SetIsUIOpen(true, "OPEN_MACHINE_UI_SELECTOR_RIGHT");
                break;
            case "SELECTOR_MULTI":
                multiSelectorMachineUI.SetActive(true);
                multiSelectorMachineUI.GetComponent<MultiSelectorMachineUIManager>().Open(machine);
                SetIsUIOpen(true, "OPEN_MACHINE_UI_SELECTOR_MULTI");
                break;
            case "CUTTER":
                cutterMachineUI.SetActive(true);
                cutterMachineUI.GetComponent<CutterMachineUIManager>().Open(machine);
                SetIsUIOpen(true, "OPEN_MACHINE_UI_CUTTER");
                break;
            case "CRAFTER":
                crafterMachineUI.SetActive(true);
                crafterMachineUI.GetComponent<CrafterMachineUIManager>().Open(machine);
                SetIsUIOpen(true, "OPEN_MACHINE_UI_CRAFTER");
                break;
            case "WIRE_DRAWER":
                wireDrawerMachineUI.SetActive(true);
                wireDrawerMachineUI.GetComponent<WireDrawerMachineUIManager>().Open(machine);
                SetIsUIOpen(true, "OPEN_MACHINE_UI_WIRE_DRAWER");
                break;
            case "FURNACE":
                furnaceMachineUI.SetActive(true);
                furnaceMachineUI.GetComponent<FurnaceMachineUIManager>().Open(machine);
                SetIsUIOpen(true, "OPEN_MACHINE_UI_FURNACE");
                break;
            case "TIMED_ROLLER":
                timedRollerMachineUI.SetActive(true);
                timedRollerMachineUI.GetComponent<TimedRollerUIManager>().Open(machine);
                SetIsUIOpen(true, "OPEN_MACHINE_UI_TIMED_ROLLER");
                break;
            case "FILTERED_ROBOTIC_ARM":
                filteredRoboticArmMachineUI.SetActive(true);
                filteredRoboticArmMachineUI.GetComponent<FilteredRoboticArmUIManager>().Open(machine);
                SetIsUIOpen(true, "OPEN_MACHINE_UI_FILTERED_ROBOTIC_ARM");
                break;
            // The three splitter panels share SplitterMachineUIManager, just as the two single
            // selector panels share SingleSelectorMachineUIManager, but each has its own panel
            // object.
            case "SPLITTER":
                splitterMachineUI.SetActive(true);
                splitterMachineUI.GetComponent<SplitterMachineUIManager>().Open(machine);
                SetIsUIOpen(true, "OPEN_MACHINE_UI_SPLITTER");
                break;
            case "SPLITTER_LEFT":
                splitterLeftMachineUI.SetActive(true);
                splitterLeftMachineUI.GetComponent<SplitterMachineUIManager>().Open(machine);
                SetIsUIOpen(true, "OPEN_MACHINE_UI_SPLITTER_LEFT");
                break;
            case "SPLITTER_RIGHT":
                splitterRightMachineUI.SetActive(true);
                splitterRightMachineUI.GetComponent<SplitterMachineUIManager>().Open(machine);
                SetIsUIOpen(true, "OPEN_MACHINE_UI_SPLITTER_RIGHT");
                break;
            case "THREE_WAY_SPLITTER":
                threeWaySplitterMachineUI.SetActive(true);
                threeWaySplitterMachineUI.GetComponent<ThreeWaySplitterMachineUIManager>().Open(machine);
                SetIsUIOpen(true, "OPEN_MACHINE_UI_THREE_WAY_SPLITTER");
                break;
            case "HYDRAULIC_PRESS":
                hydraulicPressMachineUI.SetActive(true);
                hydraulicPressMachineUI.GetComponent<HydraulicPressMachineUIManager>().Open(machine);
                SetIsUIOpen(true, "OPEN_MACHINE_UI_HYDRAULIC_PRESS");
                break;
            // Input and output transporters share one panel; its manager reads the machine's side
            // from its controller.
            case "TRANSPORTER_INPUT":
            case "TRANSPORTER_OUTPUT":
                transporterMachineUI.SetActive(true);
                transporterMachineUI.GetComponent<TransporterMachineUIManager>().Open(machine);
                SetIsUIOpen(true, "OPEN_TRANSPORTER_MACHINE_UI");
                break;
        }
    }

    /// <summary>
    /// Refreshes an open machine panel after its machine changes. Only five machine ids are
    /// handled, and a hidden panel is skipped.
    /// </summary>
    public void UpdateUI(string machineID)
    {
        switch (machineID)
        {
            case "CUTTER":
                if (cutterMachineUI.activeSelf)
                {
                    cutterMachineUI.GetComponent<CutterMachineUIManager>().UpdateUI();
                }

                break;
            case "CRAFTER":
                if (crafterMachineUI.activeSelf)
                {
                    crafterMachineUI.GetComponent<CrafterMachineUIManager>().UpdateUI();
                }

                break;
            case "WIRE_DRAWER":
                if (wireDrawerMachineUI.activeSelf)
                {
                    wireDrawerMachineUI.GetComponent<WireDrawerMachineUIManager>().UpdateUI();
                }

                break;
            case "FURNACE":
                if (furnaceMachineUI.activeSelf)
                {
                    furnaceMachineUI.GetComponent<FurnaceMachineUIManager>().UpdateUI();
                }

                break;
            case "HYDRAULIC_PRESS":
                if (hydraulicPressMachineUI.activeSelf)
                {
                    hydraulicPressMachineUI.GetComponent<HydraulicPressMachineUIManager>().UpdateUI();
                }

                break;
        }
    }

    /// <summary>
    /// Formats the amount through Methods.TransformNumberToSuffixes with 1000000 as the second
    /// argument, where the average display passes 1000.
    /// </summary>
    public void UpdateMoneyUI(float newMoneyAmount)
    {
        moneyUI.GetComponent<TextMeshProUGUI>().text = Methods.TransformNumberToSuffixes(newMoneyAmount, 1000000);
    }

    /// <summary>
    /// Sums every assembly line's AvgGain and shows the sum with a color and sprite chosen by its
    /// sign. It then stores the sum in economy.averageGain and refreshes the details panel if it is
    /// showing.
    /// </summary>
    public void UpdateAverage()
    {
        int avg = 0;

        // An empty list gives a sum of 0, which takes the zero branch.
        foreach (AssemblyLine assemblyLine in AssemblyLineValues.Instance.assemblyLines)
        {
            // Each gain is truncated toward zero before it is added. Gains of 2.7 and 1.6 give 2 +
            // 1 = 3, not 4, and -0.5 adds 0.
            avg += (int) assemblyLine.AvgGain;
        }

        if (avg > 0)
        {
            avgText.color = increaseColor;
            avgText.text = Methods.TransformNumberToSuffixes(avg, 1000);
            avgImage.sprite = increaseImage;
        }
        else if (avg < 0)
        {
            avgText.color = decreaseColor;
            avgText.text = Methods.TransformNumberToSuffixes(avg, 1000);
            avgImage.sprite = decreaseImage;
        }
        else if (avg == 0)
        {
            avgText.color = zeroColor;
            avgText.text = Methods.TransformNumberToSuffixes(avg, 1000);
            avgImage.sprite = zeroImage;
        }

        // Economy receives the truncated int total, not the exact float sum.
        economy.averageGain = avg;

        if (assemblyLineDetailsUIManager.gameObject.activeSelf)
        {
            assemblyLineDetailsUIManager.UpdateAverage();
        }
    }

    /// <summary>
    /// The panel's manager gets the raw float, but the label shows the value cast to long, so
    /// 1234.9 is formatted from 1234. Opening through OpenUI then sets isUIOpen.
    /// </summary>
    public void SetOfflineMoneyGained(float value)
    {
        offlineMoneyGained.GetComponent<OfflineMoneyGainedUIManager>().SetOfflineMoneyGainedValue(value);
        offlineMoneyGained.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text =
            Methods.TransformNumberToSuffixes((long) value, 1000);
        OpenUI("OFFLINE_MONEY_GAINED");
    }

    /// <summary>
    /// Selection lists do not set isUIOpen, and CloseUI hides them whenever any panel is closed.
    /// </summary>
    public void OpenResourceSelectionUI(GameObject machine)
    {
        resourceSelectionList.SetActive(true);
        resourceSelectionList.GetComponent<ResourceSelectionListUIManager>().LoadItems(machine);
    }

    public void OpenBlueprintSelectionUI(GameObject machine)
    {
        blueprintSelectionList.SetActive(true);
        blueprintSelectionList.GetComponent<BlueprintSelectionListUIManager>().LoadItems(machine);
    }

    /// <summary>
    /// A true value applies at once. A false value applies at once only for the offline money close
    /// origin; any other origin sets the deferred flag, which Update applies on the next frame.
    /// </summary>
    public void SetIsUIOpen(bool value, string origin)
    {
        if (value)
        {
            isUIOpen = true;
        }
        else
        {
            if (origin == "CLOSE_UI_OFFLINE_MONEY_GAINED")
            {
                isUIOpen = false;
            }
            else 
            {
                changeIsUIOpenInNextUpdate = true;
            }
        }
    }


    #region Button Listeners

    /// <summary>
    /// Toggles between pausing and resuming the assembly line through Game and swaps the button
    /// sprite to match. isPaused records which of the two calls comes next.
    /// </summary>
    public void PauseButtonClick()
    {
        if (isPaused)
        {
            game.ResumeAssemblyLine();
            pauseButtonImage.sprite = pauseButton;
            isPaused = false;
        }
        else
        {
            game.PauseAssemblyLine();
            pauseButtonImage.sprite = resumeButton;
            isPaused = true;
        }
    }

    #endregion
}
