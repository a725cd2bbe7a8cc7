/*
 * Detects shakes by keeping a slowly moving average of the accelerometer and counting frames where
 * any axis differs from it by more than peakLevel. The first counted frame raises one
 * ShakeDetectedEvent. Counting then continues until endCountTime seconds have passed, when the
 * count, timer and event flag all reset.
 */
using Events;
using UnityEngine;

public class ShakeDetector : MonoBehaviour
{
    bool hasRaisedEvent;
    public float averageTime = 0.1f;
    public float peakLevel = 1.5f;
    public float endCountTime = 1.5f;

    Vector3 averageAcceleration = Vector3.zero;
    int shakeCount;
    float timer;

    void Update()
    {
        Vector3 accel = Input.acceleration;
        // The blend factor is small; for example, 0.1 * 0.016 moves the average 0.16% toward the
        // new reading in a 60 fps frame.
        averageAcceleration = Vector3.Lerp(averageAcceleration, accel, averageTime * Time.deltaTime);

        accel -= averageAcceleration;

        int direction = 0;

        if (accel.y > peakLevel || accel.x > peakLevel || accel.z > peakLevel)
            direction = 1;

        // If one axis is above +peakLevel and another below -peakLevel, the negative direction
        // wins; either way the frame counts.
        if (accel.y < -peakLevel || accel.x < -peakLevel || accel.z < -peakLevel)
            direction = -1;

        if (direction == 1 || direction == -1)
            shakeCount++;

        if (shakeCount == 1 && !hasRaisedEvent)
        {
            hasRaisedEvent = true;
            EventBus.Raise(new ShakeDetectedEvent());
        }

        if (shakeCount > 0)
        {
            timer += Time.deltaTime;

            // Time runs from the first counted frame, so further shakes don't extend the window.
            if (timer > endCountTime)
            {
                shakeCount = 0;
                timer = 0;
                hasRaisedEvent = false;
            }
        }

    }
}
