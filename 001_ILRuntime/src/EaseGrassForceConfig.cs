/*
 * Holds the push strength and duration read when this object touches grass triggers.
 */
using UnityEngine;

public class EaseGrassForceConfig : MonoBehaviour
{
    [Range(0.1f, 10.0f)]
    public float Duration = 0.1f;
    [Range(0.1f, 10.0f)]
    public float Force = 0.1f;


}
