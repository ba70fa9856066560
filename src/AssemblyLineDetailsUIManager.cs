/*
 * Shows and edits the selected assembly line's details: each time the panel is re-enabled it fills
 * the name field and a colored average-gain readout from the Game's selected line, and ChangeName
 * writes the edited name both to that line and to its entry in AssemblyLineValues. The firstTime
 * flag is set in Awake and cleared in Start, which keeps OnEnable and UpdateAverage from using
 * references before Start has looked them up.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AssemblyLineDetailsUIManager : MonoBehaviour
{
    public GameObject avgText;
    public GameObject input;
    public Color increaseColor;
    public Color decreaseColor;
    public Color nullColor;

    private bool firstTime;
    private Game game;
    private TMP_InputField inputField;
    private TextMeshProUGUI avg;

    private void Awake()
    {
        firstTime = true;
    }

    void Start()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        inputField = input.GetComponent<TMP_InputField>();
        avg = avgText.GetComponent<TextMeshProUGUI>();
        firstTime = false;
    }

    private void OnEnable()
    {
        if (!firstTime)
        {
            inputField.text = string.Empty;
            inputField.text = game.assemblyLineSelected.Name;
            UpdateAverage();
        }
    }

    public void ChangeName()
    {
        game.assemblyLineSelected.Name = inputField.text;
        // The list is indexed by Id, so every line's Id must be a valid position in assemblyLines.
        AssemblyLineValues.Instance.assemblyLines[game.assemblyLineSelected.Id].Name = inputField.text;
    }

    public void UpdateAverage()
    {
        if (!firstTime)
        {
            var average = game.assemblyLineSelected.AvgGain;
            avg.text = Methods.TransformNumberToSuffixes(average, 1000);

            // A positive gain uses increaseColor, a negative one decreaseColor, and exactly zero
            // nullColor.
            if (average > 0f)
            {
                avg.color = increaseColor;
            } 
            else if (average < 0f)
            {
                avg.color = decreaseColor;
            } 
            else
            {
                avg.color = nullColor;
            }
        }
    }
}
