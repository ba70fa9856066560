/*
 * Routes each incoming resource to one of two outputs. Matches of the selected id go to child 0;
 * all others go to child 1, as does everything when nothing is selected.
 */
using UnityEngine;

public class SelectorController : MonoBehaviour
{
    public bool isResourceSelected;
    public Resource resourceToSelect;

    private void Collided(Collider2D col) {
        // The resource is hidden while it passes through, and OnTriggerExit2D shows it again.
        col.gameObject.GetComponent<Renderer>().enabled = false;
        col.gameObject.GetComponent<ResourceController>().Move(transform.position);
        CheckResource(col.gameObject);
    }

    private void OnTriggerExit2D(Collider2D col) {
        // Any resource leaving this trigger is made visible again, including ones this selector
        // did not hide.
        if (col.gameObject.tag == "Resource")
        col.gameObject.GetComponent<Renderer>().enabled = true;
    }

    public void SelectResourceToSelect(Resource resource) {
        if (resource != null) {
            resourceToSelect = resource;
            isResourceSelected = true;
        }
        else {
            resourceToSelect = null;
            isResourceSelected = false;
        }
    }

    private void CheckResource(GameObject col) {
        if (isResourceSelected) {
            if (col.GetComponent<ResourceController>().resource.id == resourceToSelect.id) {
                col.GetComponent<ResourceController>().Move(transform.GetChild(0).transform.position);
            }
            else {
                col.GetComponent<ResourceController>().Move(transform.GetChild(1).transform.position);
            }
        }
        else {
            col.GetComponent<ResourceController>().Move(transform.GetChild(1).transform.position);
        }

        // Charged once per routed resource, whatever the outcome.
        gameObject.GetComponent<MachineController>().SubtractElectricityCost();
    }
}
