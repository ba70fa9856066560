/*
 * Builds an information list once at Start: one item per machine in MachineValues, then one per
 * resource in ResourceValues. Each item is cloned from the item template and parented under list.
 * A machine's sprite comes from the prefab in Build.machines whose MachineController.machineId
 * matches it, and a resource's sprite is the one in Game.resourceSprites named RESOURCES_ plus its
 * id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class InformationListUIManager : MonoBehaviour
{
    public GameObject list;
    public GameObject item;

    private Game game;

    GameObject[] machines;

    void Start()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        machines = GameObject.Find("Game").GetComponent<Build>().machines.ToArray();

        foreach (Machine machine in MachineValues.Instance.machines)
        {
            GameObject new_item = Instantiate(item, item.transform.position, item.transform.rotation);
            // Passing false keeps the clone's local layout instead of its world position, and the
            // scale is then reset to 1.
            new_item.transform.SetParent(list.transform, false);
            new_item.transform.localScale = new Vector3(1f, 1f, 1f);
            // FirstOrDefault gives a null sprite when no prefab matches the machine id.
            Sprite sprite = machines.Where(m => m.GetComponent<MachineController>().machineId == machine.machineID).Select(m => m.GetComponent<SpriteRenderer>().sprite).FirstOrDefault();
            new_item.GetComponent<InformationListItem>().SetMachineInformation(machine, sprite);
        }

        foreach (Resource resource in ResourceValues.Instance.resources)
        {
            GameObject new_item = Instantiate(item, item.transform.position, item.transform.rotation);
            new_item.transform.SetParent(list.transform, false);
            new_item.transform.localScale = new Vector3(1f, 1f, 1f);
            // First throws if no sprite is named after this resource id.
            Sprite sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + resource.id).First();
            new_item.GetComponent<InformationListItem>().SetResourceInformation(resource, sprite);
        }

        // A normalized position of (0, 1) scrolls the list to its top.
        transform.GetChild(0).GetComponent<ScrollRect>().normalizedPosition = new Vector2(0, 1);
    }
}
