/*
 * Empty component; its Start method does nothing.
 */
using UnityEngine;

public class EaseGrassPreBake : MonoBehaviour
{
    void Start()
    {
    }
}
