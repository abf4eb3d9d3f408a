/*
 * An empty component; its RequireComponent attribute makes Unity add a ParticleSystem to any
 * object it is placed on.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemRendererViewer : MonoBehaviour
{
}
