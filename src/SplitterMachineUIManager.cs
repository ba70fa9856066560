/*
 * Lets the player set the two limits of a SplitterController through plus and minus buttons and
 * shows both values. Open binds the panel to a machine, and ButtonClick changes a limit and
 * redraws.
 */
using TMPro;
using UnityEngine;

public class SplitterMachineUIManager : MonoBehaviour
{
    public GameObject leftTextGameObject;
    public GameObject rightTextGameObject;

    private GameObject machine;

    private TextMeshProUGUI leftText;
    private TextMeshProUGUI rightText;

    private SplitterController splitterController;

    /// <summary>
    /// The text components are cached here, so UpdateUI only works after Start has run.
    /// </summary>
    void Start()
    {
        leftText = leftTextGameObject.GetComponent<TextMeshProUGUI>();
        rightText = rightTextGameObject.GetComponent<TextMeshProUGUI>();
    }

    public void Open(GameObject machine)
    {
        this.machine = machine;

        splitterController = machine.GetComponent<SplitterController>();

        UpdateUI();
    }

    public void UpdateUI()
    {
        leftText.text = splitterController.oneDirectionLimit.ToString();
        rightText.text = splitterController.twoDirectionLimit.ToString();
    }

    /// <summary>
    /// Limits move by one and stay between 1 and 99: at 99, LEFT_TOP leaves oneDirectionLimit at
    /// 99, and at 1, LEFT_BOTTOM leaves it at 1. LEFT buttons change oneDirectionLimit and RIGHT
    /// buttons change twoDirectionLimit. An unknown name changes nothing but still redraws, and
    /// values outside that range set elsewhere are shown as they are.
    /// </summary>
    public void ButtonClick(string button)
    {
        switch (button)
        {
            case "LEFT_TOP":
                if (splitterController.oneDirectionLimit < 99)
                {
                    splitterController.oneDirectionLimit++;
                }

                break;
            case "LEFT_BOTTOM":
                if (splitterController.oneDirectionLimit > 1)
                {
                    splitterController.oneDirectionLimit--;
                }

                break;
            case "RIGHT_TOP":
                if (splitterController.twoDirectionLimit < 99)
                {
                    splitterController.twoDirectionLimit++;
                }

                break;
            case "RIGHT_BOTTOM":
                if (splitterController.twoDirectionLimit > 1)
                {
                    splitterController.twoDirectionLimit--;
                }

                break;
        }

        UpdateUI();
    }
}
