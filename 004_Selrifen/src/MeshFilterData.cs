/*
 * Component that only holds a Mesh reference in m_mesh for other code to read.
 */
using UnityEngine;

public class MeshFilterData : MonoBehaviour
{
    public Mesh m_mesh;
}
