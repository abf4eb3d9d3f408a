/*
 * Tilts SenseObject away from its starting local rotation by the gyroscope's rotation rate. The
 * rate is integrated per frame, scaled by SenseIntensity and clamped to ±XSlope and ±YSlope
 * degrees on x and y, with z tilt kept at 0.
 */
using UnityEngine;

namespace Sense
{
    public class Sensor : MonoBehaviour
    {
        public float XSlope = 2;

        public float YSlope = 2;

        public float SenseIntensity = 10;

        public float SamplingInterval = 0.05f;

        private Vector3 m_initialSlope = Vector3.zero;

        private Vector3 m_accumulatedSlope = Vector3.zero;

        private bool m_isInitializeInitialSlope = false;

        public Transform SenseObject;

        void Awake()
        {
            Gyroscope.Initialize(SamplingInterval);

            if (SenseObject == null)
            {
                SenseObject = transform;
            }

            if (!m_isInitializeInitialSlope)
            {
                m_isInitializeInitialSlope = true;
                m_initialSlope = SenseObject.transform.localRotation.eulerAngles;
            }
        }
        void Update()
        {
            Vector3 rotationRate = Gyroscope.AccurateRotationRate;

            // Y is subtracted, so it tilts against the rate; e.g. an x rate of 0.5 with deltaTime
            // 0.02 and intensity 10 adds 0.1 per frame until it reaches XSlope 2.
            m_accumulatedSlope = new Vector3(Mathf.Clamp(m_accumulatedSlope.x + rotationRate.x * Time.deltaTime * SenseIntensity, -XSlope, XSlope),
                                             Mathf.Clamp(m_accumulatedSlope.y - rotationRate.y * Time.deltaTime * SenseIntensity, -YSlope, YSlope), 0);

            SenseObject.localRotation = Quaternion.Euler(m_initialSlope + m_accumulatedSlope);
        }
    }
}
