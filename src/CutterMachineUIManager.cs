/*
 * A panel for one cutter machine shows the resource being cut and what it turns into, the next
 * five queued resources, and the electricity cost and action time. Open stores the machine, and
 * UpdateUI redraws all three parts. ClearQueueButton empties the CutterController's queue and then
 * redraws. The panel keeps no controller field and reads the machine's components on every call.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CutterMachineUIManager : MonoBehaviour
{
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
        SetCutInformation();
        SetCutQueue();
        SetTimeAndCost();
    }

    public void ClearQueueButton()
    {
        machine.GetComponent<CutterController>().queue.ClearQueue();
        UpdateUI();
    }

    private void SetCutInformation()
    {
        Resource resBeingCut = machine.GetComponent<CutterController>().resourceBeingCut;
        Transform resources = transform.GetChild(0);

        // A null resourceBeingCut means the cutter is idle.
        if (resBeingCut != null) // If in progress
        {
            // The catalog entry is looked up by id to get its display name.
            Resource resourceBeingCut = ResourceValues.Instance.resources.Where(res => res.id == resBeingCut.id).FirstOrDefault();
            // The output is the resource made from the one being cut by the "CUTTER" machine; if
            // none is defined, the input is shown as its own output.
            Resource resourceResult = ResourceValues.Instance.resources.Where(res => res.fromResource == resBeingCut.id && res.fromMachine == "CUTTER").FirstOrDefault();

            resources.GetChild(0).GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + resourceBeingCut.id).First();
            resources.GetChild(0).GetChild(0).GetComponent<Text>().text = resourceBeingCut.name;

            if (resourceResult != null)
            {
                resources.GetChild(1).GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + resourceResult.id).First();
                resources.GetChild(1).GetChild(0).GetComponent<Text>().text = resourceResult.name;
            }
            else
            {
                resources.GetChild(1).GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + resourceBeingCut.id).First();
                resources.GetChild(1).GetChild(0).GetComponent<Text>().text = resourceBeingCut.name;
            }
        }
        else // If none in progress
        {
            resources.GetChild(0).GetComponent<Image>().sprite = noResourceSelected;
            resources.GetChild(0).GetChild(0).GetComponent<Text>().text = "None";
            resources.GetChild(1).GetComponent<Image>().sprite = noResourceSelected;
            resources.GetChild(1).GetChild(0).GetComponent<Text>().text = "None";
        }
    }

    private void SetCutQueue()
    {
        // The loop reads indices 0 to 4, so the returned array must hold at least five entries; a
        // null entry marks an empty slot, which shows the placeholder.
        Resource[] resourcesInQueue = machine.GetComponent<MachineQueue>().GetNextResourcesInQueue(5); // 5 items
        for (int i = 0; i < 5; i++)
        {
            if (resourcesInQueue[i] != null)
            {
                // First throws if a queued id is missing from ResourceValues.
                Resource resource = ResourceValues.Instance.resources.Where(res => res.id == resourcesInQueue[i].id).First();
                transform.GetChild(1).GetChild(i).gameObject.GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + resource.id).First();
            }
            else
            {
                transform.GetChild(1).GetChild(i).gameObject.GetComponent<Image>().sprite = noResourceSelected;
            }
        }
    }

    private void SetTimeAndCost()
    {
        MachineController machineController = machine.GetComponent<MachineController>();

        transform.GetChild(2).GetComponent<Text>().text = machineController.electricityCost.ToString();
        transform.GetChild(3).GetComponent<Text>().text = machineController.actionTime + "s";
    }
}
