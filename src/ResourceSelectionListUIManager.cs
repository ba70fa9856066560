/*
 * Fills a scrollable list with the resources a machine can take and sends the chosen one back to
 * that machine's panel. LoadItems rebuilds the rows for the given machine and remembers it.
 * SelectResource, called from a row, then routes the choice by the machine's id to the matching
 * panel found by name and hides the list. A leading None row carries the resource with id NONE,
 * which is routed to the panel's RemoveResourceSelected instead of SetSelectedResource. During
 * guided tutorial phase 4, a pick for the starter machine also advances the tutorial.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResourceSelectionListUIManager : MonoBehaviour
{
    public Game game;
    public GameObject item;
    public GameObject list;
    public GameObject machine;
    public Sprite noResourceSelected;

    private GameObject machineUI;
    private GuidedTutorial guidedTutorial;
    private UIManager uiManager;

    void Start()
    {
        // A normalized y of 1 scrolls the list to its top.
        transform.GetChild(0).GetComponent<ScrollRect>().normalizedPosition = new Vector2(0f, 1f);

        // The tutorial object is only looked up in phases up to 4, and SelectResource only uses it
        // in phase 4.
        if (PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE") <= 4)
        {
            guidedTutorial = GameObject.Find("GuidedTutorial").GetComponent<GuidedTutorial>();
        }

        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
    }

    public void LoadItems(GameObject machine)
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        this.machine = machine;

        // Destroy takes effect at the end of the frame, so childCount stays the same during this
        // loop and every old row is removed.
        for (int i = 0; i < list.transform.childCount; i++)
        {
            Destroy(list.transform.GetChild(i).gameObject);
        }

        List<Resource> resources = new List<Resource>();

        // Starter machines list every resource whose fromMachine is STARTER, unlocked or not. Any
        // other machine lists only unlocked resources.
        switch (machine.GetComponent<MachineController>().machineId)
        {
            case "STARTER":
                resources = ResourceValues.Instance.resources.Where(res => res.fromMachine == "STARTER").ToList();
                break;
            default:
                resources = ResourceValues.Instance.resources.Where(res => res.isUnlocked).ToList();
                break;
        }

        GameObject newItem = Instantiate(item, item.transform.position, item.transform.rotation);
        // Passing false keeps the row's local layout values under the list instead of its world
        // position.
        newItem.transform.SetParent(list.transform, false);
        newItem.GetComponent<ResourceSelectionListItem>().SetResource(BlueprintValues.Instance.ResourceNone());
        newItem.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "None";
        newItem.transform.GetChild(1).GetComponent<Image>().sprite = noResourceSelected;
        newItem.transform.localScale = new Vector3(1f, 1f, 1f);

        foreach (Resource res in resources)
        {
            newItem = Instantiate(item, item.transform.position, item.transform.rotation);
            newItem.transform.SetParent(list.transform, false);
            newItem.GetComponent<ResourceSelectionListItem>().SetResource(res);
            newItem.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = res.name;
            // First throws when no sprite is named RESOURCES_ plus the id, which ends the rebuild
            // partway.
            newItem.transform.GetChild(1).GetComponent<Image>().sprite =
                game.resourceSprites.Where(s => s.name == "RESOURCES_" + res.id).First();
            newItem.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Needs LoadItems to have set machine. For the multi selector, the slot filled or cleared is
    /// the one stored in its side field.
    /// </summary>
    public void SelectResource(Resource resource)
    {
        switch (machine.GetComponent<MachineController>().machineId)
        {
            case "STARTER":
                machineUI = GameObject.Find("StarterMachineUI");
                if (resource.id != "NONE")
                {
                    machineUI.GetComponent<StarterMachineUIManager>().SetSelectedResource(resource);
                }
                else
                {
                    machineUI.GetComponent<StarterMachineUIManager>().RemoveResourceSelected();
                }

                // In phase 4 the starter panel is closed after the pick so the tutorial can move
                // on.
                if (PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE") == 4)
                {
                    guidedTutorial.NextStep();
                    uiManager.CloseUI("STARTER_MACHINE_UI");
                }

                break;
            case "SELECTOR_LEFT":
                machineUI = GameObject.Find("LeftSelectorMachineUI");
                if (resource.id != "NONE")
                {
                    machineUI.GetComponent<SingleSelectorMachineUIManager>().SetSelectedResource(resource);
                }
                else
                {
                    machineUI.GetComponent<SingleSelectorMachineUIManager>().RemoveResourceSelected();
                }

                break;
            case "SELECTOR_RIGHT":
                machineUI = GameObject.Find("RightSelectorMachineUI");
                if (resource.id != "NONE")
                {
                    machineUI.GetComponent<SingleSelectorMachineUIManager>().SetSelectedResource(resource);
                }
                else
                {
                    machineUI.GetComponent<SingleSelectorMachineUIManager>().RemoveResourceSelected();
                }

                break;
            case "SELECTOR_MULTI":
                machineUI = GameObject.Find("MultiSelectorMachineUI");
                if (resource.id != "NONE")
                {
                    machineUI.GetComponent<MultiSelectorMachineUIManager>().SetSelectedResource(resource);
                }
                else
                {
                    machineUI.GetComponent<MultiSelectorMachineUIManager>().RemoveResourceSelected();
                }

                break;
            case "FILTERED_ROBOTIC_ARM":
                machineUI = GameObject.Find("FilteredRoboticArmMachineUI");
                if (resource.id != "NONE")
                {
                    machineUI.GetComponent<FilteredRoboticArmUIManager>().SetSelectedResource(resource);
                }
                else
                {
                    machineUI.GetComponent<FilteredRoboticArmUIManager>().RemoveResourceSelected();
                }

                break;
        }

        // The list hides itself after any choice, including for a machine id that matches no case.
        gameObject.SetActive(false);
    }
}
