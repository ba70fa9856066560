/*
 * Holds the description text that players see for each machine type. MachineInformation pairs a
 * machine id with its text, and MachineInformationValues keeps a lazily created shared list of
 * them that SetValues fills. The ids are the same strings used as machine ids elsewhere; for
 * example, the wire drawer panel matches WIRE_DRAWER against a resource's fromMachine.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MachineInformation
{
    private string machineID, description;

    public MachineInformation(string machineID, string description)
    {
        this.machineID = machineID;
        this.description = description;
    }

    #region Get/Set
    public string MachineID { get => machineID; set => machineID = value; }
    public string Description { get => description; set => description = value; }
    #endregion
}

public class MachineInformationValues
{
    private static MachineInformationValues instance = null;
    public List<MachineInformation> machinesInformation = new List<MachineInformation>();

    private MachineInformationValues() { }

    /// <summary>
    /// Creates the list object on first use but leaves it empty until SetValues runs.
    /// </summary>
    public static MachineInformationValues Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MachineInformationValues();
            }

            return instance;
        }
    }

    /// <summary>
    /// Swaps in a new empty instance. Code that still holds the old Instance keeps the old list.
    /// </summary>
    public static void Reset()
    {
        instance = new MachineInformationValues();
    }

    /// <summary>
    /// Appends one entry per machine type in a fixed order. Calling it again without Reset adds
    /// every entry a second time.
    /// </summary>
    public void SetValues()
    {
        // The limit of 8 per assembly line appears here only as description text.
        machinesInformation.Add(new MachineInformation("STARTER", "Creates the basic resources to start the assembly line, can only exist 8 per each assembly line."));
        machinesInformation.Add(new MachineInformation("ROLLER", "Rolls the resource from one position to another."));
        machinesInformation.Add(new MachineInformation("TIMED_ROLLER", "Rolls the resource from one position to another, and inverts the direction after selected time."));
        machinesInformation.Add(new MachineInformation("ROBOTIC_ARM", "Takes the resource from one position to another."));
        machinesInformation.Add(new MachineInformation("SELECTOR_LEFT", "Deviates the selected resource from the rest, to the left."));
        machinesInformation.Add(new MachineInformation("SELECTOR_RIGHT", "Deviates the selected resource from the rest, to the right."));
        machinesInformation.Add(new MachineInformation("SELECTOR_MULTI", "Deviates the selected resources from the rest, one to the left and one to the right."));
        // CUTTER, WIRE_DRAWER, FURNACE and HYDRAULIC_PRESS share one pattern in their text: a
        // basic resource becomes its gear, wire, liquid or plate form, and any other resource is
        // left as it is.
        machinesInformation.Add(new MachineInformation("CUTTER", "Transforms a basic resource into a gear of the same element, if it's not a basic resource, it does not cut."));
        machinesInformation.Add(new MachineInformation("WIRE_DRAWER", "Transforms a basic resource into a wire of the same element, if it's not a basic resource, it does not draw."));
        machinesInformation.Add(new MachineInformation("FURNACE", "Transforms a basic resource into a liquid of the same element, if it's not a basic resource, it does not melt."));
        machinesInformation.Add(new MachineInformation("CRAFTER", "Crafts a resource by combining multiple resources selected by the blueprint it has."));
        machinesInformation.Add(new MachineInformation("SELLER", "Sells the resource, giving money in return."));
        machinesInformation.Add(new MachineInformation("FILTERED_ROBOTIC_ARM", "Takes the resource, selected by the user, from one position to another."));
        machinesInformation.Add(new MachineInformation("HYDRAULIC_PRESS", "Transforms a basic resource into a plate of the same element, if it's not a basic resource, it does not press."));
        // The four splitter entries differ only in the exits they name: left and right, left and
        // front, right and front, or all three.
        machinesInformation.Add(new MachineInformation("SPLITTER", "Splits the flow of the resources, to the left or to the right, based of the number of resources selected by the user."));
        machinesInformation.Add(new MachineInformation("SPLITTER_LEFT", "Splits the flow of the resources, to the left or to the front, based of the number of resources selected by the user."));
        machinesInformation.Add(new MachineInformation("SPLITTER_RIGHT", "Splits the flow of the resources, to the right or to the front, based of the number of resources selected by the user."));
        machinesInformation.Add(new MachineInformation("THREE_WAY_SPLITTER", "Splits the flow of the resources, to the left, to the right or to the front, based of the number of resources selected by the user."));
        // By this text, input and output transporters pair up by sharing the same id.
        machinesInformation.Add(new MachineInformation("TRANSPORTER_INPUT", "Transports the resource to the transporter output with the same id."));
        machinesInformation.Add(new MachineInformation("TRANSPORTER_OUTPUT", "Creates the resource transported from the transporter input with the same id."));
    }
}
