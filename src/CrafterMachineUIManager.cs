/*
 * A panel for one crafter machine shows the selected blueprint's result and three requirements,
 * the machine's inventory, and its electricity cost and action time. Open stores the machine and
 * calls UpdateUI, which runs the three setters in turn. Blueprint choices come back through
 * SetSelectedBlueprint or RemoveSelectedBlueprint, which change the machine's CrafterController
 * and redraw only the craft section. The crafterController field is refreshed only inside
 * SetCraftInformation, so the other members use the controller cached by the most recent redraw.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CrafterMachineUIManager : MonoBehaviour
{
    public Sprite noResourceSelected;
    public GameObject inventory;
    public GameObject inventoryItem;
    public GameObject craftRequirements;

    private Game game;
    private UIManager uiManager;

    /// <summary>
    /// The machine whose panel is open; Open sets it, and every other member reads it.
    /// </summary>
    private GameObject machine;
    private SoundManager soundManager;
    private CrafterController crafterController;

    private void Awake()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
    }

    private void Start()
    {
        soundManager = GameObject.Find("Game").GetComponent<SoundManager>();
    }

    public void Open(GameObject machine)
    {
        this.machine = machine;
        UpdateUI();
    }

    public void RemoveSelectedBlueprint()
    {
        // This uses the controller cached by the last SetCraftInformation, so a redraw must have
        // happened since Open.
        crafterController.isBlueprintSelected = false;
        crafterController.blueprintBeingCrafted = null;
        SetCraftInformation();
    }

    public void ClearInventoryButton()
    {
        crafterController.ClearInventory();
        // A full redraw is needed so the emptied inventory is shown.
        UpdateUI();
    }

    private void SetCraftInformation()
    {
        // The controller is re-read on every redraw, keeping the cached field on the currently
        // open machine.
        crafterController = machine.GetComponent<CrafterController>();
        Blueprint blueprint = crafterController.blueprintBeingCrafted;

        if (crafterController.isBlueprintSelected)
        {
            Resource result = blueprint.Result;

            transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + result.id).First();
            transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>().text = result.name;

            Resource[] requirements = blueprint.Requirements;
            // Exactly three requirement slots are drawn; a requirement with id "NONE" shows the
            // placeholder sprite, a count of 0 and "None".
            for (int i = 0; i < 3; i++)
            {
                if (requirements[i].id != "NONE")
                {
                    craftRequirements.transform.GetChild(i).GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + requirements[i].id).First();
                    craftRequirements.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = requirements[i].quantity.ToString();
                    craftRequirements.transform.GetChild(i).GetChild(1).GetComponent<Text>().text = requirements[i].name;
                }
                else
                {
                    craftRequirements.transform.GetChild(i).GetComponent<Image>().sprite = noResourceSelected;
                    craftRequirements.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = "0";
                    craftRequirements.transform.GetChild(i).GetChild(1).GetComponent<Text>().text = "None";
                }
            }
        }
        else
        {
            // With nothing selected, all three slots and the result show placeholders, and the
            // result label prompts "Select".
            for (int i = 0; i < 3; i++)
            {
                craftRequirements.transform.GetChild(i).GetComponent<Image>().sprite = noResourceSelected;
                craftRequirements.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = "0";
                craftRequirements.transform.GetChild(i).GetChild(1).GetComponent<Text>().text = "None";
            }
            transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Image>().sprite = noResourceSelected;
            transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>().text = "Select";
        }
    }

    private void SetCraftInventory()
    {
        // First, remove old items
        for (int i = 0; i < inventory.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so the loop visits every old child even
            // while new items are added below.
            Destroy(inventory.transform.GetChild(i).gameObject);
        }

        Resource[] resources = machine.GetComponent<MachineInventory>().inventory.ToArray();

        foreach (Resource res in resources)
        {
            GameObject newItem = Instantiate(inventoryItem, inventoryItem.transform.position, inventoryItem.transform.rotation);
            newItem.transform.SetParent(inventory.transform, false);

            newItem.transform.GetChild(0).GetComponent<Image>().sprite = machine.GetComponent<CrafterController>().game.resourceSprites.Where(s => s.name == "RESOURCES_" + res.id).First();
            newItem.transform.GetChild(1).GetComponent<Text>().text = res.quantity.ToString();
            newItem.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    private void SetTimeAndCost()
    {
        MachineController machineController = machine.GetComponent<MachineController>();

        transform.GetChild(2).GetComponent<Text>().text = machineController.electricityCost.ToString();
        // The time is shown with an "s" suffix, so an action time of 3 shows as "3s".
        transform.GetChild(3).GetComponent<Text>().text = machineController.actionTime + "s";
    }

    public void UpdateUI()
    {
        SetCraftInformation();
        SetCraftInventory();
        SetTimeAndCost();
    }

    public void SetSelectedBlueprint(Blueprint blueprint)
    {
        // The controller applies the choice, and only the craft section is redrawn; the inventory
        // and cost are left as they are.
        machine.GetComponent<CrafterController>().SelectBlueprint(blueprint);
        SetCraftInformation();
    }

    public void SelectBlueprint()
    {
        // Opens the picker for this machine, and its choice returns through SetSelectedBlueprint
        // or RemoveSelectedBlueprint.
        uiManager.OpenBlueprintSelectionUI(machine);
        soundManager.ButtonClick();
    }
}
