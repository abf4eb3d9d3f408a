/*
 * Marker component holding a grass reference and a material field, with no behavior.
 */
using UnityEngine;
//挂在在物体身上，如果有多个物体，就需要挂多个标记
//该标记确定spread插值的原点，提高光圈功能扩展性，并可替换光圈
public class CGrassMark : MonoBehaviour
{
    //草地缩放动画的动态材质
    public SkinnedGrass grass;

    [HideInInspector]
    public Material mat;
}
