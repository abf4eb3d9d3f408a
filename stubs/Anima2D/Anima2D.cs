// Stand-in for the Anima2D runtime: Bone2D (a bone of a 2D rig, with its editor colour) and Ik2D (an IK
// solver component). Plain: no rig is solved here, so UpdateIK leaves the bones where they are.
using UnityEngine;

namespace Anima2D
{
    public class Bone2D : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Ik2D : MonoBehaviour
    {
        public virtual void UpdateIK()
        {
        }
    }
}
