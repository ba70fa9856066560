/*
 * Keeps a machine's resources as one entry per id, each with a running quantity.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

public class MachineInventory : MonoBehaviour
{
    public List<Resource> inventory = new List<Resource>();

    public void AddResourceToInventory(Resource res) {
        for (int i = 0; i < inventory.Count; i++) {
            if (inventory[i].id == res.id) {
                // An existing id merges into its entry. A new id is stored as a new Resource built
                // from the fields of res, not as res itself.
                inventory[i].quantity = inventory[i].quantity + res.quantity;
                return;
            }
        }
        inventory.Add(new Resource(res.value, res.cost, res.quantity, res.isUnlocked, res.id, res.name, res.fromMachine, res.fromResource));
    }

    public void AddResourcesToInventory(Resource[] resources) {
        foreach (Resource res in resources) {
            AddResourceToInventory(res);
        }
    }

    public bool CheckResourceInInventory(string resourceId, int quantity) {
        // A missing id yields 0, so a check for 0 passes and a check for 1 fails.
        int quant = inventory.Where(res => res.id == resourceId).Select(res => res.quantity).FirstOrDefault();

        if (quant >= quantity) {
            return true;
        }
        return false;
    }

    public void RemoveResourceFromInventory(string resourceId, int quantity) {
        int index = inventory.FindIndex(res => res.id == resourceId);
        // An absent id gives index -1 and throws. An entry that reaches exactly 0 is dropped,
        // while a negative result stays.
        inventory[index].quantity = inventory[index].quantity - quantity;
        if (inventory[index].quantity == 0) {
            inventory.RemoveAt(index);
        }
    }

    public void ClearInventory() {
        inventory.Clear();
    }
}
