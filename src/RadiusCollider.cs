/*
 * Turns an object into a trigger sphere and forwards each GameObject that enters or leaves it to
 * optional callbacks. radius must be set before Start, and it is scaled by the transform.
 */
using UnityEngine;

public class RadiusCollider : MonoBehaviour
{
    public float radius;
    public CallbackObject OnEnterCallback;
    public CallbackObject OnExitCallback;
 
    void Start ()
    {
        SphereCollider sphereCollider = gameObject.AddComponent<SphereCollider>();
        sphereCollider.isTrigger = true;
        sphereCollider.radius = radius;
        // Moving the object to Ignore Raycast stops the trigger sphere from blocking raycasts.
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        // Trigger events only fire when one of the two colliders has a Rigidbody. Gravity is
        // turned off so the object does not fall.
        Rigidbody body = gameObject.AddComponent<Rigidbody>();
        body.useGravity = false;
    }
    
    void OnTriggerEnter(Collider other)
    {
        if (OnEnterCallback != null) {
            OnEnterCallback(other.gameObject);
        }
    }
    
    void OnTriggerExit(Collider other)
    {
        if (OnExitCallback != null) {
            OnExitCallback(other.gameObject);
        }
    }
}
