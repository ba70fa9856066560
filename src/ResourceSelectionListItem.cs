/*
 * One row of the resource selection list; clicking it passes its resource to the list manager,
 * which is found by name.
 */
using UnityEngine;

public class ResourceSelectionListItem : MonoBehaviour
{
    public Resource resource;

    private SoundManager soundManager;

    void Start()
    {
        soundManager = GameObject.Find("Game").GetComponent<SoundManager>();
    }

    public void Click()
    {
        GameObject.Find("ResourceSelectionList").GetComponent<ResourceSelectionListUIManager>()
            .SelectResource(resource);
        soundManager.ButtonClick();
    }

    public void SetResource(Resource res)
    {
        // Stores a new Resource built from the given one's fields, so the row does not hold the
        // instance it was given.
        resource = new Resource(res.value, res.cost, res.quantity, res.isUnlocked, res.id, res.name, res.fromMachine,
            res.fromResource);
    }
}
