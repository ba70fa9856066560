/*
 * List entry for one assembly line: it keeps its own copy of the line, shows the line's name on
 * the first child's Text, and on click asks the Game to switch to that line. Each re-enable after
 * Start refreshes the copy from AssemblyLineValues by Id.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssemblyLineListItem : MonoBehaviour
{
    public AssemblyLine assemblyLine;

    private SoundManager soundManager;
    private bool firstTime;

    private void Awake()
    {
        firstTime = true;
    }

    void Start()
    {
        soundManager = GameObject.Find("Game").GetComponent<SoundManager>();
        firstTime = false;
    }

    private void OnEnable()
    {
        if (!firstTime)
        {
            SetAssemblyLine(AssemblyLineValues.Instance.assemblyLines[this.assemblyLine.Id]);
        }
    }

    public void SetAssemblyLine(AssemblyLine assemblyL)
    {
        // A new AssemblyLine is built, so later edits to the source entry appear only after the
        // next refresh.
        assemblyLine = new AssemblyLine(assemblyL.Id, assemblyL.IsMaxStarters, 
            assemblyL.AvgGain, assemblyL.Name);
        this.transform.GetChild(0).GetComponent<Text>().text = this.assemblyLine.Name;
    }

    public void Click()
    {
        GameObject.Find("Game").GetComponent<Game>().ChangeAssemblyLine(assemblyLine);
        soundManager.ButtonClick();
    }
}
