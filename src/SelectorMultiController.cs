/*
 * Sorts incoming resources three ways: ids matching the left selection go to child 0, the right
 * selection to child 1, and everything else to child 2, with one electricity charge per resource.
 * SetSelectedResources sets each side independently.
 */
using UnityEngine;

public class SelectorMultiController : MonoBehaviour
{
    public bool isLeftResourceSelected;
    public bool isRightResourceSelected;

    public Resource leftResourceToSelect;
    public Resource rightResourceToSelect;

    public void SetSelectedResources(Resource resource, string side) {
        // A side other than LEFT or RIGHT changes nothing, and a null resource clears that side.
        switch (side) {
            case "LEFT":
                if (resource != null) {
                    leftResourceToSelect = resource;
                    isLeftResourceSelected = true;
                }
                else {
                    leftResourceToSelect = null;
                    isLeftResourceSelected = false;
                }
            break;
            case "RIGHT":
                if (resource != null) {
                    rightResourceToSelect = resource;
                    isRightResourceSelected = true;
                }
                else {
                    rightResourceToSelect = null;
                    isRightResourceSelected = false;
                }
            break;
        }
    }

    private void Collided(Collider2D col) {
        // The resource is hidden inside the selector and shown again when it leaves the trigger.
        col.gameObject.GetComponent<Renderer>().enabled = false;
        col.gameObject.GetComponent<ResourceController>().Move(transform.position);
        CheckResource(col.gameObject);
    }

    private void OnTriggerExit2D(Collider2D col) {
        if (col.gameObject.tag == "Resource")
        col.gameObject.GetComponent<Renderer>().enabled = true;
    }

    private void CheckResource(GameObject col) {
        ResourceController res = col.GetComponent<ResourceController>();
        // Left is checked first, so when both sides select the same id everything goes left. Each
        // flag is tested before its resource, so a cleared side never reads a null id.
        if (isLeftResourceSelected && res.resource.id == leftResourceToSelect.id) {
            col.GetComponent<ResourceController>().Move(transform.GetChild(0).transform.position);
        }
        else if (isRightResourceSelected && res.resource.id == rightResourceToSelect.id) {
            col.GetComponent<ResourceController>().Move(transform.GetChild(1).transform.position);
        }
        else {
            col.GetComponent<ResourceController>().Move(transform.GetChild(2).transform.position);
        }

        gameObject.GetComponent<MachineController>().SubtractElectricityCost();
    }
}
