/*
 * Holds the transporter lines that carry resources between assembly lines. A TransporterLine pairs
 * an input and an output Transporter that share the line's id, with the queue of resources on
 * their way. TransporterLineValues keeps a lazily created shared array of lines, made on first use
 * since nothing calls a SetValues for it.
 */
using System.Collections.Generic;

public class Transporter
{
    public int id;
    public bool isPlaced;
    /// <summary>
    /// Id of the assembly line the transporter is placed on, or -1 while it is not placed.
    /// </summary>
    public int assemblyLineId;

    /// <summary>
    /// Also used by Newtonsoft.Json when loading; the parameter names match the saved field names.
    /// </summary>
    public Transporter(int id, bool isPlaced, int assemblyLineId)
    {
        this.id = id;
        this.isPlaced = isPlaced;
        this.assemblyLineId = assemblyLineId;
    }
}

public class TransporterResource
{
    public Resource resource;
    /// <summary>
    /// Seconds the output waits after the previous resource before spawning this one.
    /// </summary>
    public float timeAfterPrevious, initialTimeAfterPrevious;

    public TransporterResource(Resource resource, float timeAfterPrevious, float initialTimeAfterPrevious)
    {
        this.resource = resource;
        this.timeAfterPrevious = timeAfterPrevious;
        this.initialTimeAfterPrevious = initialTimeAfterPrevious;
    }
}

public class TransporterLine
{
    public int id;
    public Transporter input, output;
    public Queue<TransporterResource> resources;

    /// <summary>
    /// Also used by Newtonsoft.Json when loading; the parameter names match the saved field names.
    /// </summary>
    public TransporterLine(int id, Transporter input, Transporter output, Queue<TransporterResource> resources)
    {
        this.id = id;
        this.input = input;
        this.output = output;
        this.resources = resources;
    }
}

public class TransporterLineValues
{
    /// <summary>
    /// One line for each transporter that the limit allows once every upgrade is bought: 20 at
    /// the start plus 10 from upgrades.
    /// </summary>
    private const int LineCount = 30;

    private static TransporterLineValues instance = null;
    public TransporterLine[] transporterLines = new TransporterLine[LineCount];

    /// <summary>
    /// Lines get ids 0 to LineCount - 1, both ends unplaced and an empty queue.
    /// </summary>
    private TransporterLineValues()
    {
        for (int i = 0; i < LineCount; i++)
        {
            transporterLines[i] = new TransporterLine(i, new Transporter(i, false, -1), new Transporter(i, false, -1), new Queue<TransporterResource>());
        }
    }

    public static TransporterLineValues Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TransporterLineValues();
            }

            return instance;
        }
    }

    /// <summary>
    /// Swaps in a new instance with every line empty and unplaced.
    /// </summary>
    public static void Reset()
    {
        instance = new TransporterLineValues();
    }
}
