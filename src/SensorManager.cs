/*
 * Polls the accelerometer once per frame on supported devices and raises a left or right event
 * when the x tilt passes a 0.1 dead zone. The event carries the tilt magnitude scaled by
 * sensitivity.
 */
using UnityEngine;
using System.Collections;

public class SensorManager : MonoBehaviour {

    public delegate void AccelerometerEvent (float intensity);
    public static event AccelerometerEvent onAccelerometerLeft, onAccelerometerRight;

    public static bool shouldStopAccelerometer;
    /// <summary>
    /// Multiplier on the event intensity; it does not change the 0.1 threshold.
    /// </summary>
    float sensitivity = 2f;

    void Awake () {
        if (Initializer.isAccelerometerSupported) {
            StartCoroutine(updateAccelerometer());
        }
    }

    /// <summary>
    /// Method to read accelerometer values andif treshhold exceeded invoke a Player movement event
    /// </summary>
    /// <returns></returns>
    IEnumerator updateAccelerometer() {
        // Setting the static flag ends the coroutine, and nothing here restarts it.
        while (!shouldStopAccelerometer) {
            if (Input.acceleration.x < -0.1f) {
                if (onAccelerometerLeft != null) {
                    // Passes a positive intensity, e.g. x = -0.3 gives 0.6.
                    onAccelerometerLeft(-Input.acceleration.x * sensitivity);
                }
            }
            else if (Input.acceleration.x > 0.1f) {
                if (onAccelerometerRight != null) {
                    onAccelerometerRight(Input.acceleration.x * sensitivity);
                }
            }
            // Waits one frame between readings.
            yield return null;
        }
    }
}
