/*
 * Shows a transporter machine's electricity cost and id in its panel, and lets the up and down
 * buttons step that id through a list of ids the machine may take. Open builds that list from the
 * shared transporter lines. It keeps the lines whose matching end (input or output, chosen by the
 * machine's side) is unplaced or already belongs to this machine. It then finds the current id's
 * position in the list, and the buttons move that position and push the chosen id to the
 * controller.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TransporterMachineUIManager : MonoBehaviour
{
    private int[] availableIds;
    private int availableIdsArrayIndex;
    private GameObject machine;
    private MachineController machineController;
    private TransporterController transporterController;

    public void Open(GameObject machine)
    {
        this.machine = machine;
        machineController = machine.GetComponent<MachineController>();
        transform.GetChild(0).GetComponent<Text>().text = machineController.electricityCost.ToString();

        transporterController = machine.GetComponent<TransporterController>();
        transform.GetChild(4).GetComponent<TextMeshProUGUI>().text = transporterController.transporter.id.ToString();

        if (transporterController.isInput)
        {
            availableIds = TransporterLineValues.Instance.transporterLines
                .Where(tl => !tl.input.isPlaced || tl.input.id == transporterController.id)
                .Select(tl => tl.input.id).ToArray();
        }
        else
        {
            availableIds = TransporterLineValues.Instance.transporterLines
                .Where(tl => !tl.output.isPlaced || tl.output.id == transporterController.id)
                .Select(tl => tl.input.id).ToArray();
        }

        // If the current id is not in the list, the index is -1. Down then does nothing, and the
        // first Up selects the first entry.
        availableIdsArrayIndex = Array.FindIndex(availableIds, a => a == transporterController.transporter.id);
    }

    public void UpButtonClick()
    {
        if (availableIdsArrayIndex < availableIds.Count()-1)
        {
            availableIdsArrayIndex += 1;
            transporterController.SetId(availableIds[availableIdsArrayIndex]);
            UpdateUI();
        }
    }

    public void DownButtonClick()
    {
        if (availableIdsArrayIndex > 0)
        {
            availableIdsArrayIndex -= 1;
            transporterController.SetId(availableIds[availableIdsArrayIndex]);
            UpdateUI();
        }
    }

    public void UpdateUI()
    {
        transform.GetChild(4).GetComponent<TextMeshProUGUI>().text = transporterController.transporter.id.ToString();
    }
}
