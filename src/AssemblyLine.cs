/*
 * Holds the player's assembly lines. AssemblyLine is the saved record of one line, and
 * AssemblyLineValues is a lazily created shared list of them. SetValues appends a new line whose
 * id is the current count.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class AssemblyLine
{
    private int id;
    private bool isMaxStarters, containsSeller;
    private float avgGain;
    private string name;
    private string defaultName = "Assembly Line Nr.";

    /// <summary>
    /// A new line gets a display name built from its id plus one, so id 0 is named Assembly Line
    /// Nr.1.
    /// </summary>
    public AssemblyLine(int id)
    {
        this.id = id;
        isMaxStarters = false;
        name = defaultName + (id + 1);
        avgGain = 0;
    }

    /// <summary>
    /// Used by Newtonsoft.Json when loading; it matches these parameters to saved property names.
    /// containsSeller is not a parameter and starts false here.
    /// </summary>
    [JsonConstructor]
    public AssemblyLine(int id, bool isMaxStarters, float avgGain, string name)
    {
        this.id = id;
        this.isMaxStarters = isMaxStarters;
        this.name = name;
        this.avgGain = avgGain;
    }

    #region Get/Set
    public int Id { get => id; set => id = value; }
    public bool IsMaxStarters {
        get { 
            return isMaxStarters;
        } 
        set {
            isMaxStarters = value;
        } 
    }
    public bool ContainsSeller
    {
        get
        {
            return containsSeller;
        }
        set
        {
            containsSeller = value;
        }
    }
    public float AvgGain { get => avgGain; set => avgGain = value; }
    public string Name { get => name; set => name = value; }
    #endregion
}

public class AssemblyLineValues
{
    private static AssemblyLineValues instance = null;
    public List<AssemblyLine> assemblyLines = new List<AssemblyLine>();

    private AssemblyLineValues() {}

    public static AssemblyLineValues Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AssemblyLineValues();
            }

            return instance;
        }
    }

    /// <summary>
    /// Replaces the shared list with an empty one, so the next SetValues starts again at id 0.
    /// </summary>
    public static void Reset()
    {
        instance = new AssemblyLineValues();
    }

    public void SetValues()
    {
        assemblyLines.Add(new AssemblyLine(assemblyLines.Count));
    }
}
