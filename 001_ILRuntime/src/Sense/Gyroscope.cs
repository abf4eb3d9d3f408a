/*
 * Static wrapper over Unity's Input.gyro: Initialize enables it and sets its sample interval, and
 * AccurateRotationRate reads the unbiased rate in radians per second.
 */
using UnityEngine;

namespace Sense
{
    public class Gyroscope
    {
        public static Vector3 AccurateRotationRate
        {
            get
            {
                return Input.gyro.rotationRateUnbiased;
            }
        }

        public static void Initialize(float updateInterval)
        {
            Input.gyro.enabled = true;
            Input.gyro.updateInterval = updateInterval;
        }
    }
}
