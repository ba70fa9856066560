/*
 * Opens a machine's UI when the player briefly taps it with one finger, and does nothing while any
 * UI is already open.
 */
using UnityEngine;

public class MachineClickManager : MonoBehaviour
{
    public float selectionTouchTime;

    private bool touchStarted;
    private float touchTimer;
    private UIManager uiManager;
    private SoundManager soundManager;

    private void Start() {
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
        soundManager = GameObject.Find("Game").GetComponent<SoundManager>();
    }

    private void Update() {
        if (!uiManager.isUIOpen) {
            CheckForMachineClicks();
        }
    }

    private void CheckForMachineClicks() {
        if (Input.touchCount == 1) {
            switch (Input.GetTouch(0).phase) {
                case TouchPhase.Began:
                    touchStarted = true;
                break;

                case TouchPhase.Ended:
                    // Only a touch shorter than selectionTouchTime counts as a tap; with a value
                    // of 0.3, a 0.5 s hold is ignored. The timer is reset at the end of every
                    // touch.
                    if (touchTimer < selectionTouchTime) {
                        Vector2 touchedPoint = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                        RaycastHit2D[] hitInformations = Physics2D.RaycastAll(touchedPoint, Camera.main.transform.forward);
                        // A tap that hits several colliders opens nothing. The single hit must
                        // carry the Machine tag and be exactly a BoxCollider2D.
                        if (hitInformations.Length == 1) {
                            if (hitInformations[0].transform.tag == "Machine" && hitInformations[0].collider != null && hitInformations[0].collider.GetType() == typeof(BoxCollider2D)) {
                                GameObject machine = hitInformations[0].transform.gameObject;
                                uiManager.OpenMachineUI(machine);
                                soundManager.EditingGridClick();
                            }
                        }
                    }
                    touchTimer = 0f;
                    touchStarted = false;
                break;
            } 

            if (touchStarted) {
                // Counting starts on the Began frame itself and only advances while exactly one
                // finger is down.
                touchTimer += Time.deltaTime;
            }     
        }
    }
}
