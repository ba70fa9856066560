/*
 * Splits each incoming stack among three outputs by a repeating quota in the order right, left,
 * centre: twoDirectionLimit units go right, then oneDirectionLimit left, then threeDirectionLimit
 * to the centre, and the cycle starts over. The direction and per-direction counts persist between
 * stacks, so the next arrival continues a partly filled quota. Collided hides and consumes the
 * incoming stack and bills one electricity cost. SpawnResource emits one hidden stack per
 * non-empty share toward child 1 (right), child 0 (left) or child 2 (centre), and OnTriggerExit2D
 * shows stacks again when they leave the trigger.
 */
using UnityEngine;

public class ThreeWaySplitterController : MonoBehaviour
{
    /// <summary>
    /// Quota per cycle: oneDirectionLimit for left, twoDirectionLimit for right and
    /// threeDirectionLimit for centre.
    /// </summary>
    public int oneDirectionLimit;
    public int twoDirectionLimit;
    public int threeDirectionLimit;
    public GameObject resourcePrebab;

    /// <summary>
    /// Units already sent during the current turn for each direction; each count is reset to zero
    /// when that direction's turn ends.
    /// </summary>
    private int oneDirectionCount;
    private int twoDirectionCount;
    private int threeDirectionCount;
    private string direction;
    private MachineController machineController;

    void Awake()
    {
        direction = "RIGHT";
        machineController = gameObject.GetComponent<MachineController>();
    }

    void Collided(Collider2D col)
    {
        var resourceController = col.gameObject.GetComponent<ResourceController>();
        // Freshly spawned outputs are still flagged as inside, which keeps them from being split
        // again here.
        if (!resourceController.isInsideMachine)
        {
            col.gameObject.GetComponent<Renderer>().enabled = false;        // Hiding this child renderer
            resourceController.Move(this.transform.position);
            resourceController.isInsideMachine = true;

            // The incoming quantity is read and the shares are spawned before the incoming object
            // is destroyed.
            CreateNewResourcesBasedOnQuantity(col.gameObject);

            // Destroy this object because the pieces are now seperate 
            Destroy(col.gameObject);

            // Update electricity
            machineController.SubtractElectricityCost();
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.tag == "Resource")
        {
            col.gameObject.GetComponent<Renderer>().enabled = true;     // Showing this child renderer
            col.GetComponent<ResourceController>().isInsideMachine = false;
        }
    }


    void CreateNewResourcesBasedOnQuantity(GameObject col)
    {
        var resourceController = col.GetComponent<ResourceController>();
        var quantity = resourceController.resource.quantity;

        // Control so the machine will not produce anything, and will not break
        if (twoDirectionLimit != 0 || oneDirectionLimit != 0 || threeDirectionLimit != 0)
        {
            var lResource = new Resource(resourceController.resource) { quantity = 0 };
            var rResource = new Resource(resourceController.resource) { quantity = 0 };
            var bResource = new Resource(resourceController.resource) { quantity = 0 };

            // While we have a valid quantity for the resource create the seperate resources
            int temp = 0;
            // Example with limits right 1, left 2, centre 3, a fresh state and quantity 5: right
            // takes 1 and switches to left, left takes 2 and switches to centre, and centre takes
            // the remaining 2, leaving its count at 2 of 3. That gives 1 right, 2 left and 2
            // centre, and the next stack first sends one more unit to the centre.
            while (quantity > 0)
            {
                switch (direction)
                {
                    case "RIGHT":
                        temp = twoDirectionLimit - twoDirectionCount;
                        // A share that fits ends the loop. One that overflows fills the remaining
                        // quota and passes the rest to the next direction in the cycle.
                        if (quantity <= temp)
                        {
                            rResource.quantity += quantity;
                            twoDirectionCount += quantity;
                            quantity = 0;

                            if (twoDirectionCount == twoDirectionLimit)
                            {
                                direction = "LEFT";
                                twoDirectionCount = 0;
                            }
                        } else
                        {
                            rResource.quantity += temp;
                            quantity -= temp;
                            twoDirectionCount = 0;
                            direction = "LEFT";
                        }
                        break;

                    case "LEFT":
                        temp = oneDirectionLimit - oneDirectionCount;
                        if (quantity <= temp)
                        {
                            lResource.quantity += quantity;
                            oneDirectionCount += quantity;
                            quantity = 0;

                            if (oneDirectionCount == oneDirectionLimit)
                            {
                                direction = "CENTER";
                                oneDirectionCount = 0;
                            }
                        }
                        else
                        {
                            lResource.quantity += temp;
                            quantity -= temp;
                            oneDirectionCount = 0;
                            direction = "CENTER";
                        }
                        break;

                    case "CENTER":
                        temp = threeDirectionLimit - threeDirectionCount;
                        if (quantity <= temp)
                        {
                            bResource.quantity += quantity;
                            threeDirectionCount += quantity;
                            quantity = 0;

                            if (threeDirectionCount == threeDirectionLimit)
                            {
                                direction = "RIGHT";
                                threeDirectionCount = 0;
                            }
                        }
                        else
                        {
                            bResource.quantity += temp;
                            quantity -= temp;
                            threeDirectionCount = 0;
                            direction = "RIGHT";
                        }
                        break;
                }

            }

            // Spawn order is right, left, centre, with one merged stack for each share.
            if (rResource.quantity > 0)
            {
                SpawnResource(rResource, "RIGHT");
            }
            if (lResource.quantity > 0)
            {
                SpawnResource(lResource, "LEFT");
            }
            if (bResource.quantity > 0)
            {
                SpawnResource(bResource, "CENTER");
            }
        }
    }

    void SpawnResource(Resource resource, string direction)
    {
        var g = Instantiate(resourcePrebab, this.transform.position, this.transform.rotation);
        g.GetComponent<Renderer>().enabled = false;

        var resourceController = g.GetComponent<ResourceController>();
        resourceController.isInsideMachine = true;
        resourceController.Move(GetNewResourceMovePosition(direction));

        resourceController.SetResource(resource, resource.quantity);
        // The marker value leaves no follow-up target, so the stack rests at its output point.
        resourceController.nextMovingToPosition = new Vector3(2f, 2f, 0f);
    }

    Vector3 GetNewResourceMovePosition(string direction)
    {
        switch(direction)
        {
            case "RIGHT":
                return this.transform.GetChild(1).transform.position;
            case "LEFT":
                return this.transform.GetChild(0).transform.position;
            // Any direction other than RIGHT or LEFT, including CENTER, maps to child 2.
            default:
                return this.transform.GetChild(2).transform.position;
        }
    }
}
