/*
 * Pairs a material with a static flag; holds no other logic.
 */
using UnityEngine;

public class FS_MeshKey {
    public bool isStatic;
    public Material mat;
    
    public FS_MeshKey( Material m , bool s )
    {
        isStatic = s;
        mat = m;
    }
}
