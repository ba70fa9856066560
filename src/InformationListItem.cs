/*
 * Fills one list entry's icon, name and detail text for a machine or a resource, taking details
 * from the shared value singletons.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InformationListItem : MonoBehaviour
{
    public void SetMachineInformation(Machine machine, Sprite sprite)
    {
        // With no matching entry FindIndex returns -1, so the description lookup below throws
        // after the icon and name are already set.
        var index = MachineInformationValues.Instance.machinesInformation.FindIndex(m => m.MachineID == machine.machineID);

        // Children are read by position: 0 is the icon, 1 the name, 2 the detail text.
        transform.GetChild(0).GetComponent<Image>().sprite = sprite;
        transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = machine.machineName;
        transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = MachineInformationValues.Instance.machinesInformation[index].Description;
    }

    public void SetResourceInformation(Resource resource, Sprite sprite)
    {
        transform.GetChild(0).GetComponent<Image>().sprite = sprite;
        transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = resource.name;
        // With no matching machine, FirstOrDefault yields null, which concatenates as empty text
        // after "Made by: ".
        transform.GetChild(2).GetComponent<TextMeshProUGUI>().text =
          "Spawn cost: " + resource.cost +
          "\nSell value: " + resource.value +
          "\nMade by: " + MachineValues.Instance.machines.Where(m =>
                       m.machineID == resource.fromMachine).Select(m => m.machineName).FirstOrDefault();
    }
}
