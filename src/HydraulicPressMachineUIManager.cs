/*
 * Fills a hydraulic press panel from the machine handed to Open. It shows the resource being
 * pressed and its press product, the next five queued resources, and the machine's electricity
 * cost and action time. UpdateUI redraws all three parts from the stored machine, so Open has to
 * be called before UpdateUI or ClearQueueButton. The widgets are found by child index: child 0 is
 * the input and output pair, child 1 the queue slots, and children 2 and 3 the cost and time
 * texts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HydraulicPressMachineUIManager : MonoBehaviour
{
    /// <summary>
    /// Placeholder sprite for empty press slots and empty queue positions.
    /// </summary>
    public Sprite noResourceSelected;

    private Game game;
    private UIManager uiManager;
    private GameObject machine;

    private void Awake()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();

    }
    public void Open(GameObject machine)
    {
        this.machine = machine;
        UpdateUI();
    }

    public void UpdateUI()
    {
        SetPressInformation();
        SetPressQueue();
        SetTimeAndCost();
    }

    public void ClearQueueButton()
    {
        // Empties the HydraulicPressController queue, then redraws so the panel matches the
        // emptied queue.
        machine.GetComponent<HydraulicPressController>().queue.ClearQueue();
        UpdateUI();
    }

    private void SetPressInformation()
    {
        Resource resBeingPressed = machine.GetComponent<HydraulicPressController>().resourceBeingPressed;
        Transform container = this.transform.GetChild(0);
        if (resBeingPressed != null)
        {
            Resource resourceBeingPressed = ResourceValues.Instance.resources.Where(res => res.id == resBeingPressed.id).FirstOrDefault();
            // Finds the first resource made from the pressed id by HYDRAULIC_PRESS, or null if no
            // recipe exists.
            Resource resourceResult = ResourceValues.Instance.resources.Where(res => res.fromResource == resBeingPressed.id && res.fromMachine == "HYDRAULIC_PRESS").FirstOrDefault();

            container.GetChild(0).GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + resourceBeingPressed.id).First();
            container.GetChild(0).GetChild(0).GetComponent<Text>().text = resourceBeingPressed.name;

            if (resourceResult != null)
            {
                container.GetChild(1).GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + resourceResult.id).First();
                container.GetChild(1).GetChild(0).GetComponent<Text>().text = resourceResult.name;
            }
            else
            {
                // Without a press product, the output slot shows the input resource again.
                container.GetChild(1).GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + resourceBeingPressed.id).First();
                container.GetChild(1).GetChild(0).GetComponent<Text>().text = resourceBeingPressed.name;
            }
        }
        else
        {
            // When nothing is being pressed, both slots show the placeholder with the text None.
            container.GetChild(0).GetComponent<Image>().sprite = noResourceSelected;
            container.GetChild(0).GetChild(0).GetComponent<Text>().text = "None";
            container.GetChild(1).GetComponent<Image>().sprite = noResourceSelected;
            container.GetChild(1).GetChild(0).GetComponent<Text>().text = "None";
        }
    }

    private void SetPressQueue()
    {
        // The five-slot limit is both the count requested and the loop bound, so entries 0 to 4 of
        // the returned array are read, and null means the slot is empty.
        int maximumDisplayeableInQueue = 5;
        Resource[] resourcesInQueue = machine.GetComponent<MachineQueue>().GetNextResourcesInQueue(maximumDisplayeableInQueue);
        for (int r = 0; r < maximumDisplayeableInQueue; r++)
        {
            if (resourcesInQueue[r] != null)
            {
                // First throws unless the queued id is in ResourceValues and a sprite named
                // RESOURCES_ plus that id exists.
                Resource resource = ResourceValues.Instance.resources.Where(res => res.id == resourcesInQueue[r].id).First();
                this.transform.GetChild(1).GetChild(r).gameObject.GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + resource.id).First();
            }
            else
            {
                this.transform.GetChild(1).GetChild(r).gameObject.GetComponent<Image>().sprite = noResourceSelected;
            }
        }
    }

    private void SetTimeAndCost()
    {
        MachineController machineController = machine.GetComponent<MachineController>();
        // Cost and time are written as plain numbers; an actionTime of 2.5 displays as "2.5s".
        this.transform.GetChild(2).GetComponent<Text>().text = machineController.electricityCost + "";
        this.transform.GetChild(3).GetComponent<Text>().text = machineController.actionTime + "s";
    }
}
