/*
 * Confirming a restart erases every PlayerPrefs key, resets the static value stores and reloads
 * the scene at build index 0; declining only closes the restart message.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Restart : MonoBehaviour
{
    private Data data;
    private UIManager uiManager;

    private void Start()
    {
        data = GameObject.Find("Game").GetComponent<Data>();
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
    }

    public void ConfirmButtonClick()
    {
        PlayerPrefs.DeleteAll();
        MachineValues.Reset();
        AssemblyLineValues.Reset();
        BlueprintValues.Reset();
        UpgradeValues.Reset();
        ResourceValues.Reset();
        TransporterLineValues.Reset();

        SceneManager.LoadScene(0);
    }

    public void DeclineButtonClick()
    {
        uiManager.CloseUI("RESTART_MESSAGE");
    }
}
