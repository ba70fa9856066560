/*
 * Pans the camera with a one-finger drag while the UI is closed, running in FixedUpdate. Each
 * Moved touch phase turns the finger's screen movement into a world offset in the opposite
 * direction. The camera steps toward that offset with MoveTowards, then its position is clamped to
 * a fixed box. Began and Stationary phases only re-anchor the stored touch position, so the next
 * drag starts from where the finger is now.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    private Rect cameraBounds;

    public float moveSpeed;
    public float minDistance;

    private bool isTouching;
    private bool moreThanOneTouch;

    private float distance;

    private Camera gameCamera;

    private Vector2 prevTouchPosition;
    private Vector2 frameTouchPosition;

    private UIManager uiManager;

    private const int startingZoom = 10;

    private void Awake()
    {
        // The Rect fields serve as plain limits rather than a rectangle: x is the minimum X, width
        // the maximum X, y the maximum Y and height the minimum Y.
        cameraBounds = new Rect(2.35f, -5, 15.85f, -13.23f);
    }

    private void Start()
    {
        prevTouchPosition = Vector2.zero;
        gameCamera = gameObject.GetComponent<Camera>();

        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
    }

    private void FixedUpdate()
    {
        if (!uiManager.isUIOpen)
        {
            MoveCamera();
        }
    }

    private void GetInput()
    {
        if (Input.touchCount == 1)
        {
            isTouching = true;
            frameTouchPosition = Input.mousePosition;
        }
        else if (Input.touchCount != 1)
        {
            isTouching = false;
        }
    }

    void MoveCamera()
    {
        if (Input.touchCount == 1)
        {
            // If the touch is a move
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                frameTouchPosition = Input.GetTouch(0).position;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
                frameTouchPosition = Input.GetTouch(0).position;
            }

            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Saving the old position before overwriting it makes the delta per step. For
                // example, a finger moving from (100, 200) to (110, 200) with moveSpeed 2 and a
                // step time of 0.02 gives (-0.4, 0), so the view slides left as the finger moves
                // right.
                prevTouchPosition = frameTouchPosition;
                frameTouchPosition = Input.GetTouch(0).position;

                // Find how much we should move the object and add it to the xy position

                Vector2 moveValue = (prevTouchPosition - frameTouchPosition) * moveSpeed * Time.deltaTime;

                float tempX = moveValue.x + transform.position.x;
                float tempY = moveValue.y + transform.position.y;

                // MoveTowards caps each step at moveSpeed times the step time and forces Z to -1;
                // inside FixedUpdate, Time.deltaTime returns the fixed step.
                gameCamera.transform.position = Vector3.MoveTowards(transform.position, new Vector3(tempX, tempY, -1), moveSpeed * Time.deltaTime);

                if (gameCamera.transform.position.x < cameraBounds.x)
                {
                    gameCamera.transform.position = new Vector3(cameraBounds.x, gameCamera.transform.position.y, gameCamera.transform.position.z);
                }
                else if (gameCamera.transform.position.x > cameraBounds.width)
                {
                    gameCamera.transform.position = new Vector3(cameraBounds.width, gameCamera.transform.position.y, gameCamera.transform.position.z);
                }

                // Y is clamped with height as the lower limit and y as the upper one.
                if (gameCamera.transform.position.y < cameraBounds.height)
                {
                    gameCamera.transform.position = new Vector3(gameCamera.transform.position.x, cameraBounds.height, gameCamera.transform.position.z);
                }
                else if (gameCamera.transform.position.y > cameraBounds.y)
                {
                    gameCamera.transform.position = new Vector3(gameCamera.transform.position.x, cameraBounds.y, gameCamera.transform.position.z);
                }
            }
        }
    }
}
