/*
 * Forwards trigger entries on this object's sphere collider to the parent manipulator, which turns
 * them into a push on a grass chain.
 */
using UnityEngine;

public class EaseGrassCollision : MonoBehaviour
{
    EaseGrassShakeManipulator mTarget;
    Collider mCol;

	// Use this for initialization
	void Start () {
        mTarget = transform.parent.GetComponent<EaseGrassShakeManipulator>();
        mCol = gameObject.GetComponent<SphereCollider>();
    }
	
	void OnTriggerEnter(Collider other)
    {
        mTarget.populateCollisionTo(mCol, other);
    }
}
