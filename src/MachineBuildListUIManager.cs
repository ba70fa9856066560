/*
 * Creates the build list at Start, with one MachineBuildListItem per machine ordered by unlock
 * cost, and refreshes each item's limit state every time the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class MachineBuildListUIManager : MonoBehaviour
{
    public GameObject buildListItem;
    public GameObject list;

    GameObject[] machines;

    void Start()
    {
        machines = GameObject.Find("Game").GetComponent<Build>().machines.ToArray();

        // Sorting by ascending unlockCost puts the cheapest machines first: costs 500, 0 and 200
        // appear as 0, 200, 500.
        Machine[] machinesOrdered = MachineValues.Instance.machines.OrderBy(m => m.unlockCost).ToArray();
        foreach (Machine m in machinesOrdered)
        {
            GameObject new_item = Instantiate(buildListItem, buildListItem.transform.position, buildListItem.transform.rotation);
            new_item.transform.SetParent(list.transform, false);
            new_item.transform.localScale = new Vector3(1f, 1f, 1f);

            // The sprite comes from the matching prefab in Build.machines, and it is null if no
            // prefab has this machine id.
            Sprite sprite = machines.Where(machine => machine.GetComponent<MachineController>().machineId == m.machineID).Select(machine => machine.GetComponent<SpriteRenderer>().sprite).FirstOrDefault();
            new_item.GetComponent<MachineBuildListItem>().SetVariables(m.isUnlocked, m.buildCost, m.unlockCost, m.machineID, m.machineName, sprite);
        }

        transform.GetChild(0).GetComponent<ScrollRect>().normalizedPosition = new Vector2(0, 1);
    }
    /// <summary>
    /// Runs on every enable, so the starter and transporter limits reflect the game's state each
    /// time the list is shown; every child of list must carry a MachineBuildListItem.
    /// </summary>
    void OnEnable()
    {
        foreach(Transform child in list.transform)
        {
            child.gameObject.GetComponent<MachineBuildListItem>().CheckForMax();
        }
    }
}
