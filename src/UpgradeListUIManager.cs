/*
 * Builds the upgrade shop. At Start it makes one UpgradeListItem row for each upgrade that is
 * still locked, cheapest first. Later it takes back a bought row to charge for it, mark it
 * unlocked and save.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeListUIManager : MonoBehaviour
{
    public GameObject upgradeItem;
    public GameObject list;

    private Game game;
    private Economy economy;

    private void Start()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        economy = GameObject.Find("Game").GetComponent<Economy>();

        Upgrade[] upgradesOrdered = UpgradeValues.Instance.upgrades.OrderBy(u => u.cost).ToArray();

        foreach (Upgrade upgr in upgradesOrdered)
        {
            if (!upgr.isUnlocked)
            {
                GameObject g = Instantiate(upgradeItem, upgradeItem.transform.position, upgradeItem.transform.rotation);
                // Passing false keeps the row's local layout values instead of its world position,
                // and the scale is then forced back to 1.
                g.transform.SetParent(list.transform, false);
                g.transform.localScale = new Vector3(1, 1, 1);

                g.GetComponent<UpgradeListItem>().SetVariables(upgr.id, upgr.machineID, upgr.method, upgr.description, upgr.cost, upgr.value);
            }
        }

        // Scrolls the list to the top, so the cheapest upgrade shows first.
        transform.GetChild(0).GetComponent<ScrollRect>().normalizedPosition = new Vector2(0, 1);
    }

    public void UpgradeBought(GameObject item)
    {
        // The flag is set on the shared UpgradeValues record, so SaveUpgradeValues writes it and a
        // rebuilt list skips this upgrade. The cost is truncated to an int before it is
        // subtracted, so 1500.9 charges 1500.
        int index = UpgradeValues.Instance.upgrades.FindIndex(i => i.id == item.GetComponent<UpgradeListItem>().id);
        UpgradeValues.Instance.upgrades[index].isUnlocked = true;
        economy.SubtractValue((int)item.GetComponent<UpgradeListItem>().cost, "NEW_UPGRADE");
        Destroy(item);

        economy.gameObject.GetComponent<Data>().SaveUpgradeValues();
    }
}
