/*
 * Turns the first finger's touch phases into a CustomTouch classed as a tap or a swipe and
 * broadcasts it through static events. Began resets state and records the start position and time.
 * Moved promotes the touch to a swipe once it passes threshold and refreshes direction and
 * velocity. Ended sends either OnTouchComplete or OnTouchCancelled and then resets. The events and
 * settings are static and shared by every instance, while the per-touch fields last from one Began
 * to the next reset.
 */
using System;
using UnityEngine;

/**
 * TouchDataInterpreter attached to 2D scene manager.
 * If touch is swipe then TouchEvent gets called after touch is cancelled or completed with type and direction of touch.
 * */


public class TouchDataInterpreter : MonoBehaviour
{
    public delegate void TouchEvent(CustomTouch touch);

    /// <summary>
    /// When true, a swipe that changes direction mid-gesture is cancelled, and its later moves are
    /// ignored.
    /// </summary>
    public static bool withTouchMovedCancellation = false;

    public static float threshold = 25;
    public static event TouchEvent OnTouchComplete;
    public static event TouchEvent OnTouchMoved;
    public static event TouchEvent OnTouchCancelled;

    private bool directionChanged = false;
    private CustomTouch customTouch = new CustomTouch();
    /// <summary>
    /// -1 marks that no touch has started; Began overwrites it before any elapsed time is used.
    /// </summary>
    private double recordedTime = -1;

    private void reInitialize()
    {
        customTouch = new CustomTouch();
        recordedTime = -1;
        directionChanged = false;
    }

    private void setDirectionAndVelocity(Touch touch)
    {
        // Angle, direction and velocity are all measured from the initial position, so they
        // describe the whole gesture so far rather than the last frame's step.
        float angle = Helpers.getAngle(touch.position, customTouch.getInitialPosition());
        angle = Helpers.resolveRotation(angle);

        customTouch.setAngle(angle);
        customTouch.setTouchDirection(Helpers.getDirection(customTouch.getInitialPosition(), touch.position, angle));
        customTouch.setTouchVelocity(Helpers.getVelocity(customTouch.getInitialPosition(), touch.position, Helpers.getCurrentEpochTime() - recordedTime));
    }
    private void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            // Stationary and Canceled phases are not handled; their state persists until the next
            // Began resets it.
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    reInitialize();
                    customTouch.setTouchType(TouchType.Tap);
                    customTouch.setInitialPosition(touch.position);
                    recordedTime = Helpers.getCurrentEpochTime();
                    break;

                case TouchPhase.Moved:
                    // Once a touch is a swipe it stays one, so moving back inside the threshold
                    // still updates it.
                    if (Helpers.getDistanceMagnitude(touch.position, customTouch.getInitialPosition()) > threshold
                        || customTouch.getTouchType().Equals(TouchType.Swipe))
                    {
                        if (directionChanged == false)
                        {
                            customTouch.setTouchType(TouchType.Swipe);
                            customTouch.setCurrentPosition(touch.position);

                            if (withTouchMovedCancellation == true)
                            {
                                TouchDirection oldDirection = customTouch.getTouchDirection();
                                setDirectionAndVelocity(touch);

                                // The first move after becoming a swipe has old direction None, so
                                // it only sets a direction and raises no event. Later moves raise
                                // OnTouchMoved while the direction holds; Up followed by Left
                                // cancels the gesture.
                                if (oldDirection != TouchDirection.None && oldDirection != customTouch.getTouchDirection())
                                {
                                    directionChanged = true;
                                    OnTouchCancelled?.Invoke(customTouch);
                                }
                                else if (oldDirection != TouchDirection.None)
                                    OnTouchMoved?.Invoke(customTouch);
                            }
                            else
                            {
                                setDirectionAndVelocity(touch);
                                OnTouchMoved?.Invoke(customTouch);
                            }
                        }
                    }
                    break;

                case TouchPhase.Ended:
                    // A gesture held longer than Constants.timeOut since Began, or one already
                    // cancelled by a direction change, ends as cancelled.
                    if (Helpers.getCurrentEpochTime() - recordedTime > Constants.timeOut || directionChanged == true)
                    {
                        OnTouchCancelled?.Invoke(customTouch);
                        reInitialize();
                    }
                    else
                    {
                        // Taps keep only their start position; swipes get a final direction,
                        // velocity and end point before they are reported.
                        if (customTouch.getTouchType().Equals(TouchType.Swipe))
                        {
                            setDirectionAndVelocity(touch);
                            customTouch.setFinalPosition(touch.position);
                        }

                        OnTouchComplete?.Invoke(customTouch);
                        reInitialize();
                    }
                    break;
            }
        }
    }
}
