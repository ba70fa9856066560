/*
 * Drives the move and rotate buttons of move mode. Clicking either one disables it, re-enables the
 * other, and switches Game to that mode after turning off the other. ConfirmButton turns off
 * whichever mode the buttons mark as active, closes both move mode panels, and re-enables the main
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveModeButtonsUIManager : MonoBehaviour
{
    bool firstLoadDone;

    Game game;
    Button moveButton;
    Button rotateButton;
    UIManager uiManager;

    void Start()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        moveButton = transform.GetChild(0).GetComponent<Button>();
        rotateButton = transform.GetChild(1).GetComponent<Button>();
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
    }
    void OnEnable()
    {
        // The first enable is skipped; each later enable resets both buttons and opens the cancel
        // button.
        if (firstLoadDone)
        {
            moveButton.interactable = true;
            rotateButton.interactable = true;
            uiManager.OpenUI("MOVE_MODE_CANCEL_BUTTON");
        }
        
        firstLoadDone = true;
    }

    public void MoveButtonClick()
    {
        moveButton.interactable = false;
        rotateButton.interactable = true;
        game.RotateModeOff();
        game.MoveModeOn();
    }

    public void RotateButtonClick()
    {
        moveButton.interactable = true;
        rotateButton.interactable = false;
        game.MoveModeOff();
        game.RotateModeOn();
    }

    public void ConfirmButton()
    {
        // An interactable move button means rotate was chosen last, so Rotate is switched off;
        // otherwise Move is switched off.
        if(moveButton.IsInteractable())
        {
            game.GetComponent<Rotate>().RotateModeOff();
        }
        else
        {
            game.GetComponent<Move>().MoveModeOff();
        }

        uiManager.CloseUI("MOVE_MODE_BUTTONS");
        uiManager.CloseUI("MOVE_MODE_CANCEL_BUTTON");
        uiManager.menu.ActivateButtons();
    }
}
