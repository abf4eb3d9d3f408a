/*
 * Each physics step, turns this object to face the main camera when one exists.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    void Start()
    {

    }

    void FixedUpdate()
    {
        if (Camera.main != null)
        {
            transform.LookAt(Camera.main.transform);
        }
    }
}
