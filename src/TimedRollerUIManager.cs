/*
 * Shows a timed roller machine's electricity cost and duration in its panel, and lets the up and
 * down buttons change that duration in steps of one. Open must run first, because both buttons
 * write through the controller it caches.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TimedRollerUIManager : MonoBehaviour
{
    public int maxDuration;
    private GameObject machine;
    private MachineController machineController;

    private TimedRollerController timedRollerController;

    public void Open(GameObject machine)
    {
        this.machine = machine;
        machineController = machine.GetComponent<MachineController>();
        transform.GetChild(0).GetComponent<Text>().text = machineController.electricityCost.ToString();

        timedRollerController = machine.GetComponent<TimedRollerController>();
        transform.GetChild(4).GetComponent<TextMeshProUGUI>().text = timedRollerController.duration.ToString();
    }

    public void UpButtonClick()
    {
        // The duration is kept between zero and maxDuration. Up stops once the duration equals
        // maxDuration, down stops once it reaches zero, and the label is rewritten only when the
        // value changes.
        if (timedRollerController.duration != maxDuration)
        {
            timedRollerController.duration += 1;
            transform.GetChild(4).GetComponent<TextMeshProUGUI>().text = timedRollerController.duration.ToString();
        }
    }

    public void DownButtonClick()
    {
        if (timedRollerController.duration != 0f)
        {
            timedRollerController.duration -= 1;
            transform.GetChild(4).GetComponent<TextMeshProUGUI>().text = timedRollerController.duration.ToString();
        }
    }
}
