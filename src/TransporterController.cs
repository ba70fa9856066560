/*
 * Connects an assembly line to a shared transporter line from TransporterLineValues. An input end
 * swallows arriving stacks into the line's queue and records the time gap since the previous one.
 * An output end replays that queue, spawning each entry after its recorded gap. SetId rebinds this
 * end to another line, releasing the old transporter and marking the new one as placed on the
 * Game's selected assembly line. When both ends sit on the same assembly line, spawned entries are
 * dequeued for good; otherwise they rotate to the back so the sequence repeats.
 */
using System.Linq;
using UnityEngine;

public class TransporterController : MonoBehaviour
{
    public int id;
    public bool isInput;
    public float spawnTimer;
    public float timeSinceLastResource;
    public Transporter transporter;
    public GameObject resourceGameobject;

    private Game game;
    private Transform moveToPoint;
    private Transform resourceSpawnPoint;
    private TransporterResource nextResource;
    private TransporterLine transporterLine;

    void Awake()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        resourceSpawnPoint = this.transform.GetChild(0);
        moveToPoint = this.transform.GetChild(1);
    }

    // Update is called once per frame
    void Update()
    {
        GetNextResource();
        if (nextResource != null && !game.assemblyLinePaused && !isInput)
        {
            // Only output ends count toward spawns, and not while the line is paused.
            spawnTimer += Time.deltaTime;

            if (spawnTimer >= nextResource.timeAfterPrevious)
            {
                SpawnResource();
                spawnTimer = 0f;
            }
        }

        // The input's gap timer does not advance while the queue is empty.
        if (isInput && transporterLine.resources.Count > 0)
        {
            timeSinceLastResource += Time.deltaTime;
        }
    }

    public void SetId(int id)
    {
        this.id = id;
        ChangeTransporter();
    }

    void ChangeTransporter()
    {
        game.AdjustTransporterResourceTimers();

        // An input end empties its old line's queue before switching to another line.
        if (transporterLine != null && isInput)
        {
            transporterLine.resources.Clear();
        }

        // remove old transporter from assembly line
        if (transporter != null) {
            transporter.isPlaced = false;
            transporter.assemblyLineId = -1;
        }

        // assign transporter to new transporter line
        if (isInput) {
            transporter = TransporterLineValues.Instance.transporterLines
                .Where(tl => tl.id == id)
                .Select(tl => tl.input)
                .FirstOrDefault();
        }
        else {
            transporter = TransporterLineValues.Instance.transporterLines
                .Where(tl => tl.id == id)
                .Select(tl => tl.output)
                .FirstOrDefault();
        }

        transporterLine = TransporterLineValues.Instance.transporterLines
            .Where(tl => tl.id == id)
            .FirstOrDefault();

        // If no line has this id, transporter is null and this line throws.
        transporter.assemblyLineId = game.assemblyLineSelected.Id;
        transporter.isPlaced = true;


        // The queue is emptied whenever both ends now share one assembly line, so no earlier
        // recording is replayed there.
        if (isTransporterLineInSameAssemblyLine())
        {
            transporterLine.resources.Clear();
        }
    }

    void GetNextResource()
    {
        if (transporterLine != null)
        {
            if (transporterLine.resources.Count > 0) 
            {
                nextResource = transporterLine.resources.Peek();
            } 
            else 
            {
                nextResource = null;
            }
        }

    }

    void SpawnResource()
    {
        GameObject g = Instantiate(resourceGameobject, resourceSpawnPoint.position, resourceGameobject.transform.rotation);

        g.GetComponent<SpriteRenderer>().sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + nextResource.resource.id).First();

        var resourceController = g.GetComponent<ResourceController>();
        resourceController.SetResource(nextResource.resource, nextResource.resource.quantity);
        resourceController.Move(moveToPoint.position);
        resourceController.nextMovingToPosition = new Vector3(2f, 2f, 0f);

        spawnTimer = 0f;

        // On the same assembly line the entry is consumed. Across different lines it moves to the
        // back, so a queue A, B, C replays A, B, C, A and so on.
        if (isTransporterLineInSameAssemblyLine()) 
        {
            transporterLine.resources.Dequeue();
        }
        else 
        {
            transporterLine.resources.Enqueue(transporterLine.resources.Dequeue());
        }

        if (transporterLine.resources.Count > 0)
        {
            nextResource = transporterLine.resources.Peek();
        } 
        else
        {
            nextResource = null;
        }

        // Update electricity
        this.gameObject.GetComponent<MachineController>().SubtractElectricityCost();
    }

    void Collided(Collider2D col)
    {
        if (isInput)
        {
            var res = col.gameObject.GetComponent<ResourceController>().resource;
            // Caps the queue at 10 entries by dropping the oldest before adding a new one.
            if (transporterLine.resources.Count == 10)
            {
                transporterLine.resources.Dequeue();
            }
            // Stores the gap measured since the previous arrival; output ends wait
            // timeAfterPrevious before spawning this entry.
            transporterLine.resources.Enqueue(new TransporterResource(res, timeSinceLastResource, timeSinceLastResource));
            timeSinceLastResource = 0f;
            Destroy(col.gameObject);
        }
    }

    private bool isTransporterLineInSameAssemblyLine()
    {
        return transporterLine.input.assemblyLineId == transporterLine.output.assemblyLineId;  
    }
}
