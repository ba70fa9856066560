/*
 * On Start, fills the blueprint shop with one BlueprintListItem per BlueprintValues entry, ordered
 * by ascending result value, and then scrolls the list to its top.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BlueprintListUIManager : MonoBehaviour
{
    public GameObject item;
    public GameObject list;

    void Start()
    {
        // OrderBy is a stable sort, so blueprints with equal result values keep their list order.
        Blueprint[] blueprints = BlueprintValues.Instance.blueprints.OrderBy(b => b.Result.value).ToArray();

        foreach (Blueprint blueprint in blueprints)
        {
            GameObject newItem = Instantiate(item, item.transform.position, item.transform.rotation);
            newItem.GetComponent<BlueprintListItem>().SetBlueprint(blueprint);
            newItem.transform.SetParent(list.transform, false);
            newItem.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        transform.GetChild(0).GetComponent<ScrollRect>().normalizedPosition = new Vector2(0, 1);
    }
}
