/*
 * Lists the player's assembly lines and sells new ones at a price that grows tenfold for each line
 * already owned. Start builds one UI item per entry in the shared AssemblyLineValues list and then
 * prices the next line. NewAssemblyLine appends to that same list, saves through Data, charges
 * through Economy and reprices. Economy and Data are looked up from the object named "Game" in
 * Start, so NewAssemblyLine depends on Start having run first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AssemblyLineListUIManager : MonoBehaviour
{
    public GameObject item;
    public GameObject list;
    public GameObject newAssemblyLine;

    public float baseCost, currentCost;

    private Economy economy;
    private Data data;

    // Start is called before the first frame update
    void Start()
    {
        economy = GameObject.Find("Game").GetComponent<Economy>();
        data = economy.gameObject.GetComponent<Data>();

        // Get Assembly lines
        foreach (AssemblyLine assemblyLine in AssemblyLineValues.Instance.assemblyLines)
        {
            NewAssemblyLineItem(assemblyLine);
        }

        // Calculate cost
        string multiplier = "1";
        // Appends one zero per existing line, so the multiplier is 10 to the power of the line
        // count: with 2 lines it reads "100" and currentCost becomes baseCost * 100.
        for (int i = 1; i <= AssemblyLineValues.Instance.assemblyLines.Count; i++)
        {
            multiplier += "0";
        }

        currentCost = baseCost * float.Parse(multiplier);
        newAssemblyLine.transform.GetChild(1).GetComponent<Text>().text = Methods.TransformNumberToSuffixes(currentCost, 1000);

        // A normalized position of (0, 1) scrolls the list to its top.
        transform.GetChild(1).GetComponent<ScrollRect>().normalizedPosition = new Vector2(0, 1);
    }

    public void NewAssemblyLine()
    {
        // Strict comparison: having exactly the price is not enough to buy.
        if (economy.totalMoney > currentCost)
        {
            // Save new assembly line
            AssemblyLine newAssemblyLine = new AssemblyLine(AssemblyLineValues.Instance.assemblyLines.Count);
            NewAssemblyLineItem(newAssemblyLine);
            // The line is added only after its UI item is built, so the count read just above was
            // this line's zero-based index, and the repricing below sees the increased count.
            AssemblyLineValues.Instance.assemblyLines.Add(newAssemblyLine);
            data.SaveAssemblyLineValues();

            // Substract cost
            economy.SubtractValue(currentCost, "NEW_ASSEMBLY_LINE");

            // Calculate new cost
            string multiplier = "1";
            // This uses the new count, so buying the third line (count now 3) sets the price to
            // baseCost * 1000.
            for (int i = 1; i <= AssemblyLineValues.Instance.assemblyLines.Count; i++)
            {
                multiplier += "0";
            }

            currentCost = baseCost * float.Parse(multiplier);
            this.newAssemblyLine.transform.GetChild(1).GetComponent<Text>().text = Methods.TransformNumberToSuffixes(currentCost, 1000);
        }
    }

    private void NewAssemblyLineItem(AssemblyLine assemblyLine)
    {
        GameObject newItem = Instantiate(item, item.transform.position, item.transform.rotation);

        // Passing false keeps the template's local layout rather than its world position; the
        // scale is then forced back to 1.
        newItem.transform.SetParent(list.transform, false);
        newItem.transform.localScale = new Vector3(1f, 1f, 1f);
        newItem.transform.GetComponent<AssemblyLineListItem>().SetAssemblyLine(assemblyLine);
    }
}
