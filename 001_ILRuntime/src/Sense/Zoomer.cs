/*
 * Ping-pongs ZoomObject's local z between MinZ and MaxZ by stepping m_zoomTimer by ZoomVelocity
 * each frame and mapping it through Mathf.Lerp; x and y are kept.
 */
using Common;
using IxriNix.Scripts;
using UnityEngine;

namespace Sense
{
    public class Zoomer : MonoBehaviour
    {
        public Transform ZoomObject;

        private float m_zoomTimer;

        private bool m_zoomDir;

        public float MinZ = -0.8f;

        public float MaxZ = 0.8f;

        public float ZoomVelocity = 0.01f;

        void Awake()
        {
            if (ZoomObject == null)
            {
                ZoomObject = transform;
            }
        }

        void Update()
        {
            if(m_zoomTimer <= 0)
            {
                m_zoomDir = true;
            }
            else if(m_zoomTimer >= 1)
            {
                m_zoomDir = false;
            }
            if (m_zoomDir)
            {
                m_zoomTimer += ZoomVelocity;
            }
            else
            {
                m_zoomTimer -= ZoomVelocity;
            }

            Vector3 localPos = ZoomObject.localPosition;
            // Lerp clamps its factor to 0..1, so a step past either end still gives MinZ or MaxZ;
            // at the default 0.01 a sweep takes about 100 frames.
            float tz = Mathf.Lerp(MinZ, MaxZ, m_zoomTimer);
            ZoomObject.localPosition = new Vector3(localPos.x, localPos.y, tz);
        }
    }
}
