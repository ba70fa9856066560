/*
 * Handles the main menu buttons. Click maps a button name either to opening a UI panel or to
 * switching Game into destroy or unlock mode, or opens the move mode buttons. It then disables
 * every other menu button and plays the click sound. ActivateButtons re-enables all child buttons
 * and is called by MoveModeButtonsUIManager.ConfirmButton to restore the menu; every child of this
 * object must have a Button component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuUIManager : MonoBehaviour
{
    private Game game;
    private UIManager uiManager;
    private SoundManager soundManager;

    public void Awake()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
        soundManager = game.gameObject.GetComponent<SoundManager>();
    }

    public void Click(string name)
    {
        // A name that matches no case opens nothing and leaves the buttons as they are, but the
        // sound still plays.
        switch (name)
        {
            case "BUILD_BUTTON":
                uiManager.OpenUI("MACHINE_BUILDING_LIST");
                DeactivateButtons(name);
                break;
            case "DESTROY_BUTTON":
                game.DestroyModeOn();
                DeactivateButtons(name);
                break;
            case "MOVE_BUTTON":
                ActivateMoveMode();
                DeactivateButtons(name);
                break;
            case "UPGRADE_BUTTON":
                uiManager.OpenUI("UPGRADE_LIST");
                DeactivateButtons(name);
                break;
            case "UNLOCK_BUTTON":
                game.UnlockModeOn();
                DeactivateButtons(name);
                break;
            case "BLUEPRINT_BUTTON":
                uiManager.OpenUI("BLUEPRINT_LIST");
                DeactivateButtons(name);
                break;
            case "ASSEMBLY_LINE_BUTTON":
                uiManager.OpenUI("ASSEMBLY_LINE_LIST");
                DeactivateButtons(name);
                break;
        }

        soundManager.ButtonClick();
    }

    public void ActivateButtons()
    {
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            transform.GetChild(i).gameObject.GetComponent<UnityEngine.UI.Button>().interactable = true;
        }
    }

    public void ActivateMoveMode()
    {
        uiManager.OpenUI("MOVE_MODE_BUTTONS");
    }

    public void DeactivateButtons(string exceptionId)
    {
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            // The child whose GameObject name equals the id stays enabled, so the names passed to
            // Click must match the child names, for example BUILD_BUTTON.
            if (child.name != exceptionId)
            {
                child.GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
        }
    }
}
