/*
 * Fills the wire drawer's panel for one machine. Open stores the machine, and UpdateUI redraws its
 * input and output resources, the next five queued resources, its electricity cost and its cycle
 * time. ClearQueueButton empties the machine's queue and then redraws. Every part reads the
 * machine's components again on each call, so calling UpdateUI after the machine changes shows the
 * new state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WireDrawerMachineUIManager : MonoBehaviour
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

    /// <summary>
    /// Must be called before UpdateUI or ClearQueueButton, because both use the stored machine.
    /// </summary>
    public void Open(GameObject machine)
    {
        this.machine = machine;
        UpdateUI();
    }

    public void UpdateUI()
    {
        SetDrawInformation();
        SetDrawQueue();
        SetTimeAndCost();
    }

    public void ClearQueueButton()
    {
        machine.GetComponent<WireDrawerController>().queue.ClearQueue();
        UpdateUI();
    }

    /// <summary>
    /// Child 0 holds two slots, input first and output second. Each slot is an Image with a Text
    /// child that shows the resource name.
    /// </summary>
    private void SetDrawInformation()
    {
        Resource resBeingDrawn = machine.GetComponent<WireDrawerController>().resourceBeingDrawn;
        Transform resources = transform.GetChild(0);

        if (resBeingDrawn != null)
        {
            Resource resourceBeingDrawn = ResourceValues.Instance.resources.Where(res => res.id == resBeingDrawn.id).FirstOrDefault();
            // The output is the resource that the WIRE_DRAWER machine makes from this input. If
            // none is found, for example for an input with no wire form, both slots show the
            // input.
            Resource resourceResult = ResourceValues.Instance.resources.Where(res => res.fromResource == resBeingDrawn.id && res.fromMachine == "WIRE_DRAWER").FirstOrDefault();

            resources.GetChild(0).GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + resourceBeingDrawn.id).FirstOrDefault();
            resources.GetChild(0).GetChild(0).GetComponent<Text>().text = resourceBeingDrawn.name;

            if (resourceResult != null)
            {
                resources.GetChild(1).GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + resourceResult.id).First();
                resources.GetChild(1).GetChild(0).GetComponent<Text>().text = resourceResult.name;
            }
            else
            {
                resources.GetChild(1).GetComponent<Image>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + resourceBeingDrawn.id).FirstOrDefault();
                resources.GetChild(1).GetChild(0).GetComponent<Text>().text = resourceBeingDrawn.name;
            }
        }
        else
        {
            resources.GetChild(0).GetComponent<Image>().sprite = noResourceSelected;
            resources.GetChild(0).GetChild(0).GetComponent<Text>().text = "None";
            resources.GetChild(1).GetComponent<Image>().sprite = noResourceSelected;
            resources.GetChild(1).GetChild(0).GetComponent<Text>().text = "None";
        }
    }

    private void SetDrawQueue()
    {
        // Slot i shows the i-th queued resource. The loop reads five entries, so it relies on an
        // array of five, with null marking an empty slot.
        Resource[] nextRes = machine.GetComponent<MachineQueue>().GetNextResourcesInQueue(5);

        for (int i = 0; i < 5; i++)
        {
            if (nextRes[i] != null)
            {
                Resource resource = nextRes[i];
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

        // Child 2 shows the raw electricity cost and child 3 shows the cycle time with an s
        // suffix, so 1.5 becomes 1.5s.
        transform.GetChild(2).GetComponent<Text>().text = machineController.electricityCost + "";
        transform.GetChild(3).GetComponent<Text>().text = machineController.actionTime + "s";
    }
}
