/*
 * Turns short taps into touches on editing-grid tiles and holds the tile positions selected in the
 * current edit. Each time the component is enabled, it reads the mode from Game and clears earlier
 * selections. Taps reach tiles through a 2D raycast, and the tiles add or remove themselves in
 * selectedPositions. Confirm hands that list to Build, Destroy or Unlock by mode, while Cancel
 * switches the mode off; both then advance the guided tutorial, close the move-mode buttons and
 * reset the displayed cost.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditingGridController : MonoBehaviour
{
    /// <summary>
    /// The tiles fill and empty this list themselves as they are selected and unselected; entries
    /// are (row, column).
    /// </summary>
    public List<Vector2> selectedPositions;
    public GameObject grid;
    public float selectionTouchTime;

    private bool touchStarted;

    private string mode;

    private float touchTimer;

    private Economy economy;

    private GuidedTutorial guidedTutorial;
    private UIManager uiManager;

    private void Awake()
    {
        grid = GameObject.Find("EditingGrid");
    }

    private void Start()
    {
        if (PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE") <= 4)
        {
            guidedTutorial = GameObject.Find("GuidedTutorial").GetComponent<GuidedTutorial>();
        }
        economy = GameObject.Find("Game").GetComponent<Economy>();
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
    }

    void OnEnable()
    {
        mode = GameObject.Find("Game").GetComponent<Game>().mode;

        // The fresh list must exist before the loop below, because Unselect removes each tile's
        // position from it and recalculates costs from it.
        selectedPositions = new List<Vector2>();

        // Unselecciona todos los bloques si estaban en juegos anteriores.
        GameObject[] blocks = GameObject.FindGameObjectsWithTag("EditingGridElement");
        foreach (GameObject block in blocks)
        {
            if (block.GetComponent<EditingGridElement>().isSelected)
            {
                block.GetComponent<EditingGridElement>().Unselect();
            }
        }
    }

    private void OnDisable()
    {
    }

    private void Update()
    {
        // Taps are ignored in plain game mode; every editing mode, including rotate and move, is
        // handled.
        if (mode != "GAMEMODE")
        {
            CheckForGridElementTouch();
        }
    }

    private void CheckForGridElementTouch()
    {
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                touchStarted = true;
                touchTimer = 0;
            }
            // A touch that ends before selectionTouchTime counts as a tap, while longer holds such
            // as camera drags are dropped. The timer only advances after this check, so the frame
            // in which the touch ends adds nothing.
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                if (touchTimer < selectionTouchTime)
                {
                    Vector2 wp = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    // Every tagged tile under the point gets the touch, not only the first hit.
                    RaycastHit2D[] hit = Physics2D.RaycastAll(wp, Camera.main.transform.forward);

                    foreach (RaycastHit2D hitInformation in hit)
                    {
                        if(hitInformation.transform.tag == "EditingGridElement")
                        {
                            GameObject block = hitInformation.transform.gameObject;
                            block.GetComponent<EditingGridElement>().TouchOnElement();
                        }
                    }
                }
                // Resetting on every touch start and end means each new touch is timed from zero.
                touchTimer = 0;
                touchStarted = false;
            }

            if (touchStarted)
            {
                touchTimer += Time.deltaTime;
            }
        }
    }

    public void Confirm()
    {
        if (mode == "BUILDMODE")
        {
            GameObject.Find("Game").GetComponent<Build>().BuildMachines(selectedPositions.ToArray());
        }
        else if (mode == "DESTROYMODE")
        {
            GameObject.Find("Game").GetComponent<Destroy>().DestroyMachines(selectedPositions.ToArray());
        }
        else if (mode == "UNLOCKMODE")
        {
            GameObject.Find("Game").GetComponent<Unlock>().UnlockSpaces(selectedPositions.ToArray());
        }
        EnableGuidedTutorialStep();

        uiManager.CloseUI("MOVE_MODE_BUTTONS");
        uiManager.menu.ActivateButtons();

        economy.ResetCost();
    }

    public void Cancel()
    {
        if (mode == "BUILDMODE")
        {
            GameObject.Find("Game").GetComponent<Game>().BuildModeOff();
        }
        else if (mode == "DESTROYMODE")
        {
            GameObject.Find("Game").GetComponent<Game>().DestroyModeOff();
        }
        else if (mode == "UNLOCKMODE")
        {
            GameObject.Find("Game").GetComponent<Unlock>().UnlockModeOff();
        }
        EnableGuidedTutorialStep();

        uiManager.CloseUI("MOVE_MODE_BUTTONS");
        uiManager.menu.ActivateButtons();

        economy.ResetCost();
    }

    private void EnableGuidedTutorialStep()
    {
        // guidedTutorial is only looked up in Start under this same phase test, so the check keeps
        // an unfetched reference from being used.
        if (PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE") <= 4)
        {
            guidedTutorial.EnableCurrentStep();
        }
    }
}
