/*
 * Plain holder for camera orbit distance and pitch limits, field of view, vertical offset, and
 * pitch, yaw and distance values, with every field starting at float.MaxValue.
 */
using UnityEngine;

namespace PelroTo
{
    public class CameraConfig
    {
        public float minOrbitDistance = float.MaxValue;
        public float maxOrbitDistance = float.MaxValue;
        public float minPitch = float.MaxValue;
        public float maxPitch = float.MaxValue;
        public float fov = float.MaxValue;
        public float offsetY = float.MaxValue;

        public float pitch = float.MaxValue;
        public float yaw = float.MaxValue;
        public float distance = float.MaxValue;
    }
}
