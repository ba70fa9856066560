/*
 * Pinch-zooms an orthographic camera while the UI is closed. On each frame with exactly two
 * touches, it compares the finger spacing now with the spacing one frame earlier, changes
 * orthographicSize by the difference, and clamps the result between minZoom and maxZoom.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour
{
    public float minZoom;
    public float maxZoom;
    public float zoomSpeed;

    private Camera gameCamera;

    private UIManager uiManager;

    private void Start()
    {
        gameCamera = gameObject.GetComponent<Camera>();
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
    }

    private void Update()
    {
        if (!uiManager.isUIOpen)
        {
            if (Input.touchCount == 2)
            {
                // Store both touches.
                Touch touchOne = Input.GetTouch(0);
                Touch touchTwo = Input.GetTouch(1);

                // Find the position in the previous frame of each touch.
                Vector2 touchOnePrevious = touchOne.position - touchOne.deltaPosition;
                Vector2 touchTwoPrevious = touchTwo.position - touchTwo.deltaPosition;

                // Find the magnitude of the vector (the distance) between the touches in each frame.
                float prevMag = (touchOnePrevious - touchTwoPrevious).magnitude;
                float mag = (touchOne.position - touchTwo.position).magnitude;

                // Find the difference in the distances between each frame.
                float difference = prevMag - mag;

                // Fingers moving apart give a negative difference, which shrinks the size and
                // zooms in. For example, spacing falling from 300 to 250 pixels with zoomSpeed 20
                // adds 50 * 20 / 1000 = 1 unit and zooms out.
                gameCamera.orthographicSize += difference * zoomSpeed / 1000.0f;

                if (gameCamera.orthographicSize < minZoom)
                {
                    gameCamera.orthographicSize = minZoom;
                }
                else if (gameCamera.orthographicSize > maxZoom)
                {
                    gameCamera.orthographicSize = maxZoom;
                }
            }
        }
    }
}
