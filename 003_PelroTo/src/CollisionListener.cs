/*
 * Relays Unity's trigger and collision callbacks on one GameObject to public delegate fields, so
 * other code can subscribe without writing its own MonoBehaviour. Get finds or adds the component
 * and returns it; callers then assign or combine handlers on the fields. Collision enter and exit
 * are also written to LogFile.
 */
using UnityEngine;

public class CollisionListener : MonoBehaviour
{
    public OnTriggerEvent onTriggerEnter;
    public OnTriggerEvent onTriggerStay;
    public OnTriggerEvent onTriggerExit;
    public OnCollisionEvent onCollisionEnter;
    public OnCollisionEvent onCollisionStay;
    public OnCollisionEvent onCollisionExit;

    public delegate void OnTriggerEvent( Collider collider );
    public delegate void OnCollisionEvent( Collision collisionInfo );

    public void OnTriggerEnter( Collider collider )
    {
        // A field with no subscribers is null, and invoking it would throw, so each callback
        // checks first.
        if ( onTriggerEnter != null ){
            onTriggerEnter( collider );
        }
    }
    public void OnTriggerExit( Collider collider )
    {
        if ( onTriggerExit != null ){
            onTriggerExit( collider );
        }
    }
    public void OnTriggerStay( Collider collider )
    {
        if ( onTriggerStay != null ){
            onTriggerStay( collider );
        }
    }

    public void OnCollisionEnter( Collision collisionInfo )
    {
        LogFile.Instance.Log("OnCollisionEnter");
        if ( onCollisionEnter != null ){
            onCollisionEnter( collisionInfo );
        }
    }
    public void OnCollisionExit( Collision collisionInfo )
    {
        LogFile.Instance.Log("OnCollisionExit");
        if ( onCollisionExit != null ){
            onCollisionExit( collisionInfo );
        }
    }
    public void OnCollisionStay( Collision collisionInfo )
    {
        if ( onCollisionStay != null ){
            onCollisionStay( collisionInfo );
        }
    }

    //static functions

    public static CollisionListener Get( GameObject go ){
        // Only logs a missing collider; the listener is still added and returned.
        if ( go.GetComponent< Collider >() == null ){
            LogFile.Instance.Log("This object don't hava a collider!");
        }
        
        // Reuses an existing listener so repeated Get calls share one component and its handlers.
        CollisionListener l = go.GetComponent<CollisionListener>();
        if ( l == null )
        {
            l = go.AddComponent<CollisionListener>();
        }
        
        return l;
    }
}
