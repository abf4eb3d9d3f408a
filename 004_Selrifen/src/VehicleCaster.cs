/*
 * Keeps an object on the ground each LateUpdate. It casts a ray straight down from height 200 onto
 * the Terrain and TerrainMesh layers and places the object just above the hit. It also tilts the
 * object's up axis a fifth of the way toward the surface normal, and ignores normals steeper than
 * m_maxSlop.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VehicleCaster : MonoBehaviour
{
    private Transform m_root;

    private Vector3 m_lastNormal = Vector3.up;

    /// <summary>
    /// In degrees; zero or less turns off the steepness check.
    /// </summary>
    public float m_maxSlop = 45f; //最大正投影，超过则忽略地面的法线不进行修正

    public static readonly int TerrainPath_Mask = GetLayerMask("Terrain", "TerrainMesh");

    void Start()
    {
        m_root = transform;
    }

    private static int GetLayerMask(params string[] layers)
    {
        int mask = 0;
        for (int i = 0, n = layers.Length; i < n; ++i)
        {
            mask |= 1 << LayerMask.NameToLayer(layers[i]);
        }
        return mask;
    }

    private static bool GetHeightOnTerrain(float aX, float aZ, ref float aHeight)
    {
        Vector3 nor;
        return GetHeightOnTerrain(aX, aZ, ref aHeight, out nor);
    }

    private static bool GetHeightOnTerrain(float aX, float aZ, ref float aHeight, out Vector3 normal)
    {
        Ray ray = new Ray();
        ray.origin = new Vector3(aX, 200f, aZ);
        ray.direction = Vector3.down;
        RaycastHit Hit;
        // The ray starts at y 200 and reaches 1000 units, so surfaces above 200 are never hit.
        Physics.Raycast(ray, out Hit, 1000, TerrainPath_Mask);//地面系统的mask
        if (Hit.collider != null)//地面有碰撞器
        {
            normal = Hit.normal;
            // Sits 0.02 above the hit point.
            aHeight = Hit.point.y + 0.02f;
            return true;
        }
        else
        {
            //角色外无碰撞器，给角色生成一个绝对足够小的高度，保证角色绝不会移动到此位置
            aHeight = aHeight - 100f;
            normal = Vector3.up;
            return false;//无碰撞，代表在地面外
        }
    }

    public void LateUpdate()
    {
        var pos = m_root.position;

        Vector3 normal;

        // pos.y is updated in place; on a miss the position is not written back.
        if (GetHeightOnTerrain(pos.x, pos.z, ref pos.y, out normal))
        {
            if (m_maxSlop > 0f)
            {
                // Example: 45 degrees gives a cosine of about 0.707, so a normal whose dot with up
                // is 0.6 (about 53 degrees) is replaced by the current up and causes no tilt.
                float cos = Mathf.Cos(m_maxSlop * Mathf.Deg2Rad);
                float dot = Vector3.Dot(Vector3.up, normal);

                if (dot < cos) normal = transform.up;
            }

            // Moves 20% of the way each frame, so how fast the tilt settles depends on frame rate.
            normal = Vector3.Lerp(transform.up, normal, 0.2f);

            //update rotation
            transform.rotation = Quaternion.FromToRotation(transform.up, normal) * transform.rotation;

            //update position
            m_root.position = pos;
        }
    }
}
