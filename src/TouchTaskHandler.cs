/*
 * Re-broadcasts TouchDataInterpreter's gestures as direction-specific static events. Live swipe
 * events fire while a swipe moves, final swipe or tap events fire when it completes, and
 * SwipeCancelled fires when it is cancelled. Subscription happens in Start, so gestures before
 * that are not relayed. Tap and completed-swipe events carry a game object instance ID. That ID
 * comes from a 2D raycast at the touch's start point when toDetectGameObject is set, and is 0
 * otherwise.
 */
using UnityEngine;

/**
 * This class takes event from TouchDataInterpreter and invokes event to which game components can subscribe.
 * */

public class TouchTaskHandler : MonoBehaviour
{
    public delegate void TapDetected(int gameObjectInstanceID);
    public delegate void TapCancelled();
    public delegate void SwipeDetected(int gameObjectInstanceID, Vector2 velocity, Vector2 initialPosition, float angle, Vector2 finalPosition);
    public delegate void LiveSwipeDetected(Vector2 velocity, Vector2 initialPosition, Vector2 currentPosition);

    public static event TapDetected OnTap;
    public static event SwipeDetected UpSwipe;
    public static event SwipeDetected DownSwipe;
    public static event SwipeDetected LeftSwipe;
    public static event SwipeDetected RightSwipe;
    public static event LiveSwipeDetected UpLiveSwipe;
    public static event LiveSwipeDetected DownLiveSwipe;
    public static event LiveSwipeDetected LeftLiveSwipe;
    public static event LiveSwipeDetected RightLiveSwipe;
    public static event TapCancelled SwipeCancelled;

    /// <summary>
    /// Being static readonly and false, this keeps raycasting off, so every tap and swipe reports
    /// ID 0.
    /// </summary>
    public static readonly bool toDetectGameObject = false;

    public LayerMask currentMask;

    void Start()
    {
        // Overrides any Inspector value with bitmask 1, which selects only layer 0 for the
        // raycast.
        currentMask = 1;
        TouchDataInterpreter.OnTouchComplete += OnReceiveTouch;
        TouchDataInterpreter.OnTouchMoved += OnMovedTouch;
        // The cancelled CustomTouch is dropped, so subscribers learn only that a gesture was
        // cancelled.
        TouchDataInterpreter.OnTouchCancelled += (CustomTouch touch) =>
        {
            SwipeCancelled?.Invoke();
        };
    }

    private void OnMovedTouch(CustomTouch touch)
    {
        // Live events pass the current position instead of a final one, because the gesture is
        // still in progress.
        switch (touch.getTouchDirection())
        {
            case TouchDirection.Up:
                UpLiveSwipe?.Invoke(touch.getTouchVelocity(), touch.getInitialPosition(), touch.getCurrentPosition());
                break;

            case TouchDirection.Down:
                DownLiveSwipe?.Invoke(touch.getTouchVelocity(), touch.getInitialPosition(), touch.getCurrentPosition());
                break;

            case TouchDirection.Left:
                LeftLiveSwipe?.Invoke(touch.getTouchVelocity(), touch.getInitialPosition(), touch.getCurrentPosition());
                break;

            case TouchDirection.Right:
                RightLiveSwipe?.Invoke(touch.getTouchVelocity(), touch.getInitialPosition(), touch.getCurrentPosition());
                break;

            // A swipe without a direction raises no event and is only logged.
            case TouchDirection.None:
                Debug.LogError("Touch Swipe Direction was None.");
                break;
        }
    }

    private void OnReceiveTouch(CustomTouch touch)
    {
        switch (touch.getTouchType())
        {
            case TouchType.Tap:
                {
                    // The raycast is skipped when no tap handler is subscribed, and a null result
                    // becomes ID 0.
                    if (OnTap != null)
                    {
                        object gameObjectInstanceID = toDetectGameObject ? getContactGameObjectInstanceID(touch.getInitialPosition()) : null;
                        OnTap.Invoke(gameObjectInstanceID == null ? 0 : (int)(gameObjectInstanceID));
                    }
                }
                break;

            case TouchType.Swipe:
                {
                    object gameObjectInstanceID = toDetectGameObject == true ? getContactGameObjectInstanceID(touch.getInitialPosition()) : null;
                    // Unlike the tap branch, this ID is computed even when no swipe handler is
                    // subscribed.
                    int id = gameObjectInstanceID == null ? 0 : (int)(gameObjectInstanceID);

                    switch (touch.getTouchDirection())
                    {
                        case TouchDirection.Up:
                            UpSwipe?.Invoke(id, touch.getTouchVelocity(), touch.getInitialPosition(), touch.getAngle(), touch.getFinalPosition());
                            break;

                        case TouchDirection.Down:
                            DownSwipe?.Invoke(id, touch.getTouchVelocity(), touch.getInitialPosition(), touch.getAngle(), touch.getFinalPosition());
                            break;

                        case TouchDirection.Left:
                            LeftSwipe?.Invoke(id, touch.getTouchVelocity(), touch.getInitialPosition(), touch.getAngle(), touch.getFinalPosition());
                            break;

                        case TouchDirection.Right:
                            RightSwipe?.Invoke(id, touch.getTouchVelocity(), touch.getInitialPosition(), touch.getAngle(), touch.getFinalPosition());
                            break;

                        case TouchDirection.None:
                            Debug.LogError("Touch Swipe Direction was None.");
                            break;
                    }
                }
                break;
        }
    }

    private object getContactGameObjectInstanceID(Vector2 touchPosition)
    {
        // Forces the main camera to orthographic for the screen-to-world conversion, then sets it
        // to perspective afterwards, whatever its earlier mode.
        Camera.main.orthographic = true;
        Vector3 touchPosition2D = Camera.main.ScreenToWorldPoint(new Vector3(touchPosition.x, touchPosition.y, Camera.main.nearClipPlane));
        // With a zero direction and distance 50, the ray acts as a point test that hits a collider
        // on the masked layers overlapping the touch point.
        RaycastHit2D raycastHit = Physics2D.Raycast(touchPosition2D, Vector2.zero, 50, currentMask.value);

        Camera.main.orthographic = false;

        // Returns the boxed instance ID of the hit object, or null when nothing was hit.
        return raycastHit.collider != null ? (object)raycastHit.transform.gameObject.GetInstanceID() : null;
    }
}
